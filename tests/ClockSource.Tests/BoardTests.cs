/*
 * Connects to the loopback address before each board call, except in the refused empty-address
 * case, and passes shared SharedVariables fields by ref so each call leaves its result where the
 * asserts read it back.
 */
using Xunit;

namespace ClockSource.Tests
{
    /// <summary>
    /// The board jobs through SharedVariables.wrapper, as MainWindow calls them, against the
    /// stand-in for the board's library.
    /// </summary>
    public class BoardTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a SharedVariables
        /// of its own.
        /// </summary>
        private readonly SharedVariables sharedVariables = new SharedVariables();

        [Fact]
        public void ConnectingReadsTheSerialNumberVersion()
        {
            Assert.True(sharedVariables.wrapper.Connect("127.0.0.1"));

            sharedVariables.wrapper.ReadSerialNumber(ref sharedVariables.SerialNumber);

            Assert.Equal(SerialNumberVersion.New, sharedVariables.SerialNumber);
        }

        [Fact]
        public void AnEmptyAddressIsRefused()
        {
            Assert.False(sharedVariables.wrapper.Connect(""));
        }

        [Fact]
        public void ASetClockReadsBackInTheUnitsOfTheWindow()
        {
            sharedVariables.wrapper.Connect("127.0.0.1");

            Assert.True(sharedVariables.wrapper.SetVCOFrequency(2.43, 1, 10, 4));
            sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ClockOut, ref sharedVariables.TempMonitor);
            // The clock monitor reads 100000 times the set value: 2.43 reads back as 243000, which
            // this division turns back into 2.43.
            Assert.Equal(2.43, sharedVariables.TempMonitor / 100000);
            sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ReferenceClockOut, ref sharedVariables.TempMonitor);
            // The reference clock output reads back the last argument given to SetVCOFrequency.
            Assert.Equal(4, sharedVariables.TempMonitor);
            Assert.True(sharedVariables.wrapper.CheckVCOLock(ref sharedVariables.VCOLockStatus));
            Assert.Equal(1, sharedVariables.VCOLockStatus);
        }

        [Fact]
        public void CalibrationFillsTheSharedMinAndMaxPairs()
        {
            double[] saved = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14 };
            sharedVariables.wrapper.Connect("127.0.0.1");
            sharedVariables.wrapper.SaveFMCalibrationValues(0, 1, saved);

            Assert.Equal(1, sharedVariables.wrapper.EnableFMFrequencyCalibration(ref sharedVariables.FMCalibrationMinAndMax));

            Assert.Equal(saved, sharedVariables.FMCalibrationMinAndMax);
            // Runs only once the comparison has passed, since a failed assert ends the test first.
            sharedVariables.wrapper.LoadDefaultCalibration();
        }
    }
}
