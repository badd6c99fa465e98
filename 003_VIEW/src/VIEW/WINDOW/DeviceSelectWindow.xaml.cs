/*
 * Shows a dialog listing capture or audio devices, lets the user pick one, and exposes the chosen
 * display and device names. On load or on the detect button, the list in DeviceSelectViewModel is
 * refilled for the current eSelType. Capture devices come from the control layer's recording
 * device list, filtered by PIP type and by the active scene's children. Audio devices come from
 * its audio device list, filtered by feature flags and the audio mixer list. Either list is then
 * pruned by the ignore list set through IgnoreDevInfoList. The select button stores the chosen
 * names and sets DialogResult true only when they differ from the stored ones.
 */
using Controllayer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VIEW.WINDOW
{
    public partial class DeviceSelectWindow : Window
    {
        private DeviceSelectViewModel m_ViewModel = new DeviceSelectViewModel();

        /// <summary>
        /// Restricts which capture devices DetectDevice lists; UNKNOWN accepts all of them.
        /// </summary>
        private RECentral.PIP_TYPE m_ePIPType;

        /// <summary>
        /// Holds the current selection. It is seeded by the first constructor so DetectDevice can
        /// preselect it, and it is overwritten or cleared by the select and close buttons.
        /// </summary>
        private string m_strDisplayName = string.Empty;
        private string m_strDeviceName = string.Empty;

        /// <summary>
        /// Devices to drop after each detection; null or empty means nothing is removed.
        /// </summary>
        private List<DEVICE_INFO> m_listIgnoreInfo;

        public string DisplayName
        {
            get { return m_strDisplayName; }
        }

        /// <summary>
        /// Fix the problem active sources OSD scaling unworking.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Rescales only when the main window zoom is 1 or less, the same check used on load
            // and after dragging.
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }
        
        public string DeviceName
        {
            get { return m_strDeviceName; }
        }

        public DevSelectionType eSelType
        {
            get 
            {
                if (m_ViewModel != null)
                    return m_ViewModel.eSelType;
                else
                    return DevSelectionType.None;
            }
            set 
            {
                if (m_ViewModel != null)
                    m_ViewModel.eSelType = value;
            }
        }

        public string strTitle
        {
            set 
            {
                if (m_ViewModel != null)
                    m_ViewModel.strTitle = value;
            }
        }

        /// <summary>
        /// Used to pick a replacement for an existing source: the passed display name is
        /// preselected if found. eSelType is not set here, so detection on load depends on its
        /// default value.
        /// </summary>
        public DeviceSelectWindow(string strDisplayName, RECentral.PIP_TYPE ePIPType = RECentral.PIP_TYPE.UNKNOWN)
        {
            this.InitializeComponent();

            this.DataContext = m_ViewModel;

            m_strDisplayName = strDisplayName;
            m_ePIPType = ePIPType;

            // Fix the problem active sources OSD scaling unworking.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // SystemEvents is static and keeps a reference to the handler, so the handler is
            // removed on Closed to avoid keeping the window alive.
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Sets eSelType before the window loads, so OnWindowLoaded runs detection for that type. A
        /// null title is handed to the view model as is.
        /// </summary>
        public DeviceSelectWindow(DevSelectionType type = DevSelectionType.None, string title = null)
        {
            this.InitializeComponent();

            this.DataContext = m_ViewModel;
           
            eSelType = type;
            this.strTitle = title;

            // Fix the problem active sources OSD scaling unworking.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Replaces the list wholesale; ignore filtering is applied only in OnDetectBtnClick.
        /// </summary>
        public void InitDevInfoList(List<DEVICE_INFO> listDevInfo)
        {
            m_ViewModel.obcDevInfo.Clear();

            foreach (DEVICE_INFO item in listDevInfo)
            {
                m_ViewModel.obcDevInfo.Add(item);
            }
        }

        public void IgnoreDevInfoList(List<DEVICE_INFO> listDevInfo)
        {
            // Stores the reference only, and the list takes effect on the next detection.
            m_listIgnoreInfo = listDevInfo;
        }

        private void IgnoreDevInfo()
        {
            if (m_listIgnoreInfo == null || m_listIgnoreInfo.Count == 0)
                return;

            // Fix remove items crash.
            for (int i = m_ViewModel.obcDevInfo.Count - 1; i >= 0; i--)
            {
                // Walking backwards means a removal shifts only entries already visited. An entry
                // is dropped when some ignore item matches both names case-insensitively, e.g.
                // "Cam"/"dev1" matches "CAM"/"DEV1".
                DEVICE_INFO info = m_ViewModel.obcDevInfo[i];
                var ignore = from item in m_listIgnoreInfo
                             where item.DisplayName.Equals(info.DisplayName, StringComparison.OrdinalIgnoreCase)
                                   && item.DeviceName.Equals(info.DeviceName, StringComparison.OrdinalIgnoreCase)
                             select item;

                // Fix remove items crash.
                if (ignore.Count() > 0)
                    m_ViewModel.obcDevInfo.Remove(info);
            }
        }

        /// <summary>
        /// For AudioMixer device list.
        /// </summary>
        private bool DetectAudioDevice()
        {
            // The result reports only that the control layer returned at least one device, even if
            // all were filtered out. bIsNoDevice reflects what was actually added.
            bool bFound = false;

            List<string> listAudio = null;

            listAudio = Controllayer.CControllayer.Singleton.GetAudioDevice();
            if (listAudio.Count > 0)
            {
                foreach (string strDevice in listAudio)
                {
                    string strDisplayName = AudioMixerWindow.GetAudioDisplayName(strDevice);
                    // The mapped display name is also the key for the feature lookup below. The
                    // entry is added only when Disable_Video_Skype is false and the control layer
                    // lists the device for the audio mixer.
                    DEVICE_INFO findInfo = new DEVICE_INFO
                    {
                        DisplayName = strDisplayName,
                        DeviceName = strDevice
                    };

                    // Fix disable video skype
                    if (!CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(findInfo.DisplayName, CDeviceFeatureParser.DeviceFeature.Disable_Video_Skype) 
                        && CControllayer.Singleton.IsListInAudioMixer(strDevice) )    // check black list for audio mixer window.
                    {
                        m_ViewModel.obcDevInfo.Add(findInfo);
                    }
                }

                bFound = true;
            }

            // No device
            if (m_ViewModel.obcDevInfo.Count == 0)
            {
                m_ViewModel.bIsNoDevice = true;
            }
            else
            {
                m_ViewModel.bIsNoDevice = false;
            }

            return bFound;
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // With no selection the stored names are cleared, and DialogResult stays unset, so a
            // modal ShowDialog returns false.
            if (m_ViewModel.lbSelectedDevInfo == null)
            {
                m_strDisplayName = string.Empty;
                m_strDeviceName = string.Empty;
            }

            Close();
        }

        private void OnDetectBtnClick(object sender, RoutedEventArgs e)
        {
            // Cleared first because both detectors only append; a type of None leaves the list
            // empty.
            m_ViewModel.obcDevInfo.Clear();
            switch (eSelType)
            {
                case DevSelectionType.CapDevice:
                    DetectDevice();
                    break;
                case DevSelectionType.CapAudioDev:
                    DetectAudioDevice();
                    break;
            }

            // Where to ignore devInfo 
            IgnoreDevInfo();
        }

        private void OnSelectBtnClick(object sender, RoutedEventArgs e)
        {
            if (m_ViewModel.lbSelectedDevInfo != null)
            {
                string strDisplayName = m_ViewModel.lbSelectedDevInfo.DisplayName;
                string strDeviceName = m_ViewModel.lbSelectedDevInfo.DeviceName;

                // Only a change in either name sets DialogResult true. Picking the device whose
                // two names already match the stored ones leaves it unset, so ShowDialog returns
                // false.
                if (m_strDisplayName != strDisplayName || m_strDeviceName != strDeviceName)
                {
                    m_strDisplayName = strDisplayName;
                    m_strDeviceName = strDeviceName;

                    this.DialogResult = true;
                }
            }
            else
            {
                m_strDisplayName = string.Empty;
                m_strDeviceName = string.Empty;
            }

            Close();
        }

        /// <summary>
        /// Adding filter old REC design was not allow same device into Template.
        /// </summary>
        public bool bIsNeedCheckCurrentScenesDeviceIsExist = false;

        /// <summary>
        /// Getting current scenes child display name list
        /// </summary>
        private List<string> GetCurrentScenesChildDisplayNameList()
        {
            List<string> arylistDisplayName = new List<string>();
            

            // Returns an empty list unless the caller enabled the scene check and a PIP manager
            // exists, so by default no device is hidden.
            if (this.bIsNeedCheckCurrentScenesDeviceIsExist && RECentral.CRecMain.Singleton.ManagerPIP != null)
            {
                try
                {
                    USER_CONTROL.ScenesTemplateREC4 sceneTemplate = RECentral.CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();

                    if (sceneTemplate != null)
                    {

                        int childCount = sceneTemplate.GetSceneTemplateChildCount();


                        for (int i = 0; i < childCount; i++)
                        {

                            MODEL.CSceneTemplateChild sceneTemplateChild = sceneTemplate.GetSceneTemplateChild(i);

                            arylistDisplayName.Add(sceneTemplateChild.DisplayName);

                        }

                    }

                }
                catch (Exception ex)
                {
                    //REC4 hard lock: Protecting if any code crash,remove all elements, then no matter which elements was coming,will be allow add into template.
                    arylistDisplayName.Clear();
                    InfoTracker.CAVerDebug.Log("error: " + ex.Message);

                }

            }

            return arylistDisplayName;
        }

        private bool DetectDevice()
        {
            bool bRet = false;
            // Typed as object because GetCommand takes the result by ref object; it is cast back
            // to List<AVER_DEVICE_INFO> below.
            object listDevice = new List<AVER_DEVICE_INFO>();

            //Adding filter old REC design was not allow same device into Template.
            List<string> arylistDisplayName = GetCurrentScenesChildDisplayNameList();

            // request device info for recording
            bRet = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_REC_DEVICELIST, ref listDevice);
            if (bRet == true)
            {
                foreach (AVER_DEVICE_INFO AVer_device_info in (List<AVER_DEVICE_INFO>)listDevice)
                {
                    bool bHasSameDisplayNameAndCurrentScenesChildDisplayName = false;

                    foreach (string strCurrentScenesChildDisplayName in arylistDisplayName)
                    {
                        // Exact, case-sensitive match against every child of the active scene.
                        if (strCurrentScenesChildDisplayName.Equals(AVer_device_info.strDisplayName))
                        {
                            bHasSameDisplayNameAndCurrentScenesChildDisplayName = true;
                        }
                    }

                    //Hide the same device without must be allow to add into Template.
                    if (!bHasSameDisplayNameAndCurrentScenesChildDisplayName &&
                        (Controllayer.ControllayerConstance.PIP_BASE_CAPTURE != AVer_device_info.strDeviceName)
                        && (AVer_device_info.bIsAudioCapDevice == false) &&
                    (AVer_device_info.strDisplayName.Contains(Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT) == false))
                    {

                        // After the generic exclusions (scene duplicates, the PIP_BASE_CAPTURE
                        // device name, audio capture devices, display names containing
                        // VIDEO_FILE_SPLIT), the PIP type narrows the list. UNKNOWN takes
                        // everything, AVER_DEVICE needs bIsAVerCapDevice, and MEDIA_VIDEO needs
                        // unHWInfo equal to 0. WEBCAM needs the HW_CAP_DEV_WEB_CAM bit set in
                        // unHWInfo.
                        if (m_ePIPType == RECentral.PIP_TYPE.UNKNOWN ||
                            (RECentral.PIP_TYPE.AVER_DEVICE == m_ePIPType && AVer_device_info.bIsAVerCapDevice == true) ||
                            (RECentral.PIP_TYPE.MEDIA_VIDEO == m_ePIPType && AVer_device_info.unHWInfo.Equals(0)) ||
                            (RECentral.PIP_TYPE.WEBCAM == m_ePIPType && Convert.ToBoolean(AVer_device_info.unHWInfo & CDSHelper.HW_CAP_DEV_WEB_CAM)))
                        {
                            

                            // The entry's DeviceName gets this product name, or the raw device
                            // name when Show_DevicelName_In_DeviceSelectWindow is set. Its
                            // DisplayName keeps the reported display name, which is what
                            // preselection and ignoring compare.
                            string strDisplayName = RECentral.CRecMain.Singleton.GetProductName(AVer_device_info.strDisplayName, AVer_device_info.strDeviceName);

                            if (CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(AVer_device_info.strDisplayName, CDeviceFeatureParser.DeviceFeature.Show_DevicelName_In_DeviceSelectWindow))
                                strDisplayName = AVer_device_info.strDeviceName;

                            DEVICE_INFO findInfo = new DEVICE_INFO
                            {
                                DeviceName = strDisplayName,
                                DisplayName = AVer_device_info.strDisplayName
                            };

                            // Preselects the entry whose reported display name equals the one
                            // given to the constructor, so the current source starts as the
                            // selected item.
                            if (m_strDisplayName == findInfo.DisplayName)
                            {
                                m_ViewModel.lbSelectedDevInfo = findInfo;
                            }

                            m_ViewModel.obcDevInfo.Add(findInfo);
                            findInfo = null;
                        }
                    }
                }
            }

            // No device
            if (m_ViewModel.obcDevInfo.Count == 0)
            {
                m_ViewModel.bIsNoDevice = true;
            }
            else
            {
                m_ViewModel.bIsNoDevice = false;
            }

            // Returns the GetCommand result, which is true even when every device was filtered
            // out.
            return bRet;
        }

        /// <summary>
        /// 按鈕拖曳
        /// </summary>
        private void OnMouseLeftButtonDownEvent(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns once the button is released, so the rescale below sees the
                // final position, which may be on another screen.
                DragMove();

                // Fix the problem active sources OSD scaling unworking.
                if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
                }
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            if (eSelType != DevSelectionType.None)
            {
                // Passes null sender and args, which OnDetectBtnClick does not use.
                OnDetectBtnClick(null, null);
            }

            // Fix the problem active sources OSD scaling unworking.
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }

        // Fixed scenario stitching audio selection period can only have one, unable to select multiple layers of audio.
        public void DetectAndSelectAutomatically()
        {
            // Detects capture devices whatever eSelType is. When exactly one entry results, it is
            // selected and committed through OnSelectBtnClick, which also closes the window.
            DetectDevice();
            if (m_ViewModel.obcDevInfo != null && 1 == m_ViewModel.obcDevInfo.Count)
            {
                m_ViewModel.lbSelectedDevInfo = m_ViewModel.obcDevInfo[0];
                OnSelectBtnClick(null, null);
            }
        }
    }

    /// <summary>
    /// A plain name pair with reference equality, which is why IgnoreDevInfo compares names rather
    /// than instances.
    /// </summary>
    public class DEVICE_INFO
    {
        public string DeviceName { get; set;}
        public string DisplayName { get; set; }
    }

    /// <summary>
    /// Binding source for the window; each setter raises change notification so bound controls
    /// update.
    /// </summary>
    public class DeviceSelectViewModel : VIEWMODELS.VIEWMODEL.ViewModel
    {
        private DevSelectionType m_eSelType;
        private DEVICE_INFO m_lbSelectedDevInfo;
        private bool m_bIsNoDevice;
        private string m_strTitle = string.Empty;
        private ObservableCollection<DEVICE_INFO> m_obcDevInfo = new ObservableCollection<DEVICE_INFO>();

        public DevSelectionType eSelType
        {
            get { return m_eSelType; }
            set
            {
                m_eSelType = value;
                // Raises the change for bEnableRefreshBtn, which is derived from this value,
                // rather than for eSelType itself.
                OnPropertyChanged("bEnableRefreshBtn");
            }
        }

        public string strTitle
        {
            get { return m_strTitle; }
            set
            {
                m_strTitle = value;
                OnPropertyChanged("strTitle");
            }
        }

        public ObservableCollection<DEVICE_INFO> obcDevInfo
        {
            get { return m_obcDevInfo; }
            set
            {
                m_obcDevInfo = value;
                OnPropertyChanged("obcDevInfo");
            }
        }

        public DEVICE_INFO lbSelectedDevInfo
        {
            get { return m_lbSelectedDevInfo; }
            set
            {
                m_lbSelectedDevInfo = value;
                OnPropertyChanged("lbSelectedDevInfo");
            }
        }

        public bool bIsNoDevice
        {
            get { return m_bIsNoDevice; }
            set
            {
                m_bIsNoDevice = value;
                OnPropertyChanged("bIsNoDevice");
            }
        }

        public bool bEnableRefreshBtn
        {
            get
            {
                // True for any selection type except None, the same type that OnWindowLoaded skips
                // detection for.
                if (eSelType == DevSelectionType.None)
                    return false;

                return true;
            }
        }
    }
}
