/*
 * Turns one text event record into a bindable object. parserecordstring takes the text after the
 * EVENTRECORDER, marker, splits it into comma-separated fields in a fixed order, and writes each
 * value through a public property, so every parsed value raises PropertyChanged. The numeric event
 * code is kept as a private enum, and geteventstring maps it to the display text read through
 * BRARETEC_Eventrecorder_Event_String. Old and new values arrive as integers and are turned into
 * decimals only for the four CSB/BSB gain and offset codes, so that step has to come after the
 * event-code field is read.
 */
using System;
using System.ComponentModel;

namespace BRARETEC
{
public class BRARETECRecorderRecord : INotifyPropertyChanged
{
	#region Subclasses
	/// <summary>
	/// The parser casts the parsed number straight to this enum, so these values must match the
	/// event codes in the record string. Members with no explicit value continue from the previous
	/// one: WATCHDOG is 2, FW_FLASH is 8, MEASUREMENT_END is 12 and BSB_MIN_LIMIT is 46. Numbers in
	/// the gaps, such as 9 or 47, still cast without error.
	/// </summary>
	private enum BRARETEC_EVENT_TYPE
	{
		BRARETEC_EVENT_STARTUP_POWERON = 1,
		BRARETEC_EVENT_STARTUP_WATCHDOG, 
		BRARETEC_EVENT_STARTUP_SPIKE,
		BRARETEC_EVENT_STARTUP_SW_RESET,
		BRARETEC_EVENT_STARTUP_PDI,
		BRARETEC_EVENT_STARTUP_BROWNOUT,
		BRARETEC_EVENT_STARTUP_EXTERNAL,
		BRARETEC_EVENT_FW_FLASH,
		BRARETEC_EVENT_MEASUREMENT_START_BUTTON = 10,
		BRARETEC_EVENT_MEASUREMENT_START_SERVICEINTERFACE,
		BRARETEC_EVENT_MEASUREMENT_END,
		BRARETEC_EVENT_DATETIME_SET,
		BRARETEC_EVENT_PARAM_CHANGE_UV_PREHEATING = 20,
		BRARETEC_EVENT_PARAM_CHANGE_UV_MEASUREMENT_DLY,
		BRARETEC_EVENT_PARAM_CHANGE_LED_MEASUREMENT_DLY,
		BRARETEC_EVENT_PARAM_CHANGE_PUMP_PROBE_ONTIME,
		BRARETEC_EVENT_PARAM_CHANGE_PUMP_REF_ONTIME,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_GAIN,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_OFFSET,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_GAIN,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_OFFSET,
		BRARETEC_EVENT_PARAM_CHANGE_CLOUD_ID = 30,
		BRARETEC_EVENT_PARAM_CHANGE_SERIAL_NUMBER,
		BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_0,
		BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_1,
		BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_2,
		BRARETEC_EVENT_PARAM_CHANGE_TEXT_SCREENSAVER,
		BRARETEC_EVENT_PARAM_CHANGE_SERVICE_INTERVALL = 36,
		BRARETEC_EVENT_PARAM_CHANGE_SERVICE_WARNINGLIMIT,
		BRARETEC_EVENT_RESET_SERVICE_COUNTER,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_SSK254_GAIN,
		BRARETEC_EVENT_PARAM_CHANGE_CALC_SSK550_GAIN,
		BRARETEC_EVENT_PARAM_CHANGE_SERVICE_DAYS_WARNINGLIMIT,
		BRARETEC_EVENT_PARAM_CHANGE_SAK254_LIMIT,
		BRARETEC_EVENT_PARAM_CHANGE_CSB_LIMIT,
		BRARETEC_EVENT_PARAM_CHANGE_BSB_LIMIT,
		BRARETEC_EVENT_PARAM_CHANGE_CSB_MIN_LIMIT,
		BRARETEC_EVENT_PARAM_CHANGE_BSB_MIN_LIMIT,
		BRARETEC_EVENT_EEPROM_CLEARED = 50,
		BRARETEC_EVENT_LIMIT_LOWER_TEMP = 60,
		BRARETEC_EVENT_LIMIT_UPPER_TEMP = 61
	}
	#endregion
	/// <summary>
	/// Backing fields for the properties below. The parser writes them through the properties
	/// rather than directly, so bound views see each change.
	/// </summary>
	private DateTime dt_Eventtime;
	private float f_oldVal;
	private float f_newVal;
	private UInt32 i_index;
	/// <summary>
	/// Can hold any parsed UInt32 code, including codes that have no named member.
	/// </summary>
	private BRARETEC_EVENT_TYPE i_Eventcode;
	

