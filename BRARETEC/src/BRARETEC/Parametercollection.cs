/*
 * Holds a set of nullable device parameters and tells listeners when any one of them is assigned
 * through its property. Each setter stores the value in its backing field and raises
 * PropertyChanged with the property name. If a Parametermatch has been attached through
 * setmymatch, the setter then sets that parameter's MATCH_ flag to true. Null in a numeric or bool
 * field means no value is held. clear() returns every field to null without raising events or
 * touching the match flags. The match object is optional, so the collection works on its own until
 * setmymatch is called.
 */
using System.ComponentModel;
using System.Linq;

namespace BRARETEC
{
    public class Parametercollection :INotifyPropertyChanged
    {
        /// <summary>
        /// Optional link to the object whose MATCH_ flags the setters mark. While it is null,
        /// setters only store and notify. It is assigned only through setmymatch, and nothing in
        /// this class resets those flags.
        /// </summary>
        private Parametermatch _mymatch = null;
        /// <summary>
        /// The backing fields are nullable so that null can mean "not set". Only the four string
        /// fields start non-null, as empty strings set by the constructor.
        /// </summary>
        private uint? i_PARAM_UV_preheating;
        private uint? i_PARAM_UV_measurementdly;
        private uint? i_PARAM_LED_measurementdly;
        private uint? i_PARAM_P1_ontime;
        private uint? i_PARAM_P2_ontime;
        private float? f_PARAM_CSB_GAIN;
        private float? f_PARAM_CSB_OFFSET;
        private float? f_PARAM_BSB_GAIN;
        private float? f_PARAM_BSB_OFFSET;
        private float? f_PARAM_SSK254_GAIN;
        private float? f_PARAM_SSK550_GAIN;
        private float? f_PARAM_SAK254_MAX_LIMIT;
        private float? f_PARAM_CSB_MAX_LIMIT;
        private float? f_PARAM_BSB_MAX_LIMIT;
        private float? f_PARAM_CSB_MIN_LIMIT;
        private float? f_PARAM_BSB_MIN_LIMIT;
        private bool? b_PARAM_Modempresent;
        private bool? b_PARAM_WVNumberactive;
        private ushort? i_PARAM_RESULT_LINE1;
        private ushort? i_PARAM_RESULT_LINE2;
        private ushort? i_CloudID;
        private ushort? i_PARAM_Service_Intervall;
        private ushort? i_PARAM_Service_Warninglimit;
        private ushort? i_PARAM_Service_Days_Warninglimit;
        private string str_LCD_Screensaver;
        private string str_LCD_Text_0_0;
        private string str_LCD_Text_0_1;
        private string str_LCD_Text_0_2;
    public event PropertyChangedEventHandler PropertyChanged;


    /// <summary>
    /// Raises PropertyChanged with the given name. Every caller passes a string literal that must
    /// match its property name exactly, because nothing checks it against the real property.
    /// </summary>
    protected void OnPropertyChanged(string name)
    {
        // Copying the delegate to a local means the null check and the call use the same
        // invocation list. A handler removed on another thread between the two steps therefore
        // cannot cause a NullReferenceException here.
        PropertyChangedEventHandler handler = PropertyChanged;
        if (handler != null)
        {
            handler(this, new PropertyChangedEventArgs(name));
        }
    }

