/*
 * A WPF user control for connecting to a device over a serial port, loading its stored
 * measurements and exporting a date range of them to an .xls file. The constructor clears the
 * shared measurement list. If a port is already open, it starts the measurement read and queues a
 * firmware query; otherwise it shows the port row. Saving creates a new file dialog whose FileOk
 * handler passes the list, the range and the serial number to the Excel exporter. The connect
 * button toggles the port and, when opening, repeats the firmware query and the measurement read.
 */
using System;
using Microsoft.Win32;

using System.Windows;
using System.Windows.Controls;

namespace VelreVan.UI
{
    public partial class UC_simpleMeasurementexport : System.Windows.Controls.UserControl
    {
        private string str_Gerätename;
        private BRARETEC.BRARETECInterface _myBRARETECInterface;
        private SaveFileDialog saveFileDialog_BRARETECData;

        /// <summary>
        /// The version, update URL and update file name go straight to checktoolonline along with
        /// versiondigits. _gerätename labels the version field and the save dialog title.
        /// </summary>
        public UC_simpleMeasurementexport(BRARETEC.BRARETECInterface init_BRARETECInterface, string strVersion, string strUpdateurl, string strUpdatefilename, string _gerätename = "BRARETEC", int versiondigits = 4)
        {
            InitializeComponent();

            
            this.str_Gerätename = _gerätename;
            this.lbl_Gerätebeschriftung.Content = _gerätename + "-Version:";
            this._myBRARETECInterface = init_BRARETECInterface;
            // The end date starts at today and the start date seven days earlier, giving a
            // one-week default range. DisplayDateEnd, fixed at construction time, keeps both
            // pickers from showing later days.
            this.dp_todate.SelectedDate = DateTime.Now;
            this.dp_todate.DisplayDateEnd = DateTime.Now;
            this.dp_todate.FirstDayOfWeek = DayOfWeek.Monday;
            this.dp_fromdate.SelectedDate = DateTime.Now.AddDays(-7);
            this.dp_fromdate.DisplayDateEnd = DateTime.Now;
            this.dp_fromdate.FirstDayOfWeek = DayOfWeek.Monday;
            // Cleared before any read, so the list holds only records loaded after this point.
            this._myBRARETECInterface._myAppview._myMeasurements.Clear();
            if (this._myBRARETECInterface._myAppview.serialportopen == true)
            {
                // Here the read starts before the firmware query is queued, whereas
                // btn_connect_Click queues the query first.
                this._myBRARETECInterface.read_measurements_from_eeprom(0, 606, true);
                this.hideserialinterface();
                this._myBRARETECInterface.add_order_queue("FWVERSION,VALUE;", "FWVERSION", "", 0, 10);
            }
            else
            {
                this.showserialinterface();
            }

            // Bindings resolve against the shared app view, which also holds the measurement list
            // and serial number that the export uses.
            this.DataContext = this._myBRARETECInterface._myAppview;
            this.lbl_ToolVersion.Content = strVersion;

            _myBRARETECInterface.checktoolonline(strUpdateurl, strUpdatefilename, strVersion, true, versiondigits);
        }


        #region Export BRARETEC Measurements

        /// <summary>
        /// FileOk handler, called after the user confirms a file name. A cleared date picker leaves
        /// that end of the range open. The whole measurement list is passed along with the chosen
        /// range and the serial number.
        /// </summary>
        public void ExportBRARETECMeasurements(object sender, System.ComponentModel.CancelEventArgs e)
        {
            DateTime dt_fromdate;
            DateTime dt_todate;

            dt_fromdate = dp_fromdate.SelectedDate ?? DateTime.MinValue;
            dt_todate = dp_todate.SelectedDate ?? DateTime.MaxValue;
            
            // FileName is read from the field. At this point the field holds the dialog that
            // raised FileOk, because btn_save_Click replaces the field before showing that dialog.
            this._myBRARETECInterface._myAppview.Excel.CreateBRARETECMeasurementsFile(this._myBRARETECInterface._myAppview._myMeasurements, saveFileDialog_BRARETECData.FileName, dt_fromdate, dt_todate, _myBRARETECInterface._myAppview.Seriennummer);
        }
        #endregion