	/// <summary>
	/// Leaves every field at its default: DateTime.MinValue, index and values 0, and event code 0,
	/// which shows as Event unknown.
	/// </summary>
	public BRARETECRecorderRecord()
	{
	}

	public BRARETECRecorderRecord(string Recordstr)
	{
		// The bool result is dropped, so a caller of this constructor cannot tell whether any
		// field failed to convert.
		parserecordstring(Recordstr);
	}
	
	/// <summary>
	/// Parse complete message
	/// </summary>
	/// <param name="BRARETECEventRecordString">Complete String message incl. EventRecord etc</param>
	/// <returns>true at sucess</returns>
	public bool parserecordstring(string BRARETECEventRecordString)
	{
		// Defaults for date parts that are not present. They only matter if the seconds field is
		// read, because the DateTime is built only there.
		int year = 2000;
		int month=1;
		int day=1;
		int hour=1;
		int min=1;
		int sec=1;
		int tmpindex=0;
		bool success=true;
		
		// A null argument throws here, before any try block, so it is not reported through the
		// return value.
		tmpindex = BRARETECEventRecordString.IndexOf("EVENTRECORDER,");
		// 14 is the length of "EVENTRECORDER,". Together with the prefix cut below, the Substrings
		// keep only the text after the marker.
		if(tmpindex>=0 && BRARETECEventRecordString.Length > 14)
		{
			BRARETECEventRecordString = BRARETECEventRecordString.Substring(14);
		}
		else
		{
			return false;
		}
		
		// Example: for "xx EVENTRECORDER,5,..." the marker is at 3. The first cut drops 14
		// characters and this cut drops 3 more, leaving "5,...".
		if(tmpindex>=0 && BRARETECEventRecordString.Length > tmpindex)
		{
			BRARETECEventRecordString = BRARETECEventRecordString.Substring(tmpindex);
		}
	
		// Each field is read the same way: take the text before the next comma, convert it, then
		// drop it and the comma. A conversion error only sets success to false, and the text is
		// still advanced, so later fields still parse. If there is no comma, or the field is empty
		// (comma at position 0), the block is skipped without advancing. Every later field is then
		// skipped too, and success stays true.
		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{BRARETEC_Eventrecorder_Index = System.Convert.ToUInt32(BRARETECEventRecordString.Substring(0,tmpindex));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}
	
		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			// The year is stored as an offset from 2000, so a field of 24 gives 2024.
			try{year = (System.Convert.ToInt32(BRARETECEventRecordString.Substring(0,tmpindex))+2000);}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}

		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{month = System.Convert.ToInt32((BRARETECEventRecordString.Substring(0,tmpindex)));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}

		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{day = System.Convert.ToInt32((BRARETECEventRecordString.Substring(0,tmpindex)));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}
	
		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{hour = System.Convert.ToInt32((BRARETECEventRecordString.Substring(0,tmpindex)));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}

		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{min = System.Convert.ToInt32((BRARETECEventRecordString.Substring(0,tmpindex)));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}

		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			try{sec = System.Convert.ToInt32((BRARETECEventRecordString.Substring(0,tmpindex)));
				// The timestamp is built only here, once all six parts are known. An impossible
				// date such as month 13 throws, sets success to false and leaves the previous
				// timestamp in place.
				BRARETEC_Eventrecorder_Datetime = new DateTime(year,month,day,hour,min,sec);
			}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}

		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			// Sets the enum through the property. The scaling below reads that enum, so this field
			// must be parsed first.
			try	{BRARETEC_Eventrecorder_Event = System.Convert.ToUInt32(BRARETECEventRecordString.Substring(0,tmpindex));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}
		
