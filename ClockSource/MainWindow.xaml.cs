/*
 * Runs a window that connects to a board at an IP address, shows its sensor readings and sends
 * clock and FM settings to it. A background monitor thread loops while the software runs: when
 * connected it reads temperatures, VCO lock and VCO voltage, posts at most one display update at a
 * time to the UI thread, then starts and joins each queued board write. Setting handlers validate
 * input, store it in the shared variables object and append a write thread to whichever of two
 * pending lists the monitor is not draining. Connecting reads the board's settings back and
 * replays them through those handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using ClockSource.Properties;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.IO;
using System.Windows.Markup;

namespace ClockSource
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        //Initiate shared Variables 
        SharedVariables sharedVariables = new SharedVariables();

        RadialGradientBrush statusTrue = new RadialGradientBrush(System.Windows.Media.Colors.Lime, System.Windows.Media.Colors.LightGray);
        RadialGradientBrush statusFalse = new RadialGradientBrush(System.Windows.Media.Colors.Red, System.Windows.Media.Colors.LightGray);
        RadialGradientBrush statusNeutral = new RadialGradientBrush(System.Windows.Media.Colors.White, System.Windows.Media.Colors.WhiteSmoke);
        public const string ReleaseVersion = "1.1";
        public const string SvnRevision = "$Revision: 3419 $";

        /// <summary>
        /// Holds the last operation posted to the UI thread by PostDisplayUpdate or the frequency
        /// handler's fallback. Its Status decides whether another UI update may be posted. The
        /// constructor sets it to an empty operation, so the first check finds an object that
        /// reports Completed once the dispatcher has run it.
        /// </summary>
        private DispatcherOperation dispatcherOperation;

        /// <summary>
        /// Builds the version shown in the title from ReleaseVersion and the first run of digits
        /// that the regex finds in SvnRevision. For example, "1.1" and "$Revision: 3419 $" give
        /// "1.1.r3419".
        /// </summary>
        public static string VersionAndRevision
        {
            get
            {
                Regex regex = new Regex("[0-9]+");
                return ReleaseVersion + ".r" + regex.Match(SvnRevision).Value;
            }
        }

        /// <summary>
        /// Order matters here. The unhandled-exception hook is attached first, so exceptions that
        /// go unhandled after this point reach exceptionLog. The theme is merged before
        /// InitializeComponent, so its resources are already present when the window's XAML is
        /// loaded. Controls are only touched after InitializeComponent has created them. The
        /// monitor thread starts last, after dispatcherOperation exists, because its first pass
        /// reads dispatcherOperation.Status.
        /// </summary>
        public MainWindow()
        {
            //Start Tracars
            sharedVariables.StartTracers();
            //Handeling unhandled Exception
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // ThemeID is set before ChangeTheme because ChangeTheme picks its file from it.
            sharedVariables.ThemeID = ThemeEnumration.Fenlato;

            //set Theme
            ChangeTheme();

            //initiate the Xaml file
            InitializeComponent();

            //set Controls
            rb_InternalReferenceClock.IsChecked = true;
            // The last used IP is restored from the application settings. bt_Connect_Click writes
            // the text box value back there on every connect attempt.
            tb_IP.Text = Properties.Settings.Default.IP;

            //set UCStatus to Shared Variables
            uc_Status.SetSharedVariables(ref sharedVariables);

            // The title gets its version from VersionAndRevision, for example "v.1.1.r3419".
            this.MainWindow1.Title = " ML407 v." + VersionAndRevision;

            // An empty action is queued so that dispatcherOperation is not null before the monitor
            // starts. Once the dispatcher runs it, Status is Completed and PostDisplayUpdate may
            // post the first real update.
            dispatcherOperation = this.Dispatcher.BeginInvoke(new Action(() =>
            {
            }));

            //Start MainMonitor Thread
            sharedVariables.monitor = new Thread(() => mainMonitor());
            // The monitor thread starts immediately. Until statusConnection becomes true it only
            // clears the status panel and shows the current board message.
            sharedVariables.monitor.Start();
        }


        /// <summary>
        /// Board writes are double-buffered in pendingThreads1 and pendingThreads2. On a pass where
        /// activeThread1 is true, the loop drains pendingThreads1 while handlers append to
        /// pendingThreads2. The flag flips at the end of the pass, so a write queued now runs on
        /// the next pass. For example, a click during a pass with activeThread1 true lands in
        /// pendingThreads2; the flag then becomes false, and the following pass starts and joins
        /// that thread.
        /// </summary>
        void mainMonitor()
        {
            // The monitor loop runs until softwareRunning is cleared or the thread is aborted.
            // Each pass reads the sensors and runs the queued board writes, or while not
            // connected shows the current board message, then handles a pending disconnect,
            // flips activeThread1 and sleeps.
            while (sharedVariables.softwareRunning)
            {
                #region monitoring
                // Sensor reads and queued writes happen only while connected. Writes queued while
                // disconnected stay in their list and run on the first passes after a successful
                // connect, because connecting does not clear the lists.
                if (sharedVariables.statusConnection)
                {
                    //Monitoring Sensors 
                    monitoring();
                    if (sharedVariables.activeThread1)
                    {
                        try
                        {
                            // Each queued thread is started and joined before the next one, so
                            // board calls run one at a time in the order they were queued, with a
                            // 2 ms pause between them.
                            for (int i = 0; i < sharedVariables.pendingThreads1.Count; i++)
                            {
                                sharedVariables.pendingThreads1[i].Start();
                                sharedVariables.pendingThreads1[i].Join();
                                Thread.Sleep(2);
                            }
                            // The list is cleared after the loop so that threads which have
                            // already run are removed. A Thread object cannot be started a second
                            // time, so leaving them in the list would make the next drain throw.
                            sharedVariables.pendingThreads1.Clear();
                        }
                        catch 
                        {
                            // If Start or Join throws, the remaining writes in this list are
                            // dropped, not retried on a later pass.
                            sharedVariables.pendingThreads1.Clear();
                        }


                    }
                    else
                    {
                        try
                        {
                            // This is the same drain for pendingThreads2, on passes where
                            // activeThread1 is false.
                            for (int i = 0; i < sharedVariables.pendingThreads2.Count; i++)
                            {
                                sharedVariables.pendingThreads2[i].Start();
                                sharedVariables.pendingThreads2[i].Join();
                                Thread.Sleep(2);
                            }
                            sharedVariables.pendingThreads2.Clear();
                        }
                        catch 
                        {
                            sharedVariables.pendingThreads2.Clear();
                        }

                    }

                }
                else
                {
                    // While disconnected, the status panel is cleared and the board message
                    // refreshed on every pass. This goes through the same one-at-a-time posting as
                    // the sensor display, so a pass is skipped if the previous update is still
                    // pending.
                    PostDisplayUpdate(() =>
                    {
                        uc_Status.ClearStatus();
                        DisplayBoardMessages();
                    });
                }
                #endregion Monitoring

                #region connection status
                // statusDiconnect is set by the disconnect branch of bt_Connect_Click and cleared
                // only at the start of the next connect attempt. Until then, every pass calls
                // Disconnect again and sets the Disconnected message again.
                if (sharedVariables.statusDiconnect)
                {
                    sharedVariables.wrapper.Disconnect();

                    sharedVariables.statusConnection = false;
                    sharedVariables.SetBoardMessages(BoardMessages.Disconnected, "", false);
                }
                #endregion
                // Flipping the flag swaps roles for the next pass: the list the handlers were
                // filling becomes the one that is drained, and the drained one starts collecting
                // new writes.
                sharedVariables.activeThread1 = !sharedVariables.activeThread1;
                // sleepingTime is the pause between passes, so it also sets how quickly queued
                // writes and sensor readings are refreshed.
                Thread.Sleep(sharedVariables.sleepingTime);

            }
        }

        /// <summary>
        /// //Monitoring Sensors 
        /// </summary>
        void monitoring()
        {
            // Reads the sensor values into sharedVariables on the monitor thread, then asks the UI
            // thread to show them. If any read throws, the exception is logged and this pass posts
            // no display update, so the panel keeps its previous values.
            try
            {
                //Read cureent temperature value
                sharedVariables.tempStatus[0] = sharedVariables.wrapper.TempRead(0);//This one is for the air temperature
                sharedVariables.tempStatus[1] = sharedVariables.wrapper.TempRead(1);//This one for the board  temperature

                //Read current PLL lock status
                sharedVariables.wrapper.CheckVCOLock(ref sharedVariables.VCOLockStatus);

                //Read current VCO voltage
                sharedVariables.wrapper.CheckVCOVoltage(ref sharedVariables.VCOVoltage);

                //Update current  monitoring  status on the display board when the async opperation complated
                PostDisplayUpdate(ChangeLedStatus);
            }
            catch (Exception ex)
            {
                // The exception is logged instead of rethrown, so one failed read does not end the
                // monitor loop.
                sharedVariables.exceptionLog(ex);
            }
        }

        /// <summary>
        /// //Post a display update to the UI thread
        /// </summary>
        void PostDisplayUpdate(Action update)
        {
            // If the previous operation is still pending, this update is dropped rather than
            // queued; the next monitor pass posts fresh values anyway. Exceptions thrown by the
            // update are swallowed inside the posted action, so they never reach the dispatcher.
            if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
            {
                // A new UI update is posted only when the previous one has completed, so slow
                // rendering never piles up more than one pending update.
                dispatcherOperation = this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            update();
                        }
                        catch 
                        {
                        }
                    }), DispatcherPriority.Normal, null);
            }
        }

        /// <summary>
        /// //Monotoring Display Board Status
        /// </summary>
        void ChangeLedStatus()
        {
            // Runs on the UI thread through PostDisplayUpdate and copies into the status control
            // the values that monitoring() stored. The lock indicator shows locked only when
            // VCOLockStatus is exactly 1; any other value shows unlocked.
            try
            {
                //Update UC_Status VCO lock Ellipse Status
                uc_Status.UpdateVCOLock(sharedVariables.VCOLockStatus == 1);
                //Update UC_Status temperatures values
                uc_Status.UpdateTemp(sharedVariables.tempStatus);

                //Update UC_Status vco voltage
                uc_Status.UpdateVCOVoltage(sharedVariables.VCOVoltage);

                //Display Board Messages
                DisplayBoardMessages();
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
        }

        /// <summary>
        /// //Display Board Messages
        /// </summary>
        void DisplayBoardMessages()
        {
            // The list box is rebuilt only when the message has changed since it was last shown.
            // Calls made on every pass therefore do not clear and re-add the same item. Messages
            // set with the error flag are shown in red, all others in black.
            if (sharedVariables.currentMessage != sharedVariables.oldMessage)
            {
                sharedVariables.oldMessage = sharedVariables.currentMessage;
                lb_ErrorDisplay.Items.Clear();
                lb_ErrorDisplay.Items.Add(sharedVariables.currentMessage);
                lb_ErrorDisplay.Foreground = sharedVariables.isError ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.Black;
            }
        }

        /// <summary>
        /// //Handeling unhandled Exception
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // Logs the event arguments of any exception that no handler caught on any thread of
            // this application domain.
            sharedVariables.exceptionLog(e);
        }

        /// <summary>
        /// //Change the theme
        /// </summary>
        void ChangeTheme()
        {
            // Loads the theme dictionary from the Theme folder next to the executable and makes it
            // the only merged dictionary of the application. If the file is missing, the resources
            // are left unchanged. Because Clear runs only after XamlReader.Load and the cast have
            // succeeded, a load or cast failure is logged and also leaves the existing resources
            // in place.
            try
            {
                   
                string fileLocation = "";

                if (sharedVariables.ThemeID == ThemeEnumration.Fenlato)
                {
                    // Only the Fenlato theme maps to a file. Any other ThemeID leaves
                    // fileLocation empty, File.Exists returns false, and the current resources
                    // stay untouched.
                    fileLocation = AppDomain.CurrentDomain.BaseDirectory + "Theme\\Default.xaml";
                }
                if (File.Exists(fileLocation))
                {

                    // The using block closes the file once the dictionary has been parsed.
                    using (FileStream file = new FileStream(fileLocation, FileMode.Open))
                    {

                        ResourceDictionary resource = (ResourceDictionary)XamlReader.Load(file);
                        Application.Current.Resources.MergedDictionaries.Clear();
                        Application.Current.Resources.MergedDictionaries.Add(resource);
                    }
                }
     
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
        }

        /// <summary>
        /// Toggles the connection. When not connected, it saves the IP, tries to connect with a
        /// timeout, reads the board's identity and current settings, and then replays those
        /// settings into the controls and through the setting handlers. When connected, it
        /// disconnects and replaces the monitor thread.
        /// </summary>
        private void bt_Connect_Click(object sender, RoutedEventArgs e)
        {
            #region connection 
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    // The wait cursor is reset on every exit path below: the failed attempt, the
                    // end of a successful connect, and the catch block.
                    this.Cursor = Cursors.Wait;

                    //Read IP address on the TextBox 
                    sharedVariables.IP = tb_IP.Text;
                    //Save IP Address tothe settings
                    Properties.Settings.Default["IP"] = tb_IP.Text;
                    // The IP is saved before the connection is tried, so an address that fails to
                    // connect is still remembered at the next start.
                    Properties.Settings.Default.Save();

                    // Clearing statusDiconnect here stops the monitor loop from calling Disconnect
                    // on its next pass while the new connection is being made.
                    sharedVariables.statusDiconnect = false;

                    bool isReachable = false;
                    // Connect runs on its own thread so the UI thread can stop waiting after 3500
                    // ms. The lambda writes its result into the captured isReachable, which is
                    // read only after the Join.
                    Thread connectThread = new Thread(() => isReachable=sharedVariables.wrapper.Connect(sharedVariables.IP));
                    connectThread.Start();
                    connectThread.Join(3500);
                    // The attempt counts as failed if Connect is still running after 3.5 seconds
                    // or has returned false. In both cases the thread is aborted, both connection
                    // flags are cleared and an error message is set, and nothing else is read from
                    // the board.
                    if (connectThread.IsAlive || !isReachable)
                    {
                        connectThread.Abort();
                        connectThread = null;
                        sharedVariables.statusConnection = false;
                        sharedVariables.statusDiconnect = false;
                        sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "",true);
                        this.Cursor = null;
                        return;
                    }

                    // From here on, the board reads run directly on the UI thread, so the window
                    // does not process input until they finish.
                    sharedVariables.SetBoardMessages(BoardMessages.Loading, "");
                    bt_Connect.Content = "Disconnect";

                    //read board ID
                    sharedVariables.boardID = sharedVariables.wrapper.ReadBoardID();
                    //read board SN
                    sharedVariables.boardSN = sharedVariables.wrapper.ReadBoardSN();

                    sharedVariables.SetBoardMessages(BoardMessages.Connected, "");

                    // ReadSerialNumber takes SerialNumber by reference and also returns a value.
                    // The returned value is what gets shown, in hexadecimal, so 255 would appear
                    // as "SN: FF".
                    UInt64 serialNumber = sharedVariables.wrapper.ReadSerialNumber(ref sharedVariables.SerialNumber);
                    lbl_SerialNumber.Content = "SN: " + serialNumber.ToString("X");

                    #region read Board setting
                    // Reads the current board settings back through the monitor channels.
                    // A NaN reading becomes 0, and every value is truncated to an integer before
                    // use.
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ReferenceClockIn, ref sharedVariables.TempMonitor);
                    // Every read reuses TempMonitor as scratch space, so each assignment must come
                    // right after its own Monitor call, before the next read overwrites it. For
                    // example, a reading of 1.9 becomes 1, and NaN becomes 0.
                    sharedVariables.ReferenceClockSource = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ClockOut, ref sharedVariables.TempMonitor);
                    sharedVariables.ClockOut = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ExternalReferenceClock, ref sharedVariables.TempMonitor);
                    sharedVariables.ExternalReferenceClock = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_ReferenceClockOut, ref sharedVariables.TempMonitor);
                    sharedVariables.OutPutdivider = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_enable, ref sharedVariables.TempMonitor);
                    sharedVariables.FMEnable = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_Amplitude, ref sharedVariables.TempMonitor);
                    sharedVariables.FMAmplitude = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_EnableSpreadSpectrum, ref sharedVariables.TempMonitor);
                    sharedVariables.EnableDisableSpreadSpectrum = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_Frequency, ref sharedVariables.TempMonitor);
                    sharedVariables.FMFrequency = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_SpreadSpectrum, ref sharedVariables.TempMonitor);
                    sharedVariables.SpreadSpectrumValue = (double.IsNaN(sharedVariables.TempMonitor)) ? 0 : (int)sharedVariables.TempMonitor;
                    // ClockOut and FMFrequency are scaled after truncation. A ClockOut reading of
                    // 250000 becomes 2.5, which is inside the 2.43 to 2.585 range that
                    // bt_SetCLock_Click accepts. An FM reading of 5000000 becomes 5, inside its 0
                    // to 80 range.
                    sharedVariables.ClockOut = sharedVariables.ClockOut / 100000;
                    sharedVariables.FMFrequency = sharedVariables.FMFrequency / 1000000;

                    // statusConnection becomes true only after the last board read on this thread.
                    // From this point the monitor loop starts polling and the handlers below stop
                    // rejecting input.
                    sharedVariables.statusConnection = true;

                    //Reference clock
                    rb_InternalReferenceClock.IsChecked = sharedVariables.ReferenceClockSource == 0;
                    // Setting IsChecked in code does not raise Click, so the matching click
                    // handler is called by hand below to set the enabled state of the
                    // external-reference box.
                    rb_ExternalReferenceClock.IsChecked = !rb_InternalReferenceClock.IsChecked;

                    // The handlers are called with null sender and arguments; none of them reads
                    // either parameter. Each one re-reads its control, updates sharedVariables
                    // and, where it writes to the board, queues a write. The read-back settings
                    // are therefore sent to the board again on the next monitor passes.
                    if (sharedVariables.ReferenceClockSource == 0)
                    {
                        rb_InternalReferenceClock_Click(null, null);
                    }
                    else
                    {
                        rb_ExternalReferenceClock_Click(null, null);
                    }
                    //ClockOutFrequnecy
                    tb_ClockOut.Text = sharedVariables.ClockOut.ToString();
                    //external Ref out
                    tb_ExternalRefOut.Text = sharedVariables.ExternalReferenceClock.ToString();
                    //out put divider
                    cb_ClockOutDivider.Text = sharedVariables.OutPutdivider.ToString();
                    //set clock
                    bt_SetCLock_Click(null, null);
                    //enable fm
                    cb_EnableFM.IsChecked = sharedVariables.FMEnable == 1;
                    // The FM handler queues the enable state and, depending on calibration, resets
                    // the amplitude slider's range before the amplitude below is applied.
                    cb_EnableFM_Click(null, null);
                    // Frequency, spread spectrum and amplitude are replayed only when FM is
                    // enabled on the board. Otherwise those controls keep whatever values they
                    // already held.
                    if (sharedVariables.FMEnable == 1)
                    {
                        //out put frequency
                        tb_FMFrequency.Text = sharedVariables.FMFrequency.ToString();
                        bt_SetFrequency_Click(null, null);
                        //enable spread spectrum
                        cb_EnableSperdSpectrum.IsChecked = sharedVariables.EnableDisableSpreadSpectrum == 1;
                        cb_EnableSperdSpectrum_Click(null, null);
                        //spread spectrum value
                        cb_SpreadSpectrum.SelectedIndex = sharedVariables.SpreadSpectrumValue;
                        // The board value is used directly as the item index, so 2 selects the
                        // third entry. Setting SelectedIndex does not close a drop-down, so the
                        // handler is called directly.
                        cb_SpreadSpectrum_DropDownClosed(null, null);
                        //amplitude
                        sl_FMAmplitude.Value = sharedVariables.FMAmplitude;
                        // Setting Value may already have raised ValueChanged and queued a write.
                        // The explicit call queues another, but the FMAmplitudeLastUpdate check in
                        // the queued thread keeps the repeated value from being sent twice.
                        sl_FMAmplitude_ValueChanged(null, null);

                    }
                    #endregion

                    this.Cursor = null;
                }
                else
                {
                    // On disconnect the monitor thread is aborted and replaced with a fresh one.
                    // While statusConnection is false the new loop only clears the status panel
                    // and shows the current board message.
                    sharedVariables.wrapper.Disconnect();

                    bt_Connect.Content = "Connect";
                    sharedVariables.statusDiconnect = true;
                    sharedVariables.statusConnection = false;
                    // The old loop is aborted instead of left to finish its pass. A new Thread
                    // object is needed because a thread cannot be started again once it has run.
                    sharedVariables.monitor.Abort();
                    sharedVariables.monitor = new Thread(() => mainMonitor());
                    sharedVariables.monitor.Start();
                }
            }
            catch (Exception ex)
            {
                // The cursor is also reset here, in case a board read throws after the wait cursor
                // was set.
                this.Cursor = null;
                sharedVariables.exceptionLog(ex);

            }
            #endregion (end of connection)

        }

        /// <summary>
        /// Validates the clock settings on the UI thread and queues one SetVCOFrequency call. The
        /// queued thread reads the sharedVariables fields when it runs, not when it is queued, so
        /// if they change again before the next monitor pass, the newer values are sent.
        /// </summary>
        private void bt_SetCLock_Click(object sender, RoutedEventArgs e)
        {
            #region changing clock out frequency
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                // 0 means the internal reference and 1 the external one. This is the same encoding
                // that is read back from M_ReferenceClockIn at connect.
                sharedVariables.ReferenceClockSource = (bool)rb_InternalReferenceClock.IsChecked ? 0 : 1;

                // TryParse writes straight into ClockOut, so a failed parse leaves 0 stored there
                // when the message is shown.
                if (!double.TryParse(tb_ClockOut.Text, out sharedVariables.ClockOut))
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled", true);
                    return;
                }
                // Both limits are inclusive. 2.43 and 2.585 pass; 2.42 or 2.6 show the range
                // message, and nothing is queued.
                if (sharedVariables.ClockOut < 2.43 || sharedVariables.ClockOut > 2.585)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled it should be between 2.43 and 2.585", true);
                    return;
                }
                // The external reference value is parsed only when the external source is chosen.
                // With the internal source, the last stored ExternalReferenceClock is still passed
                // to SetVCOFrequency.
                if (sharedVariables.ReferenceClockSource == 1)
                {
                    if (!double.TryParse(tb_ExternalRefOut.Text, out sharedVariables.ExternalReferenceClock))
                    {
                        sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled", true);
                        return;
                    }
                }
                // The combo box index maps to a power-of-two divider: 0 gives 1, 1 gives 2, 2
                // gives 4 and 3 gives 8. Any other index, such as -1 with nothing selected, leaves
                // OutPutdivider at its previous value.
                switch (cb_ClockOutDivider.SelectedIndex)
                {
                    case 0:
                        sharedVariables.OutPutdivider = 1;
                        break;
                    case 1:
                        sharedVariables.OutPutdivider = 2;
                        break;
                    case 2:
                        sharedVariables.OutPutdivider = 4;
                        break;
                    case 3:
                        sharedVariables.OutPutdivider = 8;
                        break;
                }
                // Writes go to the list the monitor is not draining on this pass: pendingThreads2
                // while activeThread1 is true, pendingThreads1 otherwise. The same choice is made
                // by every handler that queues a write.
                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;
                threadsToApplySettings.Add(new Thread(() =>
                    {
                        try
                        {
                            sharedVariables.wrapper.SetVCOFrequency(sharedVariables.ClockOut, sharedVariables.ReferenceClockSource, sharedVariables.ExternalReferenceClock, sharedVariables.OutPutdivider);
                            // The success message is set only after SetVCOFrequency returns
                            // without throwing.
                            sharedVariables.SetBoardMessages(BoardMessages.LineRateApplied, "");
                        }
                        catch(Exception ex)
                        {
                            sharedVariables.exceptionLog(ex);
                        }
                    }));
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion

        }

        /// <summary>
        /// Enables the external reference text box only when the internal source is not checked. It
        /// changes no board setting; the source choice is sent when bt_SetCLock_Click runs. While
        /// disconnected, it only shows the connection error and leaves the box as it is.
        /// </summary>
        private void rb_InternalReferenceClock_Click(object sender, RoutedEventArgs e)
        {
            #region reference clock source
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                if (rb_InternalReferenceClock.IsChecked == true)
                {
                    tb_ExternalRefOut.IsEnabled = false;
                }
                else
                {
                    tb_ExternalRefOut.IsEnabled = true;
                }

            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Works the same way as the internal handler, from the other button: the text box is
        /// enabled exactly when the external radio button is checked.
        /// </summary>
        private void rb_ExternalReferenceClock_Click(object sender, RoutedEventArgs e)
        {
            #region reference clock source
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }


                if (rb_ExternalReferenceClock.IsChecked == true)
                {
                    tb_ExternalRefOut.IsEnabled = true;
                }
                else
                {
                    tb_ExternalRefOut.IsEnabled = false;
                }

            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Queues an FM enable or disable, then sets the amplitude slider's range and unit to
        /// match. With FM on and calibration allowed, a calibration result of 1 switches the slider
        /// to the calibrated band in "Ps". Any other result, FM off, or calibration turned off
        /// falls back to 0 to 4095 "Steps".
        /// </summary>
        private void cb_EnableFM_Click(object sender, RoutedEventArgs e)
        {
            #region Enable or disable FM
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                sharedVariables.FMEnable = (bool)cb_EnableFM.IsChecked ? 1 : 0;
                // Calibration is allowed unless the calibration checkbox is checked, since both
                // unchecked and indeterminate give true.
                sharedVariables.EnableCalibration = cb_EnableDisableCalibration.IsChecked != true;

                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;
                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        sharedVariables.wrapper.Enable_DisableFM(sharedVariables.FMEnable);
                        if (sharedVariables.FMEnable == 1 && sharedVariables.EnableCalibration)
                        {
                            // FMCalibrationMinAndMax is passed by reference. The band code below
                            // reads its indices 0 to 13 as seven minimum and maximum pairs, one
                            // pair per frequency band.
                            int calibrationResult = sharedVariables.wrapper.EnableFMFrequencyCalibration(ref sharedVariables.FMCalibrationMinAndMax);
                            if (calibrationResult == 1)
                            {
                                sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_Frequency, ref sharedVariables.TempMonitor);
                                // Dividing the FM frequency by 1,000,000 gives MHz, which selects
                                // the calibration band.
                                sharedVariables.TempMonitor = sharedVariables.TempMonitor / 1000000;
                                // The UI is only changed if the last posted update has completed;
                                // otherwise the range change is skipped for this write.
                                // Dispatcher.Invoke blocks this worker until the UI thread has
                                // applied the range, and with it the monitor thread, which is
                                // joined on this worker.
                                if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        try
                                        {
                                            lb_Unit.Content = "Ps";
                                            // Each band includes its upper bound and excludes its
                                            // lower one, except the first, which starts at 0. For
                                            // example, 2.5 falls in the band above 1 up to 5 and
                                            // uses indices 10 and 11, while exactly 0.1 uses
                                            // indices 0 and 1. A value below 0 or above 100
                                            // matches no band and leaves the slider range as it
                                            // was, though the unit still changes.
                                            if (sharedVariables.TempMonitor >= 0 && sharedVariables.TempMonitor <= 0.1)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[0];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[1];
                                            }
                                            else if (sharedVariables.TempMonitor > 0.1 && sharedVariables.TempMonitor <= 0.2)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[2];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[3];
                                            }
                                            else if (sharedVariables.TempMonitor > 0.2 && sharedVariables.TempMonitor <= 0.4)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[4];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[5];
                                            }
                                            else if (sharedVariables.TempMonitor > 0.4 && sharedVariables.TempMonitor <= 0.5)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[6];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[7];
                                            }
                                            else if (sharedVariables.TempMonitor > 0.5 && sharedVariables.TempMonitor <= 1)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[8];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[9];
                                            }
                                            else if (sharedVariables.TempMonitor > 1 && sharedVariables.TempMonitor <= 5)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[10];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[11];
                                            }
                                            else if (sharedVariables.TempMonitor > 5 && sharedVariables.TempMonitor <= 100)
                                            {
                                                sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[12];
                                                sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[13];
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }));
                                }

                            }
                            else
                            {
                                if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
                                {
                                    this.Dispatcher.Invoke(new Action(() =>
                                    {
                                        try
                                        {
                                            // A calibration result other than 1 falls back to the
                                            // fixed range of 0 to 4095 steps.
                                            lb_Unit.Content = "Steps";
                                            sl_FMAmplitude.Minimum = 0;
                                            sl_FMAmplitude.Maximum = 4095;
                                        }
                                        catch
                                        {
                                        }
                                    }));
                                }
                            }
                        }
                        else
                        {
                            // With FM off or calibration not allowed, calibration is switched off
                            // on the board before the fixed step range is restored.
                            sharedVariables.wrapper.DisableFMFrequencyCalibration();
                            if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        lb_Unit.Content = "Steps";
                                        sl_FMAmplitude.Minimum = 0;
                                        sl_FMAmplitude.Maximum = 4095;
                                    }
                                    catch
                                    {
                                    }
                                }));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Validates the FM frequency, then queues a write that sets it. If calibration is allowed,
        /// the write recalibrates and moves the amplitude slider to the band for the frequency the
        /// board reports, in the same way as cb_EnableFM_Click.
        /// </summary>
        private void bt_SetFrequency_Click(object sender, RoutedEventArgs e)
        {
            #region Set FM frequency
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                if (!double.TryParse(tb_FMFrequency.Text, out sharedVariables.FMFrequency))
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled", true);
                    return;
                }
                // The range is 0 to 80, inclusive. A rejected value queues nothing, but
                // FMFrequency already holds it, or holds 0 after a parse failure, because TryParse
                // wrote into it directly.
                if (sharedVariables.FMFrequency < 0 || sharedVariables.FMFrequency > 80)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled, FM frquency should be between 0 and 80 Mhz", true);
                    return;
                }
                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;
                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        sharedVariables.wrapper.SetFMFrequency(sharedVariables.FMFrequency);
                        int calibrationResult =0;
                        // Calibration is re-run after a frequency change only when
                        // EnableCalibration is set. Otherwise calibrationResult stays 0 and the
                        // step range is restored.
                        if (sharedVariables.EnableCalibration)
                        {
                            calibrationResult = sharedVariables.wrapper.EnableFMFrequencyCalibration(ref sharedVariables.FMCalibrationMinAndMax);
                        }

                        
                        // The band selection matches cb_EnableFM_Click, except that the unit label
                        // is set after the range instead of before it.
                        if (calibrationResult == 1)
                        {
                            sharedVariables.wrapper.Monitor((byte)E_Monitor.M_FM_Frequency, ref sharedVariables.TempMonitor);
                            sharedVariables.TempMonitor = sharedVariables.TempMonitor / 1000000;
                            if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    try
                                    {
                                        if (sharedVariables.TempMonitor >= 0 && sharedVariables.TempMonitor <= 0.1)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[0];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[1];
                                        }
                                        else if (sharedVariables.TempMonitor > 0.1 && sharedVariables.TempMonitor <= 0.2)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[2];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[3];
                                        }
                                        else if (sharedVariables.TempMonitor > 0.2 && sharedVariables.TempMonitor <= 0.4)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[4];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[5];
                                        }
                                        else if (sharedVariables.TempMonitor > 0.4 && sharedVariables.TempMonitor <= 0.5)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[6];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[7];
                                        }
                                        else if (sharedVariables.TempMonitor > 0.5 && sharedVariables.TempMonitor <= 1)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[8];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[9];
                                        }
                                        else if (sharedVariables.TempMonitor > 1 && sharedVariables.TempMonitor <= 5)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[10];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[11];
                                        }
                                        else if (sharedVariables.TempMonitor > 5 && sharedVariables.TempMonitor <= 100)
                                        {
                                            sl_FMAmplitude.Minimum = sharedVariables.FMCalibrationMinAndMax[12];
                                            sl_FMAmplitude.Maximum = sharedVariables.FMCalibrationMinAndMax[13];
                                        }
                                        lb_Unit.Content = "Ps";
                                    }
                                    catch
                                    {
                                    }
                                }));
                            }

                        }
                        else
                        {
                            // Unlike the other fallbacks, this one posts with BeginInvoke and
                            // stores the operation in dispatcherOperation. Later display updates
                            // and range changes therefore wait until it has completed.
                            if (dispatcherOperation.Status == DispatcherOperationStatus.Completed)
                            {
                                dispatcherOperation = this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    try
                                    {
                                        sl_FMAmplitude.Minimum = 0;
                                        sl_FMAmplitude.Maximum = 4095;
                                        lb_Unit.Content = "Steps";
                                    }
                                    catch
                                    {
                                    }
                                }));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Runs when the drop-down closes, not on each selection change, and sends the selected
        /// index itself as the spread spectrum value. With nothing selected, the index is -1, and
        /// that is what gets queued.
        /// </summary>
        private void cb_SpreadSpectrum_DropDownClosed(object sender, EventArgs e)
        {
            #region spread spectrum type
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                sharedVariables.SpreadSpectrumValue = cb_SpreadSpectrum.SelectedIndex;
                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;

                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        sharedVariables.wrapper.Select_Spread_Spectrum_Frequency(sharedVariables.SpreadSpectrumValue);
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Copies the slider value, truncated to an int, into FMAmplitude and the text box, then
        /// queues a write. For example, 1023.7 is stored and shown as 1023. The queued thread sends
        /// the value only if it differs from FMAmplitudeLastUpdate, so a value that was already
        /// sent causes no second board call.
        /// </summary>
        private void sl_FMAmplitude_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            #region FM Amplitude TrackBar changed
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                // While the amplitude text box has focus, the slider handler returns early and the
                // text handler applies the typed value; otherwise the text handler returns early.
                // This keeps the text and slider from echoing changes back and forth.
                if (sharedVariables.TextBoxStatus)
                {
                    return;
                }
                sharedVariables.FMAmplitude = (int)sl_FMAmplitude.Value;
                tb_FMAmplitude.Text = sharedVariables.FMAmplitude.ToString();

                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;

                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        if (sharedVariables.FMAmplitude != sharedVariables.FMAmplitudeLastUpdate)
                        {
                            sharedVariables.FMAmplitudeLastUpdate = sharedVariables.FMAmplitude;
                            sharedVariables.wrapper.SetFMAmplitdue(sharedVariables.FMAmplitude);
                        }
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));

            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Applies a typed amplitude while the box has focus. The text must parse as an int; then
        /// the slider follows and a write is queued. Unlike the slider path, this write is sent
        /// even if the value equals FMAmplitudeLastUpdate, and it records the value so the slider
        /// path will not send it again.
        /// </summary>
        private void tb_FMAmplitude_TextChanged(object sender, TextChangedEventArgs e)
        {
            #region FM Amplitude value changed
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                if (!sharedVariables.TextBoxStatus)
                {
                    return;
                }



                // A failed parse stores 0 in FMAmplitude but returns before the slider or the
                // board is changed. Intermediate text such as a cleared box therefore only shows
                // the input error.
                if (!int.TryParse(tb_FMAmplitude.Text, out sharedVariables.FMAmplitude))
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorInput, "Value is invaled", true);
                    return;
                }

                // Setting the slider raises its ValueChanged handler, which returns at its
                // TextBoxStatus check, so only the write below is queued.
                sl_FMAmplitude.Value = sharedVariables.FMAmplitude;


                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;

                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        sharedVariables.FMAmplitudeLastUpdate = sharedVariables.FMAmplitude;
                        sharedVariables.wrapper.SetFMAmplitdue(sharedVariables.FMAmplitude);
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));

            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        private void tb_FMAmplitude_GotFocus(object sender, RoutedEventArgs e)
        {
            // This flag tells the slider and text handlers that the user is typing, so only the
            // text handler applies the value while the box is focused.
            sharedVariables.TextBoxStatus = true;
        }

        /// <summary>
        /// Clearing the flag hands amplitude changes back to the slider handler once the box loses
        /// focus.
        /// </summary>
        private void tb_FMAmplitude_LostFocus(object sender, RoutedEventArgs e)
        {
            sharedVariables.TextBoxStatus = false;
        }

        /// <summary>
        /// Queues the spread spectrum on or off state. Unlike the FM enable, no slider range or
        /// unit change follows.
        /// </summary>
        private void cb_EnableSperdSpectrum_Click(object sender, RoutedEventArgs e)
        {
            #region enable or disable spread spectrum
            try
            {
                if (!sharedVariables.statusConnection)
                {
                    sharedVariables.SetBoardMessages(BoardMessages.ErrorConnection, "", true);
                    return;
                }
                // The checkbox maps to 1 when checked and 0 otherwise, matching the read-back
                // value from M_FM_EnableSpreadSpectrum.
                sharedVariables.EnableDisableSpreadSpectrum = (bool)cb_EnableSperdSpectrum.IsChecked ? 1 : 0;
                List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;
                threadsToApplySettings.Add(new Thread(() =>
                {
                    try
                    {
                        sharedVariables.wrapper.EnableDisable_Spread_Spectrum(sharedVariables.EnableDisableSpreadSpectrum);
                    }
                    catch (Exception ex)
                    {
                        sharedVariables.exceptionLog(ex);
                    }
                }));
            }
            catch (Exception ex)
            {
                sharedVariables.exceptionLog(ex);
            }
            #endregion
        }

        /// <summary>
        /// Aborts the monitor thread before shutting the application down, so the loop stops making
        /// board reads once the window closes. Writes still waiting in either list are never
        /// started.
        /// </summary>
        private void Window_Closing_1(object sender, System.ComponentModel.CancelEventArgs e)
        {
            sharedVariables.monitor.Abort();
            App.Current.Shutdown();

        }

        /// <summary>
        /// There is no connection check here: a write is always queued, and it runs only once the
        /// monitor drains while connected. The write turns calibration off on the board, then runs
        /// cb_EnableFM_Click on the UI thread. That handler reads the checkbox again into
        /// EnableCalibration and queues a second write, which lands in the other list and runs on
        /// the following monitor pass.
        /// </summary>
        private void cb_EnableDisableCalibration_Click(object sender, RoutedEventArgs e)
        {

            List<Thread> threadsToApplySettings = sharedVariables.activeThread1 ? sharedVariables.pendingThreads2 : sharedVariables.pendingThreads1;
            threadsToApplySettings.Add(new Thread(() =>
            {
                try
                {
                    sharedVariables.wrapper.DisableFMFrequencyCalibration();
                    // Invoke is synchronous, so the monitor thread, which is waiting on this
                    // write, also waits until the UI thread has run the handler.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            cb_EnableFM_Click(null, null);
                        }
                        catch
                        {
                        }
                    }));
                    
                }
                catch (Exception ex)
                {
                    sharedVariables.exceptionLog(ex);
                }
            }));
        }

    }
}
