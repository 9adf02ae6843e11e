/*
 * Stores one BRARETEC measurement record, raw ADC readings, computed results, time, temperature,
 * firmware parts and an error code, for data binding. Each setter writes its field and raises
 * PropertyChanged with the property's own name, so bound views refresh. Some setters also notify
 * derived properties: setting the error code refreshes its text and its boolean, and setting any
 * firmware part refreshes the joined version string. The derived properties store nothing and
 * compute from the fields on every read. A private lookup turns the numeric error code into
 * English text.
 */
using System;
using System.ComponentModel;

namespace BRARETEC
{
    /// <summary>
    /// Klasse um die Werte einer BRARETEC oder eines BRARETEC Polimiters sauber zu speichern und bei Bedarf an die Benutzeroberfläche weiterzugeben.
    /// </summary>
    public class Messung : INotifyPropertyChanged
    {
        #region Member variables

        /// <summary>
        /// Raw ADC readings for the reference (zero-point) run and the sample run, each for the LED
        /// channel, the UV channel and the UV lamp intensity; they are stored as received, with no
        /// scaling or range check in this class.
        /// </summary>
        private int i_ADC_ref_LED, i_ADC_ref_UV, i_ADC_ref_UV_Lampintensity, i_ADC_probe_LED, i_ADC_probe_UV, i_ADC_probe_UV_Lampintensity;
        /// <summary>
        /// i_Error holds the code that MEASUREMENT_Error_String and MEASUREMENT_Error_bool read;
        /// i_EEPROM_index and i_tempvalue are stored and returned unchanged.
        /// </summary>
        private uint i_tempvalue, i_EEPROM_index, i_Error;
        /// <summary>
        /// The three firmware version parts, which MEASUREMENT_FWVersion joins with dots.
        /// </summary>
        private ushort i_FW1, i_FW2, i_FW3;
        /// <summary>
        /// Gain and offset are kept as given per record; nothing in this class applies them to
        /// f_csb.
        /// </summary>
        private float f_csb_gain, f_csb_offset;
        private string str_MEASUREMENT_WVNummer;

        /// <summary>
        /// The computed results are stored as delivered; this class does not derive them from the
        /// ADC readings.
        /// </summary>
        private float f_SSK_264;
        private float f_SSK_550;
        private float f_SAK_254;
        private float f_csb;
        private float f_bsb;
        /// <summary>
        /// Holds default(DateTime), i.e. DateTime.MinValue, until MEASUREMENT_Time is set.
        /// </summary>
        private DateTime dt_Measurementtime;
        private float f_Measurementtemperature;  


        /// <summary>
        /// The numeric values are the codes stored in MEASUREMENT_Error: 1–3 concern the reference
        /// run, 11–13 the sample run, 21–22 a sample brighter than the reference, 80–91 an
        /// absorption that is too high, and 100 and 110 are named as warnings (MEASWAR) rather than
        /// errors.
        /// </summary>
        private enum BRARETEC_MEASUREMENT_ERROR
        {
            BRARETEC_MEASERR_NO_ERR = 0,
            BRARETEC_MEASERR_REF_TRUEBUNG_nicht_gemessen = 1,
            BRARETEC_MEASERR_REF_UV_nicht_gemessen = 2,
            BRARETEC_MEASERR_REF_ADC_VOR_KAMMER_nicht_gemessen = 3,
            BRARETEC_MEASERR_PROBE_TRUEBUNG_nicht_gemessen = 11,
            BRARETEC_MEASERR_PROBE_UV_nicht_gemessen = 12,
            BRARETEC_MEASERR_PROBE_ADC_VOR_KAMMER_nicht_gemessen = 13,
            BRARETEC_MEASERR_PROBE_UV_GREATER_REF = 21,
            BRARETEC_MEASERR_PROBE_LED_GREATER_REF = 22,
            BRARETEC_MEASERR_RE_UV_TO_HIGH = 80,
            BRARETEC_MEASERR_RE_LED_TO_HIGH = 81,
            BRARETEC_MEASERR_PROBE_UV_TO_HIGH = 90,
            BRARETEC_MEASERR_PROBE_LED_TO_HIGH = 91,
            /// <summary>
            /// Warning codes are still nonzero, so MEASUREMENT_Error_bool reports true for 100 and
            /// 110 as well.
            /// </summary>
            BRARETEC_MEASWAR_SERVICEINTERVALL = 100,
            BRARETEC_MEASWAR_SSK550GREATERSSK254 =110,

        };

