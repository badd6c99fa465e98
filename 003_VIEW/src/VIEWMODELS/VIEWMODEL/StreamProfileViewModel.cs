/*
 * Keeps one capture device's stream profile settings for a WPF view and moves them between the
 * registry, the control layer and the UI. Profile names come from the registry into obcProfile.
 * Choosing one through cbbxProfile runs SyncProfileViewModelEx, which asks the control layer what
 * that profile's service and quality level support, picks the stored value or a fallback for each
 * option, and copies the account and token fields. SaveProfileEx and GetCurProfile turn the
 * current selections back into a CREG_USER_PROFILE. The GetStreamKey family sends account data
 * through GetStreamOauthParam to fetch keys and URLs, and saves any tokens the control layer
 * renewed. Preset quality levels are shown through separate *Quality items filled by
 * UpdateQualityValue, while the self-defined level shows the combo selections directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

using InfoTracker;

using RECentral.REGISTRY;

using VIEWMODELS.VMPARAMETER;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;

using StreamPlug = Controllayer.StreamPlug;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model for one device's stream profile panel. Most registry calls here use
    /// strDeviceDisplayName as the device key and the STREAM category, so the name given to the
    /// constructor decides which stored profiles this instance reads and writes.
    /// </summary>
    public class StreamProfileViewModel : ViewModel
    {
        #region "Fields"
        private const string FORMAT_OAUTH_KEYVALUE = "{0};{1}";
        /// <summary>
        /// Device name set once by the constructor and exposed read-only; it is the first key of
        /// nearly every registry and control-layer request below.
        /// </summary>
        private String m_strDeviceDisplayName = String.Empty;
        /// <summary>
        /// Passed as bIsScreenCapture in every quality request, so the control layer can return
        /// different preset values for a screen-capture source.
        /// </summary>
        private Boolean m_bIsScreenCapture;
        /// <summary>
        /// Profile names shown in the profile combo. Each item's Tag is its index, which
        /// SyncProfileViewModelEx renumbers and then uses to reselect the item.
        /// </summary>
        ObservableCollection<ComboBoxItemData> m_obcProfile = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxProfile;
        private ComboBoxItemData m_cbbxResolution;
        private ComboBoxItemData m_cbbxResolutionQuality;
        /// <summary>
        /// Chooses which resolution text SyncProfileViewModelEx shows: 1 uses strResolution_Oppsite
        /// and any other value uses strResolution. The item Tag always keeps strResolution.
        /// </summary>
        private int m_nResolutionMode;
        private ComboBoxItemData m_cbbxFramRate;
        /// <summary>
        /// The *Quality items that have no m_ prefix hold the values of a preset quality level for
        /// display. Only UpdateQualityValue fills them, they are null under the self-defined level,
        /// and only the information getters near the end read them.
        /// </summary>
        private ComboBoxItemData cbbxFramRateQuality;
        private ComboBoxItemData m_cbbxVideoBitRate;
        private ComboBoxItemData cbbxVideoBitRateQuality;
        private ComboBoxItemData m_cbbxAudioChannel;
        private ComboBoxItemData cbbxAudioChannelQuality;
        private ComboBoxItemData m_cbbxAudioBitRate;
        private ComboBoxItemData cbbxAudioBitRateQuality;
        private ComboBoxItemData m_cbbxFormat;
        private ComboBoxItemData m_cbbxH264;
        private ComboBoxItemData m_cbbxH264Quality;
        private ComboBoxItemData m_cbbxGop;
        private ComboBoxItemData m_cbbxLevel;
        private Boolean m_bFtlMode;
        ObservableCollection<ComboBoxItemData> m_obcComboBoxEncoder = new ObservableCollection<ComboBoxItemData>();
        private ComboBoxItemData m_cbbxEncoder;
        private ComboBoxItemData cbbxEncoderQuality;
        private String m_strUserAccount = String.Empty;
        private String m_strUserBrocastID = String.Empty;
        /// <summary>
        /// Target account code. The strTargetAccountCode getter falls back to the user account code
        /// when this is blank.
        /// </summary>
        private String m_strTargetAccountCode = String.Empty;
        private String m_strStreamTitle = String.Empty; // for video title / youtube broadcast title / facebook live title
        private String m_strImageFilePath = String.Empty;
        private String m_strTargetUrl = String.Empty;
        private String m_strTargetType = String.Empty;
        private String m_strUserAccountCode = String.Empty; // the key of GoogleAccount and FacebookAccount and UstreamAccount
        private String m_strPassWord = String.Empty;
        private String m_strAccessToken = String.Empty;
        private String m_strRefreshToken = String.Empty;
        private String m_strChannelName = String.Empty;
        private String m_strChannelID = String.Empty;
        /// <summary>
        /// Service and quality level of the selected profile. ClearViewModelInfo resets both to the
        /// enum value 0, and SyncProfileViewModelEx reloads them from the registry.
        /// </summary>
        private Controllayer.STREAM_SERVICE m_eStreamService;
        private Controllayer.STREAM_QUALITY m_eStreamQuality;
        /// <summary>
        /// Broadcast parameters sent with YouTube and Facebook key requests. SetRegU2beInfo and
        /// SetRegFbInfo fill them from the registry.
        /// </summary>
        private YOUTUBE_PARAM m_objYoutubeParam = new YOUTUBE_PARAM();
        private FACEBOOK_PARAM m_objFacebookParam = new FACEBOOK_PARAM();

        /// <summary>
        /// Profile name list seen by the last InitProfileEx call. Comparing against it lets a
        /// repeated call with the same names skip rebuilding the combo.
        /// </summary>
        private List<String> prelistProfile = new List<String>();
        #endregion

        #region "Constructor"
        /// <summary>
        /// Stores the device name and the screen-capture flag only. Nothing is loaded until
        /// InitProfileEx or UpdateStreamProfileList runs.
        /// </summary>
        public StreamProfileViewModel(String _strDeviceDisplayName, Boolean _bIsScreenCapture)
        {
            this.m_strDeviceDisplayName = _strDeviceDisplayName;
            this.m_bIsScreenCapture = _bIsScreenCapture;
        }

        ~StreamProfileViewModel()
        {
            this.m_strDeviceDisplayName = String.Empty;
        }
        #endregion

        #region "Properties"
        public String strDeviceDisplayName
        {
            get { return m_strDeviceDisplayName; }
        }

        public Boolean bIsScreenCapture
        {
            get { return m_bIsScreenCapture; }
        }
        #region Language
        public CRegistryProfile.CATEGORY Category
        {
            get { return CRegistryProfile.CATEGORY.STREAM; }
        }
        #endregion
        #region Profile Info
        /// <summary>
        /// Replacing the whole collection raises obcProfile. Adding or removing items relies on the
        /// collection's own notifications, and several methods still raise obcProfile explicitly
        /// afterwards.
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcProfile
        {
            get { return m_obcProfile; }
            set { m_obcProfile = value; OnPropertyChanged("obcProfile"); }
        }

        /// <summary>
        /// Selecting a profile has side effects. A non-null value resyncs every option from the
        /// registry, saves this profile name as the device's STREAM_PROFILE attribute, and
        /// refreshes eStreamService. Setting null only clears the field.
        /// </summary>
        public ComboBoxItemData cbbxProfile
        {
            get { return m_cbbxProfile; }
            set
            {
                // SyncProfileViewModelEx assigns cbbxProfile again. This equality check, together
                // with the field being set before that call, turns the nested assignment of the
                // same item into a no-op instead of endless recursion.
                if (m_cbbxProfile == value) { return; }
                m_cbbxProfile = value;
                if (this.m_cbbxProfile != null)
                {
                    this.SyncProfileViewModelEx(this.m_cbbxProfile);
                    // Content.ToString() is stored as the device's remembered profile name.
                    // Content must therefore be non-null here, which items built by this class
                    // satisfy.
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.strDeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_PROFILE, this.m_cbbxProfile.Content.ToString(), "");
                }

                if (this.m_cbbxProfile != null && m_cbbxProfile.Content != null)
                {
                    this.UpdateServiceType(this.m_cbbxProfile.Content.ToString());
                }
            }
        }

        /// <summary>
        /// Raises a change for cbbxProfile without changing it, so bound controls reread the
        /// current selection.
        /// </summary>
        public void UpdateStreamProfile()
        {
            this.OnPropertyChanged("cbbxProfile");
        }

        /// <summary>
        /// This and the other option selection setters raise no change notification. The view sees
        /// new values only when a later notification or RefreshUIStatus makes it read them again.
        /// </summary>
        public ComboBoxItemData cbbxResolution
        {
            get { return m_cbbxResolution; }
            set
            {
                if (m_cbbxResolution == value) { return; }
                m_cbbxResolution = value;
            }
        }

        public ComboBoxItemData cbbxResolutionQuality
        {
            get { return m_cbbxResolutionQuality; }
            set
            {
                if (m_cbbxResolutionQuality == value) { return; }
                m_cbbxResolutionQuality = value;
            }
        }

        /// <summary>
        /// A change raises nResolutionMode and also obcComboBoxResolution, so a bound resolution
        /// list can reread its text in the new form.
        /// </summary>
        public int nResolutionMode
        {
            get { return m_nResolutionMode; }
            set
            {
                if (m_nResolutionMode == value) { return; }
                m_nResolutionMode = value;
                OnPropertyChanged("nResolutionMode");
                OnPropertyChanged("obcComboBoxResolution");
            }
        }

        public ComboBoxItemData cbbxFramRate
        {
            get { return m_cbbxFramRate; }
            set
            {
                if (m_cbbxFramRate == value) { return; }
                m_cbbxFramRate = value;
            }
        }

        public ComboBoxItemData cbbxVideoBitRate
        {
            get { return m_cbbxVideoBitRate; }
            set
            {
                if (m_cbbxVideoBitRate == value) { return; }
                m_cbbxVideoBitRate = value;
            }
        }

        public ComboBoxItemData cbbxAudioChannel
        {
            get { return m_cbbxAudioChannel; }
            set
            {
                if (m_cbbxAudioChannel == value) { return; }
                m_cbbxAudioChannel = value;
            }
        }

        public ComboBoxItemData cbbxAudioBitRate
        {
            get { return m_cbbxAudioBitRate; }
            set
            {
                if (m_cbbxAudioBitRate == value) { return; }
                m_cbbxAudioBitRate = value;
            }
        }

        public ComboBoxItemData cbbxFormat
        {
            get { return m_cbbxFormat; }
            set
            {
                if (m_cbbxFormat == value) { return; }
                m_cbbxFormat = value;
            }
        }

        public ComboBoxItemData cbbxH264
        {
            get { return m_cbbxH264; }
            set
            {
                if (m_cbbxH264 == value) { return; }
                m_cbbxH264 = value;
            }
        }

        public ComboBoxItemData cbbxH264Quality
        {
            get { return m_cbbxH264Quality; }
            set
            {
                if (m_cbbxH264Quality == value) { return; }
                m_cbbxH264Quality = value;
            }
        }

        public ComboBoxItemData cbbxGop
        {
            get { return m_cbbxGop; }
            set
            {
                if (m_cbbxGop == value) { return; }
                m_cbbxGop = value;
            }
        }

        public ComboBoxItemData cbbxLevel
        {
            get { return m_cbbxLevel; }
            set { if (m_cbbxLevel == value) { return; }; m_cbbxLevel = value; }
        }

        public Boolean bFtlMode
        {
            get { return m_bFtlMode; }
            set
            {
                if (m_bFtlMode == value) { return; }
                m_bFtlMode = value;
            }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxEncoder
        {
            get { return m_obcComboBoxEncoder; }
            set { m_obcComboBoxEncoder = value; OnPropertyChanged("obcComboBoxEncoder"); }
        }

        public ComboBoxItemData cbbxEncoder
        {
            get { return m_cbbxEncoder; }
            set { if (m_cbbxEncoder == value) { return; }; m_cbbxEncoder = value; }
        }

        /// <summary>
        /// Writes the selected encoder Tag as the ENCODER attribute of every profile in obcProfile
        /// for this device, not only the selected one. With no encoder selected nothing is written.
        /// </summary>
        private void SaveRegEncodeValue()
        {
            if (this.cbbxEncoder == null)
            {
                return;
            }
            else
            {
                String strProfileName = String.Empty;
                foreach (ComboBoxItemData cbbxItemData in this.obcProfile)
                {
                    strProfileName = cbbxItemData.Content.ToString();
                    CRegistryManager.Singleton.RegProfileInfo.SaveProfileAttributeInfo(this.strDeviceDisplayName, strProfileName, CRegistryProfile.PROFILEATTRIBUTE.ENCODER, this.cbbxEncoder.Tag, this.Category);
                }
            }
        }

        /// <summary>
        /// Plain assignment without notification. UpdateServiceType, SyncProfileViewModelEx and
        /// ClearViewModelInfo set it as the selected profile changes.
        /// </summary>
        public Controllayer.STREAM_SERVICE eStreamService
        {
            get { return m_eStreamService; }
            set { if (m_eStreamService == value) { return; }; m_eStreamService = value; }
        }

        public Controllayer.STREAM_QUALITY eStreamQuality
        {
            get { return m_eStreamQuality; }
            set { if (m_eStreamQuality == value) { return; }; m_eStreamQuality = value; }
        }
        #endregion

        public String strUserAccount
        {
            get { return this.m_strUserAccount; }
            set { this.m_strUserAccount = value; }
        }

        public String strUserBrocastID
        {
            get { return this.m_strUserBrocastID; }
            set { this.m_strUserBrocastID = value; }
        }

        /// <summary>
        /// Returns the stored target code, or strUserAccountCode when that code is null, empty or
        /// whitespace. Facebook, Kuaishou and Soop key requests send this value as the user id.
        /// </summary>
        public String strTargetAccountCode
        {
            get
            {
                if (String.IsNullOrWhiteSpace(this.m_strTargetAccountCode))
                {
                    return this.strUserAccountCode;
                }
                return this.m_strTargetAccountCode;
            }
            set { this.m_strTargetAccountCode = value; }
        }

        public String strStreamTitle
        {
            get { return this.m_strStreamTitle; }
            set { this.m_strStreamTitle = value; }
        }

        public String strImageFilePath
        {
            get { return this.m_strImageFilePath; }
            set { this.m_strImageFilePath = value; }
        }

        public String strTargetUrl
        {
            get { return this.m_strTargetUrl; }
            set { this.m_strTargetUrl = value; }
        }

        public String strTargetType
        {
            get { return this.m_strTargetType; }
            set { this.m_strTargetType = value; }
        }

        public String strUserAccountCode
        {
            get { return this.m_strUserAccountCode; }
            set { this.m_strUserAccountCode = value; }
        }

        public String strPassWord
        {
            get { return this.m_strPassWord; }
            set { this.m_strPassWord = value; }
        }

        public String strAccessToken
        {
            get { return this.m_strAccessToken; }
            set { this.m_strAccessToken = value; }
        }

        public String strRefreshToken
        {
            get { return this.m_strRefreshToken; }
            set { this.m_strRefreshToken = value; }
        }

        public String strChannelName
        {
            get { return this.m_strChannelName; }
            set { this.m_strChannelName = value; }
        }

        public String strChannelID
        {
            get { return this.m_strChannelID; }
            set { this.m_strChannelID = value; }
        }

        #endregion

        #region  Method Functions

        /// <summary>
        /// Rebuilds the profile combo from the registry names for _strDeviceDisplayName and selects
        /// _strCurProfile, or the first name if it is absent. Unless bIsForce is set, it returns
        /// early when the names equal those of the previous call, in the same order.
        /// </summary>
        public void InitProfileEx(String _strDeviceDisplayName, String _strCurProfile, Boolean bIsForce = false)
        {
            List<string> lstr = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(_strDeviceDisplayName, this.Category);
            // SequenceEqual compares in order, so the same names in a different order count as a
            // change and trigger a rebuild.
            if (Enumerable.SequenceEqual(this.prelistProfile, lstr) && !bIsForce)
            {
                this.prelistProfile = lstr;
                // The cache is still refreshed on the early return, so the next comparison uses
                // this list.
                return; // avoid to repeat clear and re-add it. User's focus is on the profile combobox 
            }
            else
            {
                this.prelistProfile = lstr;
            }

            // Clearing sets cbbxProfile to null first. The null selection skips the sync, so no
            // stale profile is loaded while the list is empty.
            this.ClearViewModelInfo();

            // With no stored profiles the view model stays cleared, and cbbxProfile and the option
            // selections remain null.
            if (lstr != null && lstr.Count == 0)
            {
                return;
            }
            bool bBingo = false;

            // Items get Tag = list index, and Content is compared with _strCurProfile
            // case-sensitively.
            for (int nIndex = 0; nIndex < lstr.Count; nIndex++)
            {
                ComboBoxItemData cbbxItemPro = new ComboBoxItemData();
                cbbxItemPro.Content = lstr[nIndex].ToString();
                cbbxItemPro.Tag = nIndex;
                this.obcProfile.Add(cbbxItemPro);
                if (String.Compare(_strCurProfile, cbbxItemPro.Content.ToString()) == 0)
                {
                    // Selecting inside the loop runs SyncProfileViewModelEx through the setter
                    // while only the items up to this index exist. That sync renumbers only those
                    // Tags.
                    this.cbbxProfile = this.obcProfile[nIndex];
                    bBingo = true;
                }
            }
            OnPropertyChanged("obcProfile");

            // Example: names A, B, C with _strCurProfile "D" match nothing, so A becomes the
            // selection and is synced through the setter.
            if (bBingo == false)
            {
                if (lstr != null && lstr.Count > 0)
                {
                    this.cbbxProfile = this.obcProfile[0];
                }
            }

            // Runs the sync once more after the list is complete, so every item's Tag is
            // renumbered and options reflect the final selection.
            if (this.cbbxProfile != null)
            {
                this.SyncProfileViewModelEx(this.cbbxProfile);
            }
        }

        /// <summary>
        /// Empties the profile list and resets the main selections, service, quality and login
        /// fields. Because cbbxProfile is set to null first, no sync or registry save runs during
        /// the reset.
        /// </summary>
        private void ClearViewModelInfo()
        {
            this.obcProfile.Clear();
            this.cbbxProfile = null;
            this.cbbxResolution = null;
            this.cbbxFramRate = null;
            this.cbbxFormat = null;
            this.cbbxEncoder = null;
            this.cbbxVideoBitRate = null;
            this.cbbxAudioBitRate = null;
            this.cbbxH264 = null;
            this.cbbxGop = null;
            this.cbbxLevel = null;

            this.eStreamService = 0;
            this.eStreamQuality = 0;
            this.strUserAccount = String.Empty;
            this.strAccessToken = String.Empty;
            this.strChannelName = String.Empty; ;
            this.strPassWord = String.Empty;
        }

        /// <summary>
        /// Builds a fresh CREG_USER_PROFILE from the current selections and account fields and
        /// writes it under this device with the STREAM category, keyed by the selected profile
        /// name.
        /// </summary>
        public void SaveProfileEx()
        {
            CREG_USER_PROFILE regUserProfile = new CREG_USER_PROFILE(false);

            // Each field is copied only when its combo has a selection. Otherwise the value set by
            // the CREG_USER_PROFILE(false) constructor is written.
            if (this.cbbxProfile != null) { regUserProfile.strProfileName = this.cbbxProfile.Content.ToString(); }
            // Tags hold numbers. For video bitrate this is the raw value, for example 4500, not
            // the shown text "4.5 Mbps".
            if (this.cbbxVideoBitRate != null) { regUserProfile.nVideoBitrate = Convert.ToInt32(this.cbbxVideoBitRate.Tag); }
            if (this.cbbxAudioChannel != null) { regUserProfile.nAudioChannel = Convert.ToInt32(this.cbbxAudioChannel.Tag); }
            if (this.cbbxAudioBitRate != null) { regUserProfile.nAudioBitrate = Convert.ToInt32(this.cbbxAudioBitRate.Tag); }
            // Resolution is saved as the shown Content, which follows nResolutionMode.
            // SyncProfileViewModelEx matches the stored text against Content in the same form when
            // it reloads.
            if (this.cbbxResolution != null) { regUserProfile.strResolution = this.cbbxResolution.Content.ToString(); }
            if (this.cbbxFormat != null) { regUserProfile.eFormat = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_RECORD_FORMAT)Convert.ToInt32(this.cbbxFormat.Tag); }
            if (this.cbbxFramRate != null) { regUserProfile.nFPS = Convert.ToInt32(this.cbbxFramRate.Tag); }

            regUserProfile.eStreamService = this.eStreamService;
            regUserProfile.eStreamQuality = this.eStreamQuality;
            regUserProfile.strUserID = this.strUserAccount;
            regUserProfile.bFtlMode = this.bFtlMode;

            regUserProfile.strChannelName = this.strChannelName;
            regUserProfile.strAccessToken = this.strAccessToken;
            regUserProfile.strRefreshToken = this.strRefreshToken;
            regUserProfile.strUserBrocastID = this.strUserBrocastID;
            regUserProfile.strImageFilePath = this.strImageFilePath;
            regUserProfile.strTitle = this.strStreamTitle;
            regUserProfile.strChannelId = this.strChannelID;
            regUserProfile.strUserPW = this.strPassWord;
            CRegistryManager.Singleton.RegProfileInfo.SaveProfileInfo(this.strDeviceDisplayName, regUserProfile, this.Category);

            // Asks the main controller to refresh the profile information UI after the write.
            // GetStreamOauthParam relies on this method to persist renewed tokens.
            RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);
        }

        /// <summary>
        /// Remove Profile Function 
        /// </summary>
        /// <param name="bRemoveKey"> Check server have other profile with same username and service name, if false, remove the key and relative profile"/> </param>
        /// <returns> Remove successful or not <returns>
        public bool RemoveProfileEx(bool bRemoveKey = true)
        {
            // Removes the selected profile from the list and the registry, and optionally its
            // OAuth key. It then selects the first remaining profile, or clears everything and
            // stops the main device preview when none are left. The return value is the registry
            // removal result, which stays false if that call is not reached.
            bool bResult = false;
            if (this.obcProfile != null && this.cbbxProfile != null && this.cbbxProfile != null)
            {
                try
                {
                    ComboBoxItemData cbbxItemProfile = this.cbbxProfile;
                    // The selection is cleared before the item leaves the list, so the setter
                    // never resyncs from an item that is being removed.
                    this.cbbxProfile = null;
                    if (bRemoveKey)
                        this.RemoveOauthKey(cbbxItemProfile);
                    this.obcProfile.Remove(cbbxItemProfile);
                    bResult = CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(this.strDeviceDisplayName, cbbxItemProfile.Content.ToString(), this.Category, "");
                    // Assigning the first remaining item runs the full sync through the setter
                    // before the stream profile UI refresh.
                    if (bResult && this.obcProfile.Count != 0)
                    {
                        this.cbbxProfile = this.obcProfile[0];
                        RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE, true, true);
                    }
                    else if (bResult && this.obcProfile.Count == 0)
                    {
                        this.ClearViewModelInfo();
                        if (RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
                        {
                            RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().StartPreview(false, false);
                        }
                    }
                }
                catch (Exception)
                {
                    // Any exception in the removal sequence ends in a warning box. Steps already
                    // done, such as removing the item from obcProfile, are not undone.
                    System.Windows.MessageBox.Show("Remove Failed", "Warning");
                }
            }
            return bResult;
        }
        /// <summary>
        /// private funstion, Remove Oauth Key Exist before or not, if exist, don't remove key
        /// </summary>
        /// <param name="_cbbxItemProfile"></param>
        private void RemoveOauthKey(ComboBoxItemData _cbbxItemProfile)
        {
            // Removes the stored OAuth key of the given profile only if no other profile of this
            // device shares both its service and its user id. The id comparison ignores case.
            bool bFind = false;
            List<string> lstr = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(this.strDeviceDisplayName, this.Category);
            CREG_USER_PROFILE regProfileCompare = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(this.strDeviceDisplayName, _cbbxItemProfile.Content.ToString(), this.Category);
            CREG_USER_PROFILE regUserProfile;
            foreach (string strProfileName in lstr)
            {
                regUserProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(this.strDeviceDisplayName, strProfileName, this.Category);
                // A profile counts as another user of the key when its name differs from the
                // compared profile (case-insensitive), its service is equal, and its user id is
                // equal (case-insensitive). Example: profiles "Main" and "Backup" with the same
                // Twitch user keep the key when "Main" is removed.
                if (regProfileCompare != null && regUserProfile != null && String.Compare(regUserProfile.strProfileName, regProfileCompare.strProfileName, true) != 0 &&
                    regUserProfile.eStreamService == regProfileCompare.eStreamService && String.Compare(regUserProfile.strUserID, regProfileCompare.strUserID, true) == 0)
                {
                    bFind = true;
                    break;
                }
            }
            if (bFind == false)
                CRegistryManager.Singleton.RegProfileInfo.RemoveRegOauthKey(this.strDeviceDisplayName, regProfileCompare, this.Category);
        }
        /// <summary>
        /// update the Service Type by Profile Name
        /// </summary>
        /// <param name="strProfileName"></param>
        public void UpdateServiceType(String strProfileName)
        {
            // Reads the named profile from the registry and copies its service into
            // eStreamService.
            CREG_USER_PROFILE regProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(this.strDeviceDisplayName, strProfileName, this.Category);
            this.eStreamService = regProfile.eStreamService;
        }
        /// <summary>
        /// Get the Stream Service by Profile Name
        /// </summary>
        /// <param name="strProfileName"></param>
        /// <returns> Service Type <returns>
        public Controllayer.STREAM_SERVICE GetServiceTypeByProfileName(String strProfileName)
        {
            // Returns STREAM_SERVICE_INVALID when the registry gives no profile or one with a
            // blank name. Otherwise it returns the stored service.
            CREG_USER_PROFILE regProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(strDeviceDisplayName, strProfileName, this.Category);
            if (regProfile == null || String.IsNullOrWhiteSpace(regProfile.strProfileName))
            {
                return Controllayer.STREAM_SERVICE.STREAM_SERVICE_INVALID;
            }
            return regProfile.eStreamService;
        }

        /// <summary>
        /// Loads the named profile and asks the control layer which resolutions, frame rates,
        /// bitrates, channels, H.264 settings, GOPs and encoders its service and quality level
        /// support. Each option is matched to the stored value or falls back to an entry of its
        /// list. Returns false for a null item or a failed query; in both cases the current
        /// selections are left as they were.
        /// </summary>
        public bool SyncProfileViewModelEx(ComboBoxItemData _cbbxItemPro)
        {
            if (null == _cbbxItemPro)
            {
                return false;
            }
            // Options are rebuilt into local lists, used only to choose each selection. Only the
            // chosen items are kept in the view model.
            CREG_USER_PROFILE regUserProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(this.strDeviceDisplayName, _cbbxItemPro.Content.ToString(), this.Category);
            ObservableCollection<ComboBoxItemData> obcResolutoin = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcFramerate = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcFormat = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcVideoBitrate = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcAudioBitrate = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcChannel = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcH264 = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcGOP = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcH264Quality = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcLevel = new ObservableCollection<ComboBoxItemData>();
            ObservableCollection<ComboBoxItemData> obcEncoder = new ObservableCollection<ComboBoxItemData>();
            List<Controllayer.sResolutionFps> lstSupportResFps = new List<Controllayer.sResolutionFps>();
            Boolean bIsFind = false;
            Controllayer.STREAM_SUPPORT_PARAM objStreamSupport = new Controllayer.STREAM_SUPPORT_PARAM();
            objStreamSupport.strDisplayName = strDeviceDisplayName;
            objStreamSupport.eServiceName = regUserProfile.eStreamService;
            objStreamSupport.eReqLv = regUserProfile.eStreamQuality;
            object objparam = objStreamSupport;

            // The control layer answers for the given device, service and requested quality. The
            // support lists are then read from objStreamSupport.
            Boolean bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_STREAM_SUPPORT_PARAM, ref objparam);
            if (false == bRet)
            {
                CAVerDebug.Log(String.Format("SyncProfileViewModel Failed"));
                return bRet;
            }
            // Renumbers every profile Tag to its index and records in _cbbxItemPro.Tag the index
            // of the last item with the same Content. AddNewProfile's placeholder Tag of -1 is
            // replaced here.
            for (int i = 0; i < this.obcProfile.Count; i++)
            {
                this.obcProfile[i].Tag = i;
                if (String.Compare(_cbbxItemPro.Content.ToString(), this.obcProfile[i].Content.ToString()) == 0)
                {
                    _cbbxItemPro.Tag = i;
                }
            }
            // Selects the list item at that Tag. When it is the same item already selected, the
            // setter returns at once.
            this.cbbxProfile = this.obcProfile[Convert.ToInt32(_cbbxItemPro.Tag)];

            // Resolution Support
            obcResolutoin.Clear();
            this.cbbxResolution = null;
            // The mode is set before building items because it decides which resolution text each
            // item shows.
            this.nResolutionMode = regUserProfile.nResolutionMode;
            bIsFind = false;
            foreach (Controllayer.sResolutionFps objResolutionFps in objStreamSupport.ResolutionFpsSupportList)
            {
                ComboBoxItemData cmbItem = new ComboBoxItemData();
                // With mode 1, an entry whose strResolution is "1920x1080" shows its
                // strResolution_Oppsite text. The Tag keeps "1920x1080", so the frame rate lookup
                // below finds the same entry in either mode.
                cmbItem.Content = this.nResolutionMode == 0 ? objResolutionFps.strResolution : this.nResolutionMode == 1 ? objResolutionFps.strResolution_Oppsite : objResolutionFps.strResolution;
                cmbItem.Tag = objResolutionFps.strResolution;

                obcResolutoin.Add(cmbItem);
                // The stored resolution is compared with the shown text, ignoring case. A text
                // saved in one mode matches only while the same mode is active.
                if (regUserProfile.strResolution.Equals(cmbItem.Content.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    this.cbbxResolution = cmbItem;
                    bIsFind = true;
                }
            }
            // Without a match the last supported resolution is selected. An empty support list
            // leaves cbbxResolution null.
            if (bIsFind == false && obcResolutoin != null && obcResolutoin.Count > 0)
            {
                this.cbbxResolution = obcResolutoin.Last();
            }

            // FrameRate Support
            obcFramerate.Clear();
            this.cbbxFramRate = null;
            bIsFind = false;
            List<int> lstFps = null;
            // Frame rates are offered only for the selected resolution. Its entry is found by Tag,
            // ignoring case, and without a selected resolution no rates are listed.
            if (null != objStreamSupport.ResolutionFpsSupportList &&
                null != this.cbbxResolution && objStreamSupport.ResolutionFpsSupportList.Exists(x => x.strResolution.Equals(m_cbbxResolution.Tag.ToString(), StringComparison.InvariantCultureIgnoreCase)))
            {
                Controllayer.sResolutionFps objResolutionFps = objStreamSupport.ResolutionFpsSupportList.Find(x => x.strResolution.Equals(m_cbbxResolution.Tag.ToString(), StringComparison.InvariantCultureIgnoreCase));
                if (null != objResolutionFps)
                {
                    lstFps = objResolutionFps.nFpsList;
                    foreach (int framerate in lstFps)
                    {
                        try
                        {
                            ComboBoxItemData cbbxItem = new ComboBoxItemData();
                            // The int rate is cast to FRAME_RATE and its description is shown. Tag
                            // keeps the raw int that is saved as nFPS.
                            cbbxItem.Content = ((Controllayer.REGISTRY.CONSTANCES.FRAME_RATE)framerate).GetDescription();/* modify for 29.97 & 59.94 */
                            cbbxItem.Tag = framerate;
                            obcFramerate.Add(cbbxItem);
                            if (regUserProfile.nFPS == (int)cbbxItem.Tag)
                            {
                                this.cbbxFramRate = cbbxItem;
                                bIsFind = true;
                            }
                        }
                        catch (Exception exp1)
                        {
                            InfoTracker.CAVerDebug.Log(exp1.Message);
                        }
                    }
                }
            }
            // An unmatched or missing stored rate falls back to the last listed rate.
            if (bIsFind == false && obcFramerate != null && obcFramerate.Count > 0)
            {
                this.cbbxFramRate = obcFramerate.Last();
            }

            // Video Bit Rate Support
            bIsFind = false;
            this.cbbxVideoBitRate = null;
            obcVideoBitrate.Clear();
            // Video bitrates are listed in the dictionary's enumeration order, with the text key
            // as Content and the numeric value as Tag.
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicVideoBitRateSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcVideoBitrate.Add(cbbxItem);
            }
            try
            {
                // The first and last Tags bound the accepted range and are swapped if the list
                // runs downward. An empty list makes Last() throw, the catch swallows it, and
                // cbbxVideoBitRate stays null.
                double nSupportVideoBitRateMax = Convert.ToDouble(obcVideoBitrate.Last().Tag);
                double nSupportVideoBitRateMin = Convert.ToDouble(obcVideoBitrate.First().Tag);

                if (nSupportVideoBitRateMax < nSupportVideoBitRateMin)
                {
                    double nTemp = nSupportVideoBitRateMax;
                    nSupportVideoBitRateMax = nSupportVideoBitRateMin;
                    nSupportVideoBitRateMin = nTemp;
                }
                // A stored bitrate inside a positive range is kept as is, even between listed
                // steps. Example: 4500 with a range of 1000 to 6000 becomes a new item "4.5 Mbps"
                // with Tag 4500, which is not itself in the list.
                if (nSupportVideoBitRateMin != 0 && nSupportVideoBitRateMin > 0 &&
                    (regUserProfile.nVideoBitrate <= nSupportVideoBitRateMax && regUserProfile.nVideoBitrate >= nSupportVideoBitRateMin))
                {
                    ComboBoxItemData cbbxItem = new ComboBoxItemData();
                    cbbxItem.Content = ((double)regUserProfile.nVideoBitrate / 1000) + " Mbps";
                    cbbxItem.Tag = regUserProfile.nVideoBitrate;
                    this.cbbxVideoBitRate = cbbxItem;
                    bIsFind = true;
                }
            }
            catch (Exception)
            {
            }
            // A bitrate outside the range, or a minimum of 0, selects the last listed entry
            // instead.
            if (bIsFind == false && obcVideoBitrate != null && 0 < obcVideoBitrate.Count)
            {
                this.cbbxVideoBitRate = obcVideoBitrate.Last();
            }

            // Audio Channel Support
            obcChannel.Clear();
            this.cbbxAudioChannel = null;
            bIsFind = false;
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicAudioChannelSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcChannel.Add(cbbxItem);
                // Channels match the stored nAudioChannel exactly. Otherwise the first entry is
                // selected.
                if (regUserProfile.nAudioChannel == (int)cbbxItem.Tag)
                {
                    this.cbbxAudioChannel = cbbxItem;
                    bIsFind = true;
                }
            }
            if (bIsFind == false && obcChannel != null && 0 < obcChannel.Count)
            {
                this.cbbxAudioChannel = obcChannel.First();
            }

            // Audio Bit Rate Support
            obcAudioBitrate.Clear();
            this.cbbxAudioBitRate = null;
            bIsFind = false;
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicAudioBitRateSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                // This reads the channel chosen just above. A channel Tag of 6 shows each audio
                // bitrate as the total: Value 128 shows "768 kbps". Tag keeps 128, so saving and
                // matching stay per channel.
                if (Convert.ToInt32(this.cbbxAudioChannel.Tag) == 6)
                {
                    cbbxItem.Content = String.Format("{0} kbps", obj.Value * 6);
                }
                else
                {
                    cbbxItem.Content = obj.Key;
                }

                cbbxItem.Tag = obj.Value;
                obcAudioBitrate.Add(cbbxItem);
                if (regUserProfile.nAudioBitrate == (int)cbbxItem.Tag)
                {
                    this.cbbxAudioBitRate = cbbxItem;
                    bIsFind = true;
                }
            }
            // An unmatched stored audio bitrate falls back to the last entry.
            if (bIsFind == false && obcAudioBitrate != null && 0 < obcAudioBitrate.Count)
            {
                this.cbbxAudioBitRate = obcAudioBitrate.Last();
            }

            bIsFind = false;
            obcH264.Clear();
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicH264Support)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcH264.Add(cbbxItem);
                // The stored H.264 profile enum is compared numerically with each entry value.
                // Without a match the first entry is selected.
                if (Convert.ToUInt64(regUserProfile.eH264Profile) == (UInt32)obj.Value)
                {
                    bIsFind = true;
                    this.cbbxH264 = cbbxItem;
                }
            }
            if (bIsFind == false && obcH264 != null && obcH264.Count > 0)
            {
                this.cbbxH264 = obcH264.First();
            }

            bIsFind = false;
            obcH264Quality.Clear();
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicH264Quality)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcH264Quality.Add(cbbxItem);
                // H.264 quality is matched the same way, comparing both sides as unsigned 64-bit
                // numbers, with the first entry as fallback.
                if (Convert.ToUInt64(regUserProfile.eH264Quality) == Convert.ToUInt64(cbbxItem.Tag))
                {
                    bIsFind = true;
                    this.cbbxH264Quality = cbbxItem;
                }
            }
            if (bIsFind == false && obcH264Quality != null && obcH264Quality.Count > 0)
            {
                this.cbbxH264Quality = obcH264Quality.First();
            }

            bIsFind = false;
            obcGOP.Clear();
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicGOPSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcGOP.Add(cbbxItem);
                // GOP is compared with the stored nVideoGOP, and the first entry is the fallback.
                if (regUserProfile.nVideoGOP == obj.Value)
                {
                    bIsFind = true;
                    this.cbbxGop = cbbxItem;
                }
            }
            if (bIsFind == false && obcGOP != null && obcGOP.Count > 0)
            {
                this.cbbxGop = obcGOP.First();
            }

            bIsFind = false;
            obcLevel.Clear();
            foreach (KeyValuePair<String, int> obj in objStreamSupport.dicH264LvSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcLevel.Add(cbbxItem);
                // The level does not look at the stored profile: it selects the entry whose value
                // is 14, or the first entry if none has that value.
                if (14 == obj.Value)
                {
                    bIsFind = true;
                    this.cbbxLevel = cbbxItem;
                }
            }
            if (bIsFind == false && obcLevel != null && obcLevel.Count > 0)
            {
                this.cbbxLevel = obcLevel.First();
            }

            /** Encoder Support **/
            bIsFind = false;
            obcEncoder.Clear();
            foreach (KeyValuePair<String, UInt32> obj in objStreamSupport.dicHwEncodeSupport)
            {
                ComboBoxItemData cbbxItem = new ComboBoxItemData();
                cbbxItem.Content = obj.Key;
                cbbxItem.Tag = obj.Value;
                obcEncoder.Add(cbbxItem);
                // Encoder values are UInt32 and are compared with the stored encoder enum
                // converted to UInt64. The first entry is used when nothing matches.
                if (Convert.ToUInt64(regUserProfile.eEncoder) == obj.Value)
                {
                    bIsFind = true;
                    this.cbbxEncoder = cbbxItem;
                }
            }
            if (bIsFind == false && obcEncoder != null && obcEncoder.Count > 0)
            {
                this.cbbxEncoder = obcEncoder.First();
            }

            this.eStreamService = regUserProfile.eStreamService;
            this.eStreamQuality = regUserProfile.eStreamQuality;
            // High, mid and low levels fetch their preset values for display through
            // UpdateQualityValue. The self-defined level clears those items. Any other level
            // leaves them as they were.
            switch (this.eStreamQuality)
            {
                case Controllayer.STREAM_QUALITY.STREAM_QUALITY_HIGH:
                case Controllayer.STREAM_QUALITY.STREAM_QUALITY_MID:
                case Controllayer.STREAM_QUALITY.STREAM_QUALITY_LOW:
                    this.UpdateQualityValue(strDeviceDisplayName, this.eStreamService, eStreamQuality);
                    break;
                case Controllayer.STREAM_QUALITY.STREAM_QUALITY_SELF:
                    this.cbbxVideoBitRateQuality = null;
                    this.cbbxAudioBitRateQuality = null;
                    this.cbbxAudioChannelQuality = null;
                    this.cbbxResolutionQuality = null;
                    this.cbbxFramRateQuality = null;
                    this.cbbxEncoderQuality = null;
                    break;
            }
            // Account, target, channel and token fields are copied straight from the registry
            // record, replacing what the view model held for the previous profile.
            this.strUserAccount = regUserProfile.strUserID;
            this.strUserBrocastID = regUserProfile.strUserBrocastID;
            this.bFtlMode = regUserProfile.bFtlMode;
            this.strUserAccountCode = regUserProfile.strUserAccountCode;
            this.strTargetAccountCode = regUserProfile.strUserTargetCode;
            this.strImageFilePath = regUserProfile.strImageFilePath;
            this.strStreamTitle = regUserProfile.strTitle;
            this.strTargetType = regUserProfile.strStreamType;
            this.strChannelName = regUserProfile.strChannelName;
            this.strAccessToken = regUserProfile.strAccessToken;
            this.strRefreshToken = regUserProfile.strRefreshToken;
            this.strTargetUrl = regUserProfile.strTargetUrl;
            this.strChannelID = regUserProfile.strChannelId;
            this.strPassWord = regUserProfile.strUserPW;
            // The UI refresh comes after every field is set, so the information getters read the
            // new profile.
            RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);
            return true;
        }

        /// <summary>
        /// Appends a new profile item, syncs it from the registry, reads its service, and refreshes
        /// the stream profile UI. An empty name returns without change. The registry entry for the
        /// name is read here, not created.
        /// </summary>
        public void AddNewProfile(String _strProfileName)
        {
            if (String.Compare("", _strProfileName) == 0)
            {
                return;
            }
            ComboBoxItemData cbbxItemPro = new ComboBoxItemData();
            cbbxItemPro.Content = _strProfileName;
            // Placeholder Tag that SyncProfileViewModelEx overwrites with the item's real index.
            cbbxItemPro.Tag = -1;
            this.obcProfile.Add(cbbxItemPro);
            // Because the Tag search keeps the last item with the same Content, the appended item
            // is the one selected even if an earlier item has the same name.
            this.SyncProfileViewModelEx(cbbxItemPro);
            this.UpdateServiceType(_strProfileName);
            OnPropertyChanged("obcProfile");
            RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE, true, true);
        }

        /// <summary>
        /// Returns the number of profile items, or 0 when the list reference is null.
        /// </summary>
        public int GetProfileCount()
        {
            int nCount = 0;
            if (this.obcProfile != null)
            {
                nCount = this.obcProfile.Count;
            }
            return nCount;
        }

        /// <summary>
        /// Reloads the selected profile's options and service from the registry and refreshes the
        /// stream profile UI. With no selection the sync returns false and only the refresh
        /// happens.
        /// </summary>
        public void UpdateProfile()
        {
            this.SyncProfileViewModelEx(this.cbbxProfile);
            if (this.cbbxProfile != null && this.cbbxProfile.Content != null)
                this.UpdateServiceType(this.cbbxProfile.Content.ToString());

            RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE, true, true);
        }

        /// <summary>
        /// Returns the settings to stream with for the selected profile, or null when none is
        /// selected. A preset level without _bEdit takes the control layer's preset values. The
        /// self-defined level, or any level with _bEdit set, builds the record from the combo
        /// selections. Account, token and title fields are then layered on top.
        /// </summary>
        public CREG_USER_PROFILE GetCurProfile(Boolean _bEdit = false)
        {
            CREG_USER_PROFILE regUserProfile = null;


            if (this.cbbxProfile == null)
            {
                return regUserProfile;
            }

            // Passing _bEdit = true makes even a preset level return the combo selections, as used
            // when editing instead of streaming.
            if (Controllayer.STREAM_QUALITY.STREAM_QUALITY_SELF != this.eStreamQuality && _bEdit == false)
            {
                Controllayer.STREAM_QUALITY_PARAM objStreamQualityParam = new Controllayer.STREAM_QUALITY_PARAM();
                objStreamQualityParam.strDisplayName = this.strDeviceDisplayName;
                objStreamQualityParam.eReqLv = this.eStreamQuality;
                objStreamQualityParam.eServiceName = this.eStreamService;
                objStreamQualityParam.bIsScreenCapture = this.bIsScreenCapture;
                object oSignal = objStreamQualityParam;
                Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_STREAM_QUALITY, ref oSignal);

                // Without PIP support, the high level lets the main device replace resolution,
                // frame rate and video bitrate with values it supports. Exceptions in that step
                // are ignored and the preset values stay.
                if (!RECentral.CRecMain.Singleton.SupportPIP && this.eStreamQuality == Controllayer.STREAM_QUALITY.STREAM_QUALITY_HIGH)
                {
                    try
                    {
                        DeviceInfoViewModel devInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (devInfo != null)
                        {
                            string strResolution = objStreamQualityParam.objRetQuality.strResolution;
                            int nFPS = objStreamQualityParam.objRetQuality.nFPS;
                            int nVideoBitrate = objStreamQualityParam.objRetQuality.nVideoBitrate;
                            if (devInfo.ChangeSupportStreamResolutionFps(this.eStreamService, this.strDeviceDisplayName, ref strResolution, ref nFPS, ref nVideoBitrate))
                            {
                                objStreamQualityParam.objRetQuality.strResolution = strResolution;
                                objStreamQualityParam.objRetQuality.nFPS = nFPS;
                                objStreamQualityParam.objRetQuality.nVideoBitrate = nVideoBitrate;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // The control layer's returned object becomes the result. Only the encoder is
                // taken from the view model's selection.
                regUserProfile = objStreamQualityParam.objRetQuality;

                if (this.cbbxEncoder != null)
                {
                    regUserProfile.eEncoder = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE)(UInt32)Convert.ToUInt64(this.cbbxEncoder.Tag);
                }
            }
            else if (null != this.cbbxProfile)
            {
                // Starts from CREG_USER_PROFILE(false) defaults and copies each option whose combo
                // has a selection, casting numeric Tags to the registry enums.
                regUserProfile = new CREG_USER_PROFILE(false);
                if (this.cbbxVideoBitRate != null) { regUserProfile.nVideoBitrate = Convert.ToInt32(this.cbbxVideoBitRate.Tag); }
                if (this.cbbxAudioChannel != null) { regUserProfile.nAudioChannel = Convert.ToInt32(this.cbbxAudioChannel.Tag); }
                if (this.cbbxAudioBitRate != null) { regUserProfile.nAudioBitrate = Convert.ToInt32(this.cbbxAudioBitRate.Tag); }
                if (this.cbbxResolution != null) { regUserProfile.strResolution = this.cbbxResolution.Content.ToString(); }
                if (this.cbbxFramRate != null) { regUserProfile.nFPS = Convert.ToInt32(this.cbbxFramRate.Tag); }
                if (null != this.cbbxH264) { regUserProfile.eH264Profile = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_PROFILE)Convert.ToUInt64(this.cbbxH264.Tag); }
                if (null != this.cbbxH264Quality) { regUserProfile.eH264Quality = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_QUALITY)Convert.ToUInt64(this.cbbxH264Quality.Tag); }
                if (null != this.cbbxLevel) { regUserProfile.eH264Level = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_H264_LEVEL)Convert.ToUInt64(this.cbbxLevel.Tag); }
                if (null != this.cbbxGop) { regUserProfile.nVideoGOP = Convert.ToInt32(this.cbbxGop.Tag); }
                if (this.cbbxEncoder != null) { regUserProfile.eEncoder = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE)Convert.ToUInt64(this.cbbxEncoder.Tag); }
            }

            if (null != regUserProfile)
            {
                regUserProfile.strRefreshToken = this.strRefreshToken;
                regUserProfile.strTargetUrl = this.strTargetUrl;
                regUserProfile.strChannelId = this.strChannelID;
                // The profile name, service and quality are always taken from the view model,
                // overriding anything the preset returned.
                regUserProfile.strProfileName = this.cbbxProfile.Content.ToString();
                regUserProfile.eStreamService = this.eStreamService;
                regUserProfile.eStreamQuality = this.eStreamQuality;
#region update by KeyValue updated...
                // Account, password, token, broadcast id and channel name overwrite the record
                // only when non-empty. An empty view model field keeps the value already in the
                // record.
                if (!String.IsNullOrEmpty(this.strUserAccount)) { regUserProfile.strUserID = this.strUserAccount; }
                if (!String.IsNullOrEmpty(this.strUserAccountCode))
                    regUserProfile.strUserAccountCode = this.strUserAccountCode;
                if (!String.IsNullOrEmpty(this.strPassWord)) { regUserProfile.strUserPW = this.strPassWord; }
                if (!String.IsNullOrEmpty(this.strAccessToken))
                    regUserProfile.strAccessToken = this.strAccessToken;
                if (!String.IsNullOrEmpty(this.strUserBrocastID)) { regUserProfile.strUserBrocastID = this.strUserBrocastID; }
                if (!String.IsNullOrEmpty(this.strChannelName)) { regUserProfile.strChannelName = this.strChannelName; }
#endregion
                regUserProfile.bFtlMode = this.bFtlMode;
                regUserProfile.strImageFilePath = this.strImageFilePath;
                regUserProfile.strTitle = this.strStreamTitle;
            }

            return regUserProfile;
        }

        /// <summary>
        /// Adds any registry profile name for the given device that the combo lacks
        /// (case-insensitive), then makes sure the selection is one of the list items. Existing
        /// items are never removed here, and added items get no Tag.
        /// </summary>
        public void UpdateStreamProfileList(String _strDeviceDisplayName)
        {
            List<String> lstrProfileName = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(_strDeviceDisplayName, CRegistryProfile.CATEGORY.STREAM);
            Boolean bIsFind = false;
            foreach (String strFileName in lstrProfileName)
            {
                bIsFind = false;
                foreach (ComboBoxItemData cbItem in this.obcProfile)
                {
                    // Content is read with as String, so an item whose Content is not a string
                    // never matches and the name would be added again.
                    if (String.Compare(strFileName, cbItem.Content as String, true) == 0)
                    {
                        bIsFind = true;
                    }
                }
                if (bIsFind == false)
                {
                    ComboBoxItemData cbItem = new ComboBoxItemData();
                    cbItem.Content = strFileName;
                    this.obcProfile.Add(cbItem);
                    OnPropertyChanged("obcProfile");
                }
            }
            // The selection is checked by reference. If the list lacks that exact item, one whose
            // Content compares equal with == takes its place, and otherwise the first item does.
            if (null != this.obcProfile && 0 < this.obcProfile.Count && null != this.cbbxProfile)
            {
                if (!this.obcProfile.Contains(this.cbbxProfile))
                {
                    bool bFind = false;
                    foreach (ComboBoxItemData cbItem in this.obcProfile)
                    {
                        if (cbItem.Content == this.cbbxProfile.Content)
                        {
                            bFind = true;
                            this.cbbxProfile = cbItem;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        this.cbbxProfile = this.obcProfile.FirstOrDefault();
                    }
                }
            }
            // With items but no selection, the first item is selected, which runs the full sync
            // through the setter.
            if (this.obcProfile != null && 0 < this.obcProfile.Count && null == this.cbbxProfile)
            {
                this.cbbxProfile = this.obcProfile.FirstOrDefault();
            }
        }

        /// <summary>
        /// Reports whether the selected profile holds the credentials its service needs: account
        /// and password, an access token, or both, depending on the service. Services not handled
        /// here and a null selection give false.
        /// </summary>
        public bool IsStreamLogin()
        {
            CAVerDebug.Log("+");
            bool bLogin = false;
            if (null == this.cbbxProfile) { }
            else if (STREAM_SERVICE.STREAM_SERVICE_UVERIFIER == this.eStreamService)
            {
                if (String.IsNullOrEmpty(this.strUserAccount) || String.IsNullOrEmpty(this.strPassWord)) { }
                else
                {
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_KUAISHOU == this.eStreamService)
            {
                // Kuaishou also needs the stored image file to exist on disk, checked with
                // File.Exists. An empty path fails that check.
                if (String.IsNullOrEmpty(this.strAccessToken) || File.Exists(this.strImageFilePath) == false) { }
                else
                {
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_TWITCH == this.eStreamService ||
                     STREAM_SERVICE.STREAM_SERVICE_WTOP == this.eStreamService ||
                     STREAM_SERVICE.STREAM_SERVICE_SOOPLIVE == this.eStreamService)
            {
                if (String.IsNullOrEmpty(this.strAccessToken)) { }
                else
                {
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_YOUTUBE == this.eStreamService)
            {
                if (String.IsNullOrEmpty(this.strAccessToken)) { }
                else
                {
                    // For YouTube a positive result also loads the registry broadcast settings
                    // into YoutubeParam as a side effect.
                    SetRegU2beInfo("");
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_CUSTOMER == this.eStreamService || STREAM_SERVICE.STREAM_SERVICE_UTWITCH == this.eStreamService)
            {
                if (String.IsNullOrEmpty(this.strUserAccount) || String.IsNullOrEmpty(this.strPassWord)) { }
                else
                {
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_TWITTER == this.eStreamService)
            {
                if (String.IsNullOrEmpty(this.strAccessToken) || String.IsNullOrEmpty(this.strUserAccount)) { }
                else
                {
                    bLogin = true;
                }
            }
            else if (STREAM_SERVICE.STREAM_SERVICE_FACEBOOK == this.eStreamService)
            {

                // Facebook needs both an access token and a user account. When both are present,
                // the registry live settings are loaded into FacebookParam.
                if (String.IsNullOrEmpty(this.strAccessToken) == false && String.IsNullOrEmpty(this.strUserAccount) == false)
                {
                    SetRegFbInfo("");
                    bLogin = true;
                }
            }

            CAVerDebug.Log("- bLogin = {0}", bLogin);
            return bLogin;
        }
        /// <summary>
        /// This is a public function but with a parameter for multi stream
        /// 
        /// To get relative stream info profile and url profile url
        /// 
        /// If no channel matches the profile's channel name, the channel of the auto server is used.
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <param name="_strChannelID"></param>
        /// <param name="_bIsNewVersionStream"></param>
        /// <param name="bIsMultiStream"></param>
        /// <returns></returns>
        public bool GetStreamKey(ref String _strStreamKey, ref String _strStreamURL, ref String _strChannelID, ref bool _bIsNewVersionStream, bool bIsMultiStream = false)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            bool bFind = false;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            if (STREAM_SERVICE.STREAM_SERVICE_TWITCH == this.eStreamService)
            {
                // Twitch sends the broadcast id as the user name. Every other service sends
                // strUserAccount.
                bRet = GetStreamOauthParam(this.eStreamService, ref objGetKeyParam, this.strUserBrocastID, this.strPassWord, this.strAccessToken, this.strRefreshToken, true);
            }
            else
            {
                bRet = GetStreamOauthParam(this.eStreamService, ref objGetKeyParam, this.strUserAccount, this.strPassWord, this.strAccessToken, this.strRefreshToken, true);
            }

            if (!bRet) 
            {
                CAVerDebug.Log("Get Stream Key Failed");
                CAVerDebug.Log("- bRet = {0}", bRet);
                return bRet;            
            }

            _bIsNewVersionStream = objGetKeyParam.bIsNewVersionStream;
            // Registry name of the preferred server for this service, used only to choose the
            // fallback entry.
            string strStreamService = CRegistryManager.Singleton.RegProfileInfo.GetAutoServer(this.eStreamService);
            if (null == objGetKeyParam.listUstreamInfo || 0 == objGetKeyParam.listUstreamInfo.Count)
            {
                CAVerDebug.Log("- bRet = {0}", bRet);
                return bRet;
            }
            // The fallback starts as the first entry. The loop replaces its key, URL and channel
            // id with the last entry whose channel name equals the auto server name.
            StreamPlug.STREAM_LIB_STREAM_INFO objStreamInfoByService = new StreamPlug.STREAM_LIB_STREAM_INFO
            {
                strChannelName = objGetKeyParam.listUstreamInfo[0].strChannelName,
                strStreamKey = objGetKeyParam.listUstreamInfo[0].strStreamKey,
                strUrl = objGetKeyParam.listUstreamInfo[0].strUrl,
                strChannelID = objGetKeyParam.listUstreamInfo[0].strChannelID
            };
            foreach (StreamPlug.STREAM_LIB_STREAM_INFO objStreamInfo in objGetKeyParam.listUstreamInfo)
            {
                if (!String.IsNullOrEmpty(objStreamInfo.strChannelName))
                {
                    if (!String.IsNullOrEmpty(strStreamService) && objStreamInfo.strChannelName.Equals(strStreamService))
                    {
                        objStreamInfoByService.strStreamKey = objStreamInfo.strStreamKey;
                        objStreamInfoByService.strUrl = objStreamInfo.strUrl;
                        objStreamInfoByService.strChannelID = objStreamInfo.strChannelID;
                    }
                    // The first entry matching the profile's own channel name ends the search. The
                    // comparison is case-sensitive.
                    if (objStreamInfo.strChannelName.Equals(strChannelName))
                    {
                        _strStreamKey = objStreamInfo.strStreamKey;
                        _strChannelID = objStreamInfo.strChannelID;
                        if (STREAM_SERVICE.STREAM_SERVICE_WTOP == this.eStreamService)
                        {
                            _strStreamURL = (this.bFtlMode && !bIsMultiStream ? "" : "rtmp://") + objStreamInfo.strUrl + (this.bFtlMode && !bIsMultiStream ? "" : ":1935/beam");
                        }
                        else
                        {
                            _strStreamURL = objStreamInfo.strUrl;
                        }
                        bFind = true;
                        break;
                    }
                }
            }
            // No channel matched, so the auto server entry, or the first entry, supplies key and
            // URL.
            if (!bFind && (null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count))
            {
                _strStreamKey = objStreamInfoByService.strStreamKey;
                if (STREAM_SERVICE.STREAM_SERVICE_WTOP == this.eStreamService)
                {
                    _strStreamURL = (this.bFtlMode && !bIsMultiStream ? "" : "rtmp://") + objStreamInfoByService.strUrl + (this.bFtlMode && !bIsMultiStream ? "" : ":1935/beam");
                    // WTOP reports the literal channel id "Auto". Other services report the
                    // fallback entry's own id.
                    _strChannelID = "Auto";
                }
                else
                {
                    _strStreamURL = objStreamInfoByService.strUrl;
                    _strChannelID = objStreamInfoByService.strChannelID;
                }
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// To get relative stream info profile and url profile url
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <param name="_strChannelID"></param>
        /// <returns></returns>
        public bool GetStreamKey(ref String _strStreamKey, ref String _strStreamURL, ref String _strChannelID)
        {
            CAVerDebug.Log("+");
#region old version stream key
            bool bRet = false;
            bool bFind = false;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            bRet = GetStreamOauthParam(this.eStreamService, ref objGetKeyParam, this.strUserAccount, this.strPassWord, this.strAccessToken, this.strRefreshToken, true);

            if (bRet)
            {
                foreach (StreamPlug.STREAM_LIB_STREAM_INFO objStreamInfo in objGetKeyParam.listUstreamInfo)
                {
                    // String.Compare here is case-sensitive and accepts null names without
                    // throwing.
                    if (String.Compare(objStreamInfo.strChannelName, strChannelName) == 0)
                    {
                        _strStreamKey = objStreamInfo.strStreamKey;
                        _strStreamURL = objStreamInfo.strUrl;
                        _strChannelID = objStreamInfo.strChannelID;
                        bFind = true;
                        break;
                    }
                }
                if (!bFind && (null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count))
                {
                    _strStreamKey = objGetKeyParam.listUstreamInfo[0].strStreamKey;
                    _strStreamURL = objGetKeyParam.listUstreamInfo[0].strUrl;
                    _strChannelID = objGetKeyParam.listUstreamInfo[0].strChannelID;
                }
            }
            else
            {
                CAVerDebug.Log("Get Stream Key Failed");
            }
#endregion
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Kuaishou stream key
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <returns></returns>
        public bool GetKuaiShouStreamKey(ref String _strStreamKey, ref String _strStreamURL)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            String strAccessToken = this.strAccessToken;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            objGetKeyParam.strFilePath = this.strImageFilePath;
            objGetKeyParam.strTitle = this.strStreamTitle;
            if (!String.IsNullOrWhiteSpace(strAccessToken))
            {
                // The target account code is sent as the user id; its getter falls back to the
                // user account code.
                bRet = GetStreamOauthParam(STREAM_SERVICE.STREAM_SERVICE_KUAISHOU, ref objGetKeyParam, this.strTargetAccountCode, this.strPassWord, strAccessToken, this.strRefreshToken, true);
            }

            if (bRet && null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count)
            {
                _strStreamKey = objGetKeyParam.listUstreamInfo[0].strStreamKey; //strStreamKey
                _strStreamURL = objGetKeyParam.listUstreamInfo[0].strUrl; //strStreamURL
            }
            else
            {
                InfoTracker.CAVerDebug.Log("Get Stream Key Failed");
            }
            InfoTracker.CAVerDebug.Log("- bRet = " + bRet);
            return bRet;
        }
        /// <summary>
        /// Soop stream key
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <returns></returns>
        public bool GetSoopStreamKey(ref String _strStreamKey, ref String _strStreamURL)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            string strAccessToken = this.strAccessToken;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            objGetKeyParam.objFacebookParam = this.FacebookParam;
            if (!String.IsNullOrWhiteSpace(strAccessToken))
            {
                bRet = GetStreamOauthParam(STREAM_SERVICE.STREAM_SERVICE_SOOPLIVE, ref objGetKeyParam, this.strTargetAccountCode, this.strPassWord, strAccessToken, this.strRefreshToken, true);
            }

            if (bRet && null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count)
            {
                _strStreamKey = objGetKeyParam.listUstreamInfo[0].strStreamKey; //strStreamKey
                _strStreamURL = objGetKeyParam.listUstreamInfo[0].strUrl; //strStreamURL
            }
            else
            {
                InfoTracker.CAVerDebug.Log("Get Stream Key Failed");
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Only to get youtube stream key for customlayout while HDR mode is On
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <returns></returns>
        public bool GetYoutubeStreamKey(ref String _strStreamKey, ref String _strStreamURL, bool bIsHdrOn)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            objGetKeyParam.objYoutubeParam = this.YoutubeParam;
            if (bIsHdrOn)
            {
                objGetKeyParam.objYoutubeParam.objStreamInfo.SetType("hls");
            }
            else
            {
                objGetKeyParam.objYoutubeParam.objStreamInfo.SetType("rtmp");
            }
            bRet = GetStreamOauthParam(STREAM_SERVICE.STREAM_SERVICE_YOUTUBE, ref objGetKeyParam, this.strUserAccount, this.strPassWord, this.strAccessToken, this.strRefreshToken, true);
            if (bRet)
            {
                _strStreamKey = objGetKeyParam.objYoutubeParam.objStreamInfo.GetStream();
                _strStreamURL = objGetKeyParam.objYoutubeParam.objStreamInfo.GetUrl();
            }
            else
            {
                InfoTracker.CAVerDebug.Log("Get Stream Key Failed");
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Only to get facebook stream key for customlayout while HDR mode is On
        /// </summary>
        /// <param name="_strStreamKey"></param>
        /// <param name="_strStreamURL"></param>
        /// <returns></returns>
        public bool GetFacebookStreamKey(ref String _strStreamKey, ref String _strStreamURL, ref String _strLiveUrl)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            string strAccessToken = this.strAccessToken;
            STREAM_OAUTH_PARAM objGetKeyParam = new STREAM_OAUTH_PARAM();
            objGetKeyParam.objFacebookParam = this.FacebookParam;
            int nTargetType;
            // A target type that fails to parse becomes 0 through TryParse. The result is stored
            // on FacebookParam before the request.
            int.TryParse(this.strTargetType, out nTargetType);
            FacebookParam.nTargetType = nTargetType;
            bRet = GetStreamOauthParam(STREAM_SERVICE.STREAM_SERVICE_FACEBOOK, ref objGetKeyParam, this.strTargetAccountCode, this.strPassWord, strAccessToken, this.strRefreshToken, true);
            if (bRet && null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count)
            {
                StreamPlug.STREAM_LIB_STREAM_INFO objStreamInfoByService = new StreamPlug.STREAM_LIB_STREAM_INFO
                {
                    strChannelName = objGetKeyParam.listUstreamInfo[0].strChannelName,
                    strStreamKey = objGetKeyParam.listUstreamInfo[0].strStreamKey,
                    strUrl = objGetKeyParam.listUstreamInfo[0].strUrl,
                    strLiveUrl = objGetKeyParam.listUstreamInfo[0].strLiveUrl
                };
                if (null != objGetKeyParam.listUstreamInfo && 0 < objGetKeyParam.listUstreamInfo.Count)
                {
                    _strStreamKey = objStreamInfoByService.strStreamKey;
                    _strStreamURL = objStreamInfoByService.strUrl;
                    _strLiveUrl = objStreamInfoByService.strLiveUrl;
                }
            }
            else
            {
                InfoTracker.CAVerDebug.Log("Get Stream Key Failed");
            }
            InfoTracker.CAVerDebug.Log("- bRet = " + bRet);
            return bRet;
        }

        /// <summary>
        /// Fills the service-specific credentials into the request, runs GET_STREAM_OAUTH_PARAM
        /// through the control layer, and copies back the result. When the control layer returned a
        /// new access or refresh token, it stores it and saves the whole profile. A null request
        /// object returns false without any call.
        /// </summary>
        private bool GetStreamOauthParam(STREAM_SERVICE _eService, ref STREAM_OAUTH_PARAM _objStreamOauthParam, String _strID, String _strPW, String _strAccessToken, String _strRefreshToken, Boolean _bOnlyStreamKey = false)
        {
            CAVerDebug.Log("+");
            Boolean bRet = false;
            if (null != _objStreamOauthParam)
            {
                _objStreamOauthParam.eServiceName = _eService;

                // Services without a case here, such as Kuaishou and Soop, send only the service
                // name plus whatever the caller already put on the request object.
                switch (_eService)
                {
                    // For this service the user name comes from strUserAccount, not from _strID.
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_UVERIFIER:
                        _objStreamOauthParam.strAccessToken = _strAccessToken;
                        _objStreamOauthParam.strRefreshToken = _strRefreshToken;
                        _objStreamOauthParam.strUserName = this.strUserAccount;
                        break;
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_CUSTOMER:
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_UTWITCH:
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_INSTAGRAM:
                        _objStreamOauthParam.strUserName = _strID;
                        _objStreamOauthParam.strUserPassword = _strPW;
                        break;
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_TWITCH:
                        _objStreamOauthParam.strAccessToken = _strAccessToken; // fetch the key 
                        _objStreamOauthParam.strRefreshToken = _strRefreshToken; // fetch the key 
                        _objStreamOauthParam.strUserName = _strID;
                        break;
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_YOUTUBE:
                        _objStreamOauthParam.strAccessToken = _strAccessToken;
                        break;
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_WTOP:
                        _objStreamOauthParam.strAccessToken = _strAccessToken;
                        _objStreamOauthParam.strRefreshToken = _strRefreshToken;
                        break;
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_FACEBOOK:
                    case Controllayer.STREAM_SERVICE.STREAM_SERVICE_TWITTER:
                        _objStreamOauthParam.strAccessToken = _strAccessToken;
                        _objStreamOauthParam.strUserName = _strID;
                        break;
                }

                // The tokens sent are kept so that renewed ones can be recognised after the call.
                String strOldAccessToken = _strAccessToken;
                String strOldRefreshToken = _strRefreshToken;

                object objparam = _objStreamOauthParam;
                bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_STREAM_OAUTH_PARAM, ref objparam);
                if (false == bRet)
                {
                    CAVerDebug.Log("Get {0} Oauth Parameter Failed", _eService);
                }
                // The request is replaced by what the control layer handed back. It is read even
                // when the command failed.
                _objStreamOauthParam = (Controllayer.STREAM_OAUTH_PARAM)objparam;

                Boolean bIsRequestOAccessToken = false;
                // A token counts as renewed only when it is non-null, not blank and different from
                // the one sent. Example: sending "abc" and getting back "abc" or "" changes
                // nothing.
                if (_objStreamOauthParam != null && _objStreamOauthParam.strAccessToken != null && !_objStreamOauthParam.strAccessToken.Equals(strOldAccessToken) && !String.IsNullOrWhiteSpace(_objStreamOauthParam.strAccessToken))
                {
                    this.strAccessToken = _objStreamOauthParam.strAccessToken;
                    bIsRequestOAccessToken = true;
                }
                if (_objStreamOauthParam != null && _objStreamOauthParam.strRefreshToken != null && !_objStreamOauthParam.strRefreshToken.Equals(strOldRefreshToken) && !String.IsNullOrWhiteSpace(_objStreamOauthParam.strRefreshToken))
                {
                    this.strRefreshToken = _objStreamOauthParam.strRefreshToken;
                    bIsRequestOAccessToken = true;
                }

                if (bIsRequestOAccessToken)
                {
                    // SaveProfileEx writes the new tokens together with the current selections and
                    // triggers a UI refresh, so the renewed token survives a restart.
                    this.SaveProfileEx();
                }
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// True only for STREAM_QUALITY_SELF. The information getters use it to choose between
        /// combo selections and preset items.
        /// </summary>
        public bool IsQualitySelf
        {
            get
            {
                bool bSelf = false;
                if (Controllayer.STREAM_QUALITY.STREAM_QUALITY_SELF == this.eStreamQuality)
                {
                    bSelf = true;
                }
                return bSelf;
            }
        }

        /// <summary>
        /// Clears the preset display items, and for any level other than self-defined fills them
        /// from GET_STREAM_QUALITY. The main device may adjust the high level without PIP support.
        /// Returns false for the self-defined level or a failed request, and then the items stay
        /// null.
        /// </summary>
        private bool UpdateQualityValue(String _strDeviceDisplayName, Controllayer.STREAM_SERVICE _eService, Controllayer.STREAM_QUALITY _eQualityLevel)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            this.cbbxVideoBitRateQuality = null;
            this.cbbxAudioBitRateQuality = null;
            this.cbbxAudioChannelQuality = null;
            this.cbbxResolutionQuality = null;
            this.cbbxFramRateQuality = null;
            this.cbbxEncoderQuality = null;
            if (Controllayer.STREAM_QUALITY.STREAM_QUALITY_SELF != (Controllayer.STREAM_QUALITY)Convert.ToInt32(_eQualityLevel))
            {
                Controllayer.STREAM_QUALITY_PARAM objStreamQualityParam = new Controllayer.STREAM_QUALITY_PARAM();
                objStreamQualityParam.strDisplayName = _strDeviceDisplayName;
                objStreamQualityParam.eServiceName = _eService;
                objStreamQualityParam.eReqLv = _eQualityLevel;
                objStreamQualityParam.bIsScreenCapture = this.bIsScreenCapture;
                object oSignal = objStreamQualityParam;
                bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_STREAM_QUALITY, ref oSignal);

                if (bRet)
                {
                    if (!RECentral.CRecMain.Singleton.SupportPIP && _eQualityLevel == Controllayer.STREAM_QUALITY.STREAM_QUALITY_HIGH)
                    {
                        try
                        {
                            DeviceInfoViewModel devInfo = RECentral.CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            if (devInfo != null)
                            {
                                string strResolution = objStreamQualityParam.objRetQuality.strResolution;
                                int nFPS = objStreamQualityParam.objRetQuality.nFPS;
                                int nVideoBitrate = objStreamQualityParam.objRetQuality.nVideoBitrate;
                                if (devInfo.ChangeSupportStreamResolutionFps(_eService, _strDeviceDisplayName, ref strResolution, ref nFPS, ref nVideoBitrate))
                                {
                                    objStreamQualityParam.objRetQuality.strResolution = strResolution;
                                    objStreamQualityParam.objRetQuality.nFPS = nFPS;
                                    objStreamQualityParam.objRetQuality.nVideoBitrate = nVideoBitrate;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    ComboBoxItemData cbbxItem = new ComboBoxItemData();
                    // The raw bitrate number is stored as text, for example "6000".
                    // strVideoBitRate divides it for display.
                    cbbxItem.Content = objStreamQualityParam.objRetQuality.nVideoBitrate.ToString();
                    this.cbbxVideoBitRateQuality = cbbxItem;
                    ComboBoxItemData cbbxItem2 = new ComboBoxItemData();
                    // Exactly 2 channels shows "2". Any other count shows "5.1".
                    if (2 == objStreamQualityParam.objRetQuality.nAudioChannel)
                    {
                        cbbxItem2.Content = String.Format("2");
                    }
                    else
                    {
                        cbbxItem2.Content = String.Format("5.1");
                    }
                    this.cbbxAudioChannelQuality = cbbxItem2;
                    ComboBoxItemData cbbxItem3 = new ComboBoxItemData();
                    int nAudioBitrate = objStreamQualityParam.objRetQuality.nAudioBitrate;
                    // Six channels turn the per-channel audio bitrate into a total: 128 becomes
                    // "768".
                    if (objStreamQualityParam.objRetQuality.nAudioChannel == 6)
                    {
                        nAudioBitrate *= 6;
                    }
                    cbbxItem3.Content = nAudioBitrate.ToString(); /* Update Audio Bit rate to total */
                    this.cbbxAudioBitRateQuality = cbbxItem3;
                    ComboBoxItemData cbbxItem4 = new ComboBoxItemData();
                    cbbxItem4.Content = objStreamQualityParam.objRetQuality.strResolution;
                    this.cbbxResolutionQuality = cbbxItem4;
                    ComboBoxItemData cbbxItem5 = new ComboBoxItemData();
                    // Content holds the frame rate as an int. strFramRate formats it with
                    // ToString.
                    cbbxItem5.Content = objStreamQualityParam.objRetQuality.nFPS;
                    this.cbbxFramRateQuality = cbbxItem5;
                    ComboBoxItemData cbbxItem6 = new ComboBoxItemData();
                    cbbxItem6.Content = objStreamQualityParam.objRetQuality.eEncoder.GetDescription(); /* add encoder ment */
                    this.cbbxEncoderQuality = cbbxItem6;
                }
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

		/// <summary>
		/// Refreshes the preset display items for the current service and level. It returns false
		/// without a request when the service is STREAM_SERVICE_INVALID.
		/// </summary>
		public bool UpdateCurQualityValue()
        {
            if (STREAM_SERVICE.STREAM_SERVICE_INVALID == this.eStreamService)
                return false;
            return UpdateQualityValue(strDeviceDisplayName, this.eStreamService, this.eStreamQuality);
        }

        #region for Informations UI

        /// <summary>
        /// Self-defined quality shows the selected resolution text, a preset level shows the preset
        /// value. Returns an empty string when the relevant item is null.
        /// </summary>
        public String strResolution
        {
            get
            {
                String strRet = String.Empty;
                if (this.IsQualitySelf)
                {
                    if (null != this.cbbxResolution)
                    {
                        strRet = this.cbbxResolution.Content.ToString();
                    }
                }
                else
                {
                    if (null != this.cbbxResolutionQuality)
                    {
                        strRet = this.cbbxResolutionQuality.Content.ToString();
                    }
                }
                return strRet;
            }
        }
        /// <summary>
        /// If self-defined quality has no frame rate selection, this falls through to the preset
        /// item when one is set.
        /// </summary>
        public String strFramRate
        {
            get
            {
                String strRet = String.Empty;
                if (this.IsQualitySelf && null != this.cbbxFramRate)
                {
                    strRet = String.Format("{0}", this.cbbxFramRate.Content.ToString());
                }
                else if (null != this.cbbxFramRateQuality)
                {
                    strRet = String.Format("{0}", this.cbbxFramRateQuality.Content.ToString());
                }
                return strRet;
            }
        }

        /// <summary>
        /// Shows the selected encoder regardless of quality level. Returns empty when none is
        /// selected.
        /// </summary>
        public String strEncoder
        {
            get
            {
                String strRet = String.Empty;
                if (null != m_cbbxEncoder)
                {
                    strRet = String.Format("{0}", m_cbbxEncoder.Content.ToString());
                }
                return strRet;
            }
        }

        public String strH264Profile
        {
            get
            {
                String strRet = String.Empty;
                if (null != m_cbbxH264)
                {
                    strRet = String.Format("{0}", m_cbbxH264.Content.ToString());
                }
                return strRet;
            }
        }

        /// <summary>
        /// Self-defined quality shows the combo text as is. Preset values are divided by 1000 with
        /// the invariant culture, so "6000" becomes "6 Mbps".
        /// </summary>
        public String strVideoBitRate
        {
            get
            {
                String strRet = String.Empty;

                if (this.IsQualitySelf && null != this.cbbxVideoBitRate)
                {
                    strRet = this.cbbxVideoBitRate.Content.ToString();
                }
                else if (null != this.cbbxVideoBitRateQuality)
                {
                    try
                    {
                        if (STREAM_SERVICE.STREAM_SERVICE_UVERIFIER == this.eStreamService)
                        {
                            // For this service the preset bitrate is not shown; the text is "Auto
                            // Mbps".
                            strRet = String.Format("{0} Mbps", "Auto");
                        }
                        else
                        {
                            double dVideoBitRate = Convert.ToDouble(this.cbbxVideoBitRateQuality.Content, CultureInfo.InvariantCulture) / 1000;
                            strRet = String.Format("{0} Mbps", dVideoBitRate.ToString());
                        }
                    }
                    catch (Exception)
                    {
                        // Text that does not parse as a number is shown unchanged.
                        strRet = this.cbbxVideoBitRateQuality.Content.ToString();
                    }
                }
                return strRet;
            }
        }
        /// <summary>
        /// Preset values get a suffix, for example "5.1 channels". The "2 channels" fallback is
        /// used only if ToString throws.
        /// </summary>
        public String strAudioChannel
        {
            get
            {
                String strRet = String.Empty;
                if (this.IsQualitySelf && null != this.cbbxAudioChannel)
                {
                    strRet = this.cbbxAudioChannel.Content.ToString();
                }
                else if (null != this.cbbxAudioChannelQuality)
                {
                    try
                    {
                        strRet = String.Format("{0} channels", this.cbbxAudioChannelQuality.Content.ToString());
                    }
                    catch (Exception)
                    {
                        strRet = "2 channels";
                    }
                }
                return strRet;
            }
        }
        /// <summary>
        /// A preset total such as "768" is parsed with the invariant culture and shown as "768
        /// kbps". Unparsable text is shown unchanged.
        /// </summary>
        public String strAudioBitRate
        {
            get
            {
                String strRet = String.Empty;
                if (this.IsQualitySelf && null != this.cbbxAudioBitRate)
                {
                    strRet = this.cbbxAudioBitRate.Content.ToString();
                }
                else if (null != this.cbbxAudioBitRateQuality)
                {
                    try
                    {
                        double dAudioBitRate = Convert.ToDouble(this.cbbxAudioBitRateQuality.Content, CultureInfo.InvariantCulture);
                        strRet = String.Format("{0} kbps", dAudioBitRate.ToString());
                    }
                    catch (Exception)
                    {
                        strRet = this.cbbxAudioBitRateQuality.Content.ToString();
                    }
                }
                return strRet;
            }
        }
        /// <summary>
        /// Update internal ViewModel value of AccessToken/RefreshToken to new version from RegProfileEncoder's value.
        /// </summary>
        /// <returns></returns>
        public bool UpdateAccessToken()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            if (this.cbbxProfile != null)
            {
                CREG_USER_PROFILE regProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(this.strDeviceDisplayName, cbbxProfile.Content.ToString(), this.Category);
                strAccessToken = regProfile.strAccessToken;
                strRefreshToken = regProfile.strRefreshToken;

                bRet = true;
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        #endregion

        public YOUTUBE_PARAM YoutubeParam
        {
            get { return m_objYoutubeParam; }
            set { m_objYoutubeParam = value; }
        }

        public FACEBOOK_PARAM FacebookParam
        {
            get { return m_objFacebookParam; }
            set { m_objFacebookParam = value; }
        }

        /// <summary>
        /// Loads the YouTube broadcast settings of a device and profile from the registry into
        /// YoutubeParam. Blank arguments default to this device and the selected profile, and
        /// resolution and frame rate come from the information getters.
        /// </summary>
        public void SetRegU2beInfo(String _DisplayName = "", String strProfileName = "")
        {
            if (String.IsNullOrWhiteSpace(_DisplayName))
            {
                _DisplayName = strDeviceDisplayName;
            }

            if (String.IsNullOrWhiteSpace(strProfileName))
            {
                // Without a profile name argument a selected profile is required, because its
                // Content supplies the name.
                strProfileName = this.cbbxProfile.Content.ToString();
            }

            CRegStreamYoutubeInfo regU2beInfo = CRegistryManager.Singleton.RegStreamYoutube.GetU2beInfo(_DisplayName, strProfileName);
            this.YoutubeParam.strRefreshToken = this.strAccessToken;
            this.YoutubeParam.strUserEmail = this.strUserAccount;
            this.YoutubeParam.strUserCulture = CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;

            this.YoutubeParam.objBroadcastInfo.SetTitle(regU2beInfo.Title);
            // Line breaks are written as backslash escapes: "a\nb" becomes "a\\nb", that is, a
            // literal backslash followed by n.
            string strEscapedDescription = regU2beInfo.Description.Replace("\r", "\\r").Replace("\n", "\\n");
            this.YoutubeParam.objBroadcastInfo.SetDescription(strEscapedDescription);
            // The privacy number is cast to YOUTUBE_PRIVACY_TYPE and its enum name is sent in
            // lower case.
            string privacy = ((YOUTUBE_PRIVACY_TYPE)regU2beInfo.Privacy).ToString();
            this.YoutubeParam.objBroadcastInfo.SetPrivacy(privacy.ToLower());

            // The text after the first "x" becomes the resolution: "1920x1080" gives index 4,
            // substring "1080", and "1080p". Text without an "x" gives index -1, so the whole
            // string gets the "p" suffix.
            int nUnderlineIndex = this.strResolution.IndexOf("x"); 
            string strFormat = string.Format("{0}p", this.strResolution.Substring(nUnderlineIndex + 1, this.strResolution.Length - nUnderlineIndex - 1));
            this.YoutubeParam.objStreamInfo.SetResolution(strFormat);
            // The frame rate text gets an "fps" suffix, so "30" becomes "30fps". An empty frame
            // rate becomes just "fps".
            this.YoutubeParam.objStreamInfo.SetFrameRate(this.strFramRate + "fps");

            this.YoutubeParam.objBroadcastInfo.SetEnableLowLatency(regU2beInfo.bIsEnableLowLatency);
            this.YoutubeParam.objBroadcastInfo.SetEnableEmbed(regU2beInfo.bIsEnableEmbed);
            this.YoutubeParam.objBroadcastInfo.SetEnableDvr(regU2beInfo.bIsEnableDvr);
            this.YoutubeParam.objBroadcastInfo.SetRecordFromStart(regU2beInfo.bIsRecordFromStart);
            // Convert.ToInt32(true) is 1, so the title and description update flag is always set.
            this.YoutubeParam.objBroadcastInfo.SetUpdateTitleDes(Convert.ToInt32(true));

            this.YoutubeParam.objVideoInfo.SetTitle(regU2beInfo.Title);
            this.YoutubeParam.objVideoInfo.SetCategoryId(regU2beInfo.Category.ToString());
            this.YoutubeParam.objVideoInfo.SetTag(regU2beInfo.Tags);

            // Only whether the token is empty is logged, never its value.
            CAVerDebug.Log("SetRegU2beInfo: strRefreshToken = {0}", String.IsNullOrEmpty(this.YoutubeParam.strRefreshToken) ? "(empty)" : "(set)");
            CAVerDebug.Log("SetRegU2beInfo: strUserEmail = {0}", this.YoutubeParam.strUserEmail);
            CAVerDebug.Log("SetRegU2beInfo: strUserCulture = {0}", this.YoutubeParam.strUserCulture);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Title = {0}", regU2beInfo.Title);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Description = {0}", regU2beInfo.Description);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.Privacy = {0}", regU2beInfo.Privacy);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bIsEnableLowLatency = {0}", regU2beInfo.bIsEnableLowLatency);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bEnableEmbed = {0}", regU2beInfo.bIsEnableEmbed);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bEnableDvr = {0}", regU2beInfo.bIsEnableDvr);
            CAVerDebug.Log("SetRegU2beInfo: BroadcastInfo.bRecordFromStart = {0}", regU2beInfo.bIsRecordFromStart);
            CAVerDebug.Log("SetRegU2beInfo: StreamInfo.Format = {0}", strFormat);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.Title = {0}", regU2beInfo.Title);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.CategoryId = {0}", regU2beInfo.Category);
            CAVerDebug.Log("SetRegU2beInfo: VideoInfo.Tag = {0}", regU2beInfo.Tags);
        }

        /// <summary>
        /// Loads the Facebook live settings of a device and profile from the registry into
        /// FacebookParam. Blank arguments default to this device and the selected profile. Target
        /// type and tokens are left to the key request.
        /// </summary>
        public void SetRegFbInfo(String _DisplayName = "", String strProfileName = "")
        {
            if (String.IsNullOrWhiteSpace(_DisplayName))
            {
                _DisplayName = strDeviceDisplayName;
            }
            if (String.IsNullOrWhiteSpace(strProfileName))
            {
                strProfileName = this.cbbxProfile.Content.ToString();
            }

            CRegStreamFacebookLiveInfo regFbInfo = CRegistryManager.Singleton.RegStreamFacebook.GetFbInfo(_DisplayName, strProfileName);
            this.FacebookParam.strTitle = regFbInfo.Title;
            this.FacebookParam.strDescription = regFbInfo.Description;
            this.FacebookParam.nPrivacy = regFbInfo.Privacy;
            this.FacebookParam.strStreamId = regFbInfo.SelectedStreamId;
            this.FacebookParam.nLevelUp = regFbInfo.LevelUp;
            CAVerDebug.Log("SetRegU2beInfo: Title = {0}", regFbInfo.Title);
            CAVerDebug.Log("SetRegU2beInfo: Description = {0}", regFbInfo.Description);
            CAVerDebug.Log("SetRegU2beInfo: Privacy = {0}", regFbInfo.Privacy);
            CAVerDebug.Log("SetRegU2beInfo: StreamID = {0}", regFbInfo.SelectedStreamId);
        }
        #endregion
    }
}
