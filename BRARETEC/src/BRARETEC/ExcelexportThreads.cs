/*
 * Fills a new Excel workbook with either measurement rows or event-recorder rows and saves it
 * under the given file name. Both export methods follow the same order. openworksheet creates the
 * application, workbook and first sheet in the shared xlApp, xlWorkBook and xlWorkSheet fields.
 * writerow then writes cells into that sheet, and saveandquit saves, closes and quits. Because of
 * this, writerow and saveandquit must not run before openworksheet has set the fields.
 */
using System;

using Microsoft.Office.Interop.Excel;

using BRARETECGetModulSchematics;

namespace BRARETEC
{
	public partial class Excelexport
	{
		#region Threads
		/// <summary>
		/// Serial number, header row, then one row per measurement from dt_start to dt_end, whole
		/// days with both ends included.
		/// </summary>
		void CreateBRARETECMeasurementsFileThread(ThreadSafeObservableCollection<Messung> _mymeasurements, String strFilename, DateTime dt_start, DateTime dt_end, String strSerial)
		{
			openworksheet();
			writerow(1, "Seriennummer", strSerial);
			writerow(2, "EEPROM-Index", "Zeit", "SAK 254", "SSK 550", "SSK 264", "CSB", "BSB", "Temperatur", "WV-Nummer", "Fehler");
			int row = 3;
			foreach (Messung mymeasurement in _mymeasurements)
			{
				// Only dates are compared, so times drop out. With a start of 1 March 12:00 and an
				// end of 2 March 06:00, measurements at 1 March 08:00 and 2 March 23:59 are
				// written, but one at 3 March 00:00:01 is not.
				if (mymeasurement.MEASUREMENT_Time.Date >= dt_start.Date && mymeasurement.MEASUREMENT_Time.Date <= dt_end.Date)
				{
					writerow(row, mymeasurement.MEASUREMENT_EEPROM_index, mymeasurement.MEASUREMENT_Time, mymeasurement.MEASUREMENT_SAK_254, mymeasurement.MEASUREMENT_SSK_550, mymeasurement.MEASUREMENT_SSK_264, mymeasurement.MEASUREMENT_csb, mymeasurement.MEASUREMENT_bsb, mymeasurement.MEASUREMENT_temperature, mymeasurement.MEASUREMENT_WVNummer, mymeasurement.MEASUREMENT_Error_String);
					// The row number advances only for written rows, so skipped measurements leave
					// no blank lines in the sheet.
					row++;
				}
			}
			saveandquit(strFilename);
		}

		/// <summary>
		/// Header row, then one row per event record.
		/// </summary>
		void CreateBRARETECEventrecorderFileThread(ThreadSafeObservableCollection<BRARETECRecorderRecord> _myRecords, String strFilename)
		{
			openworksheet();
			writerow(1, "Index", "Datum/Zeit", "Ereignis", "alter Wert", "neuer Wert");
			int row = 2;
			foreach (BRARETECRecorderRecord myrecord in _myRecords)
			{
				writerow(row, myrecord.BRARETEC_Eventrecorder_Index, myrecord.BRARETEC_Eventrecorder_Datetime, myrecord.BRARETEC_Eventrecorder_Event_String, myrecord.BRARETEC_Eventrecorder_oldVal, myrecord.BRARETEC_Eventrecorder_newVal);
				row++;
			}
			saveandquit(strFilename);
		}

		void openworksheet()
		{
			xlApp = new Microsoft.Office.Interop.Excel.Application();
			xlWorkBook = xlApp.Workbooks.Add(misValue);
			xlWorkSheet = (Worksheet)xlWorkBook.Worksheets.get_Item(1);
		}

		void writerow(int row, params object[] values)
		{
			for (int column = 0; column < values.Length; column++)
			{
				// Excel counts cells from 1, so the value at index 0 goes to column 1.
				xlWorkSheet.Cells[row, column + 1] = values[column];
			}
		}

		void saveandquit(String strFilename)
		{
			xlWorkBook.SaveAs(strFilename, XlFileFormat.xlWorkbookNormal, misValue, misValue, misValue, misValue, XlSaveAsAccessMode.xlExclusive, misValue, misValue, misValue, misValue, misValue);
			xlWorkBook.Close(true, misValue, misValue);
			xlApp.Quit();
		}
		#endregion
	}
}