        /// <summary>
        /// Maps a numeric code to its text by comparing the uint against each enum value cast to
        /// int. For example, 12 gives "UV value sample - measurement fault", and 4, which has no
        /// enum entry, falls through to the default text.
        /// </summary>
        string geterrorstring(uint Errornumber)
        {
            string errorstring;
            switch (Errornumber)
            {
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_NO_ERR:
                    errorstring = "No Error";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_REF_TRUEBUNG_nicht_gemessen:
                    errorstring = "Turbidity value reference - measurement fault";                                      
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_REF_UV_nicht_gemessen:
                    errorstring = "UV value reference - measurement fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_REF_ADC_VOR_KAMMER_nicht_gemessen:
                    errorstring = "UV lamp intensity reference - measurement fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_TRUEBUNG_nicht_gemessen:
                    errorstring = "Turbidity value sample - measurement fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_UV_nicht_gemessen:
                    errorstring = "UV value sample - measurement fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_ADC_VOR_KAMMER_nicht_gemessen:
                    errorstring = "UV lamp intensity sample - measurement fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_UV_GREATER_REF:
                    errorstring = "UV intensity sample greater than reference - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_LED_GREATER_REF:
                    errorstring = "LED intensity sample greater than reference - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_RE_UV_TO_HIGH:
                    errorstring = "Reference UV absorption to high - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_RE_LED_TO_HIGH:
                    errorstring = "Reference LED absorption to high - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_UV_TO_HIGH:
                    errorstring = "Sample UV absorption to high - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASERR_PROBE_LED_TO_HIGH:
                    errorstring = "Sample LED absorption to high - fault";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASWAR_SERVICEINTERVALL:
                    errorstring = "Serviceintervall exceedet";
                    break;
                case (int)BRARETEC_MEASUREMENT_ERROR.BRARETEC_MEASWAR_SSK550GREATERSSK254:
                    errorstring = "SSK550 greater SSK254";
                    break;
                // Covers every code the device may send that has no entry in
                // BRARETEC_MEASUREMENT_ERROR.
                default:
                    errorstring = "Errorcode unknown";
                    break;
            }
            return errorstring;
        }

        #endregion

        #region Properties

        /// <summary>
        /// BRARETEC Indexpoint aus den Geräte-Speicher
        /// </summary>
        public uint MEASUREMENT_EEPROM_index
        {
            get
            {
                return i_EEPROM_index;
            }
            set
            {
                i_EEPROM_index = value;
                // Like every plain setter here, it raises the event even when the new value equals
                // the old one, because no comparison is made.
                this.OnPropertyChanged("MEASUREMENT_EEPROM_index");
            }
        }

        /// <summary>
        /// BRARETEC Zeit der Messung
        /// </summary>
        public DateTime MEASUREMENT_Time
        {
            get
            {
                return dt_Measurementtime;
            }
            set
            {
                dt_Measurementtime = value;
                this.OnPropertyChanged("MEASUREMENT_Time");
            }
        }

        /// <summary>
        /// Emissionswert der LED während der Nullpunktkalibrierung anhand der Referenz
        /// </summary>
        public int MEASUREMENT_ADC_ref_LED
        {
            get
            {
                return i_ADC_ref_LED;
            }
            set
            {
                // Like the other ADC setters, it notifies only its own name, since no derived
                // property depends on the ADC readings.
                i_ADC_ref_LED = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_ref_LED");
            }
        }

        /// <summary>
        /// Emissionswert der UV während der Nullpunktkalibrierung anhand der Referenz
        /// </summary>
        public int MEASUREMENT_ADC_ref_UV
        {
            get
            {
                return i_ADC_ref_UV;
            }
            set
            {
                i_ADC_ref_UV = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_ref_UV");
            }
        }

