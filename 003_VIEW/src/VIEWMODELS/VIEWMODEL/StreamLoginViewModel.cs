using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Input;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// StreamLoginWindow: a stream profile being added or edited, the platform picked (cbbxStreamService, its
    /// STREAM_SERVICE in Tag), the account and the login. A platform signed in through its web page (OAuth) gets
    /// its token from StreamOauthWebbroser; the capture layer checks the account (GET_STREAM_OAUTH_PARAM).
    /// Save keeps the profile with the device's stream profiles.
    /// </summary>
    public class StreamLoginViewModel : ViewModel
    {
        private RoutedCommand m_ButtonClickCommand;
        public RoutedCommand ButtonClickCommand
        {
            get { return m_ButtonClickCommand; }
            set { m_ButtonClickCommand = value; OnPropertyChanged("ButtonClickCommand"); }
        }

        private ObservableCollection<ComboBoxItemData> m_obcStreamService = new ObservableCollection<ComboBoxItemData>();
        public ObservableCollection<ComboBoxItemData> obcStreamService
        {
            get { return m_obcStreamService; }
            set { m_obcStreamService = value; OnPropertyChanged("obcStreamService"); }
        }

        private ComboBoxItemData m_cbbxStreamService;
        public ComboBoxItemData cbbxStreamService
        {
            get { return m_cbbxStreamService; }
            set { m_cbbxStreamService = value; OnPropertyChanged("cbbxStreamService"); }
        }

        private string m_strProfileName;
        public string strProfileName
        {
            get { return m_strProfileName; }
            set { m_strProfileName = value; OnPropertyChanged("strProfileName"); }
        }

        private string m_strUserAccount;
        public string strUserAccount
        {
            get { return m_strUserAccount; }
            set { m_strUserAccount = value; OnPropertyChanged("strUserAccount"); }
        }

        private string m_strPassword;
        public string strPassword
        {
            get { return m_strPassword; }
            set { m_strPassword = value; OnPropertyChanged("strPassword"); }
        }

        private string m_strImageFilePath;
        public string strImageFilePath
        {
            get { return m_strImageFilePath; }
            set { m_strImageFilePath = value; OnPropertyChanged("strImageFilePath"); }
        }

        private string m_Tags;
        public string Tags
        {
            get { return m_Tags; }
            set { m_Tags = value; OnPropertyChanged("Tags"); }
        }

        private LAYOUT m_eShowLayout;
        public LAYOUT eShowLayout
        {
            get { return m_eShowLayout; }
            set { m_eShowLayout = value; OnPropertyChanged("eShowLayout"); }
        }

        private bool m_bShowLoggedLayout;
        public bool bShowLoggedLayout
        {
            get { return m_bShowLoggedLayout; }
            set { m_bShowLoggedLayout = value; OnPropertyChanged("bShowLoggedLayout"); }
        }

        private bool m_bLoginFinish;
        public bool bLoginFinish
        {
            get { return m_bLoginFinish; }
            set { m_bLoginFinish = value; OnPropertyChanged("bLoginFinish"); }
        }

        private bool m_bLoginFailed;
        public bool bLoginFailed
        {
            get { return m_bLoginFailed; }
            set { m_bLoginFailed = value; OnPropertyChanged("bLoginFailed"); }
        }

        private bool m_bNetWorkUp = true;
        public bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set { m_bNetWorkUp = value; OnPropertyChanged("bNetWorkUp"); }
        }

        /// <summary>the sign-in window shows its back button (not when the setup guide opens it)</summary>
        private bool m_bShowBackButton = true;
        public bool bShowBackButton
        {
            get { return m_bShowBackButton; }
            set { m_bShowBackButton = value; OnPropertyChanged("bShowBackButton"); }
        }

        private bool m_bIsChangeResolution;
        public bool bIsChangeResolution
        {
            get { return m_bIsChangeResolution; }
            set { m_bIsChangeResolution = value; OnPropertyChanged("bIsChangeResolution"); }
        }

        public enum WindowCategory
        {
            ADD_STATE,
            EDIT_STATE,
        }

        public enum LAYOUT
        {
            LOGIN_LAYOUT,
            LOGGING_LAYOUT,
            LOGGED_LAYOUT,
        }

        public enum LOGIN_ERROR
        {
            ERROR_AUTHENTICATION,
            ERROR_ACCOUNT,
            ERROR_ACCESS_RIGHT,
            ERROR_REQUEST,
        }

        public WindowCategory eWindowCategory { get; private set; }

        private string m_strDeviceDisplayName;
        private CREG_USER_PROFILE m_oUserProfile;
        private string m_strAccessToken = string.Empty;
        private string m_strRefreshToken = string.Empty;
        private Timer m_tPing;

        public StreamLoginViewModel(string strDeviceDisplayName, CREG_USER_PROFILE oUserProfile, WindowCategory eCategory, bool bIsScreenCapture)
        {
            m_strDeviceDisplayName = strDeviceDisplayName;
            m_oUserProfile = oUserProfile ?? new CREG_USER_PROFILE(false);
            eWindowCategory = eCategory;

            foreach (STREAM_SERVICE eService in Enum.GetValues(typeof(STREAM_SERVICE)).Cast<STREAM_SERVICE>().Distinct())
            {
                if (eService != STREAM_SERVICE.UNKNOWN)
                {
                    obcStreamService.Add(new ComboBoxItemData() { Content = EnumHelper.GetDescription(eService), Tag = eService });
                }
            }

            strProfileName = m_oUserProfile.strProfileName;
            if (eCategory == WindowCategory.EDIT_STATE)
            {
                cbbxStreamService = obcStreamService.FirstOrDefault(x => (STREAM_SERVICE)x.Tag == m_oUserProfile.eStreamService);
                strUserAccount = m_oUserProfile.strUserID;
                strPassword = m_oUserProfile.strUserPW;
                strImageFilePath = m_oUserProfile.strImageFilePath;
                m_strAccessToken = m_oUserProfile.strAccessToken;
                m_strRefreshToken = m_oUserProfile.strRefreshToken;
                bShowLoggedLayout = true;
                eShowLayout = LAYOUT.LOGGED_LAYOUT;
            }
            else
            {
                cbbxStreamService = obcStreamService.FirstOrDefault();
            }
        }

        private STREAM_SERVICE eService
        {
            get { return cbbxStreamService == null ? STREAM_SERVICE.UNKNOWN : (STREAM_SERVICE)cbbxStreamService.Tag; }
        }

        /// <summary>
        /// a custom RTMP server needs its address (account) and stream key (password)
        /// </summary>
        public bool IsReadyToLogin()
        {
            if (cbbxStreamService == null)
            {
                return false;
            }
            if (eService == STREAM_SERVICE.RTMP_CUSTOM)
            {
                return !string.IsNullOrWhiteSpace(strUserAccount) && !string.IsNullOrWhiteSpace(strPassword);
            }
            return true;
        }

        /// <summary>
        /// signs in to the platform picked; bWithoutBrowser: only with what the profile already holds (no web sign-in page)
        /// </summary>
        public void Login(bool bWithoutBrowser = false)
        {
            bLoginFinish = false;
            bLoginFailed = false;
            eShowLayout = LAYOUT.LOGGING_LAYOUT;

            bool bSignInByWeb = eService == STREAM_SERVICE.YOUTUBE || eService == STREAM_SERVICE.TWITCH || eService == STREAM_SERVICE.STREAM_FACKBOOK;
            if (bSignInByWeb && !bWithoutBrowser)
            {
                StreamOauthWebbroser browser = new StreamOauthWebbroser(eService);
                browser.Owner = System.Windows.Application.Current.MainWindow;
                browser.ShowDialog();
                // YouTube's page answers with its success code, which the window keeps as UserCode
                string strToken = eService == STREAM_SERVICE.YOUTUBE ? browser.UserCode : browser.AccessToken;
                if (!string.IsNullOrEmpty(strToken))
                {
                    m_strAccessToken = strToken;
                }
            }

            bool bSuccess;
            if (eService == STREAM_SERVICE.RTMP_CUSTOM)
            {
                bSuccess = IsReadyToLogin();
            }
            else
            {
                STREAM_OAUTH_PARAM oParam = new STREAM_OAUTH_PARAM();
                oParam.eServiceName = eService;
                oParam.strUserName = strUserAccount ?? string.Empty;
                oParam.strUserPassword = strPassword ?? string.Empty;
                oParam.strAccessToken = m_strAccessToken;
                oParam.strRefreshToken = m_strRefreshToken;
                object objParam = oParam;
                bSuccess = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_OAUTH_PARAM, ref objParam);
                oParam = objParam as STREAM_OAUTH_PARAM;
                if (bSuccess && oParam != null)
                {
                    m_strAccessToken = oParam.strAccessToken;
                    m_strRefreshToken = oParam.strRefreshToken;
                    if (string.IsNullOrEmpty(strUserAccount))
                    {
                        strUserAccount = oParam.strUserName;
                    }
                }
            }

            bLoginFailed = !bSuccess;
            bLoginFinish = true;
            bShowLoggedLayout = bSuccess;
            eShowLayout = bSuccess ? LAYOUT.LOGGED_LAYOUT : LAYOUT.LOGIN_LAYOUT;
            CAVerDebug.Log("[StreamLogin] {0} login {1}", eService, bSuccess ? "done" : "failed");
        }

        /// <summary>
        /// back (false) to the platform and account, or on (true) to the signed-in page
        /// </summary>
        public void NextOrBack(bool bNext)
        {
            bShowLoggedLayout = bNext && bLoginFinish && !bLoginFailed;
            eShowLayout = bShowLoggedLayout ? LAYOUT.LOGGED_LAYOUT : LAYOUT.LOGIN_LAYOUT;
        }

        /// <summary>
        /// keeps the profile with the device's stream profiles (named after the platform and account when new)
        /// </summary>
        public void Save()
        {
            string strOldResolution = m_oUserProfile.strResolution;
            if (string.IsNullOrWhiteSpace(strProfileName))
            {
                strProfileName = string.IsNullOrWhiteSpace(strUserAccount) || eService == STREAM_SERVICE.RTMP_CUSTOM
                    ? EnumHelper.GetDescription(eService)
                    : string.Format("{0} - {1}", EnumHelper.GetDescription(eService), strUserAccount);
            }
            m_oUserProfile.strProfileName = strProfileName;
            m_oUserProfile.eStreamService = eService;
            m_oUserProfile.strUserID = strUserAccount ?? string.Empty;
            m_oUserProfile.strUserPW = strPassword ?? string.Empty;
            m_oUserProfile.strAccessToken = m_strAccessToken;
            m_oUserProfile.strRefreshToken = m_strRefreshToken;
            m_oUserProfile.strImageFilePath = strImageFilePath ?? string.Empty;
            CRegistryManager.Singleton.RegProfileInfo.SaveProfileInfo(m_strDeviceDisplayName, m_oUserProfile, CRegistryProfile.CATEGORY.STREAM);

            if (eService == STREAM_SERVICE.YOUTUBE && Tags != null)
            {
                CRegistryManager.Singleton.RegStreamYoutube.SaveU2beInfo(m_strDeviceDisplayName, strProfileName, STREAMYOUTUBEATTRIBUTE.TAG, Tags);
            }
            bIsChangeResolution = strOldResolution != m_oUserProfile.strResolution;
        }

        /// <summary>
        /// while the server list is open, whether the network is up is checked every second
        /// </summary>
        public void StartPingTimer(bool bStart)
        {
            if (m_tPing != null)
            {
                m_tPing.Dispose();
                m_tPing = null;
            }
            if (bStart)
            {
                m_tPing = new Timer((o) => { bNetWorkUp = NetworkInterface.GetIsNetworkAvailable(); }, null, 0, 1000);
            }
        }
    }
}
