/*
 * Holds the state a user interface binds to for one connected device: output switches, serial link
 * counters, ADC readings, real-time clock parts, wear and reset counters, service data, firmware
 * and bootloader status, online update checks and measurement progress. Each settable property
 * stores its value and raises PropertyChanged under its own name. Parts of a composed text also
 * raise the composed name, so rtc, FW_online_Version, Tool_online_Version and str_measurementstep
 * are re-read when a part changes. It also writes _Deviceparameter to an XML file and reads such a
 * file back into _XMLParameter, where a missing or unconvertible entry becomes null.
 */
using System;
using System.ComponentModel;
using System.Xml;

using System.Collections.Generic;
using BRARETECGetModulSchematics;

namespace BRARETEC
{
    /// <summary>
    /// Bindings find a changed value through the name string passed to OnPropertyChanged, so each
    /// string must match its property name exactly. Setters do not compare the old and new value,
    /// so assigning an unchanged value still raises the event.
    /// </summary>
    public class Appviewmodel : INotifyPropertyChanged
    {
        /// <summary>
        /// Source of every value written by exportparamstoXML. It is created in the constructor and
        /// linked to _Parametermatch there.
        /// </summary>
        public Parametercollection _Deviceparameter;
        /// <summary>
        /// Target of importparamsfromXML, which clears it and then fills it from a file. It shares
        /// its type with _Deviceparameter, so both take the same members, including null.
        /// </summary>
        public Parametercollection _XMLParameter;
        /// <summary>
        /// Built in the constructor from both parameter collections, which are passed by ref. Each
        /// collection then receives this same object through setmymatch.
        /// </summary>
        public Parametermatch _Parametermatch;
        /// <summary>
        /// Created empty in the constructor; the setter allows the whole collection to be replaced
        /// without any notification.
        /// </summary>
        public ThreadSafeObservableCollection<Messung> _myMeasurements { get; set; }
        /// <summary>
        /// Created empty in the constructor. Replacing it through the setter raises no
        /// PropertyChanged, unlike the other properties here.
        /// </summary>
        public ThreadSafeObservableCollection<BRARETECRecorderRecord> _MyBRARETECRecorderRecords { get; set; }

        /// <summary>
        /// Backing fields for the on/off state of the outputs. The constructor sets them to false
        /// without going through the setters.
        /// </summary>
        private bool b_P1isON;
        private bool b_P2isON;
        private bool b_UVisON;
        private bool b_LED1isON;
        private bool b_LED2isON;

        /// <summary>
        /// Serial link state and traffic counters. The constructor sets the counters to 0; as
        /// UInt32 values they hold at most 4294967295.
        /// </summary>
        private bool b_serialportopen;
        private UInt32 ul_bytes_sent;
        private UInt32 ul_bytes_recieved;
        private UInt32 ul_frames_sent;
        private UInt32 ul_frames_recieved;
        private UInt32 ul_frames_lost;
        /// <summary>
        /// Stays null until modemoutput is first assigned, since the constructor does not set it.
        /// </summary>
        private String s_modemoutput;

        /// <summary>
        /// Flags selecting which ADC channels are read. They default to false and are exposed
        /// through readADC1 to readADC3.
        /// </summary>
        private Boolean b_readADC1;
        private Boolean b_readADC2;
        private Boolean b_readADC3;
        
        /// <summary>
        /// Signed 32-bit readings, so negative values can be stored even though they come from an
        /// ADC.
        /// </summary>
        private Int32 i_ADC1value;
        private Int32 i_ADC2value;
        private Int32 i_ADC3value;
        
        private float f_temperature;

        /// <summary>
        /// Separate clock parts. Each setter also raises rtc, because that text is built from all
        /// six on every read.
        /// </summary>
        private UInt32 i_year;
        private UInt32 i_month;
        private UInt32 i_day;
        private UInt32 i_hour;
        private UInt32 i_minute;
        private UInt32 i_second;

        /// <summary>
        /// The constructor sets these to an empty string, so a bound display shows blank text
        /// rather than null before the device reports values.
        /// </summary>
        private String str_FWVersionBRARETEC;
        private String str_FWTypeBRARETEC;

        /// <summary>
        /// Service counters and date. dt_Servicedate holds DateTime's default value until
        /// PARAM_SERVICE_DATE is first set.
        /// </summary>
        private UInt16 i_PARAM_Service_Measurements_since_Service;
        private UInt16 i_DaystillService;
        private DateTime dt_Servicedate;

        private String str_Seriennummer;

        /// <summary>
        /// Usage counters for each output: on-time in 64-bit fields and switch cycles in 32-bit
        /// fields, each exposed through an ADR_ property of the same name.
        /// </summary>
        private UInt64 i64_ADR_P1_ontime;
        private UInt32 i_ADR_P1_cycles;
        private UInt64 i64_ADR_P2_ontime;
        private UInt32 i_ADR_P2_cycles;
        private UInt64 i64_ADR_LED1_ontime;
        private UInt32 i_ADR_LED1_cycles;
        private UInt64 i64_ADR_LED2_ontime;
        private UInt32 i_ADR_LED2_cycles;
        private UInt64 i64_ADR_UV_ontime;
        private UInt32 i_ADR_UV_cycles;
        /// <summary>
        /// Controller counters for on-time, firmware updates and starts, split by kind of start or
        /// reset. All are plain stored values with no derived totals.
        /// </summary>
        private UInt64 i64_ADR_uC_ontime;
        private UInt32 i_ADR_uC_FWUpdates;
        private UInt32 i_ADR_uC_WDTStarts;
        private UInt32 i_ADR_uC_Starts;
        private UInt32 i_ADR_uC_SpikeStarts;
        private UInt32 i_ADR_uC_SRSTStarts;
        private UInt32 i_ADR_uC_PDIStarts;
        private UInt32 i_ADR_uC_BOUTStarts;
        private UInt32 i_ADR_uC_EXT_RST_Starts;
        private UInt32 i_ADR_uC_PON_RSTStarts;

        /// <summary>
        /// Raw step code of the running measurement. Codes 0 to 17 and 101 to 117 have texts in
        /// str_measurementstep, and measurementstep removes the 100 offset for display.
        /// </summary>
        private UInt32 i_measurementstep;
        /// <summary>
        /// Public field with no change notification. The constructor fills it with a new Messung,
        /// so it is not null after construction.
        /// </summary>
        public Messung mylastmeasurement;

        /// <summary>
        /// Progress through EEPROM reading, shown as current count against element count through
        /// EEPROMCurrent and EEPROMElements.
        /// </summary>
        private int i_EEPROMElements;
        private int i_EEPROMCurrent;

        /// <summary>
        /// Progress and running flags for the measurement and event recorder threads, read through
        /// the notifying properties further down.
        /// </summary>
        private int i_measurementprogress;
        private Boolean b_measurementthreadrunning;
        private Boolean b_measurementthreadfinished;
        private Boolean b_BRARETECEventthreadrunning;
        private int i_BRARETECEventrecorderprogress;

