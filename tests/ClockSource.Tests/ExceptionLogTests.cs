/*
 * Checks the exception log kept by SharedVariables: StartTracers opens a log named for today in an
 * Exception log folder, exceptionLog writes to it, and a saved counter of days with a log decides
 * when the folder is made anew. Each test resets that counter and the days-to-delete limit, and a
 * new day is faked by closing the listener and deleting today's file.
 */
using System;
using System.IO;
using ClockSource.Properties;
using Xunit;

namespace ClockSource.Tests
{
    /// <summary>
    /// StartTracers works in the current directory, so each test runs in a directory of its own.
    /// </summary>
    public class ExceptionLogTests : IDisposable
    {
        private readonly SharedVariables sharedVariables = new SharedVariables();
        private readonly string previousDirectory = Environment.CurrentDirectory;
        private readonly string directory = Directory.CreateTempSubdirectory("ClockSource").FullName;
        private readonly string logFolder;
        private readonly string todaysLog;

        public ExceptionLogTests()
        {
            Environment.CurrentDirectory = directory;
            logFolder = Path.Combine(directory, "Exception log");
            // The name follows the M-d-yyyy pattern, so month and day carry no leading zero.
            todaysLog = Path.Combine(logFolder, "Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt");
            Settings.Default.log_DayCounter = 0;
            Settings.Default.log_daysTodeleteFiles = 7;
            Settings.Default.Save();
        }

        public void Dispose()
        {
            // The listener is null when a test never called StartTracers; the directory is
            // restored before the delete so the process no longer works inside the folder being
            // removed.
            sharedVariables.TraceListener?.Close();
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(directory, true);
        }

        private void StartAnotherDay()
        {
            sharedVariables.TraceListener.Close();
            // With today's log gone, the next StartTracers sees a day with no log yet, as on a new
            // day.
            File.Delete(todaysLog);
            sharedVariables.StartTracers();
        }

        [Fact]
        public void AnExceptionIsWrittenToTodaysLog()
        {
            sharedVariables.StartTracers();

            sharedVariables.exceptionLog(new InvalidOperationException("board did not answer"));
            sharedVariables.TraceListener.Close();

            Assert.Contains("board did not answer", File.ReadAllText(todaysLog));
        }

        [Fact]
        public void TheDayCounterRisesOnADayWithNoLog()
        {
            sharedVariables.StartTracers();
            Assert.Equal(1, Settings.Default.log_DayCounter);

            sharedVariables.StartTracers();
            Assert.Equal(1, Settings.Default.log_DayCounter);

            StartAnotherDay();
            Assert.Equal(2, Settings.Default.log_DayCounter);
        }

        [Fact]
        public void TheFolderIsMadeAnewOnReachingTheDaysToDelete()
        {
            sharedVariables.StartTracers();
            string oldLog = Path.Combine(logFolder, "Exception 1-1-2000.txt");
            File.WriteAllText(oldLog, "old");
            // The next day takes the counter from 6 up to the limit of 7, so the folder is made
            // anew and the count restarts at 1.
            Settings.Default.log_DayCounter = 6;

            StartAnotherDay();

            Assert.Equal(1, Settings.Default.log_DayCounter);
            Assert.False(File.Exists(oldLog));
            Assert.True(File.Exists(todaysLog));
        }
    }
}