        /// <summary>
        /// Lampenintensität der UV während der Nullpunktkalibrierung anhand der Referenz
        /// </summary>
        public int MEASUREMENT_ADC_ref_UV_Lampintensity
        {
            get
            {
                return i_ADC_ref_UV_Lampintensity;
            }
            set
            {
                i_ADC_ref_UV_Lampintensity = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_ref_UV_Lampintensity");
            }
        }

        /// <summary>
        /// Emissionswert der LED während der Messkalibrierung anhand der Probe
        /// </summary>
        public int MEASUREMENT_ADC_probe_LED
        {
            get
            {
                return i_ADC_probe_LED;
            }
            set
            {
                i_ADC_probe_LED = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_probe_LED");
            }
        }

        /// <summary>
        /// Emissionswert der UV während der Messkalibrierung anhand der Probe 
        /// </summary>
        public int MEASUREMENT_ADC_probe_UV
        {
            get
            {
                return i_ADC_probe_UV;
            }
            set
            {
                i_ADC_probe_UV = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_probe_UV");
            }
        }

        /// <summary>
        /// Lampenintensität der UV während der Messkalibrierung anhand der Probe
        /// </summary>
        public int MEASUREMENT_ADC_probe_UV_Lampintensity
        {
            get
            {
                return i_ADC_probe_UV_Lampintensity;
            }
            set
            {
                i_ADC_probe_UV_Lampintensity = value;
                this.OnPropertyChanged("MEASUREMENT_ADC_probe_UV_Lampintensity");
            }
        }

        /// <summary>
        /// BRARETEC Fehlernummer Gerät
        /// </summary>
        public uint MEASUREMENT_Error
        {
            get
            {
                return i_Error;
            }
            set
            {
                // The text and flag properties are computed from i_Error on read, so these extra
                // notifications are what tell bindings that their values changed too.
                i_Error = value;
                this.OnPropertyChanged("MEASUREMENT_Error");
                this.OnPropertyChanged("MEASUREMENT_Error_String");
                this.OnPropertyChanged("MEASUREMENT_Error_bool");
            }
        }

        /// <summary>
        /// x der Geräte Firmware Version (x.x.x)
        /// </summary>
        public UInt16 MEASUREMENT_fw1
        {
            get
            {
                return i_FW1;
            }
            set
            {
                // Each of the three part setters re-notifies MEASUREMENT_FWVersion, so setting all
                // three in a row raises that notification three times.
                i_FW1 = value;
                this.OnPropertyChanged("MEASUREMENT_fw1");
                this.OnPropertyChanged("MEASUREMENT_FWVersion");
            }
        }

        /// <summary>
        /// x.x der Geräte Firmware Version (x.x.x)
        /// </summary>
        public UInt16 MEASUREMENT_fw2
        {
            get
            {
                return i_FW2;
            }
            set
            {
                i_FW2 = value;
                this.OnPropertyChanged("MEASUREMENT_fw2");
                this.OnPropertyChanged("MEASUREMENT_FWVersion");
            }
        }

        /// <summary>
        /// x.x.x der Geräte Firmware Version (x.x.x)
        /// </summary>
        public UInt16 MEASUREMENT_fw3
        {
            get
            {
                return i_FW3;
            }
            set
            {
                i_FW3 = value;
                this.OnPropertyChanged("MEASUREMENT_fw3");
                this.OnPropertyChanged("MEASUREMENT_FWVersion");
            }
        }

        /// <summary>
        /// Fehlertext der BRARETEC-Controllereinheit
        /// </summary>
        public string MEASUREMENT_Error_String
        {
            get
            {
                // Computed on every read from the current code with nothing cached, so it always
                // matches MEASUREMENT_Error.
                return geterrorstring(this.MEASUREMENT_Error);
            }
            set
            {
                // Assigning stores nothing: the value is discarded and only the notifications
                // fire, which makes bindings re-read the code and its text.
                this.OnPropertyChanged("MEASUREMENT_Error");
                this.OnPropertyChanged("MEASUREMENT_Error_String");
            }
        }

        /// <summary>
        /// Getter für ein bool aus dem Errorstrom um diesen bindings deutlich zu vereinfachen
        /// </summary>
        public Boolean MEASUREMENT_Error_bool
        {
            get
            {
                // Any nonzero code yields true, including the warning codes; 0 is the only value
                // that gives false.
                return (i_Error == 0) ? false : true;
            }
            set
            {
                // As with the error text, assigning only raises the notification and leaves
                // i_Error untouched.
                this.OnPropertyChanged("MEASUREMENT_Error_bool");
            }
        }