		tmpindex = BRARETECEventRecordString.IndexOf(",");
		if(tmpindex > 0)
		{
			// Parsed as an unsigned integer and widened to float, so negative or fractional text
			// fails conversion.
			try{BRARETEC_Eventrecorder_oldVal = System.Convert.ToUInt32(BRARETECEventRecordString.Substring(0,tmpindex));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}
		
		// The last field ends at a semicolon, not a comma. Without one, the new value is not read.
		tmpindex = BRARETECEventRecordString.IndexOf(";");
		if(tmpindex > 0)
		{
			try{BRARETEC_Eventrecorder_newVal = System.Convert.ToUInt32(BRARETECEventRecordString.Substring(0,tmpindex));}
			catch (Exception){success = false;}
			BRARETECEventRecordString = BRARETECEventRecordString.Substring((tmpindex+1));
		}
		
		// handle FLOAT BRARETEC_EVENT_PARAM_CHANGE_CALC* handling
		// convert them
		if(i_Eventcode == BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_GAIN)
		{
			// Gain raw values carry three decimals, so 1250 becomes 1.25.
			BRARETEC_Eventrecorder_newVal = f_newVal / 1000;
			BRARETEC_Eventrecorder_oldVal = f_oldVal / 1000;
		}
		else if(i_Eventcode == BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_OFFSET)
		{
			// Offset raw values carry two decimals, so 1250 becomes 12.5.
			BRARETEC_Eventrecorder_newVal = f_newVal / 100;
			BRARETEC_Eventrecorder_oldVal = f_oldVal / 100;
		}
		else if(i_Eventcode == BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_GAIN)
		{
			BRARETEC_Eventrecorder_newVal = f_newVal / 1000;
			BRARETEC_Eventrecorder_oldVal = f_oldVal / 1000;
		}
		else if(i_Eventcode == BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_OFFSET)
		{
			BRARETEC_Eventrecorder_newVal = f_newVal / 100;
			BRARETEC_Eventrecorder_oldVal = f_oldVal / 100;
		}
		// True only if no attempted conversion threw. Fields skipped for lack of a separator do
		// not count as failures.
		return success;
	}
	

	/// <summary>
	/// Every named enum member has its own case. Any other number, including 0 from the default
	/// constructor, falls through to Event unknown.
	/// </summary>
	private String geteventstring(BRARETEC_EVENT_TYPE Eventnumber)
	{
		string event_str;

		switch (Eventnumber)
		{
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_POWERON:
			event_str = "Startup (Poweron)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_WATCHDOG:
			event_str = "Startup (Watchdottimer)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_SPIKE:
			event_str = "Startup (Spike)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_SW_RESET:
			event_str = "Startup (Software Reset)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_PDI:
			event_str = "Startup (PDI)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_BROWNOUT:
			event_str = "Startup (Brownout Reset)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_STARTUP_EXTERNAL:
			event_str = "Startup (External Reset)";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_FW_FLASH:
			event_str = "Firmware flashed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_MEASUREMENT_START_BUTTON:
			event_str = "Measurement started via Button";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_MEASUREMENT_START_SERVICEINTERFACE:
			event_str = "Measurement started via Service Interface";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_MEASUREMENT_END:
			event_str = "Measurement done";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_DATETIME_SET:
			event_str = "Datetime changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_UV_PREHEATING:
			event_str = "Parameter UV-Preheatingtime changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_UV_MEASUREMENT_DLY:
			event_str = "Paramter UV-Measurementdelay changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_LED_MEASUREMENT_DLY:
			event_str = "Parameter LED-Measurementdelay changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_PUMP_PROBE_ONTIME:
			event_str = "Parameter Pump Probe ontime changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_PUMP_REF_ONTIME:
			event_str = "Parameter Pump Reference ontime changed";
			break;			
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_GAIN:
			event_str = "Parameter Calc CSB:Gain changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_CSB_OFFSET:
			event_str = "Parameter Calc CSB:Offset changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_GAIN:
			event_str = "Parameter Calc BSB:Gain changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_BSB_OFFSET:
			event_str = "Parameter Calc BSB:Offset changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CLOUD_ID:
			event_str = "CloudID changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_SERIAL_NUMBER:
			event_str = "Serialnumber changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_0:
			event_str = "Splashscreentext Line 1 changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_1:
			event_str = "Splashscreentext Line 2 changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_TEXT_0_2:
			event_str = "Splashscreentext Line 3 changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_TEXT_SCREENSAVER:
			event_str = "Screensavertext changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_LIMIT_LOWER_TEMP:
			event_str = "Lower Temperature Limit hit";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_LIMIT_UPPER_TEMP:
			event_str = "Upper Temperature Limit hit";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_SERVICE_INTERVALL:
			event_str = "Service Intervall changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_SERVICE_WARNINGLIMIT:
			event_str = "Service Warninglimit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_RESET_SERVICE_COUNTER:
			event_str = "Service Counter Reset";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_SSK254_GAIN:
			event_str = "SSK254 Gain changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CALC_SSK550_GAIN:
			event_str = "SSK550 Gain changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_SERVICE_DAYS_WARNINGLIMIT:
			event_str = "Service Warninglimit [day] changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_SAK254_LIMIT:
			event_str = "SAK254 upper Result limit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CSB_LIMIT:
			event_str = "CSB upper Result limit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_BSB_LIMIT:
			event_str = "BSB upper Result limit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_CSB_MIN_LIMIT:
			event_str = "CSB lower Result limit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_PARAM_CHANGE_BSB_MIN_LIMIT:
			event_str = "BSB lower Result limit changed";
			break;
			case BRARETEC_EVENT_TYPE.BRARETEC_EVENT_EEPROM_CLEARED:
			event_str = "Measurement storage cleared";
			break;
			default:
			event_str = "Event unknown";
			break;
		}
		return event_str;
		
	}

