/*
 * Drives a measuring device over a serial line using a text protocol of comma-separated fields
 * ended by semicolons, and checks a web listing for newer tool and firmware releases. Callers
 * never write to the port directly. They append orders to a shared queue, and one listener thread
 * sends the head order, looks for its acknowledgement in the incoming text, resends or drops it,
 * and passes each complete frame to a parser that copies values into the shared view model. Worker
 * threads read stored measurements, read event records and stream a firmware hex file; they feed
 * the same queue and pace themselves on it or on flags the listener sets. openserial has to run
 * first, because add_order_queue accepts orders only while the view model marks the port open.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.Net;


namespace BRARETEC
{
    /// <summary>
    /// Owns the serial port, the order queue and the worker threads. Every value parsed from the
    /// device, every progress counter and every connection flag is written into _myAppview rather
    /// than into fields of this class, so other code reads state from there. The class-level
    /// PropertyChanged event is raised only through OnPropertyChanged.
    /// </summary>
    public class BRARETECInterface : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised through OnMeasurementscollectiondoneEvent as the last step of
        /// CollectmeasurementsThread. Handlers therefore run on that worker thread, not on the
        /// thread that called read_measurements_from_eeprom.
        /// </summary>
        public delegate void MeasurementscollectordoneDelegate();          
        public event MeasurementscollectordoneDelegate MeasurementscollectiondoneEvent;
        /// <summary>
        /// Raised through OnEventscollectordoneEvent at the end of CollectACMEventsThread. This
        /// happens even when the index range was rejected and no record was requested.
        /// </summary>
        public delegate void EventscollectordoneDelegate();
        public event EventscollectordoneDelegate EventscollectordoneEvent;
        /// <summary>
        /// Raised by downloadfw once every hex line has been handled and the reset order has been
        /// queued. It runs on the firmware thread.
        /// </summary>
        public delegate void FWUpdatedoneDelegate();
        public event FWUpdatedoneDelegate FWUpdatedoneEvent;

        /// <summary>
        /// Shared state for every thread here: the port-open flag, parsed device values, progress
        /// counters, downloaded hex lines and the FW_linesuccess / FW_lineerror handshake between
        /// downloadfw and the listener. It is created in the constructor, so the methods never see
        /// it null.
        /// </summary>
        public Appviewmodel _myAppview;
        /// <summary>
        /// Created on the first openserial and reused by later calls. closeserial disposes it and
        /// sets it back to null, so the next openserial builds a new one.
        /// </summary>
        SerialPort _myserialPort;
        /// <summary>
        /// First-in-first-out list of pending orders. Index 0 is the order the listener is sending
        /// or waiting on. Adds and removals take a lock on the list; the listener and the
        /// collectors read Count and the head without it.
        /// </summary>
        List<order> _myorders;
        /// <summary>
        /// Command-line options stored as key/value pairs, filled by checkarguments.
        /// </summary>
        Dictionary<string, string> dictionary;
        /// <summary>
        /// Runs AsyncSerialListener. closeserial aborts it and waits until it has ended.
        /// </summary>
        Thread Seriallistener;
        /// <summary>
        /// Runs CollectmeasurementsThread. A new thread is created for every read because a
        /// finished Thread cannot be started again.
        /// </summary>
        Thread Measurementscollector;
        /// <summary>
        /// Runs CollectACMEventsThread. It is guarded by BRARETECEventthreadrunning so only one
        /// event read runs at a time.
        /// </summary>
        Thread BRARETECEventscollector;
        /// <summary>
        /// Runs downloadfw. startfwdownload replaces it when the previous one is no longer alive.
        /// </summary>
        Thread fwupdatethread;
        /// <summary>
        /// Raises the measurement-done event only when a handler is attached. The null test avoids
        /// a NullReferenceException when nobody has subscribed.
        /// </summary>
        public void OnMeasurementscollectiondoneEvent()
        {
            if (MeasurementscollectiondoneEvent != null)
            {
                MeasurementscollectiondoneEvent();
            }
        }
        /// <summary>
        /// Same pattern as above for the event-record collector.
        /// </summary>
        public void OnEventscollectordoneEvent()
        {
            if (EventscollectordoneEvent != null)
            {
                EventscollectordoneEvent();
            }
        }
        /// <summary>
        /// Same pattern as above for the firmware download.
        /// </summary>
        public void OnFWUpdatedoneEvent()
        {
            if (FWUpdatedoneEvent != null)
            {
                FWUpdatedoneEvent();
            }
        }
        /// <summary>
        /// Queues one query per device parameter. The ack is the reply prefix and the ackender is
        /// ";", so the listener counts an order as answered only once the whole value up to the
        /// semicolon has arrived. Replies are decoded by the PARAM branch of updatestatus. While
        /// the port is not marked open, each add_order_queue call returns false and the order is
        /// discarded; the return value is not checked here.
        /// </summary>
        public void readparameter()
        {
            add_order_queue("PARAM,UVPREHEATING,VALUE;", "PARAM,UVPREHEATING,", ";");
            add_order_queue("PARAM,UVMEASUREMENTDELAY,VALUE;", "PARAM,UVMEASUREMENTDELAY,", ";");
            add_order_queue("PARAM,LEDMEASUREMENTDELAY,VALUE;", "PARAM,LEDMEASUREMENTDELAY,", ";");
            add_order_queue("PARAM,ONTIMEP1,VALUE;", "PARAM,ONTIMEP1,", ";");
            add_order_queue("PARAM,ONTIMEP2,VALUE;", "PARAM,ONTIMEP2,", ";");

            // Gain and offset replies are scaled by updatestatus. For example, PARAM,CSBGAIN,1250;
            // is stored as 1.25 (divided by 1000), and PARAM,CSBOFFSET,350; is stored as 3.5
            // (divided by 100).
            add_order_queue("PARAM,BSBGAIN,VALUE;", "PARAM,BSBGAIN,", ";");
            add_order_queue("PARAM,CSBGAIN,VALUE;", "PARAM,CSBGAIN,", ";");
            add_order_queue("PARAM,BSBOFFSET,VALUE;", "PARAM,BSBOFFSET,", ";");
            add_order_queue("PARAM,CSBOFFSET,VALUE;", "PARAM,CSBOFFSET,", ";");
            add_order_queue("PARAM,SSK254GAIN,VALUE;", "PARAM,SSK254GAIN,", ";");
            add_order_queue("PARAM,SSK550GAIN,VALUE;", "PARAM,SSK550GAIN,", ";");

            // Limit replies are divided by 100 as well, so PARAM,SAK254LIMIT,2500; becomes 25.0.
            add_order_queue("PARAM,SAK254LIMIT,VALUE;", "PARAM,SAK254LIMIT,", ";");

            add_order_queue("PARAM,CSBLIMIT,VALUE;", "PARAM,CSBLIMIT,", ";");
            add_order_queue("PARAM,BSBLIMIT,VALUE;", "PARAM,BSBLIMIT,", ";");
            add_order_queue("PARAM,CSBMINLIMIT,VALUE;", "PARAM,CSBMINLIMIT,", ";");
            add_order_queue("PARAM,BSBMINLIMIT,VALUE;", "PARAM,BSBMINLIMIT,", ";");
           
        }
        /// <summary>
        /// Queues the queries for per-device settings: serial number, the three display text lines,
        /// the screensaver text, the WV-number switch, the result-line choices, modem presence and
        /// the ID. updatestatus matches each reply by its prefix, so the order of the replies
        /// matters only for how the queue is paced.
        /// </summary>
        public void readinividualisationparameter()
        {
            add_order_queue("SERIAL,VALUE;", "SERIAL,", ";");
            // The LCDSCREEN replies are matched by their full prefix including row and column.
            // Text between that prefix and the semicolon is stored unchanged.
            add_order_queue("LCDSCREEN,0,0,VALUE;", "LCDSCREEN,0,0,", ";");
            add_order_queue("LCDSCREEN,0,1,VALUE;", "LCDSCREEN,0,1,", ";");
            add_order_queue("LCDSCREEN,0,2,VALUE;", "LCDSCREEN,0,2,", ";");
            add_order_queue("LCDSCREENSAVER,VALUE;", "LCDSCREENSAVER,", ";");
            // Unlike the numeric parameters, WVNUMBER and MODEM replies are matched by
            // updatestatus as the words ON/OFF and PRESENT/ABSENT.
            add_order_queue("PARAM,WVNUMBER,VALUE;", "PARAM,WVNUMBER,", ";");
            add_order_queue("PARAM,RESULTLINE1,VALUE;", "PARAM,RESULTLINE1,", ";");
            add_order_queue("PARAM,RESULTLINE2,VALUE;", "PARAM,RESULTLINE2,", ";");
        
            add_order_queue("PARAM,MODEM,VALUE;", "PARAM,MODEM,", ";");
            // The ID reply is stored through Convert.ToUInt16. A value above 65535, or one that is
            // not a number, is caught and ignored, and the previous CloudID stays.
            add_order_queue("ID,VALUE;", "ID,", ";");
        }
        /// <summary>
        /// Queues the service-related queries: warning limits, interval, measurement counter,
        /// number of stored elements, days and date of the last service. Each reply is decoded by
        /// its own branch in updatestatus.
        /// </summary>
        public void readserviceparameter()
 
        {
            add_order_queue("PARAM,SERVICEWARNING,VALUE;", "PARAM,SERVICEWARNING,", ";");
            add_order_queue("PARAM,SERVICEINT,VALUE;", "PARAM,SERVICEINT,", ";");
            add_order_queue("STATE,SERVICECOUNTER,VALUE;", "STATE,SERVICECOUNTER,", ";");
            // The reply to this query is the count of stored measurements. updatestatus writes it
            // to EEPROMElements, the same field CollectmeasurementsThread waits on.
            add_order_queue("EEPROM,ELEMENTS,VALUE;", "EEPROM,ELEMENTS", ";");
            add_order_queue("SERVICE,DAYS,VALUE;", "SERVICE,DAYS,", ";");
            // updatestatus decodes this reply only when SERVICE,DATE, starts the frame. For
            // example, SERVICE,DATE,23,5,17; becomes 17 May 2023.
            add_order_queue("SERVICE,DATE,VALUE;", "SERVICE,DATE,", ";");
            add_order_queue("PARAM,SERVICEWARNING,VALUE;", "PARAM,SERVICEWARNING,", ";");
            add_order_queue("PARAM,SERVICEDAYSWARNING,VALUE;", "PARAM,SERVICEDAYSWARNING,", ";");


        }
       /// <summary>
       /// Prepares the port and starts the listener thread, which does the actual Open. Then it
       /// queues the firmware version and type queries. The port stays flagged closed until the
       /// listener succeeds in opening it.
       /// </summary>
       public void openserial(string portname)
        {
            try
            {
                // Reuses an existing SerialPort object. Only its name and speed are reassigned.
                if(_myserialPort == null)
                {
                    _myserialPort = new SerialPort(portname);
                }
                _myserialPort.PortName = portname;
                // Fixed at 115200 baud; the other line settings keep the SerialPort defaults.
                _myserialPort.BaudRate = 115200;
                // Closed here so that the listener always finds IsOpen false and opens the port
                // itself. That is where serialportopen is set to true.
                _myserialPort.Close();

                Seriallistener = new Thread(new ThreadStart(AsyncSerialListener));
                Seriallistener.Start(); // GO!!!

                // Gives the listener time to open the port before the queries below are queued.
                // add_order_queue drops orders while serialportopen is still false, and then the
                // version fields stay empty.
                Thread.Sleep(50);
                // The FWVERSION reply also sets FWTypeBRARETEC for old firmware versions. FWTYPE
                // is queued after it, so an FWTYPE reply, when one comes, is parsed later and
                // overwrites that guess.
                add_order_queue("FWVERSION,VALUE;", "FWVERSION", ";");
                add_order_queue("FWTYPE,VALUE;", "FWTYPE", ";");
            }
            catch (Exception)
            {
                // Any exception while creating or configuring the port, such as an invalid port
                // name, is swallowed and only leaves the port flagged closed.
                _myAppview.serialportopen = false;
            }


        }
        /// <summary>
        /// Starts the measurement collector unless one is already running. The running flag is set
        /// before Start, so a second call made immediately afterwards already sees it and returns.
        /// </summary>
        public void read_measurements_from_eeprom(int startidx = 0, int endidx = 512, bool abortifunvalid = true)
        {
            if (_myAppview.measurementthreadrunning == false)
            {
                Measurementscollector = new Thread(() => CollectmeasurementsThread(startidx, endidx, abortifunvalid));
                _myAppview.measurementthreadrunning = true;
                Measurementscollector.Start(); // GO!!!
            }
        }
        /// <summary>
        /// Same guard-and-start pattern as above, for reading event records by index.
        /// </summary>
        public void read_BRARETECEvents_from_eeprom(int startidx = 0, int endidx = 512, bool abortifunvalid = true)
        {
            if (_myAppview.BRARETECEventthreadrunning == false)
            {
                BRARETECEventscollector = new Thread(() => CollectACMEventsThread(startidx, endidx, abortifunvalid));
                _myAppview.BRARETECEventthreadrunning = true;
                BRARETECEventscollector.Start(); // GO!!!
            }
        }
        /// <summary>
        /// Tears down the connection in a fixed order. First it clears serialportopen, so every
        /// loop polling that flag stops. Then it stops the listener, the two collectors and the
        /// firmware thread. Finally it closes, disposes and forgets the port. The listener calls
        /// this method itself when a read fails, and the finalizer calls it too.
        /// </summary>
        public void closeserial()
        {
            _myAppview.serialportopen = false;
            // When the listener calls this, Abort on the current thread would throw immediately
            // and skip the cleanup below, and the wait loop would never end. So the listener is
            // aborted only from another thread.
            if (Seriallistener != null && Seriallistener != Thread.CurrentThread)
            {
                Seriallistener.Abort();
                // Busy-waits until the aborted listener has really stopped, so the port is not
                // closed and disposed while a read is still running on it.
                do
                {
                } while (Seriallistener.IsAlive);
                Seriallistener = null;
            }

            // abortCollectEvents, abortCollectMeasurements and abortfwdownload each reset their
            // progress and running flags, even when no thread exists.
            abortCollectEvents();

            abortCollectMeasurements();

            abortfwdownload();

            // The port is null when openserial was never called or the port was already closed;
            // only an existing port is closed and disposed.
            if(_myserialPort!=null)
            {
                _myserialPort.Close();
                _myserialPort.Dispose();
            }

            _myserialPort = null;
        }
        /// <summary>
        /// Appends one order and returns true, or returns false and discards it when the port is
        /// not flagged open. strorder is the text that is sent. ack is text that must appear in the
        /// received buffer. ackender, when not empty, must also appear somewhere after that ack.
        /// ordertype 1 marks a firmware line that signals success to downloadfw. waitloops is the
        /// number of listener passes without an answer before the order is sent again.
        /// </summary>
        public bool add_order_queue(string strorder, string ack, string ackender="", int ordertype=0, int waitloops=10)
        {
            if (_myAppview.serialportopen == true)
            {
                order postorder = new order();
                postorder.strorder = strorder;
                postorder.strack = ack;
                postorder.strackender = ackender;
                postorder.waitloops = waitloops;
                // Only 0 and 1 are mapped. Any other ordertype leaves isfworder at whatever value
                // order gives it by default.
                switch (ordertype)
                {
                    case 0: 
                        postorder.isfworder = false; 
                        break;
                    case 1: 
                        postorder.isfworder = true; 
                        break;
                    default: break;
                }

                // Locked because worker threads and the listener thread itself add orders while
                // the listener removes the head.
                lock (_myorders)
                {
                    _myorders.Add(postorder);
                }
                return true;
            }

            return false;
        }
  
        /// <summary>
        /// Creates the view model and the empty queue before checkarguments, because a -port
        /// argument makes checkarguments open the port at once, and that needs both.
        /// </summary>
        public BRARETECInterface()
        {
            _myAppview = new Appviewmodel();
            _myorders = new List<order>();
            checkarguments();
        }
        /// <summary>
        /// Runs closeserial when the object is finalized, so the threads are aborted and the port
        /// is released even without an explicit close.
        /// </summary>
        ~BRARETECInterface()
        {
            closeserial();
        }
        /// <summary>
        /// Reads command-line arguments as option/value pairs and opens the serial port when a
        /// -port option is present.
        /// </summary>
        void checkarguments()
        {
            dictionary = new Dictionary<string, string>();
            String[] arguments = Environment.GetCommandLineArgs();
            // Store the values from the command arguments in dictionary.
            for (int i = 1; i + 1 < arguments.Length; i += 2)
            {
                 // Dictionary.Add throws ArgumentException when an option appears twice. That
                 // throw is not caught here, so it leaves the constructor.
                 dictionary.Add(arguments[i], arguments[i + 1]);
            }
            String port = "";
            // Get the value of the commandline argument "-port" if exist.
            if (dictionary.TryGetValue("-port", out port))
            {
                try
                {
                    // openserial handles its own exceptions; the empty catch only covers anything
                    // that escapes it.
                    openserial(port);
                }
                catch
                {
                }
            }

           
            
           
        }

        /// <summary>
        /// Downloads the release listing from sURL and finds the first occurrence of sfilename. The
        /// full link name runs up to the next quote-and-bracket. Version numbers separated by
        /// underscores follow the prefix and end before ".msi". The method then compares them part
        /// by part with the dotted strversion of the running tool. If the server's version is
        /// newer, it asks the user and starts download_tool_server. Tool_online_checking is true
        /// only while the method runs. Any exception shows an error box unless bsilent is set.
        /// </summary>
        public void checktoolonlinethread(string sURL, string sfilename, string strversion, bool bsilent = false, int versiondigits = 4)
        {

            // Cleared first so a failed or incomplete check never leaves an earlier positive
            // result behind.
            _myAppview.Tool_online_available = false;
            _myAppview.Tool_online_checking = true;
            try
            {
                WebRequest request = WebRequest.Create(sURL);
                request.Credentials = new NetworkCredential("reader", "<password>");

                WebProxy proxy = new WebProxy("myproxy", 80);
                proxy.BypassProxyOnLocal = true;

                // The request goes through the system's default proxy settings.
                request.Proxy = WebProxy.GetDefaultProxy();
                Stream dataStream = request.GetResponse().GetResponseStream();
                // The listing is decoded as Windows-1252 (code page 1252) and read whole into one
                // string.
                StreamReader reader = new StreamReader(dataStream, Encoding.GetEncoding(1252));

                string strline = "";
                int retvalue;

                strline = reader.ReadToEnd();
                reader.Close();
                retvalue = strline.IndexOf(sfilename);

                // IndexOf gives -1 when the name is absent. Testing > 0 rather than >= 0 also
                // rejects a match at the very first character of the listing.
                if (retvalue > 0)
                {
                    int retend = 0;
                    // retend is measured from the match. Substring(retvalue, retend) therefore
                    // keeps the link name up to, but not including, the closing quote of the
                    // attribute.
                    retend = strline.Substring(retvalue).IndexOf("\">");
                    if (retend > 0)
                    {
                        // Four-part names. For prefix "Tool_" and listing text Tool_1_2_3_4.msi">,
                        // the name becomes Tool_1_2_3_4.msi and the loop below reads 1, 2, 3 and
                        // 4.
                        if (versiondigits == 4)
                        {
                            _myAppview.Tool_online_Filename = strline.Substring(retvalue, retend);
                            // Drops everything up to the end of the prefix, so the text now begins
                            // with the first version number.
                            strline = strline.Substring(retvalue + sfilename.Length);
                            retvalue = strline.IndexOf("_");

                            if (retvalue > 0)
                            {
                                // Convert.ToUInt32 throws on anything that is not a number. That
                                // sends control to the catch block and its error message rather
                                // than skipping the part.
                                _myAppview.Tool_online_Version_1 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                                strline = strline.Substring(retvalue + 1);
                                retvalue = strline.IndexOf("_");
                            }
                            if (retvalue > 0)
                            {
                                _myAppview.Tool_online_Version_2 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                                strline = strline.Substring(retvalue + 1);
                                retvalue = strline.IndexOf("_");
                            }
                            if (retvalue > 0)
                            {
                                _myAppview.Tool_online_Version_3 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                                strline = strline.Substring(retvalue + 1);
                                // The fourth number ends at ".msi" instead of at an underscore.
                                retvalue = strline.IndexOf(".msi");
                            }
                            if (retvalue > 0)
                            {
                                _myAppview.Tool_online_Version_4 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                            }

                        }
                        else if (versiondigits == 2)
                        {
                            // Two-part names such as Tool_3_7.msi give version 3.7. Parts 3 and 4
                            // are set to zero, so the four-part comparison below still works.
                            _myAppview.Tool_online_Filename = strline.Substring(retvalue, retend);
                            strline = strline.Substring(retvalue + sfilename.Length);
                            retvalue = strline.IndexOf("_");

                            if (retvalue > 0)
                            {
                                _myAppview.Tool_online_Version_1 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                                strline = strline.Substring(retvalue + 1);
                                retvalue = strline.IndexOf(".msi");
                            }
                            if (retvalue > 0)
                            {
                                _myAppview.Tool_online_Version_2 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                            }
                            _myAppview.Tool_online_Version_3=  0;
                            _myAppview.Tool_online_Version_4 = 0;
                        }
                        // An empty strversion skips the comparison and every message.
                        // Tool_online_available then stays false.
                        if (strversion.Length > 0)
                        {
                            uint currentversion1=0;
                            uint currentversion2 = 0;
                            uint currentversion3 = 0;
                            uint currentversion4 = 0;
                            if (versiondigits == 4)
                            {
                                // The local version must contain three dots, for example 1.2.3.4.
                                // With fewer dots, IndexOf returns -1, Substring throws, and the
                                // catch reports that the server could not be reached.
                                currentversion1 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                                strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                                currentversion2 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                                strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                                currentversion3 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                                strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                                currentversion4 = Convert.ToUInt32(strversion);
                            }
                            else if (versiondigits == 2)
                            {
                                currentversion1 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                                strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                                currentversion2 = Convert.ToUInt32(strversion);
                            }
                            _myAppview.Tool_online_available = false;
                            // A local version whose first three parts are all zero skips the
                            // comparison and all dialogs. The fourth part is not part of this
                            // test.
                            if (currentversion1 != 0 || currentversion2 != 0 || currentversion3 != 0)
                            {

                                if (_myAppview.Tool_online_Version_1 > currentversion1)
                                {
                                    _myAppview.Tool_online_available = true;
                                }
                                else if (_myAppview.Tool_online_Version_1 == currentversion1 && _myAppview.Tool_online_Version_2 > currentversion2)
                                {
                                    _myAppview.Tool_online_available = true;
                                }
                                else if (_myAppview.Tool_online_Version_1 == currentversion1 && _myAppview.Tool_online_Version_2 == currentversion2 && _myAppview.Tool_online_Version_3 > currentversion3)
                                {
                                    _myAppview.Tool_online_available = true;
                                }
                                else if (_myAppview.Tool_online_Version_1 == currentversion1 && _myAppview.Tool_online_Version_2 == currentversion2 && _myAppview.Tool_online_Version_3 == currentversion3 && _myAppview.Tool_online_Version_4 > currentversion4)
                                {
                                    _myAppview.Tool_online_available = true;
                                }
                                else if (bsilent == false)
                                {
                                    // Shown only when no part is newer and bsilent is false.
                                    MessageBox.Show("no new Tool available", "Update", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }

                                if (_myAppview.Tool_online_available)
                                {
                                    // When a newer version is found, the question is asked even
                                    // when bsilent is set; bsilent only suppresses the "no update"
                                    // and error boxes.
                                    MessageBoxResult result = MessageBox.Show("found new Tool " + _myAppview.Tool_online_Version + "\ninstall?", "Update", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // The listing URL doubles as the download base.
                                        // download_tool_server appends the link name to it as
                                        // plain text.
                                        download_tool_server(sURL);
                                    }
                                }

                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the fetch or parse, including number conversion and substring
                // errors, ends up here.
                if (bsilent == false)
                {
                    MessageBox.Show("Updateserverserver could not be acessed", "Tool update", MessageBoxButton.OK, MessageBoxImage.Error);
                }
                _myAppview.Tool_online_checking = false;
            }
            // Reached after the try and after the catch alike, so the checking flag is always
            // cleared.
            _myAppview.Tool_online_checking = false;

        }
 
       /// <summary>
       /// Runs the tool check on a new, unjoined thread and returns at once. The message boxes are
       /// shown from that thread.
       /// </summary>
       public void checktoolonline(string sURL, string sfilename, string strversion, bool bsilent = false, int versiondigits = 4)
        {
            Thread toolthread = new Thread(() => checktoolonlinethread(sURL, sfilename, strversion, bsilent, versiondigits));
            toolthread.Start();
        }
        /// <summary>
        /// Firmware counterpart of checktoolonlinethread. It looks for strFilename followed by
        /// three underscore-separated numbers ending before ".hex", and compares them with the
        /// device's firmware version as stored in the view model. Unlike the tool check, it always
        /// shows its result or error box.
        /// </summary>
        public void checkfwonlinethread(string sURL, string strFilename)
        {
            _myAppview.FW_online_available = false;
            _myAppview.FW_online_checking = true;
            try
            {
                WebRequest request = WebRequest.Create(sURL);
                request.Credentials = new NetworkCredential("reader", "<password>");

                WebProxy proxy = new WebProxy("myproxy", 80);
                proxy.BypassProxyOnLocal = true;

                request.Proxy = WebProxy.GetDefaultProxy();
                Stream dataStream = request.GetResponse().GetResponseStream();
                StreamReader reader = new StreamReader(dataStream, Encoding.GetEncoding(1252));

                string strline = "";
                int retvalue;
                strline = reader.ReadToEnd();
                reader.Close();
                retvalue = strline.IndexOf(strFilename);

                // As in the tool check, a match at position 0 counts as not found.
                if (retvalue > 0)
                {
                    int retend = 0;
                    retend = strline.Substring(retvalue).IndexOf("\">");
                    if (retend > 0)
                    {
                        // For prefix "FW_" and listing text FW_0_7_1.hex">, the stored name is
                        // FW_0_7_1.hex and the parts are 0, 7 and 1.
                        _myAppview.FW_online_Filename = strline.Substring(retvalue, retend);
                        strline = strline.Substring(retvalue + strFilename.Length);
                        retvalue = strline.IndexOf("_");

                        if (retvalue > 0)
                        {
                            _myAppview.FW_online_Version_1 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                            strline = strline.Substring(retvalue + 1);
                            retvalue = strline.IndexOf("_");
                        }
                        if (retvalue > 0)
                        {
                            _myAppview.FW_online_Version_2 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                            strline = strline.Substring(retvalue + 1);
                            retvalue = strline.IndexOf(".hex");
                        }
                        if (retvalue > 0)
                        {
                            _myAppview.FW_online_Version_3 = System.Convert.ToUInt32(strline.Substring(0, retvalue));
                        }
                        // Compares against FWVersionBRARETEC, the value updatestatus last stored
                        // in dotted form. An empty value, for example after BOOTLOADER,START
                        // cleared it, skips the comparison and all dialogs.
                        string strversion = _myAppview.FWVersionBRARETEC;
                        _myAppview.FW_online_available = false;
                        if (strversion.Length > 0)
                        {
                            // The device version needs exactly two dots, as in 0.6.9. Any other
                            // shape throws and ends in the error box.
                            uint currentversion1 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                            strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                            uint currentversion2 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                            strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                            uint currentversion3 = Convert.ToUInt32(strversion);

                            if (currentversion1 != 0 || currentversion2 != 0 || currentversion3 != 0)
                            {
                                // Nested ordered comparison. For example, online 0.7.1 against
                                // device 0.6.9 is newer at the second part; online 0.6.9 against
                                // 0.6.9 is not newer.
                                if (_myAppview.FW_online_Version_1 > currentversion1)
                                {
                                    _myAppview.FW_online_available = true;
                                }
                                else if (_myAppview.FW_online_Version_1 == currentversion1)
                                {
                                    if (_myAppview.FW_online_Version_2 > currentversion2)
                                    {
                                        _myAppview.FW_online_available = true;
                                    }
                                    else if (_myAppview.FW_online_Version_2 == currentversion2)
                                    {
                                        if (_myAppview.FW_online_Version_3 > currentversion3)
                                        {
                                            _myAppview.FW_online_available = true;
                                        }
                                    }
                                }

                                if (_myAppview.FW_online_available)
                                {
                                    MessageBoxResult result = MessageBox.Show("found new Firmware " + _myAppview.FW_online_Version + "\ndownload?", "Firmwareupdate", MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // Only downloads and loads the hex file; flashing is
                                        // started separately by startfwdownload.
                                        download_fw_server(sURL);
                                    }
                                }
                                else
                                {
                                    MessageBox.Show("no new Firmware available", "Firmwareupdate", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while fetching or parsing the listing shows this error box.
                MessageBox.Show("Firmwareserver could not be acessed", "FW update", MessageBoxButton.OK, MessageBoxImage.Error);
                _myAppview.FW_online_checking = false;
            }
            _myAppview.FW_online_checking = false;
        }
 
        /// <summary>
        /// Queues a fresh version query and then starts the check thread. The thread reads
        /// FWVersionBRARETEC only after fetching the listing, so it compares against whatever value
        /// updatestatus has stored by that time.
        /// </summary>
        public void checkfwonline(string sURL, string strFilename)
        {
            add_order_queue("FWVERSION,VALUE;", "FWVERSION", ";");
            Thread fwthread = new Thread(() => checkfwonlinethread(sURL, strFilename));
            fwthread.Start();
        }

        /// <summary>
        /// Downloads FW_online_Filename from strurl into a fixed subfolder of the user's local
        /// application data folder. When the download finishes, every line of the file is loaded
        /// into hex_fw_file, which downloadfw sends to the device.
        /// </summary>
        public void download_fw_server(string strurl)
        {

            string localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tordenex\\braretec");
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(localPath);


            string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tordenex\\braretec\\" + _myAppview.FW_online_Filename);
            // The file name comes from the server listing. A name such as ..\x.hex would resolve
            // outside the download folder, so such a name ends the method before anything is
            // fetched.
            if (!isinsidefolder(localPath, fileName))
            {
                return;
            }
            Uri address = new Uri(strurl + _myAppview.FW_online_Filename);
            using (WebClient client = new WebClient())
            {

                // ProgressPercentage runs from 0 to 100. Multiplying by 10 gives per mille, so 45
                // % is stored as 450, the same scale FW_Percent uses.
                client.DownloadProgressChanged += (o, e) => _myAppview.FW_Percent_online = Convert.ToUInt32(e.ProgressPercentage * 10);
                client.DownloadFileCompleted += (o, e) =>
                {
                    // On error or cancellation the handler returns before clearing hex_fw_file, so
                    // the previously loaded lines stay.
                    if (e.Error != null || e.Cancelled)
                    {
                        return;
                    }
                    Stream file = new FileStream(fileName, FileMode.Open);
                    // Cleared before loading, so lines from an earlier file are not mixed in.
                    _myAppview.hex_fw_file.Clear();
                    using (StreamReader reader = new StreamReader(file))
                    {
                        string line;
                        do
                        {
                            line = reader.ReadLine();
                            if (line != null)
                            {
                                _myAppview.hex_fw_file.Add(line);
                            }
                        } while (line != null);
                    }
                    // The path is stored only after all lines have been loaded.
                    _myAppview.path_fw_file = fileName;
                    file.Close();
                };
                // Starts the download in the background and returns at once. The two handlers
                // above do the rest.
                client.DownloadFileAsync(address, fileName);
            }
        }
         
        /// <summary>
        /// Downloads Tool_online_Filename from the given base URL into the same local folder. When
        /// it finishes, it closes the serial connection and hands the file to the shell to open.
        /// </summary>
        public void download_tool_server(string path)
        {

            string localPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tordenex\\braretec");
            Directory.CreateDirectory(localPath);

            string fileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tordenex\\braretec\\" + _myAppview.Tool_online_Filename);
            if (!isinsidefolder(localPath, fileName))
            {
                return;
            }
            Uri address = new Uri(path + _myAppview.Tool_online_Filename);
            using (WebClient client = new WebClient())
            {

                // Same per-mille scaling as the firmware download, stored in Tool_Percent_online.
                client.DownloadProgressChanged += (o, e) => _myAppview.Tool_Percent_online=Convert.ToUInt32( e.ProgressPercentage * 10);
                client.DownloadFileCompleted += (o, e) =>
                {
                    if (e.Error != null || e.Cancelled)
                    {
                        return;
                    }
                    // The port and all worker threads are shut down before the downloaded file is
                    // opened.
                    closeserial();
                    // Opens the file through its associated program; for an .msi file, that starts
                    // the installer.
                    System.Diagnostics.Process.Start(fileName);
                };
                client.DownloadFileAsync(address, fileName);
            }
        }

        /// <summary>
        /// Returns true only if file resolves to a path inside folder. Appending the separator
        /// stops a sibling with a longer name from matching. Folder C:\d\x gives base C:\d\x\, so
        /// C:\d\xy\f is rejected, and C:\d\x\..\y.msi resolves to C:\d\y.msi and is rejected too.
        /// The comparison ignores case.
        /// </summary>
        private static bool isinsidefolder(string folder, string file)
        {
            string basepath = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(file).StartsWith(basepath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Queues the erase command and then starts downloadfw on a fresh thread, unless a download
        /// is already flagged. The erase order sits in the queue ahead of the first hex line, so
        /// the device handles it first.
        /// </summary>
        public void startfwdownload()
        {
            // Here the ack is the command text itself with no ender, so the listener treats the
            // device echoing FW,ER; as success.
            add_order_queue("FW,ER;", "FW,ER;", "");
            if (fwupdatethread==null)
            {
               fwupdatethread = new Thread(downloadfw); 
            }

            // A Thread object cannot be restarted, so a thread that has finished is replaced with
            // a new one.
            if (fwupdatethread.IsAlive == false)
            {
                fwupdatethread = new Thread(downloadfw);
            }
            if (_myAppview.FW_download == false)
            {
                _myAppview.FW_lineerror = true;
                _myAppview.FW_linesuccess = false;
                _myAppview.FW_download = true;
                _myAppview.FW_currentline = 0;
                _myAppview.FW_Percent = 0;
                fwupdatethread.Start(); // GO!!!

            }
        }
        /// <summary>
        /// Aborts the firmware thread only while a download is flagged. Then it resets the
        /// handshake and progress fields to the same starting values startfwdownload uses.
        /// </summary>
        public void abortfwdownload()
        {
            if (fwupdatethread != null)
            {
                if (_myAppview.FW_download)
                {
                    fwupdatethread.Abort();
                }
            }
            _myAppview.FW_lineerror = true;
            _myAppview.FW_linesuccess = false;
            _myAppview.FW_download = false;
            _myAppview.FW_currentline = 0;
            _myAppview.FW_Percent = 0;
        }
        /// <summary>
        /// Sends hex_fw_file to the device one line at a time. It waits between lines for the
        /// listener to set FW_linesuccess (the line was echoed) or FW_lineerror (the line was sent
        /// six times with no echo). On success it moves to the next line; on error it sends the
        /// same line again. After the last line it queues the reset command, clears the flags and
        /// raises the done event. The loop also ends when the port closes.
        /// </summary>
        private void downloadfw()
        {
            while (_myAppview.serialportopen == true && _myAppview.FW_download == true)
            {
                if(_myAppview.FW_download == true)
                { 
                    // With both flags false, the line just queued is still in flight, and the loop
                    // only sleeps.
                    if (_myAppview.FW_linesuccess == true || _myAppview.FW_lineerror == true)
                    {
                        if (_myAppview.FW_linesuccess == true)
                        {
                            _myAppview.FW_currentline++;
                            _myAppview.FW_Percent = System.Convert.ToUInt32(_myAppview.FW_currentline * 1000 / _myAppview.hex_fw_file.Count);
                        }

                        // Reaching the line count means every line has been sent or skipped.
                        if (_myAppview.FW_currentline >= _myAppview.hex_fw_file.Count)
                        {
                            add_order_queue("FW,RST;", "FW,RST;", "");
                            _myAppview.FW_download = false;
                            _myAppview.FW_currentline = 0;
                            _myAppview.FW_Percent = 0;

                            OnFWUpdatedoneEvent();
                            // continue re-tests the loop condition. FW_download is now false, so
                            // the thread ends here.
                            continue;
                        }
                        // Both flags are cleared before the next line is queued, so the next
                        // success or error the listener sets refers to that line.
                        _myAppview.FW_linesuccess = false;
                        _myAppview.FW_lineerror = false;
                        string line = _myAppview.hex_fw_file[_myAppview.FW_currentline];
                        // Lines shorter than 9 characters cannot hold the Intel HEX header. They
                        // are treated as done and skipped.
                        if (line.Length < 9)
                        {
                            _myAppview.FW_linesuccess = true;
                            continue;
                        }

                        // Intel HEX lines have the form :LLAAAATT…; characters 1–2 are the byte
                        // count, 3–6 the address and 7–8 the record type, all hexadecimal.
                        string startbyte = line.Substring(1, 2);
                        System.Convert.ToInt32(startbyte, 16);

                        startbyte = line.Substring(3, 4);
                        System.Convert.ToUInt16(startbyte, 16);

                        startbyte = line.Substring(7, 2);
                        // Convert.ToByte throws on non-hex text. No catch surrounds this call, so
                        // such a line ends the firmware thread.
                        int type = System.Convert.ToByte(startbyte, 16);
                        // Type 0 is a data record. Only data records are sent, wrapped as
                        // FW,HEX,<line>;.
                        if (type == 0)
                        {
                            string fwline = "FW,HEX,";
                            fwline += line;
                            fwline += ";";

                            // The ack is the whole command, and ordertype 1 marks the order as a
                            // firmware line. When the device echoes it, the listener sets
                            // FW_linesuccess and clears its input buffer.
                            add_order_queue(fwline, fwline, "", 1);

                            continue;
                        }
                        else
                        {
                            // Other record types, such as end-of-file or extended-address records,
                            // are marked done without being sent.
                            _myAppview.FW_linesuccess = true;

                            continue;
                        }
                    }
                }

                // Reached only while a line is in flight, because every branch that changes state
                // uses continue.
                Thread.Sleep(20);
            }
        }
        /// <summary>
        /// Parses one measurement from comma-separated fields in a fixed order into the caller's
        /// Messung: six raw ADC readings, five values divided by 10, year, month, day, hour,
        /// minute, second, temperature divided by 100, WV number and error code. A live result ends
        /// at the semicolon after the error code. A stored one (fromeeprom) continues with a check
        /// value and the storage index. A field that fails to convert sets success false, and
        /// parsing goes on with the next field.
        /// </summary>
        bool analyzemeasurement(ref Messung _mymeasurement, string statusstring, bool fromeeprom = false)
        {
            bool success = true;
            int position = statusstring.IndexOf(",");
            // A field is read only when a comma follows it at position > 0. An empty field gives
            // position 0, so the string is not advanced. Every later comma-ended field then finds
            // the same comma at 0 and is skipped too, and the zero date that results makes the
            // DateTime constructor throw, so success becomes false.
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_probe_LED = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                { success = false;};
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_probe_UV = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {

                {
                    try
                    {
                        _mymeasurement.MEASUREMENT_ADC_probe_UV_Lampintensity = System.Convert.ToInt32(statusstring.Substring(0, position));
                    }
                    catch (Exception ) 
                    {
                        success = false; 
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {

                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_LED = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false; ;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_UV = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_UV_Lampintensity = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // Converted as unsigned and divided by 10, so "1234" becomes 123.4 and a
                    // negative value fails the conversion.
                    _mymeasurement.MEASUREMENT_SSK_550 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_SSK_264 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_SAK_254 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_csb = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_bsb = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            // Date parts stay 0 when their field is missing. DateTime rejects month or day 0,
            // which makes the measurement invalid.
            UInt16 year = 0;
            UInt16 month = 0;
            UInt16 day = 0;
            UInt16 hour = 0;
            UInt16 min = 0;
            UInt16 second = 0;

            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    year = System.Convert.ToUInt16(statusstring.Substring(0, position));
                    // The device sends a two-digit year, for example 24 becomes 2024.
                    year += 2000;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    month = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    day = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    hour = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    min = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    second = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            try
            {
                // Also fails for impossible dates such as day 31 in month 2; every other field
                // keeps its parsed value.
                _mymeasurement.MEASUREMENT_Time = new DateTime(year, month, day, hour, min, second);
            }
            catch (Exception ) 
            { 
                success = false;
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // Unsigned hundredths: "2150" becomes 21.5. A negative temperature text fails
                    // the conversion.
                    _mymeasurement.MEASUREMENT_temperature = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 100;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // Kept as text without conversion. If this field is empty, parsing stops
                    // advancing as described above.
                    _mymeasurement.MEASUREMENT_WVNummer = statusstring.Substring(0, position);
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            // A live result ends at the semicolon after the error code. A stored record still has
            // two more fields, so the error code ends at a comma instead.
            if (fromeeprom)
            { position = statusstring.IndexOf(","); }
            else
            {
                position = statusstring.IndexOf(";");
            }
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_Error = Convert.ToUInt32(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            if (fromeeprom)
            {
                position = statusstring.IndexOf(",");
                if (position > 0)
                {
                    try
                    {
                        _mymeasurement.MEASUREMENT_tempvalue = Convert.ToUInt32(statusstring.Substring(0, position));
                        // A stored record is accepted only if this field equals 66. Any other
                        // value makes the method return false, and updatestatus then discards the
                        // record.
                        if (_mymeasurement.MEASUREMENT_tempvalue != 66)
                        {
                            success = false;
                        }
                    }
                    catch (Exception ) 
                    {
                        success = false;
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
                position = statusstring.IndexOf(";");
                if (position > 0)
                {
                    try
                    {
                        // The storage slot the record came from. updatestatus uses it to drop
                        // duplicate records.
                        _mymeasurement.MEASUREMENT_EEPROM_index = Convert.ToUInt32(statusstring.Substring(0, position));
                    }
                    catch (Exception ) 
                    {
                        success = false;
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
            }
            return success;
        }
        /// <summary>
        /// Same parsing as analyzemeasurement, with three firmware version numbers in front. After
        /// the WV number it reads a csb gain divided by 1000 and a csb offset divided by 100,
        /// before the error code. It also accepts an empty WV number field without losing the
        /// fields after it.
        /// </summary>
        bool analyzemeasurementextendet(ref Messung _mymeasurement, string statusstring, bool fromeeprom = false)
        {
            bool success = true;
            int position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // The three leading fields are the firmware version parts of the unit that
                    // stored the measurement, each read as UInt16.
                    _mymeasurement.MEASUREMENT_fw1 = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception) { success = false; };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_fw2 = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception) { success = false; };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_fw3 = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception)
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_probe_LED = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception) { success = false; };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_probe_UV = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception) 
                {
                    success = false;
                };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {

                {
                    try
                    {
                        _mymeasurement.MEASUREMENT_ADC_probe_UV_Lampintensity = System.Convert.ToInt32(statusstring.Substring(0, position));
                    }
                    catch (Exception)
                    {
                        success = false;
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {

                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_LED = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception)
                {
                    success = false; ;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_UV = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception)
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_ADC_ref_UV_Lampintensity = System.Convert.ToInt32(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_SSK_550 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_SSK_264 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_SAK_254 = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_csb = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_bsb = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 10;
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            UInt16 year = 0;
            UInt16 month = 0;
            UInt16 day = 0;
            UInt16 hour = 0;
            UInt16 min = 0;
            UInt16 second = 0;

            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    year = System.Convert.ToUInt16(statusstring.Substring(0, position));
                    year += 2000;
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    month = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    day = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    hour = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    min = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    second = System.Convert.ToUInt16(statusstring.Substring(0, position));
                }
                catch (Exception )
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            try
            {
                _mymeasurement.MEASUREMENT_Time = new DateTime(year, month, day, hour, min, second);
            }
            catch (Exception ) 
            { 
                success = false;
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_temperature = (float)System.Convert.ToUInt32(statusstring.Substring(0, position)) / 100;
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_WVNummer = statusstring.Substring(0, position);
                }
                catch (Exception ) 
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }
            else if (position == 0)
            {
                // An empty WV number is stored as an empty string and its comma is skipped, so the
                // fields after it still line up.
                _mymeasurement.MEASUREMENT_WVNummer = "";
                statusstring = statusstring.Substring(1);
            }

            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // Parsed as float, so decimals and negative values are accepted. "1250"
                    // becomes 1.25.
                    _mymeasurement.MEASUREMENT_csb_gain = System.Convert.ToSingle(statusstring.Substring(0, position)) / 1000;
                }
                catch (Exception) { success = false; };
                statusstring = statusstring.Substring(position + 1);
            }
            position = statusstring.IndexOf(",");
            if (position > 0)
            {
                try
                {
                    // Hundredths: "-350" becomes -3.5.
                    _mymeasurement.MEASUREMENT_csb_offset = System.Convert.ToSingle(statusstring.Substring(0, position)) / 100;
                }
                catch (Exception)
                {
                    success = false;
                }
                statusstring = statusstring.Substring(position + 1);
            }

            if (fromeeprom)
            { position = statusstring.IndexOf(","); }
            else
            {
                position = statusstring.IndexOf(";");
            }
            if (position > 0)
            {
                try
                {
                    _mymeasurement.MEASUREMENT_Error = Convert.ToUInt32(statusstring.Substring(0, position));
                }
                catch (Exception) { success = false; }
                statusstring = statusstring.Substring(position + 1);
            }
            if (fromeeprom)
            {
                position = statusstring.IndexOf(",");
                if (position > 0)
                {
                    try
                    {
                        _mymeasurement.MEASUREMENT_tempvalue = Convert.ToUInt32(statusstring.Substring(0, position));
                        if (_mymeasurement.MEASUREMENT_tempvalue != 66)
                        {
                            success = false;
                        }
                    }
                    catch (Exception ) 
                    {
                        success = false;
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
                position = statusstring.IndexOf(";");
                if (position > 0)
                {
                    try
                    {
                        _mymeasurement.MEASUREMENT_EEPROM_index = Convert.ToUInt32(statusstring.Substring(0, position));
                    }
                    catch (Exception ) 
                    {
                        success = false;
                    }
                    statusstring = statusstring.Substring(position + 1);
                }
            }
            return success;
        }
        /// <summary>
        /// Decodes one received frame. The listener passes the text only up to and including the
        /// first semicolon, so each call sees exactly one terminator, at the end. The checks below
        /// run one after another and do not exclude each other. Many of them cut statusstring down
        /// to the text after their key, so later checks see only that remainder. Checks written as
        /// == 0 need their key to start the remaining text.
        /// </summary>
        private void updatestatus(string statusstring)
        {
            int retvalue;
            // The pump, UV and LED on/off flags follow whichever state word appears in the frame.
            retvalue = statusstring.IndexOf("P1,ON;");
            if (retvalue >= 0)
            {
                _myAppview.P1isON = true;
            }
            
            retvalue = statusstring.IndexOf("P1,OFF;");
            if (retvalue >= 0)
            {
                _myAppview.P1isON = false;
            }
            retvalue = statusstring.IndexOf("P2,ON;");
            if (retvalue >= 0)
            {
                _myAppview.P2isON = true;
            }
            retvalue = statusstring.IndexOf("P2,OFF;");
            if (retvalue >= 0)
            {
                _myAppview.P2isON = false;
            }
            retvalue = statusstring.IndexOf("UV,ON;");
            if (retvalue >= 0)
            {
                _myAppview.UVisON = true;
            }
            retvalue = statusstring.IndexOf("UV,OFF;");
            if (retvalue >= 0)
            {
                _myAppview.UVisON = false;
            }
            // Matched without the semicolon, so any frame containing LED1,ON sets the flag.
            retvalue = statusstring.IndexOf("LED1,ON");
            if (retvalue >= 0)
            {
                _myAppview.LED1isON = true;
            }
            retvalue = statusstring.IndexOf("LED1,OFF;");
            if (retvalue >= 0)
            {
                _myAppview.LED1isON = false;
            }
            retvalue = statusstring.IndexOf("LED2,ON;");
            if (retvalue >= 0)
            {
                _myAppview.LED2isON = true;
            }
            retvalue = statusstring.IndexOf("LED2,OFF;");
            if (retvalue >= 0)
            {
                _myAppview.LED2isON = false;
            }

            // Answers the bootloader's request by sending the same text back, and waits for the
            // READY form of it.
            retvalue = statusstring.IndexOf("BOOTLOADER,FW_SERIAL;");
            if (retvalue >= 0)
            {
                add_order_queue("BOOTLOADER,FW_SERIAL;", "BOOTLOADER,FW_SERIAL,READY;", "");
             
            }
            // The bootloader is ready for a transfer. It is then asked for its version, and the
            // reply is matched by FW,BOOT below.
            retvalue = statusstring.IndexOf("BOOTLOADER,FW_SERIAL,READY;");
            if (retvalue >= 0)
            {
                _myAppview.state_FW_transfer_ready = true;
                add_order_queue("FW,VERSION;", "FW,BOOT", "");

            }
            // The device restarted into its bootloader. The application version is cleared, so
            // firmware checks skip the comparison until a new FWVERSION reply arrives.
            retvalue = statusstring.IndexOf("BOOTLOADER,START;");
            if (retvalue >= 0)
            {
                _myAppview.FWVersionBRARETEC = "";
                _myAppview.state_FW_transfer_ready = false;
                _myAppview.state_Bootloader = true;
                _myAppview.state_Program = false;
            }
            // The bootloader handed over to the application firmware.
            retvalue = statusstring.IndexOf("BOOTLOADER,EXIT;");
            if (retvalue >= 0)
            {
                _myAppview.state_FW_transfer_ready = false;
                _myAppview.state_Bootloader = false;
                _myAppview.state_Program = true;
            }

            // After a restart the bootloader version is cleared and the application version is
            // queried again.
            retvalue = statusstring.IndexOf("RESTART,");
            if (retvalue >= 0)
            {
                _myAppview.FWVersionBootloader = "";
                add_order_queue("FWVERSION,VALUE;", "FWVERSION", "");

            }
            retvalue = statusstring.IndexOf("FW,BOOT,");
            if (retvalue >= 0)
            {
                // 8 is the length of "FW,BOOT,". For example, FW,BOOT,1,2,0; gives bootloader
                // version "1.2.0".
                statusstring = statusstring.Substring(retvalue + 8);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.FWVersionBootloader = statusstring.Substring(0, retvalue);
                        _myAppview.FWVersionBootloader = _myAppview.FWVersionBootloader.Replace(',', '.');
                    }
                    catch (Exception )
                    {
                    }

                }

            }
            // 10 is the length of "FWVERSION,". For example, FWVERSION,0,6,3; is stored as "0.6.3"
            // and then split again below.
            retvalue = statusstring.IndexOf("FWVERSION,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 10);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.FWVersionBRARETEC = statusstring.Substring(0, retvalue);
                        _myAppview.FWVersionBRARETEC= _myAppview.FWVersionBRARETEC.Replace(',', '.');


                        string strversion = _myAppview.FWVersionBRARETEC;
                        uint currentversion1 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                        strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                        uint currentversion2 = Convert.ToUInt32(strversion.Substring(0, strversion.IndexOf(".")));
                        strversion = strversion.Substring(strversion.IndexOf(".") + 1);
                        uint currentversion3 = Convert.ToUInt32(strversion);

                        // Old firmware is assumed to be the M variant: major 0 with minor below 6,
                        // or minor 6 with patch up to 4. So 0.5.9 and 0.6.3 qualify, and 0.6.5
                        // does not. A later FWTYPE reply overwrites this guess.
                        if ((currentversion1 == 0)  && (currentversion2 <= 6) )
                        {
                            if ((currentversion3 <= 4)  || (currentversion2 < 6))
                            {
                                _myAppview.FWTypeBRARETEC = "BRARETEC-M";
                            }
                        }
                    }
                    catch (Exception )
                    {
                    }

                }

            }   
            // 7 is the length of "FWTYPE,". The text up to the semicolon is stored unchanged.
            retvalue = statusstring.IndexOf("FWTYPE,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 7);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.FWTypeBRARETEC = statusstring.Substring(0, retvalue);

                        }
                    catch (Exception )
                    {
                    }

                }

            }
            retvalue = 0;
            // The ADC readings come from the polling orders the listener queues when the queue is
            // empty. Each is stored as a signed integer.
            retvalue = statusstring.IndexOf("ADC1,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 5);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.ADC1value = Convert.ToInt32(statusstring.Substring(0, retvalue));

                    }
                    catch (Exception )
                    {
                    }

                }
            }
            retvalue = statusstring.IndexOf("ADC2,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 5);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.ADC2value = Convert.ToInt32(statusstring.Substring(0, retvalue));

                    }
                    catch (Exception )
                    {
                    }

                }
            }
            retvalue = statusstring.IndexOf("ADC3,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 5);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.ADC3value = Convert.ToInt32(statusstring.Substring(0, retvalue));

                    }
                    catch (Exception )
                    {
                    }

                }
            }
            // Signed hundredths: TEMP,2150; becomes 21.5.
            retvalue = statusstring.IndexOf("TEMP,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 5);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        int value = Convert.ToInt32(statusstring.Substring(0, retvalue));
                        _myAppview.temperature = Convert.ToSingle(value) / 100;
                    }
                    catch (Exception )
                    {
                    }

                }
            }
            // RTC,year,month,day,hour,minute,second; each part is stored as an unsigned integer. A
            // conversion error stops the remaining parts, but those already stored keep their new
            // values.
            retvalue = statusstring.IndexOf("RTC,");
            if (retvalue >= 0)
            {
                {
                    try
                    {
                        statusstring = statusstring.Substring(retvalue + 4);
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            _myAppview.year = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);

                        }
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            _myAppview.month = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            _myAppview.day = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            _myAppview.hour = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            _myAppview.minute = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(",");
                        // The second is the last field, so it ends at the semicolon unless another
                        // comma follows it.
                        if (retvalue == -1)
                        {
                            retvalue = statusstring.IndexOf(";");
                        }
                        if (retvalue > 0)
                        {
                            _myAppview.second = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                    }
                    catch (Exception ) { }
                }
            }

            retvalue = statusstring.IndexOf("ID,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 3);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        // Values above 65535 or non-numeric text are caught and ignored.
                        _myAppview._Deviceparameter.CloudID = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                    }
                    catch (Exception )
                    {
                    }

                }
            }
            retvalue = statusstring.IndexOf("SERIAL,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 7);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.Seriennummer = statusstring.Substring(0, retvalue);
                    }
                    catch (Exception )
                    {
                    }
                }
            }


            retvalue = statusstring.IndexOf("LCDSCREENSAVER");
            if (retvalue >= 0)
            {
                // 15 skips "LCDSCREENSAVER" plus the comma that follows it.
                statusstring = statusstring.Substring(retvalue + 15);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview._Deviceparameter.LCD_Screensaver= statusstring.Substring(0, retvalue);
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            retvalue = statusstring.IndexOf("LCDSCREEN,0,0,");
            if (retvalue >= 0)
            {
                // 14 is the length of "LCDSCREEN,0,0,"; the same offset is used for rows 1 and 2.
                statusstring = statusstring.Substring(retvalue + 14);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview._Deviceparameter.LCD_Text_0_0 = statusstring.Substring(0, retvalue);
                    }
                    catch (Exception ) 
                    {
                    }
                }
            }
            retvalue = statusstring.IndexOf("LCDSCREEN,0,1,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 14);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview._Deviceparameter.LCD_Text_0_1 = statusstring.Substring(0, retvalue);
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            retvalue = statusstring.IndexOf("LCDSCREEN,0,2,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 14);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview._Deviceparameter.LCD_Text_0_2 = statusstring.Substring(0, retvalue);
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            // Strips "PARAM," and then matches the parameter name only at the start of the
            // remainder. Once one name has matched and the text has been cut to its value, the
            // names checked after it no longer match.
            retvalue = statusstring.IndexOf("PARAM,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 6);

                retvalue = statusstring.IndexOf("UVPREHEATING,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 13);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Timing and on-time parameters are stored as unsigned integers
                            // without scaling.
                            _myAppview._Deviceparameter.PARAM_UV_preheating = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) { }
                    }
                }
                retvalue = statusstring.IndexOf("UVMEASUREMENTDELAY,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 19);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_UV_measurementdly = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception )
                        {
                        }

                    }
                }
                retvalue = statusstring.IndexOf("LEDMEASUREMENTDELAY,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 20);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_LED_measurementdly = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception )
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("ONTIMEP1,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_P1_ontime = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("ONTIMEP2,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_P2_ontime = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("CSBGAIN,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 8);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Gains are sent as thousandths: 1250 becomes 1.25.
                            _myAppview._Deviceparameter.PARAM_CSB_GAIN = Convert.ToSingle(statusstring.Substring(0, retvalue))/1000;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("BSBGAIN,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 8);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_BSB_GAIN = Convert.ToSingle(statusstring.Substring(0, retvalue))/1000;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("SSK254GAIN,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 11);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_SSK254_GAIN = Convert.ToSingle(statusstring.Substring(0, retvalue))/1000;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("SSK550GAIN,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 11);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_SSK550_GAIN = Convert.ToSingle(statusstring.Substring(0, retvalue))/1000;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
   
                retvalue = statusstring.IndexOf("CSBOFFSET,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 10);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Offsets are sent as hundredths: 350 becomes 3.5.
                            _myAppview._Deviceparameter.PARAM_CSB_OFFSET = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("BSBOFFSET,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 10);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_BSB_OFFSET = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("SAK254LIMIT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 12);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Upper and lower limits are also hundredths: 2500 becomes 25.0.
                            _myAppview._Deviceparameter.PARAM_SAK254_MAX_LIMIT = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("CSBLIMIT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_CSB_MAX_LIMIT = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) 
                        {
                        }
                    }

                }
                retvalue = statusstring.IndexOf("BSBLIMIT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_BSB_MAX_LIMIT = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("CSBMINLIMIT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 12);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_CSB_MIN_LIMIT = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("BSBMINLIMIT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 12);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_BSB_MIN_LIMIT = Convert.ToSingle(statusstring.Substring(0, retvalue))/100;
                        }
                        catch (Exception )
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("RESULTLINE1,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 12);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Result-line choices are stored as UInt16 without scaling.
                            _myAppview._Deviceparameter.PARAM_RESULT_LINE1 = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("RESULTLINE2,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 12);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_RESULT_LINE2 = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }

                retvalue = statusstring.IndexOf("SERVICEINT,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 11);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            // Service values are stored as UInt16. Because the checks need the
                            // name at the start, SERVICEWARNING, does not match
                            // SERVICEDAYSWARNING,.
                            _myAppview._Deviceparameter.PARAM_SERVICE_INTERVALL = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("SERVICEDAYSWARNING,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 19);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_SERVICE_WARNING_DAYS_LIMIT = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                retvalue = statusstring.IndexOf("SERVICEWARNING,");
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 15);
                    retvalue = statusstring.IndexOf(";");
                    if (retvalue > 0)
                    {
                        try
                        {
                            _myAppview._Deviceparameter.PARAM_SERVICE_WARNINGLIMIT = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                        }
                        catch (Exception ) 
                        {
                        }
                    }
                }
                // The modem and WV-number switches are word values. A key is accepted only when it
                // starts the text after "PARAM,".
                retvalue = statusstring.IndexOf("MODEM,PRESENT");
                if (retvalue == 0)
                {
                    _myAppview._Deviceparameter.PARAM_Modempresent = true;
                }
                retvalue = statusstring.IndexOf("MODEM,ABSENT");
                if (retvalue == 0)
                {
                    _myAppview._Deviceparameter.PARAM_Modempresent = false;
                }
                retvalue = statusstring.IndexOf("WVNUMBER,ON");
                if (retvalue == 0)
                {
                    _myAppview._Deviceparameter.PARAM_WVNumberactive = true;
                }
                retvalue = statusstring.IndexOf("WVNUMBER,OFF");
                if (retvalue == 0)
                {
                    _myAppview._Deviceparameter.PARAM_WVNumberactive = false;
                }
            }

            retvalue = statusstring.IndexOf("STATE,SERVICECOUNTER,");
            // Unlike most keys, this one must start the whole frame. The stored value is the
            // number of measurements since the last service.
            if (retvalue == 0)
            {
                statusstring = statusstring.Substring(retvalue + 21);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.PARAM_SERVICE_MEASUREMENTS_SINCE_SERVICE = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                    }
                    catch (Exception )
                    {
                    }
                }
            }
            retvalue = statusstring.IndexOf("MEASUREMENTSTEP,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 16);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        // Unsigned number of the current step of a running measurement.
                        _myAppview.measurementstep = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                    }
                    catch (Exception )
                    {
                    }
                }

            }
            // Live measurement result. The text after "EXTENDET," goes to the extended parser,
            // which also reads firmware, gain and offset fields. Both parsers write straight into
            // mylastmeasurement and ignore their success result.
            retvalue = statusstring.IndexOf("MEASUREMENT,RESULTS,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 20);
                retvalue = statusstring.IndexOf("EXTENDET,");
                if (retvalue >= 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    analyzemeasurementextendet(ref _myAppview.mylastmeasurement, statusstring);
                }
                else
                {
                    analyzemeasurement(ref _myAppview.mylastmeasurement, statusstring);
                }

             }
            // Stored measurement sent while reading stored data. It is parsed into a new object
            // and kept only if the parser returns true, which includes the check value being 66.
            retvalue = statusstring.IndexOf("MEASUREMENT,EEPROM,");
            if (retvalue >= 0)
            {
                Messung dest = new Messung();
                bool ok = false;
                



                statusstring = statusstring.Substring(retvalue + 19);
                retvalue = statusstring.IndexOf("EXTENDET,");
                if (retvalue >= 0)
                {
                    statusstring = statusstring.Substring(retvalue + 9);
                    ok=analyzemeasurementextendet(ref dest, statusstring,true);
                }
                else
                {
                    ok=analyzemeasurement(ref dest, statusstring,true);

                }




                if (ok == true)
                {
                    {
                        bool duplicate = false;
                        // Linear search by storage index. A record whose index is already in the
                        // list is dropped, so asking for the same slot twice adds it only once.
                        foreach (Messung zw in _myAppview._myMeasurements)
                        {
                            if (zw.MEASUREMENT_EEPROM_index == dest.MEASUREMENT_EEPROM_index)
                            {
                                duplicate = true;
                            }
                        }
                        if (duplicate == false)
                        {
                            _myAppview._myMeasurements.Add(dest);
                        }

                    }

                }
            }
                // Reply to EEPROM,ELEMENTS,VALUE;. CollectmeasurementsThread waits for this to
                // change from -1.
                retvalue = statusstring.IndexOf("EEPROM,ELEMENTS,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 16);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.EEPROMElements = Convert.ToInt32(statusstring.Substring(0, retvalue));
                    }
                    catch (Exception )
                    {
                    }
                }

            }
            // Reply to EEPROM,CURRENT,VALUE;. CollectmeasurementsThread counts backwards from this
            // slot.
            retvalue = statusstring.IndexOf("EEPROM,CURRENT,");
            if (retvalue >= 0)
            {
                statusstring = statusstring.Substring(retvalue + 15);
                retvalue = statusstring.IndexOf(";");
                if (retvalue > 0)
                {
                    try
                    {
                        _myAppview.EEPROMCurrent = Convert.ToInt32(statusstring.Substring(0, retvalue));
                    }
                    catch (Exception )
                    {
                    }
                }

            }

            retvalue = statusstring.IndexOf("EVENTRECORDER,");
            if (retvalue >= 0)
            {
                // The whole frame from the key on, including EVENTRECORDER itself, goes to
                // parserecordstring. The record is kept only when that returns true and its index
                // is not yet in the list.
                statusstring = statusstring.Substring(retvalue );

                BRARETECRecorderRecord destrecord = new BRARETECRecorderRecord();
                if (destrecord.parserecordstring(statusstring))
                {
                    {
                        bool duplicate = false;
                        foreach (BRARETECRecorderRecord zw in _myAppview._MyBRARETECRecorderRecords)
                        {
                            if (zw.BRARETEC_Eventrecorder_Index == destrecord.BRARETEC_Eventrecorder_Index)
                            {
                                duplicate = true;
                            }
                        }
                        if (duplicate == false)
                        {
                            _myAppview._MyBRARETECRecorderRecords.Add(destrecord);
                        }

                    }

                }
            }
            retvalue = statusstring.IndexOf("MODEM,DATA,");
            if (retvalue == 0)
            {
                statusstring = statusstring.Substring(retvalue + 11);
                retvalue = statusstring.IndexOf(";");
                // Modem text is appended, not replaced, so output builds up across frames until
                // clearmodemoutput empties it. The frame always ends in a semicolon, so the
                // substring length is never negative.
                _myAppview.modemoutput += statusstring.Substring(0, retvalue);
            }
            retvalue = statusstring.IndexOf("MODEM,AUTODATA,");
            if (retvalue == 0)
            {
                statusstring = statusstring.Substring(retvalue + 15);
                retvalue = statusstring.IndexOf(";");
                _myAppview.modemoutput += statusstring.Substring(0, retvalue);
            }
            retvalue = statusstring.IndexOf("SERVICE,DATE,");
            {
                if (retvalue == 0)
                {
                    try
                    {
                        UInt16 year = 0;
                        UInt16 month = 0;
                        UInt16 day = 0;
                        statusstring = statusstring.Substring(retvalue + 13);
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            year = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(",");
                        if (retvalue > 0)
                        {
                            month = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }
                        retvalue = statusstring.IndexOf(";");
                        if (retvalue > 0)
                        {
                            day = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                            statusstring = statusstring.Substring(retvalue + 1);
                        }

                        // The two-digit year is offset by 2000. DateTime throws for impossible
                        // dates, and the catch keeps the previous service date.
                        _myAppview.PARAM_SERVICE_DATE = new DateTime(year + 2000, month, day);
                    }
                    catch (Exception ) { }

                }
            }
            retvalue = statusstring.IndexOf("SERVICE,DAYS,");
            {
                if (retvalue == 0)
                {
                    statusstring = statusstring.Substring(retvalue + 13);
                    retvalue = statusstring.IndexOf(";");
                    // This line has no try block. Non-numeric text or a value above 65535 throws
                    // out of updatestatus into the listener loop.
                    _myAppview.PARAM_SERVICE_DAYS = Convert.ToUInt16(statusstring.Substring(0, retvalue));
                }
            }
            // Operating-hour counters. After ADR, comes one section: P1, P2, LED1, LED2 or UV with
            // an on-time (UInt64) and a cycle count (UInt32), or UC with an on-time and eight
            // counters. Since the frame ends at its only semicolon, only the first matching
            // section is complete.
            retvalue = statusstring.IndexOf("ADR,");
            {
                if (retvalue >= 0)
                {

                    try
                    {
                        statusstring = statusstring.Substring(retvalue + 4);
                        retvalue = statusstring.IndexOf("P1,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 3);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_P1_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(";");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_P1_cycles = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                        }
                        retvalue = statusstring.IndexOf("P2,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 3);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_P2_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(";");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_P2_cycles = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                        }
                        retvalue = statusstring.IndexOf("LED1,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 5);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_LED1_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(";");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_LED1_cycles = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                        }
                        retvalue = statusstring.IndexOf("LED2,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 5);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_LED2_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(";");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_LED2_cycles = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                        }
                        retvalue = statusstring.IndexOf("UV,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 3);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_UV_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(";");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_UV_cycles = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                        }
                        // The UC section has an on-time followed by eight counters for starts,
                        // firmware updates and the various reset causes. Each one, the last
                        // included, needs a comma after it to be read.
                        retvalue = statusstring.IndexOf("UC,");
                        if (retvalue == 0)
                        {
                            statusstring = statusstring.Substring(retvalue + 3);
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_ontime = Convert.ToUInt64(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_Starts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }

                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_FWUpdates = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_WDTStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_SpikeStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_SRSTStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_PDIStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_BOUTStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_EXT_RST_Starts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                            retvalue = statusstring.IndexOf(",");
                            if (retvalue > 0)
                            {
                                _myAppview.ADR_uC_PON_RSTStarts = Convert.ToUInt32(statusstring.Substring(0, retvalue));
                                statusstring = statusstring.Substring(retvalue + 1);
                            }
                      }
                    }
                    catch (Exception ) { }

                }
            }


        }

        /// <summary>
        /// Empties the text built up from MODEM,DATA and MODEM,AUTODATA frames.
        /// </summary>
        public void clearmodemoutput()
        {
            _myAppview.modemoutput = "";
        }
        /// <summary>
        /// Aborts the measurement collector if it is flagged as running. Then it clears the running
        /// flag and progress in every case, which lets read_measurements_from_eeprom start a new
        /// collector.
        /// </summary>
        public void abortCollectMeasurements()
        {
            if (Measurementscollector != null)
            {
                if (_myAppview.measurementthreadrunning == true)
                {
                    Measurementscollector.Abort();
                }
            }
            _myAppview.measurementthreadrunning = false;
            _myAppview.measurementprogress = 0;
        }


        /// <summary>
        /// Reads every stored measurement, newest first. It resets the count and position to -1,
        /// queries them, and waits until updatestatus has filled both. Then it requests one stored
        /// slot at a time, each only after the queue has emptied. The replies are parsed and stored
        /// by updatestatus, not by this thread. If the port closes, it returns without raising the
        /// done event.
        /// </summary>
        void CollectmeasurementsThread(int startidx, int endidx, bool abortifunvalid)
        {
            int currentindex = 0;
            // -1 marks "not yet received"; updatestatus overwrites these with the device's
            // replies.
            _myAppview.EEPROMCurrent = -1;
            _myAppview.EEPROMElements = -1;
            _myAppview.measurementthreadfinished = false;
            add_order_queue("EEPROM,CURRENT,VALUE;", "EEPROM,CURRENT", ";");
            add_order_queue("EEPROM,ELEMENTS,VALUE;", "EEPROM,ELEMENTS", ";");
            add_order_queue("SERIAL,VALUE;", "SERIAL,", ";");

            // Waits in 100 ms steps. If the queue has emptied while a value is still -1, for
            // example because the listener dropped an order after six tries, the three queries are
            // queued again.
            while (_myAppview.EEPROMElements == -1 || _myAppview.EEPROMCurrent == -1) { Thread.Sleep(100); if (_myAppview.serialportopen == false) { _myAppview.measurementthreadrunning = false; return; } if (_myorders.Count == 0) { add_order_queue("EEPROM,CURRENT,VALUE;", "EEPROM,CURRENT", ";"); add_order_queue("EEPROM,ELEMENTS,VALUE;", "EEPROM,ELEMENTS", ";"); add_order_queue("SERIAL,VALUE;", "SERIAL,", ";"); } }
            for (int j = 0; j <= _myAppview.EEPROMElements; j++)
            {
                if (_myAppview.serialportopen == false)
                {
                    _myAppview.measurementthreadrunning = false;
                    return;
                }
                // Counts backwards from the slot before the current one, wrapping by the element
                // count. With current 5 and 100 elements, j = 0 gives slot 4, j = 4 gives 0, and j
                // = 5 gives -1 + 100 = 99.
                currentindex = _myAppview.EEPROMCurrent;
                currentindex--;
                currentindex -= j;
                if (currentindex < 0)
                {
                    currentindex += _myAppview.EEPROMElements;
                }
                // Waits until every earlier order, including the previous slot request, has been
                // answered or dropped, so at most one request is in flight.
                while (_myorders.Count > 0)
                {

                    {
                        Thread.Sleep(10);
                        if (_myAppview.serialportopen == false)
                        {
                            _myAppview.measurementthreadrunning = false;
                            return;
                        }
                   }
                }
                // The ack needs the prefix followed later by "<index>;". For slot 42 the ender is
                // "42;", which matches the end of a stored record carrying index 42.
                add_order_queue("MEASUREMENT,EEPROM," + currentindex.ToString() + ";", "MEASUREMENT,EEPROM,", currentindex.ToString() + ";");

                // Per mille over Elements + 1 requests: with 100 elements, j = 50 gives 50 / 101 ×
                // 1000 ≈ 495.
                _myAppview.measurementprogress = (int)((float)j / (float)(_myAppview.EEPROMElements + 1) * 1000);
            }
            _myAppview.measurementprogress = 0;
            _myAppview.measurementthreadrunning = false;
            // Set only when all requests were queued; an early return on port loss leaves it
            // false.
            _myAppview.measurementthreadfinished = true;
            OnMeasurementscollectiondoneEvent();


        }

        /// <summary>
        /// Aborts the event collector if it is flagged as running, then clears the running flag and
        /// progress in every case.
        /// </summary>
        public void abortCollectEvents()
        {
            if (BRARETECEventscollector != null)
            {
                if (_myAppview.BRARETECEventthreadrunning == true)
                {
                    BRARETECEventscollector.Abort();
                }
            }
            _myAppview.BRARETECEventthreadrunning = false;
            _myAppview.BRARETECEventrecorderprogress = 0;
        }



        /// <summary>
        /// Requests event records startidx to endidx one after another, each only after the queue
        /// has emptied. updatestatus parses and stores the replies. A range that is reversed or
        /// starts below zero requests nothing and goes straight to the done event.
        /// </summary>
        void CollectACMEventsThread(int startidx, int endidx, bool abortifunvalid)
        {


            if (endidx >= startidx)
            {
                if (startidx >= 0)
                {
                    for (int i = startidx; i <= endidx; i++)
                    {

                        if (_myAppview.serialportopen == false)
                        {
                            _myAppview.BRARETECEventthreadrunning = false;
                            return;
                        }

                        // Waits until all earlier orders are answered or dropped, so only one
                        // record request is in flight.
                        while (_myorders.Count > 0)
                        {

                            {
                                Thread.Sleep(10);
                                if (_myAppview.serialportopen == false)
                                {
                                    _myAppview.BRARETECEventthreadrunning = false;
                                    return;
                                }

                            }
                        }
                        // The ack is "EVENTRECORDER,<index>" with a comma somewhere after it, so
                        // the reply for slot i is what takes the order off the queue.
                        add_order_queue("EVENTRECORDER," + i.ToString() + ";", "EVENTRECORDER," + i.ToString(), ",");
                        // Per mille across the range: with 0 to 512, i = 256 gives 256 / 512 ×
                        // 1000 = 500.
                        _myAppview.BRARETECEventrecorderprogress = (int)(((float)(i - startidx) / (float)(endidx - startidx)) * 1000);
                    }
                }
            }
            _myAppview.BRARETECEventrecorderprogress = 0;
            _myAppview.BRARETECEventthreadrunning = false;
            OnEventscollectordoneEvent();


        }
        /// <summary>
        /// The only code that writes to the port. It opens the port, then repeats until the port
        /// closes. Each pass appends available bytes to a text buffer, checks whether the head
        /// order's ack (and ender) has arrived and removes that order if so, passes the first
        /// complete frame to updatestatus, drops an order sent six times without an answer, and
        /// sends the head order when nothing is in flight or its wait count has run out. When the
        /// queue is empty, it queues the enabled ADC polls.
        /// </summary>
        private void AsyncSerialListener()
        {

            // Holds received text that has not been consumed yet. Acks are searched in all of it,
            // but only one frame is passed to updatestatus per pass.
            string serialinput = "";
            int bytescancount = 0;
            // Counts passes since the head order was last sent; compared with the order's
            // waitloops to decide when to resend.
            UInt32 retries = 0;

            // True while the head order has been sent and no answer has been matched.
            bool orderrunning = false;
            // Traffic counters start from zero for each connection.
            _myAppview.bytes_recieved = 0;
            _myAppview.bytes_sent = 0;
            _myAppview.frames_lost = 0;
            _myAppview.frames_recieved = 0;
            _myAppview.frames_sent = 0;

            // Opening here, on the listener thread, is what sets serialportopen. add_order_queue
            // accepts nothing until this succeeds.
            if (_myserialPort.IsOpen == false)
            {
                try
                {
                    _myserialPort.Open();
                    _myAppview.serialportopen = true;
                }
                catch (Exception ex)
                {
                    // On failure the error is shown and the flag stays false, so the loop below
                    // never runs and the thread ends.
                    MessageBox.Show(ex.ToString(), "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    _myAppview.serialportopen = false;
                }

            }


            while (_myAppview.serialportopen == true && _myserialPort.IsOpen)
            {
                {

                    try
                    {
                        bytescancount = _myserialPort.BytesToRead;
                    }
                    catch
                    {
                        // closeserial clears serialportopen and skips aborting this thread, so the
                        // loop exits at its next check.
                        closeserial();
                    }
                    byte[] serialinputbuffer = new byte[bytescancount];

                    try
                    {
                        _myserialPort.Read(serialinputbuffer, 0, bytescancount);
                    }
                    catch
                    {
                        closeserial();
                    }


                    // Each byte becomes the char with the same code from 0 to 255. No multi-byte
                    // decoding takes place, so a byte is never split from its neighbours.
                    for (int i = 0; i < bytescancount; i++)
                    {
                        _myAppview.bytes_recieved++;
                        serialinput += (char)serialinputbuffer[i];

                    }
                    int retvalue;
                    int retvalue2;

                    if (_myorders.Count > 0)
                    {
                        retvalue = 0;
                        try
                        {
                            string teststring = _myorders.AsReadOnly()[0].strack;
                            retvalue = serialinput.IndexOf(teststring);
                        }
                        catch { }

                        // The ack text was found somewhere in the buffer, not necessarily at its
                        // start.
                        if (retvalue >= 0)
                        {
                            if (_myorders.AsReadOnly()[0].strackender != "")
                            {
                                retvalue2 = 0;
                                // The ender is searched only in the text after the ack. For the
                                // reply PARAM,BSBGAIN,1000; with ack PARAM,BSBGAIN, the order
                                // completes once the semicolon has arrived.
                                retvalue2 = serialinput.Substring(retvalue + _myorders.AsReadOnly()[0].strack.Length).IndexOf(_myorders.AsReadOnly()[0].strackender);

                                if (retvalue2 >= 0)
                                {
                                    lock (_myorders)
                                    {
                                        _myorders.RemoveAt(0);
                                    }
                                    orderrunning = false;
                                    _myAppview.frames_recieved++;
                                }
                                else
                                {
                                    // The ack has arrived but its ender has not. The order stays
                                    // at the head, and the pass counts toward a resend.
                                    Thread.Sleep(5);
                                    retries++;
                                }
                            }
                            else
                            {
                                if (_myorders.AsReadOnly()[0].isfworder)
                                {
                                    // This is the success signal downloadfw waits for before
                                    // advancing to the next hex line.
                                    _myAppview.FW_linesuccess = true;
                                    // The buffer is emptied on a firmware echo, so the echoed line
                                    // is not also parsed as a frame. Any other text received in
                                    // the same read is discarded with it.
                                    serialinput = "";
                                }

                                lock (_myorders)
                                {
                                    _myorders.RemoveAt(0);
                                }
                                // Clearing orderrunning lets the next order be sent later in this
                                // same pass.
                                orderrunning = false;
                                _myAppview.frames_recieved++;

                            }
                         }
                        else
                        {
                            Thread.Sleep(5);
                            retries++;
                        }
                    }
                    else
                    {
                        Thread.Sleep(5);
                    }


                    // Only the first frame, up to and including its semicolon, is parsed and
                    // removed each pass. Further frames stay buffered for the following passes.
                    retvalue = serialinput.IndexOf(";");
                    if (retvalue >= 0)
                    {
                        updatestatus(serialinput.Substring(0, retvalue + 1));
                        serialinput = serialinput.Substring(retvalue + 1);
                    }

                    if (_myorders.Count > 0)
                    {
                        try
                        {
                            // retrycount is increased on every send, so 6 sends with no ack leave
                            // it at 6, and the order is removed here before a seventh send.
                            if (_myorders.AsReadOnly()[0].retrycount > 5)
                            {
                                if (_myorders.AsReadOnly()[0].isfworder)
                                {
                                    // Tells downloadfw that the line failed, so it queues the same
                                    // line again.
                                    _myAppview.FW_lineerror = true;
                                }

                                lock (_myorders)
                                {
                                    _myorders.RemoveAt(0);
                                }
                                orderrunning = false;
                            }
                        }
                        catch
                        {
                        }
                      }

                    if (_myorders.AsReadOnly().Count > 0)
                    {
                        // Sends when nothing is in flight, or when waitloops passes went by
                        // without an ack. With the default 10 and a 5 ms sleep per pass, that is
                        // roughly 50 ms or more.
                        if (orderrunning == false || retries >= _myorders.AsReadOnly()[0].waitloops)
                        {
                            try
                            {
                                // Encoded as Windows-1252, so each character is sent as a single
                                // byte.
                                _myserialPort.Write(Encoding.GetEncoding("Windows-1252").GetBytes(_myorders.AsReadOnly()[0].strorder), 0, Encoding.GetEncoding("Windows-1252").GetByteCount(_myorders.AsReadOnly()[0].strorder));
                                // Counts characters; under Windows-1252 this equals the number of
                                // bytes written.
                                _myAppview.bytes_sent += (UInt32)_myorders.AsReadOnly()[0].strorder.Length;
                                _myAppview.frames_sent++;
                                orderrunning = true;
                                retries = 0;
                                // A retrycount above zero means this is a resend, so the earlier
                                // send is counted as a lost frame.
                                if (_myorders.AsReadOnly()[0].retrycount > 0)
                                {
                                    _myAppview.frames_lost++;
                                }

                                _myorders[0].retrycount++;


                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        // With an empty queue, each enabled ADC is polled on every pass, so the
                        // readings keep refreshing until new orders arrive.
                        if (_myAppview.readADC1)
                        {
                            add_order_queue("ADC1,VALUE;", "ADC1,", ";");
                        }

                        if (_myAppview.readADC2)
                        {
                            add_order_queue("ADC2,VALUE;", "ADC2,", ";");
                        }
                        if (_myAppview.readADC3)
                        {
                            add_order_queue("ADC3,VALUE;", "ADC3,", ";");
                        }

                    }

                }

            }

             // Also reached when the port closed underneath the loop, so add_order_queue stops
             // accepting orders.
             _myAppview.serialportopen = false;
        }

     
        /// <summary>
        /// Sends text to the modem. Each semicolon in data is followed by a new MODEM,SENDDATA,
        /// header, so the text goes out as several frames. For example, "AT;AT+X" becomes
        /// MODEM,SENDDATA,AT;MODEM,SENDDATA,AT+X followed by CR LF and a final semicolon. The order
        /// completes on the MODEM,SENDDATA; reply.
        /// </summary>
        public void Modem_senddata(string data)
        {
            data = data.Replace(";", ";MODEM,SENDDATA,");
            add_order_queue("MODEM,SENDDATA," + data + "\r\n;", "MODEM,SENDDATA;");
        }
        /// <summary>
        /// Copies the event to a local first, so a handler removed on another thread between the
        /// test and the call cannot cause a NullReferenceException.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Raised only through OnPropertyChanged, which nothing here calls.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        
    }
}
