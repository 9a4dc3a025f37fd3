/*
 * Holds the state shared between the UI and background work as public fields: connection settings,
 * board identity, VCO and temperature readings, FM and spread spectrum settings, status messages
 * and the exception log. StartTracers must run before either exceptionLog overload, because both
 * write through TraceListener, which stays null until then. StartTracers also keeps a day counter
 * in application settings and deletes the whole log folder once that counter reaches a configured
 * limit. SetBoardMessages builds the current status text by looking up the messages table with an
 * enum ordinal.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace ClockSource
{
    public class SharedVariables
    {
        // Thread for background Process
        public Thread monitor;

        //Wrapper API
        public Wrapper wrapper = new Wrapper(0);
        
        // List of threads for trigger events.
        public List<Thread> pendingThreads1 = new List<Thread>();
        public List<Thread> pendingThreads2 = new List<Thread>();

        //Tracing Variables
        public TraceSource traceSource;
        /// <summary>
        /// Null until StartTracers creates it. exceptionLog writes to it directly, not through
        /// traceSource.
        /// </summary>
        public TextWriterTraceListener TraceListener;


        // Board Variables.
        public int sleepingTime = 200;
        public bool activeThread1 = true;

        public bool softwareRunning = true;
        public string IP = "127.0.0.1";
        public double ClockOut = 4;
        public double ExternalReferenceClock = 0;
        public int OutPutdivider = 0;
        public int ReferenceClockSource = 0;

        public ThemeEnumration ThemeID = ThemeEnumration.Fenlato;

        public int boardID = 1000;
        public int boardSN = 0;
        /// <summary>
        /// Set by the serial number read, which maps any nonzero version reported by the board to
        /// value 1.
        /// </summary>
        public SerialNumberVersion SerialNumber = SerialNumberVersion.old;

        public bool TextBoxStatus = false;

        public bool statusConnection = false;
        public bool statusDiconnect = false;
        /// <summary>
        /// Two entries, matching the two temperature labels that UC_Status.UpdateTemp fills.
        /// </summary>
        public double[] tempStatus = new double[2];
        public double TempMonitor = 0;

        public double VCOVoltage = 00.00;
        public int VCOLockStatus = 0;

        public int FMEnable = 0;
        public bool EnableCalibration = true;
        public double FMFrequency = 00.0;
        public int SpreadSpectrumValue = 0;
        public int FMAmplitude = 0;
        public int FMAmplitudeLastUpdate = -1;

        public int EnableDisableSpreadSpectrum = 0;

        /// <summary>
        /// Fourteen values in seven minimum and maximum pairs, each starting as 0 and 4095.
        /// </summary>
        public double[] FMCalibrationMinAndMax = { 00.00, 4095.00, 00.00, 4095.00, 00.00, 4095.00, 00.00, 4095.00,
                                            00.00, 4095.00, 00.00, 4095.00, 00.00, 4095.00};

        //Messages Variables
        public string oldMessage = "";
        public string currentMessage = "";

        public bool isError = false;

        /// <summary>
        /// Indexed by the integer value of a BoardMessages member in SetBoardMessages. The order
        /// here must follow the enum's order, and an enum value past the last entry throws
        /// IndexOutOfRangeException.
        /// </summary>
        public string[] messages = new string[] {"Connected ","Connecting ","Loading Please Wait","Disconnected ","Disconnecting ", "Error Connection ",
            "Unexpected Error ", "Sync with HW","Error Input ", "Board Resetting ", "Board Reset Applied ",
            "Error In Board Configuration Acquired. Please Power Cycle and Check Input Clock ",
            "Connection Lost ", "Clock Input Applied ", "Press Apply to configure BitRate", "BitRate Applied ",
            "Pattern Generator Applied ", "User Defined Pattern Applied ", "Press Set to apply User Patter",
            "TX Invert Applied ", "Pattern Checker Applied ", "Trying To lock  ",
            "Amplitude Modulation Applied (Generic Calibration)", "PreEmphasis Applied ", "PostEmphasis Applied ", "Aligning TX and RX Skew", "Alignment Done",
            "Phase Modulation Applied", "Supported PM Freq. is between 0 and 100 MHz", "Phase Modulation RJ Applied", "Amplitude ModulationApplied",
            "Amplitude Modulation RJ Applied", "Start BER ", "BER Test", "BER Test Done ", "BER Success", "BER Failed", "Pattern Sync Problem. Trying To Lock ",
            "Signal TX Skew Applied ", "Signal RX Skew Applied ", "Checker Is Not Set Yet", "Full Sweep error", "Full Sweep Start", "FullSweepEnd",
            "Continuously injects word errors into the transmit PRBS pattern until cleared",
            "Continuously injects one bit error per word into the transmit PRBS pattern until cleared",
            "Injects only one word error into the transmit PRBS pattern", "Injects only one bit error into the transmit PRBS pattern",
            "Scanning Bathtub Curve (Generic Calibration)", "Bathtub Scan Complete", "Unable to scan. Pattern Sync Error on channel", "Scanning Eye Contour",
            "Eye Scan Done", "Unable to generate Dual Dirac", "TX signal is off","Module has been disconnected", "Configuration Saved", "Configuration loaded",
            "Interpolation steps", "Scanning Histogram", "Histogram Scan Done", "Reading Signal to Noise Ratio", "Signal To Noise Ratio test Done",
            "Apply Line Rate Please Wait ...","Clock Applied"};

        //*******************************************
        public void StartTracers()
        {
            // The counter goes up once when the log folder is missing or today's log file does not
            // exist yet. In effect it counts days on which the program ran.
            if (!Directory.Exists(Environment.CurrentDirectory + @"/Exception log"))
            {
                // int.Parse throws FormatException if the stored setting is not a whole number.
                Properties.Settings.Default["log_DayCounter"] = int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) + 1;
                Properties.Settings.Default.Save();
            }
            else
                if (!File.Exists(Environment.CurrentDirectory + @"/Exception log/Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt"))
                {
                    Properties.Settings.Default["log_DayCounter"] = int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) + 1;
                    Properties.Settings.Default.Save();
                }

            // With log_daysTodeleteFiles at 7 and the counter at 6, the first run on a new day
            // raises the counter to 7. That deletes the folder and its files and resets the
            // counter to 1.
            if (int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) >= int.Parse(Properties.Settings.Default["log_daysTodeleteFiles"].ToString()))
            {
                if (Directory.Exists(Environment.CurrentDirectory + @"/Exception log"))
                {
                    Directory.Delete(Environment.CurrentDirectory + @"/Exception log", true);
                    // The counter resets only when the folder existed and was deleted.
                    Properties.Settings.Default["log_DayCounter"] = 1;
                    Properties.Settings.Default.Save();
                }
            }

            // Recreates the folder after a purge, or on the first run, so the listener below has a
            // directory to write into.
            if (!Directory.Exists(Environment.CurrentDirectory + @"/Exception log"))
            {
                Directory.CreateDirectory(Environment.CurrentDirectory + @"/Exception log");
            }

            traceSource = new TraceSource("Exception log file");

            // One file per calendar day, named with the M-d-yyyy pattern, so every run on the same
            // day targets the same file.
            TraceListener = new TextWriterTraceListener(Environment.CurrentDirectory + @"/Exception log/Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt");
            // A timestamped separator marks the start of each session in the file.
            TraceListener.WriteLine("___________________________" + DateTime.Now.ToString() + "_____________________________");

            traceSource.Switch = new SourceSwitch("mySwitch", "my switch");

            // Only Error and Critical events pass this switch.
            traceSource.Switch.Level = SourceLevels.Error;
            // Clearing first removes the default listener, so traced events go to the file
            // listener alone.
            traceSource.Listeners.Clear();
            traceSource.Listeners.Add(TraceListener);
            // Global flag that makes trace listeners flush after each write through the trace
            // APIs.
            Trace.AutoFlush = true;
            // Writes one Error-level event at startup. It passes the Error switch and ends up in
            // the log file.
            traceSource.TraceEvent(TraceEventType.Error, 0, "error message");
        }

        public void exceptionLog(Exception ex)
        {
            // Writes straight to the listener, so the switch level does not filter it. Flush
            // pushes each entry to disk right away.
            TraceListener.WriteLine(DateTime.Now.ToString() + " > " + ex.ToString());
            TraceListener.WriteLine("-------------------------------------------------------");
            TraceListener.Flush();
        }

        /// <summary>
        /// Overload for unhandled-exception event arguments. ExceptionObject is typed as object, so
        /// ToString gives its text.
        /// </summary>
        public void exceptionLog(UnhandledExceptionEventArgs ex)
        {
            TraceListener.WriteLine("Unhandled Exception:");
            TraceListener.WriteLine(DateTime.Now.ToString() + " > " + ex.ExceptionObject.ToString());
            TraceListener.WriteLine("-------------------------------------------------------");
            TraceListener.Flush();
        }

        public void SetBoardMessages(BoardMessages boardMessage, string additionalMessage, bool isError = false)
        {
            // additionalMessage is joined with no separator, so many table entries end in a space.
            // The parameter hides the field, which is why the assignment uses this.
            currentMessage = messages[(int)boardMessage] + additionalMessage;
            this.isError = isError;
        }
    }
}
