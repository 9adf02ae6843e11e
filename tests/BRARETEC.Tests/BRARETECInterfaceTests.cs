/*
 * Drives BRARETECInterface without a device. Device replies go straight into the private
 * updatestatus through reflection, and the private _myorders list is read or emptied by hand in
 * place of the serial thread. Reply tests check what lands in the view model. Queue tests open the
 * port flag in the view model, act, and set the flag closed again so that loops watching it can
 * end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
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

        static List<order> queuedorders(BRARETECInterface braretec)
        {
            return (List<order>)typeof(BRARETECInterface).GetField("_myorders", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(braretec);
        }

        [Fact]
        public void A_stored_measurement_reply_adds_its_measurement_once()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            // The same reply twice yields one measurement, so a repeated stored record is not
            // added again.
            updatestatus(braretec, string.Format(storedmeasurement, 66));
            updatestatus(braretec, string.Format(storedmeasurement, 66));

            Messung mymeasurement = Assert.Single(braretec._myAppview._myMeasurements);
            // Scaled values: 25 gives 2.5, 125 gives 12.5, 455 gives 45.5 and 205 gives 20.5
            // (tenths). 2125 gives 21.25 (hundredths), and year 24 gives 2024.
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

            // 65 differs by one from the accepted check value 66, and that alone drops the reply.
            updatestatus(braretec, string.Format(storedmeasurement, 65));

            Assert.Empty(braretec._myAppview._myMeasurements);
        }

        [Fact]
        public void A_parameter_reply_sets_the_scaled_device_parameter()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            updatestatus(braretec, "PARAM,CSBGAIN,1234;");

            // 1234 arrives as thousandths and becomes 1.234.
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
            // A new interface has no open port, so the order is refused and false is returned.
            Assert.False(new BRARETECInterface().add_order_queue("FWVERSION,VALUE;", "FWVERSION"));
        }

        [Fact]
        public void A_firmware_file_flashes_to_the_end_past_short_and_non_data_lines()
        {
            BRARETECInterface braretec = new BRARETECInterface();
            braretec._myAppview.serialportopen = true;
            // Of these five lines, only the two data records are expected to be sent. The empty
            // line, the extended-address record and the end-of-file record are skipped.
            braretec._myAppview.hex_fw_file.AddRange(new[] { ":0400000001020304F2", "", ":020000040000FA", ":0400040005060708DA", ":00000001FF" });
            ManualResetEvent done = new ManualResetEvent(false);
            braretec.FWUpdatedoneEvent += () => done.Set();
            List<order> orders = queuedorders(braretec);
            List<string> sent = new List<string>();

            braretec.startfwdownload();
            // play the serial thread: the device echoes every order
            DateTime deadline = DateTime.Now.AddSeconds(5);
            while (!done.WaitOne(10) && DateTime.Now < deadline)
            {
                if (orders.Count > 0)
                {
                    order current = orders[0];
                    sent.Add(current.strorder);
                    orders.RemoveAt(0);
                    // Only firmware orders get FW_linesuccess set, standing for the device
                    // accepting that line.
                    if (current.isfworder)
                    {
                        braretec._myAppview.FW_linesuccess = true;
                    }
                }
            }
            // Orders still queued when the loop ends are counted as sent, so an order queued just
            // before the done event still shows up in the check.
            sent.AddRange(orders.Select(o => o.strorder));
            braretec._myAppview.serialportopen = false;

            Assert.True(done.WaitOne(0));
            // The erase comes first, then each data line wrapped as FW,HEX,...; and a reset last.
            Assert.Equal(new[] { "FW,ER;", "FW,HEX,:0400000001020304F2;", "FW,HEX,:0400040005060708DA;", "FW,RST;" }, sent);
        }

        [Fact]
        public void The_measurement_read_asks_the_store_once_at_a_time_and_ends_when_the_port_closes()
        {
            BRARETECInterface braretec = new BRARETECInterface();
            braretec._myAppview.serialportopen = true;
            List<order> orders = queuedorders(braretec);

            // No reply ever comes, so after half a second the queue shows how many requests the
            // read has put out while waiting.
            braretec.read_measurements_from_eeprom(0, 606, true);
            Thread.Sleep(500);
            int queued = orders.Count;
            braretec._myAppview.serialportopen = false;
            DateTime deadline = DateTime.Now.AddSeconds(2);
            // Closing the port must end the read thread. Two seconds bound the wait, so a hung
            // thread fails the test instead of blocking it.
            while (braretec._myAppview.measurementthreadrunning && DateTime.Now < deadline)
            {
                Thread.Sleep(10);
            }
            bool running = braretec._myAppview.measurementthreadrunning;
            // The running state is taken before abortCollectMeasurements, so the abort cannot hide
            // a thread that ignored the closed port.
            braretec.abortCollectMeasurements();

            Assert.Equal(3, queued);
            Assert.False(running);
        }

        [Fact]
        public void Orders_queued_from_two_threads_at_once_are_all_kept()
        {
            BRARETECInterface braretec = new BRARETECInterface();
            braretec._myAppview.serialportopen = true;
            List<order> orders = queuedorders(braretec);
            ThreadStart queue = () =>
            {
                // Two threads each queue 100000 orders, so any add lost to a race leaves fewer
                // than 200000.
                for (int i = 0; i < 100000; i++)
                {
                    braretec.add_order_queue("ADC1,VALUE;", "ADC1,", ";");
                }
            };
            Thread other = new Thread(queue);

            other.Start();
            queue();
            other.Join();
            braretec._myAppview.serialportopen = false;

            Assert.Equal(200000, orders.Count);
        }

        [Fact]
        public void Modem_replies_add_their_text_until_cleared()
        {
            BRARETECInterface braretec = new BRARETECInterface();

            // DATA and AUTODATA replies both append the text between the second comma and the
            // semicolon.
            updatestatus(braretec, "MODEM,DATA,AT+OK;");
            updatestatus(braretec, "MODEM,AUTODATA,RING;");
            Assert.Equal("AT+OKRING", braretec._myAppview.modemoutput);

            braretec.clearmodemoutput();
            Assert.Equal("", braretec._myAppview.modemoutput);
        }
    }
}
