// Stand-in for Excel's interop assembly, which can't be had here: Excel is a host program. It holds
// only the members that the export threads in Excelexport call, in the same shapes, keeps the
// cells in memory and writes them as tab-separated text on SaveAs. On Windows, Excel's own interop
// assembly takes its place.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat
    {
        xlWorkbookNormal
    }

    public enum XlSaveAsAccessMode
    {
        xlExclusive
    }

    public class Application
    {
        private Workbooks _myWorkbooks = new Workbooks();

        public Workbooks Workbooks
        {
            get { return _myWorkbooks; }
        }

        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        public Workbook Add(object Template)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        private Sheets _mySheets = new Sheets();

        public Sheets Worksheets
        {
            get { return _mySheets; }
        }

        /// <summary>
        /// Writes the first sheet's cells, a line a row and a tab between the columns.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            File.WriteAllLines(Filename.ToString(), ((Worksheet)_mySheets.get_Item(1)).Cells.lines());
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Sheets
    {
        private Worksheet _mySheet = new Worksheet();

        /// <summary>
        /// A new workbook here has one sheet, whatever the index.
        /// </summary>
        public object get_Item(object Index)
        {
            return _mySheet;
        }
    }

    public class Worksheet
    {
        private Range _myCells = new Range();

        public Range Cells
        {
            get { return _myCells; }
        }
    }

    public class Range
    {
        private List<List<string>> _myRows = new List<List<string>>();

        /// <summary>
        /// Row and column count from 1, as in Excel.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            set
            {
                int row = Convert.ToInt32(RowIndex);
                int column = Convert.ToInt32(ColumnIndex);
                while (_myRows.Count < row)
                {
                    _myRows.Add(new List<string>());
                }
                List<string> cells = _myRows[row - 1];
                while (cells.Count < column)
                {
                    cells.Add("");
                }
                cells[column - 1] = Convert.ToString(value);
            }
        }

        internal IEnumerable<string> lines()
        {
            foreach (List<string> cells in _myRows)
            {
                yield return string.Join("\t", cells);
            }
        }
    }
}