        //bootloader/FW
        public List<String> hex_fw_file;
        /// <summary>
        /// Percent values for the local firmware transfer and the online download, exposed through
        /// FW_Percent and FW_Percent_online.
        /// </summary>
        private UInt32 i_FW_Percent;
        private UInt32 i_FW_Percent_online;
        private int i_FW_currentline;
        private Boolean b_FW_download;
        /// <summary>
        /// Plain public fields for the result of one line transfer. Unlike most state here they
        /// raise no PropertyChanged, so bindings do not see their changes.
        /// </summary>
        public Boolean FW_linesuccess;
        public Boolean FW_lineerror;

        /// <summary>
        /// Which mode the device reports: program, bootloader or ready for a firmware transfer. The
        /// constructor sets all three to false.
        /// </summary>
        private Boolean b_state_program;
        private Boolean b_state_bootloader;
        private Boolean b_state_ready_for_fw;

        private String str_FWVersionBootloader;

        /// <summary>
        /// Three parts of the online firmware version, joined as "version a.b.c" by
        /// FW_online_Version.
        /// </summary>
        private UInt32 i_FW_online_Version_1;
        private UInt32 i_FW_online_Version_2;
        private UInt32 i_FW_online_Version_3;
        private Boolean b_FW_online_available;
        private Boolean b_FW_online_checking;
        /// <summary>
        /// Name of the firmware file found online and the local path of a firmware file. Both stay
        /// null until set.
        /// </summary>
        private String str_FW_online_Filename;
        private String str_path_fw_file;

        /// <summary>
        /// Four parts of the online tool version, joined as "version a.b.c.d" by
        /// Tool_online_Version, plus availability, checking state, file names and download percent.
        /// </summary>
        private UInt32 i_Tool_online_Version_1;
        private UInt32 i_Tool_online_Version_2;
        private UInt32 i_Tool_online_Version_3;
        private UInt32 i_Tool_online_Version_4;
        private Boolean b_Tool_online_available;
        private Boolean b_Tool_online_checking;
        private String str_Tool_online_Filename;
        private String str_path_Tool_file;
        private UInt32 i_Tool_Percent_online;

        /// <summary>
        /// Created in the constructor; this class only creates it and holds it for other code.
        /// </summary>
        public Excelexport Excel;


        /// <summary>
        /// Text from the modem, stored as given. Each assignment replaces the text rather than
        /// appending to it.
        /// </summary>
        public String modemoutput
        {
            get { return s_modemoutput; }
            set
            {
                s_modemoutput = value;
                OnPropertyChanged("modemoutput");
            }
        }

        /// <summary>
        /// Stored and notified as given; the setter does not open or close anything itself.
        /// </summary>
        public Boolean serialportopen
        {
            get { return b_serialportopen; }
            set
            {
                b_serialportopen = value;
                OnPropertyChanged("serialportopen");
            }
        }

        /// <summary>
        /// Each counter setter stores the given value and notifies. Any counting is done by the
        /// caller, which passes the new total.
        /// </summary>
        public UInt32 bytes_sent
        {
            get { return ul_bytes_sent; }
            set
            {
                ul_bytes_sent = value;
                OnPropertyChanged("bytes_sent");
            }
        }

        public UInt32 bytes_recieved
        {
            get { return ul_bytes_recieved; }
            set
            {
                ul_bytes_recieved = value;
                OnPropertyChanged("bytes_recieved");
            }
        }

        public UInt32 frames_sent
        {
            get { return ul_frames_sent; }
            set
            {
                ul_frames_sent = value;
                OnPropertyChanged("frames_sent");
            }
        }

        public UInt32 frames_recieved
        {
            get { return ul_frames_recieved; }
            set
            {
                ul_frames_recieved = value;
                OnPropertyChanged("frames_recieved");
            }
        }

        public UInt32 frames_lost
        {
            get { return ul_frames_lost; }
            set
            {
                ul_frames_lost = value;
                OnPropertyChanged("frames_lost");
            }
        }

        /// <summary>
        /// Output state properties: each stores the flag and raises its own name only, with no link
        /// to other properties.
        /// </summary>
        public Boolean P1isON
        {
            get { return b_P1isON; }
            set
            {
                b_P1isON = value;
                OnPropertyChanged("P1isON");
            }
        }

        public Boolean P2isON
        {
            get { return b_P2isON; }
            set
            {
                b_P2isON = value;
                OnPropertyChanged("P2isON");
            }
        }

        public Boolean UVisON
        {
            get { return b_UVisON; }
            set
            {
                b_UVisON = value;
                OnPropertyChanged("UVisON");
            }
        }

        public Boolean LED1isON
        {
            get { return b_LED1isON; }
            set
            {
                b_LED1isON = value;
                OnPropertyChanged("LED1isON");
            }
        }

        public Boolean LED2isON
        {
            get { return b_LED2isON; }
            set
            {
                b_LED2isON = value;
                OnPropertyChanged("LED2isON");
            }
        }

        /// <summary>
        /// Channel selection flags, stored as given with no check that at least one channel is
        /// selected.
        /// </summary>
        public Boolean readADC1
        {
            get { return b_readADC1; }
            set
            {
                b_readADC1 = value;
                OnPropertyChanged("readADC1");
            }
        }

        public Boolean readADC2
        {
            get { return b_readADC2; }
            set
            {
                b_readADC2 = value;
                OnPropertyChanged("readADC2");
            }
        }

        public Boolean readADC3
        {
            get { return b_readADC3; }
            set
            {
                b_readADC3 = value;
                OnPropertyChanged("readADC3");
            }
        }

        /// <summary>
        /// Latest readings per channel, replaced on each set with no averaging or limits.
        /// </summary>
        public Int32 ADC1value
        {
            get { return i_ADC1value; }
            set
            {
                i_ADC1value = value;
                OnPropertyChanged("ADC1value");
            }
        }

        public Int32 ADC2value
        {
            get { return i_ADC2value; }
            set
            {
                i_ADC2value = value;
                OnPropertyChanged("ADC2value");
            }
        }

        public Int32 ADC3value
        {
            get { return i_ADC3value; }
            set
            {
                i_ADC3value = value;
                OnPropertyChanged("ADC3value");
            }
        }

        /// <summary>
        /// Stored as a float and notified under the name temperature; no conversion or range check
        /// is applied.
        /// </summary>
        public float temperature
        {
            get { return f_temperature; }
            set
            {
                f_temperature= value;
                OnPropertyChanged("temperature");
            }
        }

        /// <summary>
        /// Raises rtc after year so a bound clock text is rebuilt. Setting all six parts in turn
        /// raises rtc six times, and a reader between two sets sees old and new parts mixed.
        /// </summary>
        public UInt32 year
        {
            get { return i_year; }
            set
            {
                i_year = value;
                OnPropertyChanged("year");
                OnPropertyChanged("rtc");
            }
        }

        public UInt32 month
        {
            get { return i_month; }
            set
            {
                i_month = value;
                OnPropertyChanged("month");
                OnPropertyChanged("rtc");
            }
        }

        public UInt32 day
        {
            get { return i_day; }
            set
            {
                i_day = value;
                OnPropertyChanged("day");
                OnPropertyChanged("rtc");
            }
        }

        public UInt32 hour
        {
            get { return i_hour; }
            set
            {
                i_hour = value;
                OnPropertyChanged("hour");
                OnPropertyChanged("rtc");
            }
        }

