/*
 * Shows a volume window for the current device and keeps the view model's volume in step with it
 * by polling. A System.Threading.Timer callback runs on a thread-pool thread, reads the volume
 * through the control layer and writes it to the view model. The timer and OnUnLoaded share
 * m_objlocker, so unloading can dispose the timer without a running poll re-arming it afterwards.
 * Loading and unloading also set and clear the main window's modal command, and the window
 * rescales on load, on drag and on display-setting changes while the main zoom is at most 1.0.
 */
using System;
using System.Windows;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using RECentral;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Interop;
using Controllayer;
using InfoTracker;

/// <summary>
/// RECentral_4.ViewAudioAdjustmentDlg 音量調整
/// </summary>
namespace VIEW.WINDOW
{
    /// <summary>
    /// AudioAdjustment.xaml 的互動邏輯
    /// </summary>
    public partial class AudioAdjustmentDlg : Window
    {
        //資料集[AudioAdjustmentViewModel].
        private VIEWMODELS.VIEWMODEL.AudioAdjustmentViewModel m_vmAudioViewModel;

        /// <summary>
        /// With a null view model, no DataContext is set and no timer starts, so nothing polls.
        /// </summary>
        public AudioAdjustmentDlg( VIEWMODELS.VIEWMODEL.AudioAdjustmentViewModel _AudioAdjustVM)
        {
            InitializeComponent();

            if( _AudioAdjustVM != null)
            {
                this.DataContext = _AudioAdjustVM;
                m_vmAudioViewModel = _AudioAdjustVM;

                if (m_timerSample == null)
                {
                    // Due time 0 starts the first poll at once. Each run then re-arms the timer as
                    // a one-shot, so in practice a poll runs about 100 ms after the previous one
                    // ends.
                    m_timerSample = new Timer(TimerCallback_Check_SampleLength, null, 0, 200);
                }
            }

            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);

            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
            }
        }

        private void OnUnLoaded(object sender, RoutedEventArgs e)
        {
            // Taking the lock waits for any running poll to finish. Nulling the field keeps that
            // poll's final Change call from restarting a disposed timer.
            lock (m_objlocker)
            {
                if (m_timerSample != null)
                {
                    m_timerSample.Dispose();
                    m_timerSample = null;
                }
            }

            // A new delegate over the same instance and method compares equal, so this removes the
            // constructor's handler and the static event no longer holds the window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged);
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }

        #region --- 取樣檢查 ---

        private Timer m_timerSample;

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        protected object m_objlocker = new object();
        public void TimerCallback_Check_SampleLength(Object State)
        {
            lock (m_objlocker)
            {
                if (m_timerSample != null)
                {
                    // Pauses the timer while this run works, so a slow device query cannot overlap
                    // the next tick.
                    m_timerSample.Change(Timeout.Infinite, Timeout.Infinite);
                }

                //取得當前裝置名稱
                string strCurDevName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
                if (string.IsNullOrEmpty(strCurDevName))
                {
                    if (m_timerSample != null)
                    {
                        m_timerSample.Change(100, 0);
                    }

                    return;
                }

                
                {
                    // The device name is the key. GetCommand receives the dictionary by ref, and
                    // the volume is read back from that same key, which starts at 0.
                    Dictionary<string, int> device_Volume = new Dictionary<string, int>();
                    device_Volume.Add(strCurDevName, 0);
                    object value_Volume = device_Volume;

                    bool isSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.AUDIO_VOLUME, ref value_Volume);
                    if (isSuccess == false)
                    {
                        CAVerDebug.Log("[Set][AUDIO_VOLUME] is FAILD");
                    }

                    m_vmAudioViewModel.VolumeValue = ((Dictionary<string, int>)value_Volume)[strCurDevName];
                }
                
                if (m_timerSample != null)
                {
                    // Due 100 ms with period 0 fires once, so each run arms only the next one.
                    m_timerSample.Change(100, 0);
                }
            }
        }
        #endregion

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, GridLayOut, true);
                }
            }
        }
    }
}