	#region getter/setter for properties
	/// <summary>
	/// Setting the code also notifies Event_String, because that text is derived from the code and
	/// has no field of its own.
	/// </summary>
	public UInt32 BRARETEC_Eventrecorder_Event
	{
		get
		{
			return (UInt32)i_Eventcode;
		}
		set
		{
			i_Eventcode = (BRARETEC_EVENT_TYPE)value;
			OnPropertyChanged("BRARETEC_Eventrecorder_Event");
			OnPropertyChanged("BRARETEC_Eventrecorder_Event_String");
		}
	}

	public DateTime BRARETEC_Eventrecorder_Datetime
	{
		get
		{
			return dt_Eventtime;
		}
		set
		{
			dt_Eventtime = value;
			OnPropertyChanged("BRARETEC_Eventrecorder_Datetime");
		}
	}

	/// <summary>
	/// The setter ignores the assigned value and only raises a notification, so assigning anything
	/// makes bindings re-read the text.
	/// </summary>
	public String BRARETEC_Eventrecorder_Event_String
	{
		get
		{
			return geteventstring(i_Eventcode);
		}
		set
		{
			OnPropertyChanged("BRARETEC_Eventrecorder_Event_String");
		}
	}

	/// <summary>
	/// Holds the scaled value for CSB/BSB gain and offset events, and the raw integer for every
	/// other event.
	/// </summary>
	public float BRARETEC_Eventrecorder_oldVal
	{
		get
		{
			return f_oldVal;
		}
		set
		{
			f_oldVal = value;
			OnPropertyChanged("BRARETEC_Eventrecorder_oldVal");
		}
	}

	public float BRARETEC_Eventrecorder_newVal
	{
		get
		{
			return f_newVal;
		}
		set
		{
			f_newVal = value;
			OnPropertyChanged("BRARETEC_Eventrecorder_newVal");
		}
	}

	public UInt32 BRARETEC_Eventrecorder_Index
	{
		get
		{
			return i_index;
		}
		set
		{
			i_index = value;
			OnPropertyChanged("BRARETEC_Eventrecorder_Index");
		}
	}

	public event PropertyChangedEventHandler PropertyChanged;

	protected void OnPropertyChanged(string name)
	{
		// Copying the delegate first means an unsubscribe on another thread, between the null
		// check and the call, cannot lead to invoking null.
		PropertyChangedEventHandler handler = PropertyChanged;
		if (handler != null)
		{
			handler(this, new PropertyChangedEventArgs(name));
		}
	}

	#endregion
}
}
