/*
 * Watches the serial ports and, for each port that newly appears and answers a firmware-version
 * query, starts an external program with that port name. The constructor first finds the program's
 * path in the registry and then starts a scan thread. Every 200 ms that thread lists the port
 * names and starts one probe thread for each name missing from the previous scan. The probe opens
 * the port, sends the query and launches the program when the reply holds the version tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;

namespace BRARETECSerialListener
{
    class Program
    {
        /// <summary>
        /// The loop keeps the main thread alive while the listener's own threads do all the work.
        /// </summary>
        public static void Main(string[] args)
        {
            BRARETECListener lstn = new BRARETECListener();
            while (true)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// The scan loop shares the two port lists, and every probe thread reads the executable path.
    /// </summary>
    internal class BRARETECListener
    {
        private Thread Listenerthread;
        /// <summary>
        /// Names seen in the previous scan; a name in this list is not probed again.
        /// </summary>
        private List<string> _checkedPorts = new List<string>();
        /// <summary>
        /// Names found in the current scan; at the end of each cycle they are copied into
        /// _checkedPorts.
        /// </summary>
        private List<string> _lastRunPorts = new List<string>();
        /// <summary>
        /// Stays empty when no registry lookup succeeds, so a probe that finds a device then fails
        /// in Process.Start and reports it from its catch.
        /// </summary>
        public string strMyDatacollectorExe = "";

        public BRARETECListener()
        {
            // Get the exe path of BRARETEC Simple Data Export
           
            try {
                // Lookup order: the data-export value in the 64-bit view, then under WOW6432Node,
                // then the reader value in the same two places; the first value found is kept.
                Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, System.Environment.MachineName, Microsoft.Win32.RegistryView.Registry64);
                Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key2 = BRARETEC_REG_dataexport_key.OpenSubKey("Software\\tordenex Gmbh\\BRARETEC Dataexporter");
                strMyDatacollectorExe = (string)BRARETEC_REG_dataexport_key2.GetValue("BRARETECSimpleDataExport") ?? throw new KeyNotFoundException("BRARETECSimpleDataExport");
            }
            catch {
                // A missing key makes OpenSubKey return null and GetValue throw, and a missing
                // value throws below; both fall through to the 32-bit WOW6432Node location.
                try {
                    Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, System.Environment.MachineName, Microsoft.Win32.RegistryView.Registry64);
                    Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key2 = BRARETEC_REG_dataexport_key.OpenSubKey("Software\\WOW6432Node\\tordenex Gmbh\\BRARETEC Dataexporter");
                    strMyDatacollectorExe = (string)BRARETEC_REG_dataexport_key2.GetValue("BRARETECSimpleDataExport") ?? throw new KeyNotFoundException("BRARETECSimpleDataExport");
                }
                catch { }
            }

            // Reached only when both data-export lookups left the path empty.
            if (strMyDatacollectorExe == "") {
                try {
                    Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, System.Environment.MachineName, Microsoft.Win32.RegistryView.Registry64);
                    Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key2 = BRARETEC_REG_dataexport_key.OpenSubKey("Software\\tordenex Gmbh\\BRARETEC Kommunikationstool");
                    strMyDatacollectorExe = (string)BRARETEC_REG_dataexport_key2.GetValue("BRARETECReader") ?? throw new KeyNotFoundException("BRARETECReader");
                }
                catch
                {
                    try
                    {
                        Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key = Microsoft.Win32.RegistryKey.OpenRemoteBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, System.Environment.MachineName, Microsoft.Win32.RegistryView.Registry64);
                        Microsoft.Win32.RegistryKey BRARETEC_REG_dataexport_key2 = BRARETEC_REG_dataexport_key.OpenSubKey("Software\\WOW6432Node\\tordenex Gmbh\\BRARETEC Kommunikationstool");
                        strMyDatacollectorExe = (string)BRARETEC_REG_dataexport_key2.GetValue("BRARETECReader") ?? throw new KeyNotFoundException("BRARETECReader");
                    }
                    catch { }
                }
            }

            // The listener thread starts after the registry lookup, so the first probes already
            // have the executable path.
            Listenerthread = new Thread(new ThreadStart(ListenerThread));
            Listenerthread.Start();
        }

        /// <summary>
        /// Each port is probed once per appearance. If COM3 is found but was absent last cycle, a
        /// probe starts, and COM3 is then copied into _checkedPorts, so later cycles skip it. If
        /// COM3 vanishes for one scan and returns, it is probed again. A probe takes over 500 ms,
        /// so several scans pass during one, and the skip keeps probes of the same port from
        /// overlapping.
        /// </summary>
        private void ListenerThread()
        {
            while (true)
            {
                _lastRunPorts.Clear();

                try
                {
                    // If an exception cuts the scan short, _lastRunPorts misses the remaining
                    // names, so they count as new next cycle and are probed again.
                    string[] ports = System.IO.Ports.SerialPort.GetPortNames();
                    foreach (string portName in ports)
                    {
                        if (!_checkedPorts.Contains(portName))
                        {
                            // portName is a new variable on each foreach pass, so each thread
                            // captures its own name.
                            Thread thr = new Thread(() => checkport(portName));
                            thr.Start();
                        }
                        _lastRunPorts.Add(portName);
                    }
                }
                catch
                {
                }
                System.Threading.Thread.Sleep(200);
                // Rebuilt from this cycle's scan, so ports that disappeared drop out and will be
                // probed when they return.
                _checkedPorts.Clear();

                foreach (string port in _lastRunPorts)
                {
                    _checkedPorts.Add(port);
                }
            }
        }

        /// <summary>
        /// Returns true only when the device answered and the program started; every failure
        /// returns false.
        /// </summary>
        private bool checkport(string strPortName)
        {
            System.IO.Ports.SerialPort _port = null;
            string strAnswer = "";
            bool boolValidBRARETECPort = false;
            string strSWVERSION = "";
            int istart = 0;

            try
            {
                //create default port settings
                _port = new System.IO.Ports.SerialPort(strPortName);
                _port.BaudRate = 115200;
                _port.WriteTimeout = 100;
                // Opening a port that is in use throws, which leads to the catch.
                _port.Open();

                if (!_port.IsOpen)
                    return false;

                //querry device id by "FW Version" command
                _port.Write("FWVERSION,VALUE;");
                // Whatever has arrived after 500 ms is taken as the whole reply; later bytes are
                // not read.
                Thread.Sleep(500);

                int intBytes = _port.BytesToRead;
                byte[] message = new byte[intBytes];
                _port.Read(message, 0, intBytes);
                _port.Close();

                int i;
                for (i = 0; i < intBytes; i++)
                {
                    // Each byte becomes the char with the same code, so an ASCII reply reads as
                    // text.
                    strAnswer = strAnswer + (Char)message[i];
                }
                istart = strAnswer.IndexOf("FWVERSION,");

                if (istart >= 0)
                {
                    boolValidBRARETECPort = true;
                    // The tag is 10 characters long. For the reply "FWVERSION,1,2;", istart is 0,
                    // this gives "1,2;", the cut at ';' (index 3) gives "1,2", and the replace
                    // gives "1.2".
                    strSWVERSION = strAnswer.Substring(10 + istart);

                    //extract only number
                    istart = strSWVERSION.IndexOf(";");
                    // The test istart > 0 leaves the text unchanged when no ';' follows or when
                    // ';' comes first.
                    if (istart > 0)
                    {
                        strSWVERSION = strSWVERSION.Substring(0, istart);
                        strSWVERSION = strSWVERSION.Replace(',', '.');
                    }
                }

                if (boolValidBRARETECPort)
                {
                    System.Diagnostics.Process p1 = new System.Diagnostics.Process();

                    p1.StartInfo.FileName = strMyDatacollectorExe;
                    // The program gets the port as, for example, "-port COM3".
                    p1.StartInfo.Arguments = "-port " + strPortName;
                    p1.StartInfo.CreateNoWindow = false;
                    p1.StartInfo.UseShellExecute = true;
                    p1.Start();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a port in use or an open error, is treated as "not a
                // device" and is not retried until the port reappears. The port is closed, and a
                // device that answered but could not be handed on is reported.
                if (_port != null)
                    _port.Close();
                if (boolValidBRARETECPort)
                    Console.WriteLine(strPortName + ": " + ex.Message);
                return false;
            }
            return boolValidBRARETECPort;
        }
    }
}
