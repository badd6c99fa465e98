/*
 * Lets the user adjust the volume of each audio input and output of the device named by the
 * display name, and either keep the new values or restore the earlier ones on close. Slider and
 * checkbox handlers wrap each new volume in a callback and hand it to a single background worker
 * thread, which runs the latest callback and raises a busy flag while it talks to the device.
 * Device refresh events are ignored while that flag is set. The window's load and unload handlers
 * start and abort the worker, switch the main window's modal command on and off, and register and
 * unregister the refresh event. The close button queues a restore of the previous volumes and
 * waits for it; the confirm button keeps the current values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Documents;
using System.Windows.Media;
using Controllayer;
using VIEWMODELS.VIEWMODEL;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;


namespace VIEW.WINDOW
{
    public partial class AudioAdjustmentDlg_GC510 : Window
    {
        /// <summary>
        /// Bound as DataContext; supplies the display name, the plugged and mute flags, and both
        /// the current and the previous volumes used by Recovery.
        /// </summary>
        private AudioAdjustmentViewModel_GC510 m_vmAdjustment = null;

        #region Variables

        /// <summary>
        /// for block adjusting device audio volume
        /// when it's set to true
        /// </summary>
        private bool m_bIsBusy = false;
        /// <summary>
        /// Auto-reset, so several Set calls made before the worker wakes produce one wake, and only
        /// the callback stored last is run.
        /// </summary>
        AutoResetEvent m_taskEvent = new AutoResetEvent(false);
        private Thread m_taskThread = null;
        /// <summary>
        /// Holds only the most recent pending device write; a newer slider value overwrites one the
        /// worker has not yet taken.
        /// </summary>
        private WaitCallback m_taskCallback = null;
        Object m_taskLock = new Object();

        #endregion Variables

        /// <summary>
        /// set setting is active or not, if is busy
        /// for wait the audio device value setting
        /// to done.
        /// </summary>
        private bool bIsBusy
        {
            get { return m_bIsBusy; }
            set
            {
                // Returns when the value is unchanged, so the delay below applies only when the
                // flag goes from true to false.
                if (value == m_bIsBusy) return;
                //need set time for press slider then 
                //will not send to devcie so close
                if (!value)
                {
                    // Runs on the worker thread, so with the 100 ms pause in ThreadHandler the
                    // flag stays true for at least 600 ms after each device write, and refresh
                    // events in that window are dropped.
                    Thread.Sleep(500);
                }
                m_bIsBusy = value;
            }
        }

        #region construcotr

        /// <summary>
        ///  construct
        /// </summary>
        public AudioAdjustmentDlg_GC510(string strDisplayName)
        {
            InitializeComponent();
            // Needs only the resource string and the registry culture, so it can run before the
            // view model exists.
            GetPS4LinkMessage();

            m_vmAdjustment = new AudioAdjustmentViewModel_GC510(strDisplayName);

            this.DataContext = m_vmAdjustment;

            //avoid some people use mutiple monitor windwos show not center
            //so when resolution cahnged, handle it to center all windows
            SystemEvents.DisplaySettingsChanged += new
            EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Re-applies screen scaling only while the main window zoom is 1 or less.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
        }

        #endregion constructor

        #region Event Handler

        /// <summary>
        /// handle the window show load event, to
        /// disable main window details of buttons,
        /// splitter bar and resize window.
        /// </summary>
        private void OnWindowLoad(object sender, RoutedEventArgs e)
        {
            // set window dialog show flag, to hide tray icon default menu and splitter bar event
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            // Until unload, device refresh events reach OnRefreshAudioIn.
            CGraphEventManager.Singleton.RegEvent(CTRL_EVENT_ID.REFRESH_AUDIO_DEVICE,
                                                    OnRefreshAudioIn);

            // The null check keeps a second Loaded event from starting another worker.
            if (m_taskThread == null)
            {
                m_taskThread = new Thread(ThreadHandler);
                // A background thread does not keep the process alive if the window is never
                // unloaded.
                m_taskThread.IsBackground = true;
                m_taskThread.Start();
            }
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);

        }

        /// <summary>
        /// handle the window closed event, to
        /// enable main window details of buttons,
        /// splitter bar and resize window.
        /// </summary>
        private void OnWindowUnload(object sender, RoutedEventArgs e)
        {
            // after close, disbale the tray icon default menu and splitter bar event
            if (m_taskThread != null)
            {
                // The worker loops forever on its event, so aborting it is what ends it here.
                m_taskThread.Abort();
                m_taskThread = null;
            }
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            CGraphEventManager.Singleton.UnRegEvent(CTRL_EVENT_ID.REFRESH_AUDIO_DEVICE,
                                                    OnRefreshAudioIn);
        }

        /// <summary>
        /// for updating the audio-in device, eg hdmi...
        /// switch with device if changed
        /// </summary>
        private void OnRefreshAudioIn(object sender, EventArgs e)
        {
            // A refresh that arrives while a volume write is in progress is skipped.
            if (m_vmAdjustment == null || bIsBusy) return;
            CtrlArgs args = (CtrlArgs)e;
            // The event code maps display names to module values; only the entry for this dialog's
            // device is used, so a refresh for another device does nothing.
            Dictionary<string, uint> hModuleReason = (Dictionary<string, uint>)args.CtrlCode;

            string strCurrentDevice = m_vmAdjustment.DisplayName;
            if (String.IsNullOrEmpty(strCurrentDevice)
                || !hModuleReason.ContainsKey(strCurrentDevice))
                return;

            uint hModule = 0;
            hModule = hModuleReason[strCurrentDevice];

            m_vmAdjustment.RefreshAudioInDevice(hModule);

        }

        /// <summary>
        /// for window close button event processing
        /// </summary>
        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Recovery blocks until the worker has written the previous volumes, so the device is
            // restored before unload aborts the worker.
            Recovery();
            this.Close();
        }

        private void OnConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            // Closing without Recovery leaves the device at the values the sliders set.
            this.Close();
        }

        /// <summary>
        /// for window drag move event processing
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // Rescales after the drag so the window fits the screen it was moved to.
                this.DragMove();
                //it need reprocessing the coordinate fo window
                //when main window moving
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                    CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
            }
        }

        #endregion Event Handler

        #region Refactoring of the housekeeping work.

        /// <summary>
        /// A null task is ignored; otherwise the stored callback is replaced under the lock and the
        /// worker is signalled.
        /// </summary>
        private void SetDeviceAudioVol(WaitCallback task)
        {
            if (task == null) return;
            lock (m_taskLock)
            {
                m_taskCallback = task;
                m_taskEvent.Set();
            }
        }

        private void ThreadHandler(object obj)
        {
            while (true)
            {
                m_taskEvent.WaitOne();
                // The flag is raised before the task is read, so refreshes are blocked for the
                // whole write.
                bIsBusy = true;

                WaitCallback task = null;
                lock (m_taskLock)
                {
                    // The callback is read but not cleared; it stays stored until a newer one
                    // replaces it.
                    task = m_taskCallback;
                }
                if (task != null)
                {
                    task(obj);
                    
                    // Short pause between device writes before the flag is cleared.
                    Thread.Sleep(100);
                    bIsBusy = false;
                }
            }
        }

        /// <summary>
        /// for value changed of the hdmi slider bar
        /// </summary>
        private void OnHDMIValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider changes for an unplugged input are not sent to the device.
            if (null == m_vmAdjustment || !m_vmAdjustment.bIsHDMIPlugged) return;
            // Convert.ToUInt32 rounds to the nearest whole number, with halves going to even (42.5
            // becomes 42 and 43.5 becomes 44); a negative value would throw.
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_HDMI, Convert.ToUInt32(e.NewValue));
        }

        /// <summary>
        /// for value changed of the linein slider bar
        /// </summary>
        private void OnLineInValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == m_vmAdjustment || !m_vmAdjustment.bIsLineInPlugged) return;
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_LINEIN, Convert.ToUInt32(e.NewValue));
        }

        /// <summary>
        /// for value changed of the headphone slider bar
        /// </summary>
        private void OnHeadphoneValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e)
        {
            if (null == m_vmAdjustment || !m_vmAdjustment.bIsHeadsetPlugged) return;
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_A_OUT, Convert.ToUInt32(e.NewValue));
        }

        private void OnMicrophoneValueChanged(object sender,
            RoutedPropertyChangedEventArgs<double> e)
        {
            // A muted or unplugged microphone ignores slider movement.
            if (null == m_vmAdjustment || m_vmAdjustment.bIsMicMute ||
                !m_vmAdjustment.bIsMicPlugged) return;

            // While the view model has this flag cleared, one value change is swallowed and only
            // re-arms the flag, so the next change is the first one sent.
            if (!m_vmAdjustment.CanExecuteMicValueChanged)
            {
                m_vmAdjustment.CanExecuteMicValueChanged = true;
                return;
            }

            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_MIC, Convert.ToUInt32(e.NewValue));
        }

        /// <summary>
        /// for value changed of mic mute slider bar
        /// </summary>
        private void OnMicMuteCheckBoxChecked(object sender, RoutedEventArgs e)
        {

            if (null == m_vmAdjustment || !m_vmAdjustment.bIsMicPlugged) return;
            uint nVol = 0;
            // Muting sends 0 to the device, and unmuting sends the current slider volume.
            if (!m_vmAdjustment.bIsMicMute)
                nVol = m_vmAdjustment.nMicVol;
            SetDeviceAudioVol(AVER_AUDIO_DEVICE.AUDIO_MIC, nVol);
            // The registry always gets nMicVol, not the 0 sent on mute, so the stored level
            // survives muting.
            RegistryAdapter.Write(Registry.CurrentUser,
                CRegistryManager.Singleton.RegDeviceInfo.GetRegDevicePath(m_vmAdjustment.DisplayName),
                "MicVol", m_vmAdjustment.nMicVol);
        }

        /// <summary>
        /// for do device audio volume
        /// </summary>
        private void SetDeviceAudioVol(AVER_AUDIO_DEVICE eType, uint nVol)
        {
            if (null == m_vmAdjustment) return;

            // eType and nVol are captured now, but DisplayName is read when the worker runs the
            // callback.
            WaitCallback task = (o) => {
                CControllayer.Singleton.SetDeviceAudioVol(
                    m_vmAdjustment.DisplayName, (uint)eType, nVol);

            };
            SetDeviceAudioVol(task);
        }

        /// <summary>
        /// for window close to set all
        /// device previous value to device
        /// </summary>
        private void Recovery()
        {
            if (null == m_vmAdjustment) return;

            // Set by the task when it finishes, so Recovery can wait for the device writes to
            // complete.
            ManualResetEvent recoveryDone = new ManualResetEvent(false);
            // Restores only plugged inputs, in the order HDMI, line-in, headset, then microphone,
            // pausing 100 ms after each of the first three; the microphone gets 0 if it was muted
            // before.
            WaitCallback task = (s) =>
            {
                // hdmi
                if (m_vmAdjustment.bIsHDMIPlugged)
                {
                    CControllayer.Singleton.SetDeviceAudioVol(
                        m_vmAdjustment.DisplayName,
                        (uint)AVER_AUDIO_DEVICE.AUDIO_HDMI,
                        Convert.ToUInt32(m_vmAdjustment.nPreHDMIVol));
                    Thread.Sleep(100);
                }

                // linein
                if (m_vmAdjustment.bIsLineInPlugged)
                {

                    CControllayer.Singleton.SetDeviceAudioVol(
                        m_vmAdjustment.DisplayName,
                        (uint)AVER_AUDIO_DEVICE.AUDIO_LINEIN,
                        Convert.ToUInt32(m_vmAdjustment.nPreLineInVol));
                    Thread.Sleep(100);
                }

                // headset in
                if (m_vmAdjustment.bIsHeadsetPlugged)
                {

                    CControllayer.Singleton.SetDeviceAudioVol(
                        m_vmAdjustment.DisplayName,
                        (uint)AVER_AUDIO_DEVICE.AUDIO_A_OUT,
                        Convert.ToUInt32(m_vmAdjustment.nPreHeadsetVol));
                    Thread.Sleep(100);
                }

                // mic in
                if (m_vmAdjustment.bIsMicPlugged)
                {
                    uint nVol = 0;
                    if (!m_vmAdjustment.bPreIsMicMute)
                        nVol = m_vmAdjustment.nPreMicVol;
                    CControllayer.Singleton.SetDeviceAudioVol(
                        m_vmAdjustment.DisplayName,
                        (uint)AVER_AUDIO_DEVICE.AUDIO_MIC,
                        Convert.ToUInt32(nVol));

                }

                recoveryDone.Set();
            };
            // Uses the same single slot as the sliders, so it replaces any slider write still
            // pending.
            SetDeviceAudioVol(task);
            //registry to care latest
            RegistryAdapter.Write(Registry.CurrentUser,
                CRegistryManager.Singleton.RegDeviceInfo.GetRegDevicePath(m_vmAdjustment.DisplayName),
                "MicVol", m_vmAdjustment.nPreMicVol);
            // Blocks the UI thread until the worker has run the restore task.
            recoveryDone.WaitOne();
        }

        /// <summary>
        /// Clicl to open browser
        /// </summary>
        private void OnHyperlinkClick(object sender, RoutedEventArgs e)
        {
            string strLinkPath = string.Empty;
            // The culture chooses the page: "ja-JP" opens one address, and every other culture
            // opens another.
            string strLanguage = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
            {
                if (strLanguage.Equals("ja-JP"))
                    strLinkPath = "https://www.vendor.example/ja/product_faq.html";
                else
                    strLinkPath = "http://q.vendor.example/faq";
            }

            try
            {
                // A failure to start the browser is logged and not rethrown.
                Process.Start(new ProcessStartInfo(strLinkPath));
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }
            // Marks the click as handled so it does not bubble further.
            e.Handled = true;
        }

        private void GetPS4LinkMessage()
        {
            tbPs4Link.Inlines.Clear();
            string strKeyPattern = CRecMain.Singleton.GetResource("LAB_FAQ_PS4");
            // Text before '{' and after '}' stays plain, and text between the braces becomes the
            // link; for example "See {FAQ} here" splits into "See ", "FAQ" and " here".
            string[] strList = strKeyPattern.Split('{', '}');
            {
                tbPs4Link.Inlines.Add(strList[0]);
                // If the resource has no braces, strList has one element and strList[1] throws;
                // the exception is logged and only the plain text is shown.
                try
                {
                    Hyperlink hyperLink = new Hyperlink(new Run(strList[1]));
                    hyperLink.Foreground = new SolidColorBrush(
                        System.Windows.Media.Color.FromRgb(0, 165, 255));
                    // The link picks its page by culture at click time, so a culture change after
                    // the dialog opens is honoured.
                    hyperLink.Click += delegate (object o, RoutedEventArgs e)
                    {
                        try
                        {
                            string strLanguage = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
                            {
                                if (strLanguage.Equals("ja-JP"))
                                    Process.Start("https://www.vendor.example/ja/product_faq.html");
                                else
                                    Process.Start("https://www.vendor.example/us/support/faq");
                            }
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log(ex.Message);
                        }
                    };

                    tbPs4Link.Inlines.Add(hyperLink);
                    // The trailing text is added only if the hyperlink was created first.
                    tbPs4Link.Inlines.Add(strList[2]);
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log(ex.Message);
                }
            }
        }

        #endregion Refactoring of the housekeeping work.
    }
}
