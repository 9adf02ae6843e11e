/*
 * Checks how an event-recorder line from the device is parsed, through parserecordstring or the
 * constructor, into index, time, event text and old and new values.
 */
using System;
using BRARETEC;
using Xunit;

namespace BRARETEC.Tests
{
    public class BRARETECRecorderRecordTests
    {
        [Fact]
        public void A_device_line_gives_index_time_event_text_and_scaled_gain_values()
        {
            BRARETECRecorderRecord record = new BRARETECRecorderRecord();

            // Year 23 becomes 2023, event 25 gives the gain text, and 1500 and 1750 become 1.5 and
            // 1.75.
            Assert.True(record.parserecordstring("EVENTRECORDER,5,23,4,17,10,30,15,25,1500,1750;"));
            Assert.Equal(5u, record.BRARETEC_Eventrecorder_Index);
            Assert.Equal(new DateTime(2023, 4, 17, 10, 30, 15), record.BRARETEC_Eventrecorder_Datetime);
            Assert.Equal("Parameter Calc CSB:Gain changed", record.BRARETEC_Eventrecorder_Event_String);
            Assert.Equal(1.5f, record.BRARETEC_Eventrecorder_oldVal);
            Assert.Equal(1.75f, record.BRARETEC_Eventrecorder_newVal);
        }

        [Fact]
        public void Text_before_the_marker_is_dropped_with_it()
        {
            // The constructor parses too, and drops the leading xx together with the EVENTRECORDER
            // marker.
            BRARETECRecorderRecord record = new BRARETECRecorderRecord("xxEVENTRECORDER,5,23,4,17,10,30,15,1,0,0;");

            Assert.Equal(5u, record.BRARETEC_Eventrecorder_Index);
            Assert.Equal(new DateTime(2023, 4, 17, 10, 30, 15), record.BRARETEC_Eventrecorder_Datetime);
        }

        [Fact]
        public void A_line_with_an_impossible_date_is_refused()
        {
            // Month 13 cannot form a date, so parserecordstring returns false.
            Assert.False(new BRARETECRecorderRecord().parserecordstring("EVENTRECORDER,5,23,13,17,10,30,15,25,1500,1750;"));
        }
    }
}
