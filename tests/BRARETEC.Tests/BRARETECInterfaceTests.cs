using System;
using System.Reflection;
using BRARETEC;
using Xunit;

namespace BRARETEC.Tests
{
    public class BRARETECInterfaceTests
    {
        // Fields in the order that analyzemeasurement reads them: ADC probe LED, UV, lamp, ADC
        // reference LED, UV, lamp, SSK 550, SSK 264, SAK 254, CSB, BSB (tenths), year, month, day,
        // hour, minute, second, temperature (hundredths), WV number, error, check value, index.
        const string storedmeasurement = "MEASUREMENT,EEPROM,100,200,300,400,500,600,25,35,125,455,205,24,3,1,8,15,30,2125,WV12,21,{0},17;";

        static void updatestatus(BRARETECInterface braretec, string reply)
        {
            typeof(BRARETECInterface).GetMethod("updatestatus", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(braretec, new object[] { reply });
        }

        [Fact]
        public void A_stored_measurement_reply_adds_its_measurement_once()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            updatestatus(braretec, string.Format(storedmeasurement, 66));
            updatestatus(braretec, string.Format(storedmeasurement, 66));

            Messung mymeasurement = Assert.Single(braretec._myAppview._myMeasurements);
            Assert.Equal(17u, mymeasurement.MEASUREMENT_EEPROM_index);
            Assert.Equal(new DateTime(2024, 3, 1, 8, 15, 30), mymeasurement.MEASUREMENT_Time);
            Assert.Equal(100, mymeasurement.MEASUREMENT_ADC_probe_LED);
            Assert.Equal(600, mymeasurement.MEASUREMENT_ADC_ref_UV_Lampintensity);
            Assert.Equal(2.5f, mymeasurement.MEASUREMENT_SSK_550);
            Assert.Equal(12.5f, mymeasurement.MEASUREMENT_SAK_254);
            Assert.Equal(45.5f, mymeasurement.MEASUREMENT_csb);
            Assert.Equal(20.5f, mymeasurement.MEASUREMENT_bsb);
            Assert.Equal(21.25f, mymeasurement.MEASUREMENT_temperature);
            Assert.Equal("WV12", mymeasurement.MEASUREMENT_WVNummer);
            Assert.Equal(21u, mymeasurement.MEASUREMENT_Error);
        }

        [Fact]
        public void A_stored_measurement_reply_with_a_wrong_check_value_is_dropped()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            updatestatus(braretec, string.Format(storedmeasurement, 65));

            Assert.Empty(braretec._myAppview._myMeasurements);
        }

        [Fact]
        public void A_parameter_reply_sets_the_scaled_device_parameter()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            updatestatus(braretec, "PARAM,CSBGAIN,1234;");

            Assert.Equal(1.234f, braretec._myAppview._Deviceparameter.PARAM_CSB_GAIN);
        }

        [Fact]
        public void An_event_log_reply_adds_its_record()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            updatestatus(braretec, "EVENTRECORDER,5,23,4,17,10,30,15,1,0,0;");

            Assert.Equal("Startup (Poweron)", Assert.Single(braretec._myAppview._MyBRARETECRecorderRecords).BRARETEC_Eventrecorder_Event_String);
        }

        [Fact]
        public void Commands_are_refused_while_no_port_is_open()
        {
            Assert.False(new BRARETECInterface().add_order_queue("FWVERSION,VALUE;", "FWVERSION"));
        }
    }
}
