using System;
using System.Windows;
using System.Windows.Input;
using Controllayer.REGISTRY.CONSTANCES;
using Controllayer.REGISTRY.STRUCTURE;
using RECentral;
using RECentral.REGISTRY;
using VIEWMODELS.VIEWMODEL;
using ProfileAction = VIEW.WINDOW.VideoSettingWindow.ProfileAction;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Makes (ProfileAction.Create) or edits (ProfileAction.Edit) a multi-stream profile of a device: its encoders
    /// and the stream profiles each one sends to. OK writes it to the registry.
    /// </summary>
    public partial class AutoGroupWindow : Window
    {
        private bool IsSuccessFinsihed = false;
        private string m_strDeviceDisplayName;

        public AutoStreamViewModel AutoStreamVM = new AutoStreamViewModel();

        public AutoGroupWindow(string _strDeviceDisplayName, string _strProfileName = "")
        {
            InitializeComponent();
            m_strDeviceDisplayName = _strDeviceDisplayName;

            DeviceInfoViewModel vmDeviceInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(_strDeviceDisplayName);
            if (!string.IsNullOrWhiteSpace(_strProfileName) && null != vmDeviceInfo)
            {
                AutoStreamVM.EncoderVM = vmDeviceInfo.GetMultiStreamProfileInfo(_strProfileName);
            }
            else
            {
                AutoStreamVM.EncoderVM.strCurrentDeviceDisplayName = _strDeviceDisplayName;
                AutoStreamVM.EncoderVM.strProfileName = AutoStreamVM.EncoderVM.CheckName("Default Profile");
            }
            DataContext = AutoStreamVM;
        }

        public ProfileAction eAction
        {
            get { return AutoStreamVM.EncoderVM.eAction; }
            set
            {
                AutoStreamVM.EncoderVM.eAction = value;
                AutoStreamVM.bLCreateNewProfileLayout = (ProfileAction.Create == value);
                AutoStreamVM.bLEditProfileLayout = (ProfileAction.Edit == value);
            }
        }

        /// <summary>
        /// Shows the window; answers the name of the profile that was saved, or an empty string.
        /// </summary>
        public string ShowWindow()
        {
            return ShowDialogWithResult() ? AutoStreamVM.EncoderVM.strProfileName : string.Empty;
        }

        public bool ShowDialogWithResult()
        {
            IsSuccessFinsihed = false;
            ShowDialog();
            return IsSuccessFinsihed;
        }

        private void SaveProfile()
        {
            EncoderListViewModel vmEncoderList = AutoStreamVM.EncoderVM;
            CREG_MULTI_STREAM_INFO info = new CREG_MULTI_STREAM_INFO();
            info.strMultiStreamProfileName = vmEncoderList.strProfileName;
            info.nNetLimitation = vmEncoderList.nNetLimitation;
            foreach (EncoderItem item in vmEncoderList.oEncoderItemList)
            {
                EncoderInfo encoder = new EncoderInfo();
                encoder.strResolution = (null == item.cbbxResolution) ? string.Empty : Convert.ToString(item.cbbxResolution.Tag);
                encoder.nFPS = (null == item.cbbxFrameRate) ? 0 : Convert.ToInt32(item.cbbxFrameRate.Tag);
                encoder.nVideoBitrate = (null == item.cbbxComboBoxStreamBitRate) ? 0 : Convert.ToInt32(item.cbbxComboBoxStreamBitRate.Tag);
                if (null != item.cbbxStreamEncoder)
                {
                    encoder.eEncodeType = (GARVIDEX_ENCODE_TYPE)Convert.ToUInt32(item.cbbxStreamEncoder.Tag);
                }
                foreach (MultiStreamItem stream in item.oStreamItemList)
                {
                    if (stream.bIsSelected && !stream.bIsFirstItem)
                    {
                        encoder.StreamProfileInfoList.Add(new RegStreamInfo() { StreamAccountID = stream.strProfileName, nState = 1 });
                    }
                }
                info.oEncoderList.Add(encoder);
            }
            CRegistryManager.Singleton.RegProfileInfo.SaveMultiStreamProfileInfo(m_strDeviceDisplayName, info);
        }

        private void OnClickOK(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(AutoStreamVM.EncoderVM.strProfileName))
            {
                return;
            }
            SaveProfile();
            IsSuccessFinsihed = true;
            Close();
        }

        private void OnClickClose(object sender, RoutedEventArgs e)
        {
            IsSuccessFinsihed = false;
            Close();
        }

        private void OnDragWindow(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();
            }
        }
    }
}