        public UInt32 minute
        {
            get { return i_minute; }
            set
            {
                i_minute = value;
                OnPropertyChanged("minute");
                OnPropertyChanged("rtc");
            }
        }

        public UInt32 second
        {
            get { return i_second; }
            set
            {
                i_second = value;
                OnPropertyChanged("second");
                OnPropertyChanged("rtc");
            }
        }

        /// <summary>
        /// A composed read-only text in effect; the backing parts come from year, month, day, hour,
        /// minute and second.
        /// </summary>
        public String rtc
        {
            // Parts are joined without zero padding: month 3 and minute 4 appear as "3" and "4",
            // not "03" and "04", so the text has no fixed width.
            get { return Convert.ToString(year) + "-" + Convert.ToString(month) + "-" + Convert.ToString(day) + " " + Convert.ToString(hour) + ":" + Convert.ToString(minute) + ":" + Convert.ToString(second); }
            // The value passed in is discarded; assigning anything only makes bindings re-read the
            // composed text.
            set
            {
                OnPropertyChanged("rtc");
            }
        }

        /// <summary>
        /// Wear counter properties: each stores the given value and notifies under its own name,
        /// with no accumulation in this class.
        /// </summary>
        public UInt64 ADR_P1_ontime
        {
            get { return i64_ADR_P1_ontime; }
            set
            {
                i64_ADR_P1_ontime = value;
                OnPropertyChanged("ADR_P1_ontime");
            }
        }
        public UInt32 ADR_P1_cycles
        {
            get { return i_ADR_P1_cycles; }
            set
            {
                i_ADR_P1_cycles = value;
                OnPropertyChanged("ADR_P1_cycles");
            }
        }
        public UInt64 ADR_P2_ontime
        {
            get { return i64_ADR_P2_ontime; }
            set
            {
                i64_ADR_P2_ontime = value;
                OnPropertyChanged("ADR_P2_ontime");
            }
        }
        public UInt32 ADR_P2_cycles
        {
            get { return i_ADR_P2_cycles; }
            set
            {
                i_ADR_P2_cycles = value;
                OnPropertyChanged("ADR_P2_cycles");
            }
        }
        public UInt64 ADR_LED1_ontime
        {
            get { return i64_ADR_LED1_ontime; }
            set
            {
                i64_ADR_LED1_ontime = value;
                OnPropertyChanged("ADR_LED1_ontime");
            }
        }
        public UInt32 ADR_LED1_cycles
        {
            get { return i_ADR_LED1_cycles; }
            set
            {
                i_ADR_LED1_cycles = value;
                OnPropertyChanged("ADR_LED1_cycles");
            }
        }
        public UInt64 ADR_LED2_ontime
        {
            get { return i64_ADR_LED2_ontime; }
            set
            {
                i64_ADR_LED2_ontime = value;
                OnPropertyChanged("ADR_LED2_ontime");
            }
        }
        public UInt32 ADR_LED2_cycles
        {
            get { return i_ADR_LED2_cycles; }
            set
            {
                i_ADR_LED2_cycles = value;
                OnPropertyChanged("ADR_LED2_cycles");
            }
        }
        public UInt64 ADR_UV_ontime
        {
            get { return i64_ADR_UV_ontime; }
            set
            {
                i64_ADR_UV_ontime = value;
                OnPropertyChanged("ADR_UV_ontime");
            }
        }
        public UInt32 ADR_UV_cycles
        {
            get { return i_ADR_UV_cycles; }
            set
            {
                i_ADR_UV_cycles = value;
                OnPropertyChanged("ADR_UV_cycles");
            }
        }
        /// <summary>
        /// Controller on-time and start counters, stored as given; none of these setters raises a
        /// second name.
        /// </summary>
        public UInt64 ADR_uC_ontime
        {
            get { return i64_ADR_uC_ontime; }
            set
            {
                i64_ADR_uC_ontime = value;
                OnPropertyChanged("ADR_uC_ontime");
            }
        }
        public UInt32 ADR_uC_FWUpdates
        {
            get { return i_ADR_uC_FWUpdates; }
            set
            {
                i_ADR_uC_FWUpdates = value;
                OnPropertyChanged("ADR_uC_FWUpdates");
            }
        }
        public UInt32 ADR_uC_WDTStarts
        {
            get { return i_ADR_uC_WDTStarts; }
            set
            {
                i_ADR_uC_WDTStarts = value;
                OnPropertyChanged("ADR_uC_WDTStarts");
            }
        }
        public UInt32 ADR_uC_Starts
        {
            get { return i_ADR_uC_Starts; }
            set
            {
                i_ADR_uC_Starts = value;
                OnPropertyChanged("ADR_uC_Starts");
            }
        }
        public UInt32 ADR_uC_SpikeStarts
        {
            get { return i_ADR_uC_SpikeStarts; }
            set
            {
                i_ADR_uC_SpikeStarts = value;
                OnPropertyChanged("ADR_uC_SpikeStarts");
            }
        }
        public UInt32 ADR_uC_SRSTStarts
        {
            get { return i_ADR_uC_SRSTStarts; }
            set
            {
                i_ADR_uC_SRSTStarts = value;
                OnPropertyChanged("ADR_uC_SRSTStarts");
            }
        }
        public UInt32 ADR_uC_PDIStarts
        {
            get { return i_ADR_uC_PDIStarts; }
            set
            {
                i_ADR_uC_PDIStarts = value;
                OnPropertyChanged("ADR_uC_PDIStarts");
            }
        }
        public UInt32 ADR_uC_BOUTStarts
        {
            get { return i_ADR_uC_BOUTStarts; }
            set
            {
                i_ADR_uC_BOUTStarts = value;
                OnPropertyChanged("ADR_uC_BOUTStarts");
            }
        }
        public UInt32 ADR_uC_EXT_RST_Starts
        {
            get { return i_ADR_uC_EXT_RST_Starts; }
            set
            {
                i_ADR_uC_EXT_RST_Starts = value;
                OnPropertyChanged("ADR_uC_EXT_RST_Starts");
            }
        }
        public UInt32 ADR_uC_PON_RSTStarts
        {
            get { return i_ADR_uC_PON_RSTStarts; }
            set
            {
                i_ADR_uC_PON_RSTStarts = value;
                OnPropertyChanged("ADR_uC_PON_RSTStarts");
            }
        }

        /// <summary>
        /// The property name differs from the field name; notification uses the property name,
        /// which is what bindings use.
        /// </summary>
        public UInt16 PARAM_SERVICE_MEASUREMENTS_SINCE_SERVICE
        {
            get { return i_PARAM_Service_Measurements_since_Service; }
            set
            {
                i_PARAM_Service_Measurements_since_Service = value;
                OnPropertyChanged("PARAM_SERVICE_MEASUREMENTS_SINCE_SERVICE");
            }
        }
        /// <summary>
        /// Backed by i_DaystillService, so code that searches for the field name will not find this
        /// property name.
        /// </summary>
        public UInt16 PARAM_SERVICE_DAYS
        {
            get { return i_DaystillService; }
            set
            {
                i_DaystillService = value;
                OnPropertyChanged("PARAM_SERVICE_DAYS");
            }
        }
        /// <summary>
        /// Reads return DateTime's default value until a date is set, since the constructor does
        /// not set it.
        /// </summary>
        public DateTime PARAM_SERVICE_DATE
        {
            get { return dt_Servicedate; }
            set
            {
                dt_Servicedate = value;
                OnPropertyChanged("PARAM_SERVICE_DATE");
            }
        }

