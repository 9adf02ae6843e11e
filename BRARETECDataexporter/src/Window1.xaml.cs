/* Datenerfassung über BRARETEC serielles Interface
 *   * Aufruf des Programmes
 * 
 */
using System.Windows;
using System.Windows.Interop;
using BRARETEC;
using System;
using System.ComponentModel;
using VelreVan.UI;
using System.Reflection;

namespace BRARETECDataexporter
{
    /// <summary>
    /// Interaction logic for Window1.xaml
    /// </summary>
    public partial class Window1 : Window
    {
        private UC_simpleMeasurementexport _myUC;

        private BRARETECInterface _myBRARETECInterface;


        /// <summary>
        /// main function
        /// </summary>
        public Window1()
        {
            InitializeComponent();
            // Takes the interface created by App rather than creating a new one, so closeserial
            // here acts on the same connection.
            this._myBRARETECInterface = ((App)(Application.Current))._myBRARETECInterface;
            Version Dataexporterversion = Assembly.GetExecutingAssembly().GetName().Version;
            String myDataexporterVersion;
            myDataexporterVersion = Dataexporterversion.Major.ToString() + "." + Dataexporterversion.Minor.ToString();
            _myUC = new UC_simpleMeasurementexport(this._myBRARETECInterface, myDataexporterVersion,"http://license.vendor.example/BRARETEC/Dataexporter_app/", "setup_", "BioSense",2);
            fr_Mainframe.Navigate(_myUC);
        }


        /// <summary>
        /// normalen Abbbruch, Schliessen der offenen Verbindungen!!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing the window also closes the serial port, so it is closed whether or not
            // collection finished.
            this._myBRARETECInterface.closeserial();
        }

    }


}