        /// <summary>
        /// Spektraler Spurstoffkoeffizient bei 264nm
        /// </summary>
        public float MEASUREMENT_SSK_264
        {
            get
            {
                return f_SSK_264;
            }
            set
            {
                f_SSK_264 = value;
                this.OnPropertyChanged("MEASUREMENT_SSK_264");
            }
        }

        /// <summary>
        /// Spektraler Spurstoffkoeffizient bei 550nm
        /// </summary>
        public float MEASUREMENT_SSK_550
        {
            get
            {
                return f_SSK_550;
            }
            set
            {
                f_SSK_550 = value;
                this.OnPropertyChanged("MEASUREMENT_SSK_550");
            }
        }

        /// <summary>
        /// Spektraler Absorbtionskoeffizient bei 254nm
        /// </summary>
        public float MEASUREMENT_SAK_254
        {
            get
            {
                return f_SAK_254;
            }
            set
            {
                f_SAK_254 = value;
                this.OnPropertyChanged("MEASUREMENT_SAK_254");
            }
        }

        /// <summary>
        /// Chemischer Sauerstoffbedarf
        /// </summary>
        public float MEASUREMENT_csb
        {
            get
            {
                return f_csb;
            }
            set
            {
                f_csb = value;
                this.OnPropertyChanged("MEASUREMENT_csb");
            }
        }

        /// <summary>
        /// biologischer Sauerstoffbedarf
        /// </summary>
        public float MEASUREMENT_bsb
        {
            get
            {
                return f_bsb;
            }
            set
            {
                f_bsb = value;
                this.OnPropertyChanged("MEASUREMENT_bsb");
            }
        }

        public float MEASUREMENT_temperature
        {
            get
            {
                return f_Measurementtemperature;
            }
            set
            {
                f_Measurementtemperature = value;
                this.OnPropertyChanged("MEASUREMENT_temperature");
            }
        }


        public float MEASUREMENT_csb_gain
        {
            get
            {
                return f_csb_gain;
            }
            set
            {
                f_csb_gain = value;
                this.OnPropertyChanged("MEASUREMENT_csb_gain");
            }
        }


        public float MEASUREMENT_csb_offset
        {
            get
            {
                return f_csb_offset;
            }
            set
            {
                f_csb_offset = value;
                this.OnPropertyChanged("MEASUREMENT_csb_offset");
            }
        }

        /// <summary>
        /// Returned exactly as set, and null until assigned.
        /// </summary>
        public string MEASUREMENT_WVNummer
        {
            get
            {
                return str_MEASUREMENT_WVNummer;
            }
            set
            {
                str_MEASUREMENT_WVNummer = value;
                this.OnPropertyChanged("MEASUREMENT_WVNummer");
            }
        }

        
        
        /// <summary>
        /// A raw unsigned value kept beside the float temperature; this class does no conversion
        /// between the two.
        /// </summary>
        public uint MEASUREMENT_tempvalue
        {
            get
            {
                return i_tempvalue;
            }
            set
            {
                i_tempvalue = value;
                this.OnPropertyChanged("MEASUREMENT_tempvalue");
            }
        }


        /// <summary>
        /// Built on each read from the three parts without padding. For example, parts 2, 10 and 3
        /// give "2.10.3", and a record with no parts set reads "0.0.0".
        /// </summary>
        public String MEASUREMENT_FWVersion
        {
            get
            {
                return "" + this.MEASUREMENT_fw1.ToString() + "." + this.MEASUREMENT_fw2.ToString() + "." + this.MEASUREMENT_fw3.ToString();
            }
            set
            {
                // The value is ignored, so the version changes only through the three part
                // setters.
                this.OnPropertyChanged("MEASUREMENT_FWVersion");
            }
        }

        #endregion

        #region PropertyChangedMember
        /// <summary>
        /// Schnittstelle für die aktualisierung der Werte aus der Benutzeroberfläche.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// The event starts out holding an empty delegate, so it is never null and can be invoked
        /// without a check. Each call raises it synchronously on the calling thread.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion
    }
}