        /// <summary>
        /// Stays null until set, since the constructor does not set it.
        /// </summary>
        public String Seriennummer
        {
            get { return str_Seriennummer; }
            set
            {
                str_Seriennummer = value;
                OnPropertyChanged("Seriennummer");
            }
        }

        /// <summary>
        /// Starts as an empty string from the constructor and is replaced whole on each set.
        /// </summary>
        public String FWVersionBRARETEC
        {
            get { return str_FWVersionBRARETEC; }
            set
            {
                str_FWVersionBRARETEC = value;
                OnPropertyChanged("FWVersionBRARETEC");
            }
        }
        public String FWTypeBRARETEC
        {
            get { return str_FWTypeBRARETEC; }
            set
            {
                str_FWTypeBRARETEC = value;
                OnPropertyChanged("FWTypeBRARETEC");
            }
        }


        /// <summary>
        /// Stored as given, with no clamp to 100.
        /// </summary>
        public UInt32 FW_Percent
        {
            get { return i_FW_Percent; }
            set
            {
                i_FW_Percent = value;
                OnPropertyChanged("FW_Percent");
            }
        }
        /// <summary>
        /// Progress of the online firmware download, separate from FW_Percent so both can be shown
        /// at once.
        /// </summary>
        public UInt32 FW_Percent_online
        {
            get { return i_FW_Percent_online; }
            set
            {
                i_FW_Percent_online = value;
                OnPropertyChanged("FW_Percent_online");
            }
        }

        /// <summary>
        /// Also raises FW_online_Version, so the joined text updates when any of the three parts
        /// changes.
        /// </summary>
        public UInt32 FW_online_Version_1
        {
            get { return i_FW_online_Version_1; }
            set
            {
                i_FW_online_Version_1 = value;
                OnPropertyChanged("FW_online_Version_1");
                OnPropertyChanged("FW_online_Version");
            }
        }

        public UInt32 FW_online_Version_2
        {
            get { return i_FW_online_Version_2; }
            set
            {
                i_FW_online_Version_2 = value;
                OnPropertyChanged("FW_online_Version_2");
                OnPropertyChanged("FW_online_Version");
            }
        }

        public UInt32 FW_online_Version_3
        {
            get { return i_FW_online_Version_3; }
            set
            {
                i_FW_online_Version_3 = value;
                OnPropertyChanged("FW_online_Version_3");
                OnPropertyChanged("FW_online_Version");
            }
        }

        public String FW_online_Filename
        {
            get { return str_FW_online_Filename; }
            set
            {
                str_FW_online_Filename = value;
                OnPropertyChanged("FW_online_Filename");
            }
        }

        /// <summary>
        /// Path string stored as given; no check that the file exists.
        /// </summary>
        public String path_fw_file
        {
            get { return str_path_fw_file; }
            set
            {
                str_path_fw_file = value;
                OnPropertyChanged("path_fw_file");
            }
        }

        /// <summary>
        /// Built on every read from the three part properties.
        /// </summary>
        public String FW_online_Version
        {
            // Parts 1, 2 and 3 give "version 1.2.3"; before any part is set the text is "version
            // 0.0.0".
            get { return "version " + FW_online_Version_1.ToString() + "." + FW_online_Version_2.ToString() + "." + FW_online_Version_3.ToString(); }
            // Discards the value and only raises the name, so bindings re-read the joined text.
            set
            {
                OnPropertyChanged("FW_online_Version");
            }
        }

        /// <summary>
        /// Set to false in the constructor through this property; otherwise stored as given.
        /// </summary>
        public Boolean FW_online_available
        {
            get { return b_FW_online_available; }
            set
            {
                b_FW_online_available = value;
                OnPropertyChanged("FW_online_available");
            }
        }

        /// <summary>
        /// Flag for an online firmware check in progress, stored as given.
        /// </summary>
        public Boolean FW_online_checking
        {
            get { return b_FW_online_checking; }
            set
            {
                b_FW_online_checking = value;
                OnPropertyChanged("FW_online_checking");
            }
        }
        public Boolean Tool_online_checking
        {
            get { return b_Tool_online_checking; }
            set
            {
                b_Tool_online_checking = value;
                OnPropertyChanged("Tool_online_checking");
            }
        }
        /// <summary>
        /// Download progress for the tool file, with no clamp to 100.
        /// </summary>
        public UInt32 Tool_Percent_online
        {
            get { return i_Tool_Percent_online; }
            set
            {
                i_Tool_Percent_online = value;
                OnPropertyChanged("Tool_Percent_online");
            }
        }

        /// <summary>
        /// Each of the four tool version parts also raises Tool_online_Version so the joined text
        /// stays current.
        /// </summary>
        public UInt32 Tool_online_Version_1
        {
            get { return i_Tool_online_Version_1; }
            set
            {
                i_Tool_online_Version_1 = value;
                OnPropertyChanged("Tool_online_Version_1");
                OnPropertyChanged("Tool_online_Version");
            }
        }

        public UInt32 Tool_online_Version_2
        {
            get { return i_Tool_online_Version_2; }
            set
            {
                i_Tool_online_Version_2 = value;
                OnPropertyChanged("Tool_online_Version_2");
                OnPropertyChanged("Tool_online_Version");
            }
        }

        public UInt32 Tool_online_Version_3
        {
            get { return i_Tool_online_Version_3; }
            set
            {
                i_Tool_online_Version_3 = value;
                OnPropertyChanged("Tool_online_Version_3");
                OnPropertyChanged("Tool_online_Version");
            }
        }

        public UInt32 Tool_online_Version_4
        {
            get { return i_Tool_online_Version_4; }
            set
            {
                i_Tool_online_Version_4 = value;
                OnPropertyChanged("Tool_online_Version_4");
                OnPropertyChanged("Tool_online_Version");
            }
        }

        public String Tool_online_Filename
        {
            get { return str_Tool_online_Filename; }
            set
            {
                str_Tool_online_Filename = value;
                OnPropertyChanged("Tool_online_Filename");
            }
        }

        public String path_Tool_file
        {
            get { return str_path_Tool_file; }
            set
            {
                str_path_Tool_file = value;
                OnPropertyChanged("path_Tool_file");
            }
        }

        /// <summary>
        /// Joins four parts where the firmware version has three.
        /// </summary>
        public String Tool_online_Version
        {
            get { return "version " + Tool_online_Version_1.ToString() + "." + Tool_online_Version_2.ToString() + "." + Tool_online_Version_3.ToString() + "." + Tool_online_Version_4.ToString(); }
            set
            {
                OnPropertyChanged("Tool_online_Version");
            }
        }

        public Boolean Tool_online_available
        {
            get { return b_Tool_online_available; }
            set
            {
                b_Tool_online_available = value;
                OnPropertyChanged("Tool_online_available");
            }
        }

        /// <summary>
        /// Flag for a firmware transfer in progress, stored as given.
        /// </summary>
        public Boolean FW_download
        {
            get { return b_FW_download; }
            set
            {
                b_FW_download = value;
                OnPropertyChanged("FW_download");
            }
        }

