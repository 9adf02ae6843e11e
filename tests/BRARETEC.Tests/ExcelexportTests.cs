/*
 * Runs both Excel exports of the view model and reads back the saved file, which the shown Excel
 * library writes as one tab-separated line per row. waitforfile joins the export's private thread
 * field before reading, so the file is complete, and deletes it afterwards. Expected rows are
 * built with string.Join, which formats numbers and times the same way as the saved cells.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using BRARETEC;
using Xunit;

namespace BRARETEC.Tests
{
    public class ExcelexportTests
    {
        static Messung measurement(uint index, DateTime time, float csb, uint error)
        {
            Messung mymeasurement = new Messung();
            mymeasurement.MEASUREMENT_EEPROM_index = index;
            mymeasurement.MEASUREMENT_Time = time;
            // Every measurement gets the same SAK, SSK, BSB and temperature values, so only index,
            // time, CSB and error set the rows apart.
            mymeasurement.MEASUREMENT_SAK_254 = 1.5f;
            mymeasurement.MEASUREMENT_SSK_550 = 2.5f;
            mymeasurement.MEASUREMENT_SSK_264 = 3.5f;
            mymeasurement.MEASUREMENT_csb = csb;
            mymeasurement.MEASUREMENT_bsb = 4.5f;
            mymeasurement.MEASUREMENT_temperature = 21.25f;
            mymeasurement.MEASUREMENT_WVNummer = "WV" + index;
            mymeasurement.MEASUREMENT_Error = error;
            return mymeasurement;
        }

        static string[] waitforfile(Excelexport excel, string threadfield, string file)
        {
            ((Thread)typeof(Excelexport).GetField(threadfield, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(excel)).Join();
            string[] lines = File.ReadAllLines(file);
            File.Delete(file);
            return lines;
        }

        [Fact]
        public void Measurements_of_the_whole_days_in_range_are_exported_with_the_serial_number()
        {
            Appviewmodel view = new Appviewmodel();
            Messung first = measurement(7, new DateTime(2024, 3, 1, 8, 0, 0), 12.5f, 0);
            Messung second = measurement(6, new DateTime(2024, 3, 2, 23, 59, 0), 30.5f, 21);
            view._myMeasurements.Add(first);
            view._myMeasurements.Add(second);
            // 3 March 00:00:01 lies a day past the end date and is left out. 2 March 23:59 is kept
            // even though its time is after the 06:00 end.
            view._myMeasurements.Add(measurement(5, new DateTime(2024, 3, 3, 0, 0, 1), 44.5f, 0));
            string file = Path.GetTempFileName();

            view.Excel.CreateBRARETECMeasurementsFile(view._myMeasurements, file, new DateTime(2024, 3, 1, 12, 0, 0), new DateTime(2024, 3, 2, 6, 0, 0), "SN4711");
            string[] lines = waitforfile(view.Excel, "thr_CreateBRARETECMeasurementsfile", file);

            // The file holds the serial line, the header line and two measurement rows.
            Assert.Equal(4, lines.Length);
            Assert.Equal("SN4711", lines[0].Split('\t')[1]);
            Assert.Equal(string.Join("\t", 7u, first.MEASUREMENT_Time, 1.5f, 2.5f, 3.5f, 12.5f, 4.5f, 21.25f, "WV7", "No Error"), lines[2]);
            // Error code 21 is written as its text, not as the number.
            Assert.Equal(string.Join("\t", 6u, second.MEASUREMENT_Time, 1.5f, 2.5f, 3.5f, 30.5f, 4.5f, 21.25f, "WV6", "UV intensity sample greater than reference - fault"), lines[3]);
        }

        [Fact]
        public void Event_records_are_exported_with_their_texts_and_values()
        {
            Appviewmodel view = new Appviewmodel();
            view._MyBRARETECRecorderRecords.Add(new BRARETECRecorderRecord("EVENTRECORDER,1,24,3,1,8,0,0,1,0,0;"));
            view._MyBRARETECRecorderRecords.Add(new BRARETECRecorderRecord("EVENTRECORDER,2,24,3,2,9,30,0,25,1500,1750;"));
            string file = Path.GetTempFileName();

            view.Excel.CreateBRARETECEventrecorderFile(view._MyBRARETECRecorderRecords, file);
            string[] lines = waitforfile(view.Excel, "thr_CreateBRARETECRecordFile", file);

            // The file holds the header line plus one row per record. The values show as 0, 1.5
            // and 1.75 after scaling.
            Assert.Equal(3, lines.Length);
            Assert.Equal(string.Join("\t", 1u, new DateTime(2024, 3, 1, 8, 0, 0), "Startup (Poweron)", 0f, 0f), lines[1]);
            Assert.Equal(string.Join("\t", 2u, new DateTime(2024, 3, 2, 9, 30, 0), "Parameter Calc CSB:Gain changed", 1.5f, 1.75f), lines[2]);
        }
    }
}
