/*
 * Checks that an error code maps to its text and to the error flag.
 */
using BRARETEC;
using Xunit;

namespace BRARETEC.Tests
{
    public class MessungTests
    {
        [Fact]
        public void Error_codes_give_their_text_and_state()
        {
            Messung mymeasurement = new Messung();

            mymeasurement.MEASUREMENT_Error = 91;
            Assert.Equal("Sample LED absorption to high - fault", mymeasurement.MEASUREMENT_Error_String);
            Assert.True(mymeasurement.MEASUREMENT_Error_bool);

            mymeasurement.MEASUREMENT_Error = 4;
            // 4 is not a known code, so the unknown text is returned.
            Assert.Equal("Errorcode unknown", mymeasurement.MEASUREMENT_Error_String);

            mymeasurement.MEASUREMENT_Error = 0;
            Assert.Equal("No Error", mymeasurement.MEASUREMENT_Error_String);
            // Code 0 gives the no-error text and clears the flag that 91 set.
            Assert.False(mymeasurement.MEASUREMENT_Error_bool);
        }
    }
}