        /// <summary>
        /// Backed by b_state_ready_for_fw although the property name differs; the notification uses
        /// the property name.
        /// </summary>
        public Boolean state_FW_transfer_ready
        {
            get { return b_state_ready_for_fw; }
            set
            {
                b_state_ready_for_fw = value;
                OnPropertyChanged("state_FW_transfer_ready");
            }
        }

        /// <summary>
        /// Mode flags are independent: setting one does not clear the others.
        /// </summary>
        public Boolean state_Bootloader
        {
            get { return b_state_bootloader; }
            set
            {
                b_state_bootloader = value;
                OnPropertyChanged("state_Bootloader");
            }
        }

        public Boolean state_Program
        {
            get { return b_state_program; }
            set
            {
                b_state_program = value;
                OnPropertyChanged("state_Program");
            }
        }

        /// <summary>
        /// Index into hex_fw_file of the line being transferred. As an int it has no lower bound
        /// check.
        /// </summary>
        public int FW_currentline
        {
            get { return i_FW_currentline; }
            set
            {
                i_FW_currentline = value;
                OnPropertyChanged("FW_currentline");
            }
        }

        /// <summary>
        /// Empty string from the constructor until the bootloader version is set.
        /// </summary>
        public String FWVersionBootloader
        {
            get { return str_FWVersionBootloader; }
            set
            {
                str_FWVersionBootloader = value;
                OnPropertyChanged("FWVersionBootloader");
            }
        }

        /// <summary>
        /// Current count and total of EEPROM elements; no check that current stays at or below the
        /// total.
        /// </summary>
        public int EEPROMCurrent
        {
            get { return i_EEPROMCurrent; }
            set
            {
                i_EEPROMCurrent = value;
                OnPropertyChanged("EEPROMCurrent");
            }
        }

        public int EEPROMElements
        {
            get { return i_EEPROMElements; }
            set
            {
                i_EEPROMElements = value;
                OnPropertyChanged("EEPROMElements");
            }
        }


        /// <summary>
        /// Removes the 100 offset only for codes strictly between 100 and 200: 105 reads as 5 and
        /// 117 as 17, while 17, 100 and 200 come back unchanged.
        /// </summary>
        public UInt32 measurementstep
        {
            get {
                if (i_measurementstep > 100 && i_measurementstep < 200)
                {
                    return (i_measurementstep - 100);
                }
                else
                {
                    return i_measurementstep;
                }
            }
            set
            {
                // Also raises str_measurementstep, since that text is chosen from the same raw
                // field.
                i_measurementstep = value;
                OnPropertyChanged("measurementstep");
                OnPropertyChanged("str_measurementstep");
            }
        }
        /// <summary>
        /// Chooses the text from the raw field rather than from measurementstep, so codes 5 and 105
        /// give different texts although both read as 5.
        /// </summary>
        public String str_measurementstep
        {
            get {
                switch(i_measurementstep)
                {
                    case 0:
                        return "No Measurement active";
                    case 1:
                        return "Step 1: Measurement started";
                    case 2:
                        return "Step 2: Waiting for reference";
                    case 3:
                        return "Step 3: LED measurement delay";
                    case 4:
                        return "Step 4: ADC samples LED";
                    case 5:
                        return "Step 5: LED off, UV-lamp on";
                    case 6:
                        return "Step 6: Preheating UV-lamp";
                    case 7:
                        return "Step 7: ADC samples UV";
                    case 8:
                        return "Step 8: display";
                    case 9:
                        return "Step 9: Waiting for sample";
                    case 10:
                        return "Step 10: UV-lamp on";
                    case 11:
                        return "Step 11: Ondelay UV-lamp";
                    case 12:
                        return "Step 12: ADC samples UV";
                    case 13:
                        return "Step 13: UV-lamp off, LED on";
                    case 14:
                        return "Step 14: Ondelay LED";
                    case 15:
                        return "Step 15: ADC samples LED";
                    case 16:
                        return "Step 16: Calculation Results";
                    case 17:
                        return "Step 17: Measurement done";
                        
                    // Texts for the 101 to 117 codes, kept apart from the 0 to 17 texts that share
                    // the same step numbers.
                    case 101:
                        return "Step 1: Measurement started";
                    case 102:
                        return "Step 2: Pump reference solution on";
                    case 103:
                        return "Step 3: Pumping reference solution";
                    case 104:
                        return "Step 4: Settlement time";
                    case 105:
                        return "Step 5: Ondelay LED";
                    case 106:
                        return "Step 6: ADC samples LED";
                    case 107:
                        return "Step 7: LED off, UV-lamp on";
                    case 108:
                        return "Step 8: Preheating UV-lamp";
                    case 109:
                        return "Step 9: ADC samles UV";
                    case 110:
                        return "Step 10: Pumping sample";
                    case 111:
                        return "Step 11: Settlement time";
                    case 112:
                        return "Step 12: ADC samples UV";
                    case 113:
                        return "Step 13: UV-lamp off, LED on";
                    case 114:
                        return "Step 14: Ondelay LED";
                    case 115:
                        return "Step 15: ADC samples LED";
                    case 116:
                        return "Step 16: Calculation Results";
                    case 117:
                        return "Step 17: Cleaning measurementchamber";
                    // Covers every code without a text, including 18 to 100 and 118 and up; code
                    // 118 reads as 18 through measurementstep but shows this text.
                    default:
                        return "Status undefined";
                }
            }
            // The value passed in is ignored; only the name is raised so bindings re-read the
            // text.
            set
            {
                OnPropertyChanged("str_measurementstep");
            }
        }

        /// <summary>
        /// Stored as given with no range limit.
        /// </summary>
        public int measurementprogress
        {
            get { return i_measurementprogress; }
            set
            {
                i_measurementprogress = value;
                OnPropertyChanged("measurementprogress");
            }
        }

        /// <summary>
        /// Running and finished are separate flags, so both can be true or both false at once; this
        /// class does not keep them exclusive.
        /// </summary>
        public Boolean measurementthreadrunning
        {
            get { return b_measurementthreadrunning; }
            set
            {
                b_measurementthreadrunning = value;
                OnPropertyChanged("measurementthreadrunning");
            }
        }

        public Boolean measurementthreadfinished
        {
            get { return b_measurementthreadfinished; }
            set
            {
                b_measurementthreadfinished = value;
                OnPropertyChanged("measurementthreadfinished");
            }
        }
        /// <summary>
        /// Flag and progress value for the event recorder thread, stored as given.
        /// </summary>
        public Boolean BRARETECEventthreadrunning
        {
            get { return b_BRARETECEventthreadrunning; }
            set
            {
                b_BRARETECEventthreadrunning = value;
                OnPropertyChanged("BRARETECEventthreadrunning");
            }
        }
        public int BRARETECEventrecorderprogress
        {
            get { return i_BRARETECEventrecorderprogress; }
            set
            {
                i_BRARETECEventrecorderprogress = value;
                OnPropertyChanged("BRARETECEventrecorderprogress");
            }
        }

