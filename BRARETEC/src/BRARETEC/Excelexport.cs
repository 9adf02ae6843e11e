/*
 * Starts workbook export jobs on their own threads, so the caller returns at once. Each public
 * method starts a new worker only when its previous worker is absent or finished, and otherwise
 * ignores the request. The event-record and measurement exports use separate thread fields, so one
 * of each can run at the same time.
 */
using System;


using Microsoft.Office.Interop.Excel;

using BRARETECGetModulSchematics;

namespace BRARETEC
{
	public partial class Excelexport
	{
		Microsoft.Office.Interop.Excel.Application xlApp;
		Microsoft.Office.Interop.Excel.Workbook xlWorkBook ;
		Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet;

		object misValue;
		
		System.Threading.Thread thr_CreateBRARETECRecordFile;
		System.Threading.Thread thr_CreateBRARETECMeasurementsfile;
		#region Constructors
		public Excelexport()
		{
			// Missing.Value stands for an omitted optional argument in COM interop calls.
			misValue = System.Reflection.Missing.Value;
			
		}
		#endregion
		#region Method
		public void CreateBRARETECEventrecorderFile(ThreadSafeObservableCollection<BRARETECRecorderRecord> _myRecords, String strFilename)
		{			
			// A call made while the previous export is still running does nothing and gives the
			// caller no signal.
			if ((thr_CreateBRARETECRecordFile == null) || ( thr_CreateBRARETECRecordFile.IsAlive == false))
			{
				if(thr_CreateBRARETECRecordFile != null)thr_CreateBRARETECRecordFile.Abort();
					// The new thread is a foreground thread, so the process stays alive until the
					// export finishes.
					thr_CreateBRARETECRecordFile = new System.Threading.Thread(() => CreateBRARETECEventrecorderFileThread(_myRecords, strFilename));
					thr_CreateBRARETECRecordFile.Start();
			}
		}

		#endregion
		#region Public Methods
		
		public void CreateBRARETECMeasurementsFile(ThreadSafeObservableCollection<Messung> _mymeasurements, String strFilename, DateTime dt_start, DateTime dt_end, String strSerial = "")
		{
			if ((thr_CreateBRARETECMeasurementsfile == null) || ( thr_CreateBRARETECMeasurementsfile.IsAlive == false))
			{
				if(thr_CreateBRARETECMeasurementsfile != null)thr_CreateBRARETECMeasurementsfile.Abort();
				// The date range and serial are passed through unchanged, and strSerial defaults
				// to an empty string.
				thr_CreateBRARETECMeasurementsfile = new System.Threading.Thread(() => CreateBRARETECMeasurementsFileThread(_mymeasurements, strFilename, dt_start, dt_end,  strSerial));
				thr_CreateBRARETECMeasurementsfile.Start();
			}
		}

		#endregion    
	}
}
