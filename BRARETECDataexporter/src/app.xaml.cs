/*
 * Creates one BRARETECInterface at startup, shares it through a public field, and closes its
 * serial connection once the interface reports that measurement collection is done.
 */
using System;
using System.Windows;
using BRARETEC;
using System.IO.Ports;
using System.Reflection;
using VelreVan.UI;



namespace BRARETECDataexporter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    
    
    public partial class App : Application
    {

        public BRARETECInterface _myBRARETECInterface;



        public App()
        {
            this._myBRARETECInterface = new BRARETECInterface();
            // Subscribing here attaches the handler before any window reads the shared interface.
            this._myBRARETECInterface.MeasurementscollectiondoneEvent += MeasurementscollectedEventHandler;
        }

        ~App()
        {
            this._myBRARETECInterface = null;
        }

        private void MeasurementscollectedEventHandler()
        {
            this._myBRARETECInterface.closeserial();
        }

        public string Version()
        {
            // Returns the full version string, not just Major.Minor.
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

    }
}