        private void btn_abort_Click(object sender, RoutedEventArgs e)
        {
            // Delegates entirely to the interface; the control's own state is not changed here.
            this._myBRARETECInterface.abortCollectMeasurements();
        }

        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            // A new dialog is created on every click, so the FileOk handler is attached to just
            // this dialog and runs once for each confirmed save.
            this.saveFileDialog_BRARETECData = new SaveFileDialog();
            this.saveFileDialog_BRARETECData.InitialDirectory = @"C:\Temp";
            this.saveFileDialog_BRARETECData.Title = str_Gerätename + " Messdaten exportieren";
            this.saveFileDialog_BRARETECData.Filter = "Microsoft Excel|*.xls";

            //set event handler and initialize file name string with current system date and time [year/month/day hours/minutes/seconds]
            this.saveFileDialog_BRARETECData.FileOk += new System.ComponentModel.CancelEventHandler(this.ExportBRARETECMeasurements);
            DateTime dt_filename = DateTime.Now;
            // The month, day, hour, minute and second are padded to two digits. For example, month
            // 3, day 5 at 9:07:04 gives Export_<year>0305_09-07-04.xls.
            this.saveFileDialog_BRARETECData.FileName = "Export_" + dt_filename.Year.ToString();
            if (dt_filename.Month < 10)
                this.saveFileDialog_BRARETECData.FileName += "0";
            this.saveFileDialog_BRARETECData.FileName += dt_filename.Month.ToString();
            if (dt_filename.Day < 10)
                this.saveFileDialog_BRARETECData.FileName += "0";
            this.saveFileDialog_BRARETECData.FileName += dt_filename.Day.ToString() + "_";
            if (dt_filename.Hour < 10)
                this.saveFileDialog_BRARETECData.FileName += "0";
            this.saveFileDialog_BRARETECData.FileName += dt_filename.Hour.ToString() + "-";
            if (dt_filename.Minute < 10)
                this.saveFileDialog_BRARETECData.FileName += "0";
            this.saveFileDialog_BRARETECData.FileName += dt_filename.Minute.ToString() + "-";
            if (dt_filename.Second < 10)
                this.saveFileDialog_BRARETECData.FileName += "0";
            this.saveFileDialog_BRARETECData.FileName += dt_filename.Second.ToString() + ".xls";

            //show file save dialog
            this.saveFileDialog_BRARETECData.ShowDialog();
        }

        private void updateserialports(object sender, RoutedEventArgs e)
        {
            cb_serial.Items.Clear();
            // The list is cleared first so repeated refreshes add no duplicates; it then shows the
            // ports present at the moment of the call.
            foreach (string each in System.IO.Ports.SerialPort.GetPortNames())
            {
                cb_serial.Items.Add(each);
            }
        }

        private void btn_connect_Click(object sender, RoutedEventArgs e)
        {
            // Acts as a toggle: an open port is closed, otherwise the selected port is opened. If
            // no port is selected (index -1), nothing happens.
            if (this._myBRARETECInterface._myAppview.serialportopen == true)
            {
                this._myBRARETECInterface.closeserial();
            }
            else
            {
                if (cb_serial.SelectedIndex > -1)
                {
                    this._myBRARETECInterface.openserial(cb_serial.SelectedItem.ToString());
                    this._myBRARETECInterface.add_order_queue("FWVERSION,VALUE;", "FWVERSION", "", 0, 10);
                    this._myBRARETECInterface.read_measurements_from_eeprom(0, 606, true);
                }
            }
        }

        private void showserialinterface()
        {
            // Row 0 holds the port controls; a height of 70 shows them and a height of 0 collapses
            // them.
            this.gr_dataexport.RowDefinitions[0].Height = new System.Windows.GridLength(70.0);
        }

        private void hideserialinterface()
        {
            this.gr_dataexport.RowDefinitions[0].Height = new System.Windows.GridLength(0.0);
        }
    }
}
