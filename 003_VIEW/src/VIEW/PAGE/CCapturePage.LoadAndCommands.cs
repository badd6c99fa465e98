using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Controllayer;
using HCControlLibrary;
using RECentral;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.PAGE
{
    public partial class CCapturePage
    {
        /// <summary>
        /// The page's start: the counterpart of OnPageUnLoaded.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
            if (true == CRecMain.Singleton.DisplayChangeEvent)
                return;

            InfoTracker.CAVerDebug.Log("+");
            // the buttons bind ViewModel.ButtonClickCommand, which InitUIBinding makes
            InitUIBinding();
            this.DataContext = ViewModel;
            RegCtrlerEvent();
            RegAPEvent();
            InitPreiviewWindow();
            InitLiveEditingComponent();
            InitTimeShiftComponent();

            UpdateDeviceTabItem(true);
            OpenDevices();
            CRecMain.Singleton.LoadForCapturePage();

            bAlreadyLoad = true;
            InfoTracker.CAVerDebug.Log("-");
        }

        /// <summary>
        /// The functional buttons of the page send ViewModel.ButtonClickCommand with a RECentral.UI_CMD.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (null == e || null == e.Parameter)
                return;

            switch ((UI_CMD)(long)e.Parameter)
            {
                case UI_CMD.RECORD:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    break;
                case UI_CMD.SNAPSHOT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);
                    break;
                case UI_CMD.STANDARD_MODE:
                    CRecMain.Singleton.SetFullScreen(false);
                    break;
                case UI_CMD.FULLSCREEN_MODE:
                    CRecMain.Singleton.SetFullScreen(true);
                    break;
                case UI_CMD.LIVE_PSP:
                    CRecMain.Singleton.SetApCommand(AP_CMD.GO_LIVE);
                    break;
                case UI_CMD.BACKTIME_PSP:
                    CRecMain.Singleton.SetApCommand(AP_CMD.BACK_TIME);
                    break;
                case UI_CMD.LIVE_EDIT_CUT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVE_EDIT_THUMB_CUT);
                    break;
                case UI_CMD.LIVE_EDIT_EXPORT:
                    CRecMain.Singleton.SetApCommand(AP_CMD.LIVEEDIT_EXPORT_FILE);
                    break;
                case UI_CMD.LIVE_EDIT_EXPORT_STOP:
                    CRecMain.Singleton.vmLiveEditExportProgressBar.StopExport();
                    break;
                case UI_CMD.WEB_LINK:
                    OpenWebBrowser();
                    break;
                case UI_CMD.STREAM_ON_OFF:
                    ChangeStreamState();
                    break;
                default:
                    break;
            }
        }

        #region Preview windows and the function panel
        /// <summary>
        /// The video (CEVRWindow) and the sources of the scene (CMDIWindow) are shown in windows over the preview area.
        /// </summary>
        private void InitPreiviewWindow()
        {
            if (null == ViewModel.EVRWindow)
            {
                ViewModel.EVRWindow = new CEVRWindow(gdPreviewScreen);
            }
            if (null == ViewModel.MDIWindow)
            {
                ViewModel.MDIWindow = new CMDIWindow(gdPreviewScreen);
            }
        }

        private void UnInitPreiviewWindow()
        {
            if (null != ViewModel.MDIWindow)
            {
                ViewModel.MDIWindow.Close();
                ViewModel.MDIWindow = null;
            }
            if (null != ViewModel.EVRWindow)
            {
                ViewModel.EVRWindow.Close();
                ViewModel.EVRWindow = null;
            }
        }

        /// <summary>
        /// No tab of the function panel (scenes / dashboard) is chosen until the page shows again.
        /// </summary>
        private void UnInitFunctionPanel()
        {
            ViewModel.nFuncPanelMode = -1;
        }
        #endregion

        #region Devices
        /// <summary>
        /// Makes _strDisplayName the current device.
        /// </summary>
        private void ChangeDevice(string _strDisplayName, bool _bActiveDevice)
        {
            if (CRecMain.Singleton.DeviceManager.ChangeActiveDevice(_strDisplayName, _bActiveDevice))
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    UpdateDeviceSingleListItem();
                });
            }
        }

        /// <summary>
        /// Every switch of the current device puts the page's per-device controls on the new main device.
        /// </summary>
        private void OnCurDeviceChanged(object sender, EventArgs e)
        {
            CRecMain.Singleton.InvokeIfNecessary(true, SetDeviceDataContext);
        }

        /// <summary>
        /// The device list of the single-source mode: read again, or emptied (_bClear) when the page closes.
        /// </summary>
        private void UpdateDeviceSingleListItem(bool _bClear = false)
        {
            if (null == CRecMain.Singleton.vmSceneSourceViewModel)
            {
                return;
            }
            if (_bClear)
            {
                CRecMain.Singleton.vmSceneSourceViewModel.oSourceSingleList.Clear();
            }
            else
            {
                CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
            }
        }

        /// <summary>
        /// One tab per device in tcDevice (_bAdd), or none when the page closes; the tab's menu opens the device's
        /// color and audio adjustment.
        /// </summary>
        private void UpdateDeviceTabItem(bool _bAdd)
        {
            if (!_bAdd)
            {
                // all at once: a selected tab removed alone makes the TabControl choose, and so switch to, another device
                tcDevice.Items.Clear();
            }
            foreach (DeviceInfoViewModel vmDeviceInfo in CRecMain.Singleton.DeviceManager.vmListDevInfo)
            {
                if (_bAdd)
                {
                    if (null != vmDeviceInfo.DeviceTabItem)
                    {
                        continue;
                    }
                    HCImageTabItem item = new HCImageTabItem();
                    item.Tag = vmDeviceInfo.DeviceDisplayName;
                    item.HeaderString = vmDeviceInfo.DeviceName;
                    item.DataContext = vmDeviceInfo;
                    item.ContextMenu = new ContextMenu();
                    MenuItem itemColor = new MenuItem() { Header = TryFindResource("LAB_COLOR"), Tag = "Color" };
                    itemColor.Click += OnClickMenuItem;
                    item.ContextMenu.Items.Add(itemColor);
                    MenuItem itemAudio = new MenuItem() { Header = TryFindResource("LAB_MICROPHONE"), Tag = "Audio" };
                    itemAudio.Click += OnClickMenuItem;
                    item.ContextMenu.Items.Add(itemAudio);
                    vmDeviceInfo.DeviceTabItem = item;
                    tcDevice.Items.Add(item);
                }
                else if (null != vmDeviceInfo.DeviceTabItem)
                {
                    foreach (MenuItem item in vmDeviceInfo.DeviceTabItem.ContextMenu.Items)
                    {
                        item.Click -= OnClickMenuItem;
                    }
                    vmDeviceInfo.DeviceTabItem.ContextMenu.Items.Clear();
                    vmDeviceInfo.DeviceTabItem.ContextMenu = null;
                    vmDeviceInfo.DeviceTabItem.DataContext = null;
                    vmDeviceInfo.DeviceTabItem = null;
                }
            }
        }

        private void OnClickMenuItem(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (null == item)
            {
                return;
            }
            ContextMenu menu = item.Parent as ContextMenu;
            HCImageTabItem tabItem = (null == menu) ? null : menu.PlacementTarget as HCImageTabItem;
            if (null != tabItem)
            {
                ViewModel.CurDeviceTabItem = tabItem;
            }

            switch (Convert.ToString(item.Tag))
            {
                case "Color":
                    OnbtnColorAdjustClick(sender, e);
                    break;
                case "Audio":
                    OnbtnAudioAdjustClick(sender, e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// CTRL_EVENT_REFRESH_EVENT: the audio input of a device (display name -> input) changed.
        /// </summary>
        private void OnRefreshAudioIn(object sender, EventArgs e)
        {
            Dictionary<string, uint> dicAudioIn = ((CtrlArgs)e).CtrlCode as Dictionary<string, uint>;
            if (null == dicAudioIn)
            {
                return;
            }
            foreach (KeyValuePair<string, uint> pair in dicAudioIn)
            {
                DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(pair.Key);
                if (null != vmDeviceInfo)
                {
                    vmDeviceInfo.RefreshAudioInDevice((int)pair.Value);
                }
            }
        }

        /// <summary>
        /// CTRL_EVENT_GETTING_SENDERINFO: the stream's sent bitrate and its video bitrate (display name -> {sent, video}).
        /// </summary>
        private void OnGettingSenderInfo(object sender, EventArgs e)
        {
            Dictionary<string, double[]> dicSenderInfo = ((CtrlArgs)e).CtrlCode as Dictionary<string, double[]>;
            string strMainDevice = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            double[] arrRate;
            if (null == dicSenderInfo || !dicSenderInfo.TryGetValue(strMainDevice, out arrRate) || 2 > arrRate.Length)
            {
                return;
            }
            CRecMain.Singleton.InvokeIfNecessary(false, () => ViewModel.SetNetQuality(arrRate[0], arrRate[1]));
        }

        /// <summary>
        /// CTRL_EVENT_GETTING_SENDERINFOMULTSTREAM: the same per stream of a multi-stream ("graph id|sender id" -> {sent, video}).
        /// </summary>
        private void OnGettingSenderInfoMultStream(object sender, EventArgs e)
        {
            Dictionary<string, double[]> dicSenderInfo = ((CtrlArgs)e).CtrlCode as Dictionary<string, double[]>;
            DeviceInfoViewModel vmMainDevice = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null == dicSenderInfo || null == vmMainDevice)
            {
                return;
            }
            foreach (KeyValuePair<string, double[]> pair in dicSenderInfo)
            {
                if (2 <= pair.Value.Length)
                {
                    vmMainDevice.SetMultiStreamNetSpeed(pair.Key, pair.Value[0], pair.Value[1]);
                }
            }
        }
        #endregion

        #region Screen capture
        /// <summary>
        /// The pick-up choices of the screen capture (monitor, region, window) are shown and usable
        /// (true, true when one is chosen) or not (false, false when no device is left).
        /// </summary>
        private void CaptureTypeChange(bool _bVisible, bool _bEnable)
        {
            SpScreenSelection.Visibility = _bVisible ? Visibility.Visible : Visibility.Collapsed;
            SpScreenSelection.IsEnabled = _bEnable;
        }

        private void PreviewScreenCapture(DTVCAP_PRCSINFO _info, InfoTracker.RECT _rect)
        {
            DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null == vmDeviceInfo)
            {
                return;
            }
            vmDeviceInfo.DtCapProcInfo = _info;
            vmDeviceInfo.ScreenCapRect = _rect;
            vmDeviceInfo.ResetScreenCaptureGraph(true);
        }

        private static InfoTracker.RECT ToCaptureRect(System.Windows.Win32Api.RECT _rect)
        {
            return new InfoTracker.RECT() { Left = _rect.Left, Top = _rect.Top, Right = _rect.Right, Bottom = _rect.Bottom };
        }

        /// <summary>
        /// Captures the application (its main window) that the user picked.
        /// </summary>
        private void PreviewApplication(DTVCAP_PRCSINFO _info)
        {
            m_lastWnd = new IntPtr(_info.nWindowHandle);
            PreviewScreenCapture(_info, new InfoTracker.RECT());
        }

        /// <summary>
        /// Captures the whole screen that _rect lies on.
        /// </summary>
        private void PreviewSingleScreen(System.Windows.Win32Api.RECT _rect)
        {
            DTVCAP_PRCSINFO info = new DTVCAP_PRCSINFO();
            DorteRo.UTIL.Screen screen = null;
            GetProcInfo(_rect, ref info, ref screen);
            PreviewScreenCapture(info, ToCaptureRect(_rect));
        }

        /// <summary>
        /// Captures the region _rect of the screen.
        /// </summary>
        private void PreviewScreenRegion(System.Windows.Win32Api.RECT _rect)
        {
            DTVCAP_PRCSINFO info = new DTVCAP_PRCSINFO();
            DorteRo.UTIL.Screen screen = null;
            GetProcInfo(_rect, ref info, ref screen);
            PreviewScreenCapture(info, ToCaptureRect(_rect));
        }

        /// <summary>
        /// Captures the window (or the control of a window) _hWnd: the area of the control in its top window.
        /// </summary>
        private void PreviewWindowsControl(IntPtr _hWnd)
        {
            IntPtr hRoot = System.Windows.Win32Api.GetAncestor(_hWnd, System.Windows.Win32Api.Ancestors.GaRoot);
            DTVCAP_PRCSINFO info = new DTVCAP_PRCSINFO();
            GetProcInfo(hRoot, ref info);

            InfoTracker.RECT rcChild = new InfoTracker.RECT();
            if (hRoot != _hWnd)
            {
                System.Windows.Win32Api.RECT rcApp = new System.Windows.Win32Api.RECT();
                System.Windows.Win32Api.GetWindowRect(hRoot, ref rcApp);
                System.Windows.Win32Api.RECT rcWindow = new System.Windows.Win32Api.RECT();
                System.Windows.Win32Api.GetWindowRect(_hWnd, ref rcWindow);
                rcChild.Left = rcWindow.Left - rcApp.Left;
                rcChild.Top = rcWindow.Top - rcApp.Top;
                rcChild.Right = rcWindow.Right - rcApp.Left;
                rcChild.Bottom = rcWindow.Bottom - rcApp.Top;
            }
            m_lastWnd = _hWnd;
            PreviewScreenCapture(info, rcChild);
        }
        #endregion

        #region Events of the program
        /// <summary>
        /// The live-editing bar follows the time shift: its length and, in time-shift mode, its position (else live, at the end).
        /// </summary>
        private void SetAVerScrollableSliderBarViewModel(TimeSpan _tsDuration, TimeSpan _tsCurrentPos, bool _bIsTimeShiftMode)
        {
            CRecMain.Singleton.vmLiveEditing.Duration = _tsDuration;
            CRecMain.Singleton.vmLiveEditing.CurrentTimePosition = _bIsTimeShiftMode ? _tsCurrentPos : _tsDuration;
        }

        private void OnThumbnailWindowIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility.Visible != LiveEditingBar.Visibility)
                return;
            ViewModel.ThumbnailWindowIsVisibility = (bool)e.NewValue;
        }

        private void OnUiModeChangedEvent(object sender, EventArgs e)
        {
            UiModeArgs args = (UiModeArgs)e;
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                OnUiModeChanged(sender, new UiModeChangedEventArgs() { Mode = args.eUiMode });
            });
        }

        /// <summary>
        /// The capture mode of the screen capture (full screen, region, window) was changed elsewhere.
        /// </summary>
        private void OnCaptureModeChangedEvent(object sender, EventArgs e)
        {
            CaptureModeArgs args = (CaptureModeArgs)e;
            if (0 <= args.nCaptureMode && comboBoxCapMode.Items.Count > args.nCaptureMode)
            {
                comboBoxCapMode.SelectedIndex = args.nCaptureMode;
            }
        }

        /// <summary>
        /// The recording time that the disk has left.
        /// </summary>
        private void OnRecordInformation(object sender, EventArgs e)
        {
            RecordInfoArgs args = (RecordInfoArgs)e;
            int nHours = Math.Min(999, Convert.ToInt32(Math.Floor(args.TS.TotalHours)));
            int nMinutes = (1000 <= args.TS.TotalHours) ? 59 : args.TS.Minutes;
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                ViewModel.RemainTimeHourHundreds = (nHours / 100) % 10;
                ViewModel.RemainTimeHourTens = (nHours / 10) % 10;
                ViewModel.RemainTimeHourUnits = nHours % 10;
                ViewModel.RemainTimeMinuteTens = (nMinutes / 10) % 10;
                ViewModel.RemainTimeMinuteUnits = nMinutes % 10;
            });
        }

        /// <summary>
        /// The time of the recording or the stream.
        /// </summary>
        private void OnRecAirTimerUI(object sender, EventArgs e)
        {
            CRecAirArgs args = (CRecAirArgs)e;
            TimeSpan ts = args.Show ? args.TS : TimeSpan.Zero;
            int nHours = Math.Min(999, Convert.ToInt32(Math.Floor(ts.TotalHours)));
            ViewModel.RecAirTimeHourHundreds = (nHours / 100) % 10;
            ViewModel.RecAirTimeHourTens = (nHours / 10) % 10;
            ViewModel.RecAirTimeHourUnits = nHours % 10;
            ViewModel.RecAirTimeMinuteTens = (ts.Minutes / 10) % 10;
            ViewModel.RecAirTimeMinuteUnits = ts.Minutes % 10;
            ViewModel.RecAirTimeSecondTens = (ts.Seconds / 10) % 10;
            ViewModel.RecAirTimeSecondUnits = ts.Seconds % 10;
        }

        /// <summary>
        /// A snapshot was taken: the preview flashes.
        /// </summary>
        private void OnSnapshot(object sender, EventArgs e)
        {
            CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                FlashCanvas.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(300)));
            });
        }
        #endregion
    }
}
