/*
 * Reports, for each of a fixed set of device parameters, whether a value in one
 * Parametercollection equals the value of the same name in a second one, so a bound view can flag
 * each entry. Every MATCH_ property follows the same three-state rule: null when the _params value
 * is null, otherwise the result of comparing it with the _BRARETEC value. The getters read both
 * collections on every access and cache nothing. Each setter ignores the assigned value and only
 * raises PropertyChanged for its own name, so assigning a property is how a caller asks bound
 * views to re-read it after either collection has changed.
 */
using System;
using System.ComponentModel;

namespace BRARETEC
{
    /// <summary>
    /// The constructor with two arguments is the only public way to create an instance, so both
    /// collections are in place before any getter runs.
    /// </summary>
    public class Parametermatch: INotifyPropertyChanged
    {
        //Member variables
        Parametercollection _BRARETEC;
        /// <summary>
        /// The collection whose values decide the null case: a null value here makes the matching
        /// MATCH_ property null, whatever _BRARETEC holds.
        /// </summary>
        Parametercollection _params;

        /// <summary>
        /// Raised only through OnPropertyChanged, and so only when a MATCH_ setter is assigned.
        /// Changes inside either collection raise nothing here.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        //Properties
        public Nullable<bool> MATCH_UV_preheating
        {
            get
            {
                // A null value means this entry has no value to judge. The getter returns null
                // rather than false, so a view can tell "not set" apart from "differs".
                if (_params.PARAM_UV_preheating == null) return null;
                // Compares the two values with ==. When both hold the same value the result is
                // true; any other value in _BRARETEC gives whatever == yields for that pair.
                return (_params.PARAM_UV_preheating == _BRARETEC.PARAM_UV_preheating);
            }
            // The assigned value is discarded. Writing MATCH_UV_preheating = null, true or false
            // has the same effect: the event fires, and a listener that reads the property gets a
            // result freshly computed by the getter above.
            set
            {
                // The string must match the property name exactly. A listener that filters by name
                // would otherwise never refresh this entry.
                OnPropertyChanged("MATCH_UV_preheating");
            }
        }
        public Nullable<bool> MATCH_UV_measurementdly
        {
            get
            {
                if (_params.PARAM_UV_measurementdly == null) return null;
                return (_params.PARAM_UV_measurementdly == _BRARETEC.PARAM_UV_measurementdly);
            }
            set
            {
                OnPropertyChanged("MATCH_UV_measurementdly");
            }
        }
        public Nullable<bool> MATCH_LED_measurementdly
        {
            get
            {
                if (_params.PARAM_LED_measurementdly == null) return null;
                return (_params.PARAM_LED_measurementdly == _BRARETEC.PARAM_LED_measurementdly);
            }
            set
            {
                OnPropertyChanged("MATCH_LED_measurementdly");
            }
        }
        public Nullable<bool> MATCH_P1_ontime
        {
            get
            {
                if (_params.PARAM_P1_ontime == null) return null;
                return (_params.PARAM_P1_ontime == _BRARETEC.PARAM_P1_ontime);
            }
            set
            {
                OnPropertyChanged("MATCH_P1_ontime");
            }
        }
        public Nullable<bool> MATCH_P2_ontime
        {
            get
            {
                if (_params.PARAM_P2_ontime == null) return null;
                return (_params.PARAM_P2_ontime == _BRARETEC.PARAM_P2_ontime);
            }
            set
            {
                OnPropertyChanged("MATCH_P2_ontime");
            }
        }
        /// <summary>
        /// The gain and offset entries below use the same null-then-compare rule. Each entry
        /// compares only the member with its own name in both collections.
        /// </summary>
        public Nullable<bool> MATCH_CSB_GAIN
        {
            get
            {
                if (_params.PARAM_CSB_GAIN == null) return null;
                return (_params.PARAM_CSB_GAIN == _BRARETEC.PARAM_CSB_GAIN);
            }
            set
            {
                OnPropertyChanged("MATCH_CSB_GAIN");
            }
        }
        public Nullable<bool> MATCH_BSB_GAIN
        {
            get
            {
                if (_params.PARAM_BSB_GAIN == null) return null;
                return (_params.PARAM_BSB_GAIN == _BRARETEC.PARAM_BSB_GAIN);
            }
            set
            {
                OnPropertyChanged("MATCH_BSB_GAIN");
            }
        }
        public Nullable<bool> MATCH_CSB_OFFSET
        {
            get
            {
                if (_params.PARAM_CSB_OFFSET == null) return null;
                return (_params.PARAM_CSB_OFFSET == _BRARETEC.PARAM_CSB_OFFSET);
            }
            set
            {
                OnPropertyChanged("MATCH_CSB_OFFSET");
            }
        }
        public Nullable<bool> MATCH_BSB_OFFSET
        {
            get
            {
                if (_params.PARAM_BSB_OFFSET == null) return null;
                return (_params.PARAM_BSB_OFFSET == _BRARETEC.PARAM_BSB_OFFSET);
            }
            set
            {
                OnPropertyChanged("MATCH_BSB_OFFSET");
            }
        }
        public Nullable<bool> MATCH_SSK254_GAIN
        {
            get
            {
                if (_params.PARAM_SSK254_GAIN == null) return null;
                return (_params.PARAM_SSK254_GAIN == _BRARETEC.PARAM_SSK254_GAIN);
            }
            set
            {
                OnPropertyChanged("MATCH_SSK254_GAIN");
            }
        }
        /// <summary>
        /// Compares PARAM_SAK254_MAX_LIMIT in both collections, the same way as every other entry.
        /// </summary>
        public Nullable<bool> MATCH_SAK254_MAX_LIMIT
        {
            get
            {
                if (_params.PARAM_SAK254_MAX_LIMIT == null) return null;
                return (_params.PARAM_SAK254_MAX_LIMIT == _BRARETEC.PARAM_SAK254_MAX_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_SAK254_MAX_LIMIT");
            }
        }
        public Nullable<bool> MATCH_CSB_MAX_LIMIT
        {
            get
            {
                if (_params.PARAM_CSB_MAX_LIMIT == null) return null;
                return (_params.PARAM_CSB_MAX_LIMIT == _BRARETEC.PARAM_CSB_MAX_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_CSB_MAX_LIMIT");
            }
        }
        public Nullable<bool> MATCH_BSB_MAX_LIMIT
        {
            get
            {
                if (_params.PARAM_BSB_MAX_LIMIT == null) return null;
                return (_params.PARAM_BSB_MAX_LIMIT == _BRARETEC.PARAM_BSB_MAX_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_BSB_MAX_LIMIT");
            }
        }
        public Nullable<bool> MATCH_CSB_MIN_LIMIT
        {
            get
            {
                if (_params.PARAM_CSB_MIN_LIMIT == null) return null;
                return (_params.PARAM_CSB_MIN_LIMIT == _BRARETEC.PARAM_CSB_MIN_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_CSB_MIN_LIMIT");
            }
        }
        public Nullable<bool> MATCH_BSB_MIN_LIMIT
        {
            get
            {
                if (_params.PARAM_BSB_MIN_LIMIT == null) return null;
                return (_params.PARAM_BSB_MIN_LIMIT == _BRARETEC.PARAM_BSB_MIN_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_BSB_MIN_LIMIT");
            }
        }
        public Nullable<bool> MATCH_SSK550_GAIN
        {
            get
            {
                if (_params.PARAM_SSK550_GAIN == null) return null;
                return (_params.PARAM_SSK550_GAIN == _BRARETEC.PARAM_SSK550_GAIN);
            }
            set
            {
                OnPropertyChanged("MATCH_SSK550_GAIN");
            }
        }
        /// <summary>
        /// Same rule for the modem entry. A null _params value gives null here too, not false.
        /// </summary>
        public Nullable<bool> MATCH_Modempresent
        {
            get
            {
                if (_params.PARAM_Modempresent == null) return null;
                return (_params.PARAM_Modempresent == _BRARETEC.PARAM_Modempresent);
            }
            set
            {
                OnPropertyChanged("MATCH_Modempresent");
            }
        }
        public Nullable<bool> MATCH_WVNumberactive
        {
            get
            {
                if (_params.PARAM_WVNumberactive == null) return null;
                return (_params.PARAM_WVNumberactive == _BRARETEC.PARAM_WVNumberactive);
            }
            set
            {
                OnPropertyChanged("MATCH_WVNumberactive");
            }
        }
        /// <summary>
        /// The two result-line entries are separate properties, each with its own event name, so a
        /// view can refresh one line without the other.
        /// </summary>
        public Nullable<bool> MATCH_RESULT_LINE1
        {
            get
            {
                if (_params.PARAM_RESULT_LINE1 == null) return null;
                return (_params.PARAM_RESULT_LINE1 == _BRARETEC.PARAM_RESULT_LINE1);
            }
            set
            {
                OnPropertyChanged("MATCH_RESULT_LINE1");
            }
        }
        public Nullable<bool> MATCH_RESULT_LINE2
        {
            get
            {
                if (_params.PARAM_RESULT_LINE2 == null) return null;
                return (_params.PARAM_RESULT_LINE2 == _BRARETEC.PARAM_RESULT_LINE2);
            }
            set
            {
                OnPropertyChanged("MATCH_RESULT_LINE2");
            }
        }
        public Nullable<bool> MATCH_SERVICE_WARNINGLIMIT
        {
            get
            {
                if (_params.PARAM_SERVICE_WARNINGLIMIT == null) return null;
                return (_params.PARAM_SERVICE_WARNINGLIMIT == _BRARETEC.PARAM_SERVICE_WARNINGLIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_SERVICE_WARNINGLIMIT");
            }
        }
        /// <summary>
        /// The days limit, the warning limit and the interval are compared one by one. A match on
        /// one entry says nothing about the others.
        /// </summary>
        public Nullable<bool> MATCH_SERVICE_WARNING_DAYS_LIMIT
        {
            get
            {
                if (_params.PARAM_SERVICE_WARNING_DAYS_LIMIT == null) return null;
                return (_params.PARAM_SERVICE_WARNING_DAYS_LIMIT == _BRARETEC.PARAM_SERVICE_WARNING_DAYS_LIMIT);
            }
            set
            {
                OnPropertyChanged("MATCH_SERVICE_WARNING_DAYS_LIMIT");
            }
        }
        public Nullable<bool> MATCH_SERVICE_INTERVALL
        {
            get
            {
                if (_params.PARAM_SERVICE_INTERVALL == null) return null;
                return (_params.PARAM_SERVICE_INTERVALL == _BRARETEC.PARAM_SERVICE_INTERVALL);
            }
            set
            {
                OnPropertyChanged("MATCH_SERVICE_INTERVALL");
            }
        }
        /// <summary>
        /// From here on, the compared members have no PARAM_ prefix, but the null-then-compare rule
        /// is unchanged.
        /// </summary>
        public Nullable<bool> MATCH_CloudID
        {
            get
            {
                if (_params.CloudID == null) return null;
                return (_params.CloudID == _BRARETEC.CloudID);
            }
            set
            {
                OnPropertyChanged("MATCH_CloudID");
            }
        }
        /// <summary>
        /// The screensaver entry follows the same three-state result and the same setter behaviour.
        /// </summary>
        public Nullable<bool> MATCH_LCD_Screensaver
        {
            get
            {
                if (_params.LCD_Screensaver == null) return null;
                return (_params.LCD_Screensaver == _BRARETEC.LCD_Screensaver);
            }
            set
            {
                OnPropertyChanged("MATCH_LCD_Screensaver");
            }
        }
        /// <summary>
        /// Each LCD text entry is compared on its own, so the three text members can give different
        /// results.
        /// </summary>
        public Nullable<bool> MATCH_LCD_Text_0_0
        {
            get
            {
                if (_params.LCD_Text_0_0 == null) return null;
                return (_params.LCD_Text_0_0 == _BRARETEC.LCD_Text_0_0);
            }
            set
            {
                OnPropertyChanged("MATCH_LCD_Text_0_0");
            }
        }
        public Nullable<bool> MATCH_LCD_Text_0_1
        {
            get
            {
                if (_params.LCD_Text_0_1 == null) return null;
                return (_params.LCD_Text_0_1 == _BRARETEC.LCD_Text_0_1);
            }
            set
            {
                OnPropertyChanged("MATCH_LCD_Text_0_1");
            }
        }
        /// <summary>
        /// The last entry in the set. A new parameter needs its own property, copied from this
        /// pattern with the new member name in the getter and the new property name in the setter's
        /// event string.
        /// </summary>
        public Nullable<bool> MATCH_LCD_Text_0_2
        {
            get
            {
                if (_params.LCD_Text_0_2 == null) return null;
                return (_params.LCD_Text_0_2 == _BRARETEC.LCD_Text_0_2);
            }
            set
            {
                OnPropertyChanged("MATCH_LCD_Text_0_2");
            }
        }
        /// <summary>
        /// Blocks construction without both collections. Every getter reads _params and _BRARETEC
        /// without a null check on the collections themselves, so this object needs both to exist.
        /// </summary>
        private Parametermatch() { }
        /// <summary>
        /// The ref modifiers are not used to write back to the caller's variables; the body only
        /// assigns the two arguments to fields. Argument order matters: the first becomes the
        /// comparison target and the second decides the null case.
        /// </summary>
        public Parametermatch(ref Parametercollection BRARETEC, ref Parametercollection Params)
        {
            // Kept for the lifetime of the instance. Getters read through this field on every
            // access, so they see whatever the collection holds at that moment.
            this._BRARETEC = BRARETEC;
            // No null check is made here. The getters do not check the collections for null
            // either.
            this._params = Params;
        }

        /// <summary>
        /// The single place that builds the event. Every setter calls it with its own property
        /// name.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Copies the delegate to a local first. If the last subscriber detaches between the
            // null check and the call, the local copy is still non-null and the call does not
            // throw.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                // Passes this instance as the sender, so a listener handling several instances can
                // tell which one changed and re-read the named property from it.
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }
}