        /// <summary>
        /// Like every property below, this setter raises the event even when the new value equals
        /// the old one. It also marks the match flag whatever the value is, so assigning null
        /// counts as a change too. The event is raised before the flag is set, so a PropertyChanged
        /// handler that reads the match object still sees this parameter's previous flag state.
        /// </summary>
        public uint? PARAM_UV_preheating
        {
            get { return i_PARAM_UV_preheating; }
            set { i_PARAM_UV_preheating = value;
                OnPropertyChanged("PARAM_UV_preheating");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_UV_preheating = true;
                }
            }
        }
        public uint? PARAM_UV_measurementdly
        {
            get { return i_PARAM_UV_measurementdly; }
            set { i_PARAM_UV_measurementdly = value;
                OnPropertyChanged("PARAM_UV_measurementdly");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_UV_measurementdly = true;
                }
            }
        }
        public uint? PARAM_LED_measurementdly
        {
            get { return i_PARAM_LED_measurementdly; }
            set { i_PARAM_LED_measurementdly = value;
                OnPropertyChanged("PARAM_LED_measurementdly");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_LED_measurementdly = true;
                }
            }
        }
        public uint? PARAM_P1_ontime
        {
            get { return i_PARAM_P1_ontime; }
            set { i_PARAM_P1_ontime = value;
                OnPropertyChanged("PARAM_P1_ontime");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_P1_ontime = true;
                }
            }
        }
        public uint? PARAM_P2_ontime
        {
            get { return i_PARAM_P2_ontime; }
            set { i_PARAM_P2_ontime = value;
                OnPropertyChanged("PARAM_P2_ontime");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_P2_ontime = true;
                }
            }
        }

        public float? PARAM_CSB_GAIN
        {
            get { return f_PARAM_CSB_GAIN; }
            set { f_PARAM_CSB_GAIN = value;
                OnPropertyChanged("PARAM_CSB_GAIN");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_CSB_GAIN = true;
                }
            }
        }
        public float? PARAM_BSB_GAIN
        {
            get { return f_PARAM_BSB_GAIN; }
            set { f_PARAM_BSB_GAIN = value;
                OnPropertyChanged("PARAM_BSB_GAIN");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_BSB_GAIN = true;
                }
            }
        }
        public float? PARAM_CSB_OFFSET
        {
            get { return f_PARAM_CSB_OFFSET; }
            set { f_PARAM_CSB_OFFSET = value;
                OnPropertyChanged("PARAM_CSB_OFFSET");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_CSB_OFFSET = true;
                }
            }
        }
        public float? PARAM_BSB_OFFSET
        {
            get { return f_PARAM_BSB_OFFSET; }
            set { f_PARAM_BSB_OFFSET = value;
                OnPropertyChanged("PARAM_BSB_OFFSET");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_BSB_OFFSET = true;
                }
            }
        }
        public float? PARAM_SSK254_GAIN
        {
            get { return f_PARAM_SSK254_GAIN; }
            set { f_PARAM_SSK254_GAIN = value;
                OnPropertyChanged("PARAM_SSK254_GAIN");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SSK254_GAIN = true;
                }
            }
        }
        public float? PARAM_SAK254_MAX_LIMIT
        {
            get { return f_PARAM_SAK254_MAX_LIMIT; }
            set { f_PARAM_SAK254_MAX_LIMIT = value;
                OnPropertyChanged("PARAM_SAK254_MAX_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SAK254_MAX_LIMIT = true;
                }
            }
        }
        public float? PARAM_CSB_MAX_LIMIT
        {
            get { return f_PARAM_CSB_MAX_LIMIT; }
            set { f_PARAM_CSB_MAX_LIMIT = value;
                OnPropertyChanged("PARAM_CSB_MAX_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_CSB_MAX_LIMIT = true;
                }
            }
        }
        public float? PARAM_BSB_MAX_LIMIT
        {
            get { return f_PARAM_BSB_MAX_LIMIT; }
            set { f_PARAM_BSB_MAX_LIMIT = value;
                OnPropertyChanged("PARAM_BSB_MAX_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_BSB_MAX_LIMIT = true;
                }
            }
        }
        public float? PARAM_CSB_MIN_LIMIT
        {
            get { return f_PARAM_CSB_MIN_LIMIT; }
            set { f_PARAM_CSB_MIN_LIMIT = value;
                OnPropertyChanged("PARAM_CSB_MIN_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_CSB_MIN_LIMIT = true;
                }
            }
        }
        public float? PARAM_BSB_MIN_LIMIT
        {
            get { return f_PARAM_BSB_MIN_LIMIT; }
            set { f_PARAM_BSB_MIN_LIMIT = value;
                OnPropertyChanged("PARAM_BSB_MIN_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_BSB_MIN_LIMIT = true;
                }
            }
        }
        public float? PARAM_SSK550_GAIN
        {
            get { return f_PARAM_SSK550_GAIN; }
            set { f_PARAM_SSK550_GAIN = value;
                OnPropertyChanged("PARAM_SSK550_GAIN");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SSK550_GAIN = true;
                }
            }
        }


        /// <summary>
        /// Null here is a third state beside true and false, meaning no value is held yet. The same
        /// holds for PARAM_WVNumberactive below.
        /// </summary>
        public bool? PARAM_Modempresent
        {
            get { return b_PARAM_Modempresent; }
            set { b_PARAM_Modempresent = value;
                OnPropertyChanged("PARAM_Modempresent");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_Modempresent = true;
                }
            }
        }
        public bool? PARAM_WVNumberactive
        {
            get { return b_PARAM_WVNumberactive; }
            set { b_PARAM_WVNumberactive = value;
                OnPropertyChanged("PARAM_WVNumberactive");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_WVNumberactive = true;
                }
            }
        }
        public ushort? PARAM_RESULT_LINE1
        {
            get { return i_PARAM_RESULT_LINE1; }
            set { i_PARAM_RESULT_LINE1 = value;
                OnPropertyChanged("PARAM_RESULT_LINE1");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_RESULT_LINE1 = true;
                }
            }
        }
        public ushort? PARAM_RESULT_LINE2 
        {
            get { return i_PARAM_RESULT_LINE2; }
            set { i_PARAM_RESULT_LINE2 = value;
                OnPropertyChanged("PARAM_RESULT_LINE2");
            if (_mymatch != null)
                {
                    _mymatch.MATCH_RESULT_LINE2 = true;
                }
            }
        }

        /// <summary>
        /// The event name is the property name in capitals, not the backing field's spelling.
        /// Listeners for this property depend on that exact string, and the same holds for the two
        /// service properties that follow.
        /// </summary>
        public ushort? PARAM_SERVICE_WARNINGLIMIT
        {
            get { return i_PARAM_Service_Warninglimit; }
            set { i_PARAM_Service_Warninglimit = value;
                OnPropertyChanged("PARAM_SERVICE_WARNINGLIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SERVICE_WARNINGLIMIT = true;
                }
            }
        }
        public ushort? PARAM_SERVICE_WARNING_DAYS_LIMIT
        {
            get { return i_PARAM_Service_Days_Warninglimit; }
            set { i_PARAM_Service_Days_Warninglimit = value;
                OnPropertyChanged("PARAM_SERVICE_WARNING_DAYS_LIMIT");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SERVICE_WARNING_DAYS_LIMIT = true;
                }
            }
        }
        public ushort? PARAM_SERVICE_INTERVALL
        {
            get { return i_PARAM_Service_Intervall; }
            set { i_PARAM_Service_Intervall = value;
                OnPropertyChanged("PARAM_SERVICE_INTERVALL");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_SERVICE_INTERVALL = true;
                }
            }
        }

        public ushort? CloudID
        {
            get { return i_CloudID; }
            set { i_CloudID = value;
                OnPropertyChanged("CloudID");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_CloudID = true;
                }
            }
        }
        /// <summary>
        /// The string properties start as empty strings rather than null (see the constructor).
        /// Readers may get either "" or null, depending on whether clear() has run since
        /// construction.
        /// </summary>
        public string LCD_Screensaver
        {
            get { return str_LCD_Screensaver; }
            set { str_LCD_Screensaver = value;
                OnPropertyChanged("LCD_Screensaver");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_LCD_Screensaver = true;
                }
            }
        }
        public string LCD_Text_0_0
        {
            get { return str_LCD_Text_0_0; }
            set { str_LCD_Text_0_0 = value; OnPropertyChanged("LCD_Text_0_0");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_LCD_Text_0_0 = true;
                }
            }
        }
        public string LCD_Text_0_1
        {
            get { return str_LCD_Text_0_1; }
            set { str_LCD_Text_0_1 = value; OnPropertyChanged("LCD_Text_0_1");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_LCD_Text_0_1 = true;
                }
            }
        }
        public string LCD_Text_0_2
        {
            get { return str_LCD_Text_0_2; }
            set { str_LCD_Text_0_2 = value; OnPropertyChanged("LCD_Text_0_2");
                if (_mymatch != null)
                {
                    _mymatch.MATCH_LCD_Text_0_2 = true;
                }
            }
        }

        /// <summary>
        /// Clear all parameters which were read from the device
        /// </summary>
        public void clear()
        {
            // Writing the backing fields directly bypasses the setters. No PropertyChanged event
            // fires and no match flag is set, so a bound view keeps showing the old values until
            // each property is raised again or reassigned.
            i_PARAM_UV_preheating = null;
            i_PARAM_UV_measurementdly = null;
            i_PARAM_LED_measurementdly = null;
            i_PARAM_P1_ontime = null;
            i_PARAM_P2_ontime = null;
            f_PARAM_CSB_GAIN = null;
            f_PARAM_CSB_OFFSET = null;
            f_PARAM_BSB_GAIN = null;
            f_PARAM_BSB_OFFSET = null;
            f_PARAM_SSK254_GAIN = null;
            f_PARAM_SSK550_GAIN = null;
            f_PARAM_SAK254_MAX_LIMIT = null;
            f_PARAM_CSB_MAX_LIMIT = null;
            f_PARAM_BSB_MAX_LIMIT = null;
            f_PARAM_CSB_MIN_LIMIT = null;
            f_PARAM_BSB_MIN_LIMIT = null;
            b_PARAM_Modempresent = null;
            b_PARAM_WVNumberactive = null;
            i_PARAM_RESULT_LINE1 = null;
            i_PARAM_RESULT_LINE2 = null;
            i_CloudID = null;
            i_PARAM_Service_Intervall = null;
            i_PARAM_Service_Warninglimit = null;
            i_PARAM_Service_Days_Warninglimit = null;
            // Unlike the constructor, which sets these four strings to empty, clear leaves them
            // null. Code reading the LCD text must handle both.
            str_LCD_Screensaver = null;
            str_LCD_Text_0_0 = null;
            str_LCD_Text_0_1 = null;
            str_LCD_Text_0_2 = null;
        }

        /// <summary>
        /// Starts with no match object attached and every numeric and bool parameter null. Only the
        /// LCD strings are initialised, to empty strings.
        /// </summary>
        public Parametercollection()
        {
            _mymatch = null;
            str_LCD_Screensaver = "";
            str_LCD_Text_0_0 = "";
            str_LCD_Text_0_1 = "";
            str_LCD_Text_0_2 = "";
        }

        /// <summary>
        /// The ref parameter only lets the method read the caller's variable, and the object it
        /// refers to is what gets stored. Reassigning the caller's variable later does not change
        /// _mymatch, while changes made to the object itself are visible through both. Passing null
        /// detaches the match object and stops flag updates.
        /// </summary>
        public void setmymatch(ref Parametermatch match)
        {
            this._mymatch = match;
        }
}
}
