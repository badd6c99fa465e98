/*
 * Shows a list of audio mixer items bound to a CAudioMixerCtrlViewModel and lets the user add
 * capture or external audio devices to it. Adding opens a device selection dialog that hides
 * devices already in the mixer, drops devices whose feature data excludes them from the mixer, and
 * passes the choice to the view model. On load the view model sets up its items and the layout is
 * scaled to the screen. On unload the items are saved and the display-settings handler is
 * detached. Closing only closes the window, so saving depends on the unload step.
 */
using HCControlLibrary;
using InfoTracker;
using RECentral;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Controllayer;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using CDF = Controllayer.CDeviceFeatureParser.DeviceFeature;

namespace VIEW.WINDOW
{
    /// <summary>
    /// AudioMixerWindow.xaml 的互動邏輯
    /// </summary>
    public partial class AudioMixerWindow : Window
    {
        private CAudioMixerCtrlViewModel m_ViewModel;
        #region Constructor
        /// <summary>
        /// Setting the view model also resets DataContext, so XAML bindings follow the new
        /// instance.
        /// </summary>
        public CAudioMixerCtrlViewModel ViewModel
        {
            get { return m_ViewModel; }
            set
            {
                m_ViewModel = value;
                this.DataContext = m_ViewModel;
            }
        }
        public AudioMixerWindow(CAudioMixerCtrlViewModel vm)
        {                        
            InitializeComponent();
            // A null argument gives a fresh view model instead of leaving DataContext empty.
            if (vm == null)
            {
                ViewModel = new CAudioMixerCtrlViewModel();
            }
            else
            {
                ViewModel = vm;
            }
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }
        #endregion
        #region Private Method
        /// <summary>
        /// bIsExternal tells the view model which group the new item belongs to: the capture add
        /// button passes false and the external add button passes true.
        /// </summary>
        private void AddAudioDevice(bool bIsExternal)
        {
            string strTitle = CRecMain.Singleton.GetResource("LAB_CAPTURE_DEVICE_SELECTION");
            var dlg = new DeviceSelectWindow(DevSelectionType.CapAudioDev, strTitle);
            dlg.IgnoreDevInfoList(GetAudioMixerItemList());
            dlg.Owner = this;
            // ShowDialog returns null or false when the dialog is dismissed without a choice, and
            // both end the method with nothing added.
            bool bSuccessful = dlg.ShowDialog() ?? false;

            if (!bSuccessful)
            {
                return;
            }
            string strDevName = dlg.DeviceName;
            string strDisplayName = dlg.DisplayName;
            // Devices whose feature data marks them as ignored by the audio mixer are dropped
            // silently after they are selected.
            if (CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(strDisplayName, CDF.FC_FEAT_IGNORE_AUDIO_MIXER))
            {
                return;
            }
            ViewModel.AddItemControl(strDisplayName, strDevName, bIsExternal, bDefaultBalance: true);
            // Removing before adding keeps a single subscription: if the handler is already
            // attached, the pair leaves exactly one.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        #endregion
        }
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
            }
        }
        /// <summary>
        /// Builds the exclusion list for the device selection dialog. An item that offers input
        /// choices adds one entry per choice, with the choice text as the device name and its
        /// resolved display name. An item with no choices adds its own names.
        /// </summary>
        private List<DEVICE_INFO> GetAudioMixerItemList()
        {
            #region Get Promixer Input
            List<DEVICE_INFO> lstSelectedDevInfo = new List<DEVICE_INFO>();
            ObservableCollection<AudioMixerItemControl> obcAudioMixerItem = this.ViewModel.obcAudioItems;
            foreach (AudioMixerItemControl audioMixerItem in obcAudioMixerItem)
            {
                if (0 < audioMixerItem.ViewModel.obcAudioInput.Count)
                {
                    foreach (ComboBoxItemData objItemInput in audioMixerItem.ViewModel.obcAudioInput)
                    {
                        string strDevName = objItemInput.Content.ToString();
                        DEVICE_INFO objDevInfo = new DEVICE_INFO()
                        {
                            DisplayName = GetAudioDisplayName(strDevName),
                            DeviceName = strDevName
                        };
                        lstSelectedDevInfo.Add(objDevInfo);
                    }
                }
                else
                {// 若User尚待選取Audio, 則過濾此項目
                    DEVICE_INFO objDevInfo = new DEVICE_INFO()
                    {
                        DisplayName = audioMixerItem.ViewModel.strDisplayName,
                        DeviceName = audioMixerItem.ViewModel.strDeviceName
                    };
                    lstSelectedDevInfo.Add(objDevInfo);
                }
            }
            return lstSelectedDevInfo;
            #endregion
        }
        #region Static Method
        /// <summary>
        /// Returns an empty string for null or empty input. Otherwise it splits the controller's
        /// display name at dots and keeps only the last segment, so "A.B.C" becomes "C" and a name
        /// without dots is unchanged. A null or empty lookup result is returned as it came.
        /// </summary>
        public static string GetAudioDisplayName(string strDevName)
        {
            if (string.IsNullOrEmpty(strDevName))
            {
                return string.Empty;
            }
            string DisplayName = CControllayer.Singleton.GetAudioDisplayName(strDevName);
            if (string.IsNullOrEmpty(DisplayName) == false)
            {
                string[] Res = DisplayName.Split('.');
                DisplayName = Res.Last();
                CAVerDebug.Log("AudioDevice: DeviceName={0}, DisplayName={1}", strDevName, DisplayName);
            }
            return DisplayName;
        }
        #endregion
        #region Event Process
        private void OnCaptureDeviceAddButtonClick(object sender, RoutedEventArgs e)
        {
            AddAudioDevice(false);
        }
        private void OnCaptureDeviceDelButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.DeleteSelItemControl(false);
        }
        private void OnExternalDeviceAddButtonClick(object sender, RoutedEventArgs e)
        {
            AddAudioDevice(true);
        }
        private void OnWindowKeyDown(object sender, KeyEventArgs e)
        {           
            // Pressing Delete anywhere in the window runs the same action as the external-device
            // delete button, and marking the key handled stops further routing.
            if (e.Key == Key.Delete)
            {
                OnExternalDeviceDelButtonClick(null, null);
                e.Handled = true;
            }
        }
        private void OnExternalDeviceDelButtonClick(object sender, RoutedEventArgs e)
        {
            ViewModel.ForceDeleteExternalDevice();
        }
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();//啟動拖動窗口的方法    
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
                }
            }
        }
        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel.SetDtaItemControl();
            ViewModel.SetDefaultMicrophoneItemControl();
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
            }
        }
        private void RenderTransform_Changed(object sender, EventArgs e)
        {
        }
        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            // Items are saved here on unload rather than in OnCloseBtnClick, and only after that
            // is the display-settings handler detached.
            ViewModel.SaveAudioMixerItems();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }

        private void GroupPreviewBtnClick(object sender, RoutedEventArgs e)
        {

        }
    }
    #endregion
}