        /// <summary>
        /// Writes _Deviceparameter into an XML file with this layout: BRARETEC, then Parameter
        /// (Measurement, ResultCalculation, ResultLimits), Service (Serviceparameter), and Settings
        /// (Individualization, Cloud). Each value goes into an attribute, mostly named "Value".
        /// importparamsfromXML reads the same element and attribute names back, so a name changed
        /// here must also be changed there.
        /// </summary>
        public void exportparamstoXML(String str_filename)
        {
            // The whole tree is built in memory and written only by doc.Save at the end, so an
            // exception while building leaves the file unchanged.
            XmlDocument doc = new XmlDocument();
            // Elements are created with an empty namespace, so they match the unprefixed names
            // importparamsfromXML looks up with SelectSingleNode.
            XmlNode braretec = doc.CreateNode(XmlNodeType.Element, "BRARETEC", "");
            doc.AppendChild(braretec);
            XmlNode parameter = doc.CreateNode(XmlNodeType.Element, "Parameter", "");
            XmlNode settings = doc.CreateNode(XmlNodeType.Element, "Settings", "");
            XmlNode service = doc.CreateNode(XmlNodeType.Element, "Service", "");
            // The sections are written in the order Parameter, Service, Settings. Import finds
            // them by name, so this order does not matter to it.
            braretec.AppendChild(parameter);
            braretec.AppendChild(service);
            braretec.AppendChild(settings);
            XmlNode measurement = doc.CreateNode(XmlNodeType.Element, "Measurement", "");
            parameter.AppendChild(measurement);//Parameter
            XmlNode calculation = doc.CreateNode(XmlNodeType.Element, "ResultCalculation", "");
            parameter.AppendChild(calculation);//Parameter
            
            XmlNode limits = doc.CreateNode(XmlNodeType.Element, "ResultLimits", "");
            parameter.AppendChild(limits);//Parameter
            
            XmlNode individualization = doc.CreateNode(XmlNodeType.Element, "Individualization", "");
            settings.AppendChild(individualization);//Settings

            XmlNode cloud = doc.CreateNode(XmlNodeType.Element, "Cloud", "");
            settings.AppendChild(cloud);//Settings

            XmlNode serviceparams = doc.CreateNode(XmlNodeType.Element, "Serviceparameter", "");
            service.AppendChild(serviceparams);//Service

            // Each entry follows the same steps: create the element, attach it to its section,
            // then add a Value attribute holding the member's text.
            XmlNode paramnode = doc.CreateNode(XmlNodeType.Element, "UVPreheating", "");
            measurement.AppendChild(paramnode);
            XmlAttribute param_value = doc.CreateAttribute("Value", "");
            // Numeric text comes from ToString, which follows the current culture;
            // Convert.ToSingle in import also parses with the current culture, so the decimal
            // separator must match when the file is read back.
            param_value.InnerText = _Deviceparameter.PARAM_UV_preheating.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "UVMeasurementdelay", "");
            measurement.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_UV_measurementdly.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "LEDMeasurementdelay", "");
            measurement.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_LED_measurementdly.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "ONTimeP1", "");
            measurement.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_P1_ontime.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "ONTimeP2", "");
            measurement.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_P2_ontime.ToString();
            paramnode.Attributes.Append(param_value);

            // Gain and offset members go under ResultCalculation; import reads these with
            // Convert.ToSingle.
            paramnode = doc.CreateNode(XmlNodeType.Element, "CSBGain", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_CSB_GAIN.ToString();
            paramnode.Attributes.Append(param_value);
            paramnode = doc.CreateNode(XmlNodeType.Element, "CSBOffset", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_CSB_OFFSET.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "BSBGain", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_BSB_GAIN.ToString();
            paramnode.Attributes.Append(param_value);
            paramnode = doc.CreateNode(XmlNodeType.Element, "BSBOffset", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_BSB_OFFSET.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "SSK254Gain", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_SSK254_GAIN.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "SSK550Gain", "");
            calculation.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_SSK550_GAIN.ToString();
            paramnode.Attributes.Append(param_value);

            // Limit members go under ResultLimits and are read back as floats.
            paramnode = doc.CreateNode(XmlNodeType.Element, "SAK254maxLimit", "");
            limits.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_SAK254_MAX_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "CSBmaxLimit", "");
            limits.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_CSB_MAX_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "BSBmaxLimit", "");
            limits.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_BSB_MAX_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "CSBminLimit", "");
            limits.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_CSB_MIN_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);

            paramnode = doc.CreateNode(XmlNodeType.Element, "BSBminLimit", "");
            limits.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_BSB_MIN_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);
            
            // Read back with Convert.ToUInt16, so only whole numbers from 0 to 65535 come back as
            // a value.
            paramnode = doc.CreateNode(XmlNodeType.Element, "Serviceintervall", "");
            serviceparams.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_SERVICE_INTERVALL.ToString();
            paramnode.Attributes.Append(param_value);
            // One element carries two values in the attributes Days and Measurements instead of
            // Value; import reads both names from this one element.
            paramnode = doc.CreateNode(XmlNodeType.Element, "Servicewarnings", "");
            serviceparams.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Days", "");
            param_value.InnerText = _Deviceparameter.PARAM_SERVICE_WARNING_DAYS_LIMIT.ToString();
            paramnode.Attributes.Append(param_value);
            param_value = doc.CreateAttribute("Measurements", "");
            param_value.InnerText = _Deviceparameter.PARAM_SERVICE_WARNINGLIMIT.ToString();
            paramnode.Attributes.Append(param_value);

            // The three LCD text members map to the attributes Line1, Line2 and Line3 in that
            // order.
            paramnode = doc.CreateNode(XmlNodeType.Element, "Splashscreentext", "");
            individualization.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Line1", "");
            param_value.InnerText = _Deviceparameter.LCD_Text_0_0.ToString();
            paramnode.Attributes.Append(param_value);
            param_value = doc.CreateAttribute("Line2", "");
            param_value.InnerText = _Deviceparameter.LCD_Text_0_1.ToString();
            paramnode.Attributes.Append(param_value);
            param_value = doc.CreateAttribute("Line3", "");
            param_value.InnerText = _Deviceparameter.LCD_Text_0_2.ToString();
            paramnode.Attributes.Append(param_value);

            // Text is written as is; XmlDocument escapes characters such as < and & in the
            // attribute when it saves.
            paramnode = doc.CreateNode(XmlNodeType.Element, "Screensavertext", "");
            individualization.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.LCD_Screensaver.ToString();
            paramnode.Attributes.Append(param_value);

            // A boolean as text; import reads it with Convert.ToBoolean, which accepts only True
            // or False in any letter case, with surrounding white space.
            paramnode = doc.CreateNode(XmlNodeType.Element, "WVNumber", "");
            individualization.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_WVNumberactive.ToString();
            paramnode.Attributes.Append(param_value);

            // Two result line settings in attributes Line1 and Line2, read back as UInt16 each.
            paramnode = doc.CreateNode(XmlNodeType.Element, "Resultdisplay", "");
            individualization.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Line1", "");
            param_value.InnerText = _Deviceparameter.PARAM_RESULT_LINE1.ToString();
            paramnode.Attributes.Append(param_value);
            param_value = doc.CreateAttribute("Line2", "");
            param_value.InnerText = _Deviceparameter.PARAM_RESULT_LINE2.ToString();
            paramnode.Attributes.Append(param_value);

            // Read back with Convert.ToUInt16, limiting the value to 0 to 65535.
            paramnode = doc.CreateNode(XmlNodeType.Element, "CloudID", "");
            cloud.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.CloudID.ToString();
            paramnode.Attributes.Append(param_value);

            // Read back with Convert.ToBoolean like WVNumber.
            paramnode = doc.CreateNode(XmlNodeType.Element, "ModemPresent", "");
            cloud.AppendChild(paramnode);
            param_value = doc.CreateAttribute("Value", "");
            param_value.InnerText = _Deviceparameter.PARAM_Modempresent.ToString();
            paramnode.Attributes.Append(param_value);

            // Save replaces any existing file at the path; path or access errors go to the caller
            // as exceptions.
            doc.Save(str_filename);
        }
        /// <summary>
        /// Fills _XMLParameter from a file in the layout written by exportparamstoXML. For every
        /// single-value entry, a missing element or a value that does not convert (empty, not a
        /// number, or out of range for the target type) leaves that parameter null, so an absent
        /// value can be told apart from a read one.
        /// </summary>
        public void importparamsfromXML(String str_filename)
        {
            // clear runs before Load, so if Load throws because the file is missing or not
            // well-formed XML, the collection has already been cleared and the exception reaches
            // the caller.
            _XMLParameter.clear();
            XmlDocument doc = new XmlDocument();
            // With no resolver, references in the file to external DTDs or entities are not
            // fetched while loading.
            doc.XmlResolver = null;
            // A file that is not well-formed XML throws XmlException here, before any value is
            // read.
            doc.Load(str_filename);

            // The path is relative to the document, so the root element must be named BRARETEC.
            // A missing root or section stands in as an empty element, so its parameters stay null.
            XmlNode braretec = doc.SelectSingleNode("BRARETEC") ?? doc.CreateElement("BRARETEC");
            XmlNode parameter = braretec.SelectSingleNode("Parameter") ?? doc.CreateElement("Parameter");
            XmlNode service = braretec.SelectSingleNode("Service") ?? doc.CreateElement("Service");
            XmlNode settings = braretec.SelectSingleNode("Settings") ?? doc.CreateElement("Settings");
            // SelectSingleNode returns the first match in document order, so a repeated section or
            // entry after the first is ignored.
            XmlNode measurement  = parameter.SelectSingleNode("Measurement") ?? doc.CreateElement("Measurement");
            XmlNode calculation = parameter.SelectSingleNode("ResultCalculation") ?? doc.CreateElement("ResultCalculation");
            XmlNode limits = parameter.SelectSingleNode("ResultLimits") ?? doc.CreateElement("ResultLimits");
            XmlNode individualization = settings.SelectSingleNode("Individualization") ?? doc.CreateElement("Individualization");
            XmlNode cloud = settings.SelectSingleNode("Cloud") ?? doc.CreateElement("Cloud");
            XmlNode serviceparams = service.SelectSingleNode("Serviceparameter") ?? doc.CreateElement("Serviceparameter");
            // Reused for every lookup; each block sets it with SelectSingleNode before testing it.
            XmlNode paramnode = null;
            //Parameter node
            paramnode = measurement.SelectSingleNode("UVPreheating");
            // Missing element and failed conversion lead to the same null. A missing Value
            // attribute gives a null from Attributes, and the NullReferenceException that follows
            // is caught too.
            if(paramnode != null)
            {
                // Value "1500" gives 1500 and " 42 " gives 42, since white space is allowed; ""
                // throws FormatException, "-5" OverflowException, and either sets null.
                try{ _XMLParameter.PARAM_UV_preheating = Convert.ToUInt32(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_UV_preheating = null; }
            }
            else
            {
                _XMLParameter.PARAM_UV_preheating = null;
            }
            // Reset after each block; the next block reassigns it anyway before testing.
            paramnode = null;

            paramnode = measurement.SelectSingleNode("UVMeasurementdelay");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_UV_measurementdly = Convert.ToUInt32(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_UV_measurementdly = null; }
            }
            else
            {
                _XMLParameter.PARAM_UV_measurementdly = null;
            }
            paramnode = null;

            paramnode = measurement.SelectSingleNode("LEDMeasurementdelay");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_LED_measurementdly = Convert.ToUInt32(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_LED_measurementdly = null; }
            }
            else
            {
                _XMLParameter.PARAM_LED_measurementdly = null;
            }
            paramnode = null;

            paramnode = measurement.SelectSingleNode("ONTimeP1");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_P1_ontime = Convert.ToUInt32(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_P1_ontime = null; }
            }
            else
            {
                _XMLParameter.PARAM_P1_ontime = null;
            }
            paramnode = null;

            paramnode = measurement.SelectSingleNode("ONTimeP2");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_P2_ontime = Convert.ToUInt32(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_P2_ontime = null; }
            }
            else
            {
                _XMLParameter.PARAM_P2_ontime = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("CSBGain");
            if (paramnode != null)
            {
                // Convert.ToSingle accepts decimal and exponent forms such as "1.5" or "1.5e3" in
                // the current culture; text that does not parse throws and sets null.
                try { _XMLParameter.PARAM_CSB_GAIN = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_CSB_GAIN = null; }
            }
            else
            {
                _XMLParameter.PARAM_CSB_GAIN = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("CSBOffset");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_CSB_OFFSET = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_CSB_OFFSET = null; }
            }
            else
            {
                _XMLParameter.PARAM_CSB_OFFSET = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("BSBGain");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_BSB_GAIN = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_BSB_GAIN = null; }
            }
            else
            {
                _XMLParameter.PARAM_BSB_GAIN = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("BSBOffset");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_BSB_OFFSET = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_BSB_OFFSET = null; }
            }
            else
            {
                _XMLParameter.PARAM_BSB_OFFSET = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("SSK254Gain");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_SSK254_GAIN = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_SSK254_GAIN = null; }
            }
            else
            {
                _XMLParameter.PARAM_SSK254_GAIN = null;
            }
            paramnode = null;

            paramnode = calculation.SelectSingleNode("SSK550Gain");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_SSK550_GAIN = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_SSK550_GAIN = null; }
            }
            else
            {
                _XMLParameter.PARAM_SSK550_GAIN = null;
            }
            paramnode = null;

            paramnode = limits.SelectSingleNode("SAK254maxLimit");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_SAK254_MAX_LIMIT = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_SAK254_MAX_LIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_SAK254_MAX_LIMIT = null;
            }
            paramnode = null;

            paramnode = limits.SelectSingleNode("CSBmaxLimit");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_CSB_MAX_LIMIT = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_CSB_MAX_LIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_CSB_MAX_LIMIT = null;
            }
            paramnode = null;

            paramnode = limits.SelectSingleNode("BSBmaxLimit");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_BSB_MAX_LIMIT = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_BSB_MAX_LIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_BSB_MAX_LIMIT = null;
            }
            paramnode = null;

            paramnode = limits.SelectSingleNode("CSBminLimit");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_CSB_MIN_LIMIT = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_CSB_MIN_LIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_CSB_MIN_LIMIT = null;
            }
            paramnode = null;

            paramnode = limits.SelectSingleNode("BSBminLimit");
            if (paramnode != null)
            {
                try { _XMLParameter.PARAM_BSB_MIN_LIMIT = Convert.ToSingle(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_BSB_MIN_LIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_BSB_MIN_LIMIT = null;
            }
            paramnode = null;

            paramnode = serviceparams.SelectSingleNode("Serviceintervall");
            if (paramnode != null)
            {
                // Whole numbers 0 to 65535 only: "70000" throws OverflowException and "12.5"
                // FormatException, and both set null.
                try{ _XMLParameter.PARAM_SERVICE_INTERVALL = Convert.ToUInt16(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_SERVICE_INTERVALL = null; }
            }
            else
            {
                _XMLParameter.PARAM_SERVICE_INTERVALL = null;
            }
            paramnode = null;

            paramnode = serviceparams.SelectSingleNode("Servicewarnings");
            if (paramnode != null)
            {
                // Each attribute has its own try, so a bad Days value sets only that member to
                // null and Measurements is still read.
                try{ _XMLParameter.PARAM_SERVICE_WARNING_DAYS_LIMIT = Convert.ToUInt16(paramnode.Attributes["Days"].InnerText); }
                catch { _XMLParameter.PARAM_SERVICE_WARNING_DAYS_LIMIT = null; }
                try{ _XMLParameter.PARAM_SERVICE_WARNINGLIMIT = Convert.ToUInt16(paramnode.Attributes["Measurements"].InnerText); }
                catch { _XMLParameter.PARAM_SERVICE_WARNINGLIMIT = null; }
            }
            else
            {
                _XMLParameter.PARAM_SERVICE_WARNING_DAYS_LIMIT = null;
                _XMLParameter.PARAM_SERVICE_WARNINGLIMIT = null;
            }
            paramnode = null;

            paramnode = individualization.SelectSingleNode("Splashscreentext");
            if (paramnode != null)
            {
                // The empty catch assigns nothing: if one line throws, the lines after it are
                // skipped and keep whatever they held before this block.
                try {
                    // Texts are taken as written, with no conversion. An empty attribute gives an
                    // empty string, a missing one null.
                    _XMLParameter.LCD_Text_0_0 = paramnode.Attributes["Line1"]?.InnerText;
                    _XMLParameter.LCD_Text_0_1 = paramnode.Attributes["Line2"]?.InnerText;
                    _XMLParameter.LCD_Text_0_2 = paramnode.Attributes["Line3"]?.InnerText;
                }
                catch { }
            }
            else
            {
                _XMLParameter.LCD_Text_0_0 = null;
                _XMLParameter.LCD_Text_0_1 = null;
                _XMLParameter.LCD_Text_0_2 = null;
            }
            paramnode = null;

            paramnode = individualization.SelectSingleNode("Screensavertext");
            if (paramnode != null)
            {
                // No null-conditional here, so a missing Value attribute throws and is caught,
                // ending in null just as with the splash lines; an empty attribute gives an empty
                // string.
                try{ _XMLParameter.LCD_Screensaver = paramnode.Attributes["Value"].InnerText; }
                catch { _XMLParameter.LCD_Screensaver = null; }
            }
            else
            {
                _XMLParameter.LCD_Screensaver = null;
            }
            paramnode = null;

            paramnode = individualization.SelectSingleNode("WVNumber");
            if (paramnode != null)
            {
                // "true" or "False" convert; "1", "yes" or "" throw FormatException and set null.
                try{ _XMLParameter.PARAM_WVNumberactive = Convert.ToBoolean(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_WVNumberactive = null; }
            }
            else
            {
                _XMLParameter.PARAM_WVNumberactive = null;
            }
            paramnode = null;

            paramnode = individualization.SelectSingleNode("Resultdisplay");
            if (paramnode != null)
            {
                // Line1 and Line2 are converted in separate try blocks, so one bad line does not
                // null the other.
                try { _XMLParameter.PARAM_RESULT_LINE1 = Convert.ToUInt16(paramnode.Attributes["Line1"].InnerText); }
                catch { _XMLParameter.PARAM_RESULT_LINE1 = null; }
                try { _XMLParameter.PARAM_RESULT_LINE2 = Convert.ToUInt16(paramnode.Attributes["Line2"].InnerText); }
                catch { _XMLParameter.PARAM_RESULT_LINE2 = null; }
            }
            else
            {
                _XMLParameter.PARAM_RESULT_LINE1 = null;
                _XMLParameter.PARAM_RESULT_LINE2 = null;
            }
            paramnode = null;

            paramnode = cloud.SelectSingleNode("CloudID");
            if (paramnode != null)
            {
                // Same UInt16 range as the service interval: 0 to 65535, anything else sets null.
                try { _XMLParameter.CloudID = Convert.ToUInt16(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.CloudID = null; }
            }
            else
            {
                _XMLParameter.CloudID = null;
            }
            paramnode = null;

            paramnode = cloud.SelectSingleNode("ModemPresent");
            if (paramnode != null)
            {
                // Last entry read; the method ends here with no return value and no count of
                // entries found.
                try { _XMLParameter.PARAM_Modempresent = Convert.ToBoolean(paramnode.Attributes["Value"].InnerText); }
                catch { _XMLParameter.PARAM_Modempresent = null; }
            }
            else
            {
                _XMLParameter.PARAM_Modempresent = null;
            }
        }

        /// <summary>
        /// Handlers run on whatever thread calls a setter, since OnPropertyChanged invokes them
        /// directly.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string name)
        {
            // The delegate is copied once, so the null check and the call use the same value even
            // if handlers are removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// Runs with no subscribers attached yet, so the property set at the end raises an event
        /// nobody receives.
        /// </summary>
        public Appviewmodel()
        {
            _myMeasurements = new ThreadSafeObservableCollection<Messung>();
            _MyBRARETECRecorderRecords = new ThreadSafeObservableCollection<BRARETECRecorderRecord>();
            _Deviceparameter = new Parametercollection();
            _XMLParameter = new Parametercollection();
            // Both collections must be created first, because their fields are passed here by ref;
            // moving this line up would pass fields that are still null at that moment.
            _Parametermatch = new Parametermatch(ref _Deviceparameter, ref _XMLParameter);
            _Deviceparameter.setmymatch(ref _Parametermatch);
            _XMLParameter.setmymatch(ref _Parametermatch);

            // Fields are set directly rather than through the setters, so no notifications are
            // raised for them; the false values match the defaults for bool.
            mylastmeasurement = new Messung();
            b_P1isON = false;
            b_P2isON = false;
            b_UVisON = false;
            b_LED1isON = false;
            b_LED2isON = false;
            b_state_bootloader = false;
            b_state_program = false;
            b_state_ready_for_fw = false;
            hex_fw_file = new List<String>();
            i_measurementprogress = 0;
            Excel = new Excelexport();
            // Only these three strings start empty; other strings such as Seriennummer,
            // modemoutput and the paths start as null.
            str_FWVersionBootloader = "";
            str_FWVersionBRARETEC = "";
            str_FWTypeBRARETEC = "";

            ul_bytes_sent = 0;
            ul_bytes_recieved = 0;
            ul_frames_sent = 0;
            ul_frames_recieved = 0;
            ul_frames_lost = 0;
            // Set through the property, unlike the fields above, so it raises FW_online_available;
            // with no handler attached yet, nothing receives it.
            FW_online_available = false;
        }
    }
}
