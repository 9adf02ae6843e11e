/*
 * Holds service data for one device for data binding: next service date, operating time, serial
 * number, two ADC readings, firmware text and technician name. Each setter stores its value and
 * raises PropertyChanged once. The name passed is the upper-case form of the property, such as
 * "NEXTSERVICE" for nextservice.
 */
using System;
using System.ComponentModel;

namespace VelreVan
{
    public class Service :INotifyPropertyChanged
    {
        #region Member variables
        /// <summary>
        /// Both strings stay null until assigned.
        /// </summary>
        private string str_technician, str_FWStand;
        /// <summary>
        /// Kept as ulong with no range check; the values are stored exactly as set.
        /// </summary>
        private ulong i_ADC_before, i_ADC_after;
        private DateTime dt_nextservice;
        private TimeSpan ts_Ontime;
        /// <summary>
        /// The serial number is numeric, so any leading zeros are not preserved.
        /// </summary>
        private ulong i_serialnumber;
        #endregion

        #region Properties
        public DateTime nextservice
        {
            get
            {
                return dt_nextservice;
            }
            set
            {
                dt_nextservice = value;
                this.OnPropertyChanged("NEXTSERVICE");
            }
        }

        public TimeSpan Ontime
        {
            get
            {
                return ts_Ontime;
            }
            set
            {
                ts_Ontime = value;

                this.OnPropertyChanged("ONTIME");
            }
        }

        public ulong serialnumber
        {
            get
            {
                return i_serialnumber;
            }
            set
            {
                i_serialnumber = value;

                this.OnPropertyChanged("SERIALNUMBER");
            }
        }

        public ulong ADC_before
        {
            get
            {
                return i_ADC_before;
            }
            set
            {
                i_ADC_before = value;
                this.OnPropertyChanged("ADC_BEFORE");
            }
        }

        public ulong ADC_after
        {
            get
            {
                return i_ADC_after;
            }
            set
            {
                i_ADC_after = value;
                this.OnPropertyChanged("ADC_AFTER");
            }
        }

        public String FWStand
        {
            get
            {
                return str_FWStand;
            }
            set
            {
                str_FWStand = value;
                this.OnPropertyChanged("FWSTAND");
            }
        }

        public String technician
        {
            get
            {
                return str_technician;
            }
            set
            {
                str_technician = value;

                this.OnPropertyChanged("TECHNICIAN");
            }
        }
        #endregion

        #region PropertyChangedMember
        /// <summary>
        /// INotifyPropertyChanged Schnittstelle. Kommunikationsweg für den Datenaustausch zwischen der Benutzeroberfläche
        /// und den darunter liegenden Models siehe data-binding
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Because the event is initialised with an empty delegate, it is never null here and needs
        /// no check; handlers run synchronously on the thread that called the setter.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion
    }
}
