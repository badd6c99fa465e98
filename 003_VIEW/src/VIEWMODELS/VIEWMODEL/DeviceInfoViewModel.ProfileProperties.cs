/*
 * Backs the device view's profile bindings: modal dialogs that create, edit and delete backup
 * profiles in the registry, read-only strings that describe the current backup and record
 * settings, and selectors for the stream profile, multi-stream profile and stream quality. Every
 * backup string getter reads the registry again through GetCurBackupProfile(-1). The record
 * strings come from vmRecordProfile when IsRecQualitySelf is true and from m_Model otherwise.
 * Selecting a multi-stream profile saves its name and rebuilds oMultiStreamItemList, giving each
 * item a "graph|sender" key. SetMultiStreamNetSpeed and SetMultiStreamUrl later use that key to
 * find an item. Selector setters write to the registry, send refresh or preview commands, and only
 * then raise property notifications.
 */
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using VIEWMODELS.VMPARAMETER;
using VIEW.WINDOW;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    ///	ViewModel class 
    /// </summary>
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        #region Backup Profile
        /// <summary>
        /// Opens VideoSettingWindow modally over the main window, filled from
        /// GetCurrentProfileInfoForBackupViewModel(false) and set to create a BACKUP profile. It
        /// returns whether the dialog closed with OK and refreshes the backup list only in that
        /// case.
        /// </summary>
        private bool CreateNewBackupProfile()
        {
            VideoSettingWindow dialog = new VideoSettingWindow(GetCurrentProfileInfoForBackupViewModel(false));
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.Focus();
            dialog.eProfileAction = VideoSettingWindow.ProfileAction.Create;
            // Category and action must be set on the dialog's view model before ShowDialog,
            // because ShowDialog blocks until the window closes and these values have to be in
            // place while the user edits.
            dialog.ViewModel.Category = CRegistryProfile.CATEGORY.BACKUP;
            dialog.ViewModel.eProfileAction = VideoSettingWindow.ProfileAction.Create;
            dialog.ShowDialog();
            bool IsDialogOK = dialog.DialogResult.Value;
            if (IsDialogOK)
            {
                // The refresh goes through InvokeIfNecessary so RefreshBackupProfile(-1, true)
                // runs under CRecMain's dispatching and not just on whatever thread returned from
                // the dialog.
                CRecMain.Singleton.InvokeIfNecessary(false, () =>
                {
                    RefreshBackupProfile(-1, true);
                });
            }
            return IsDialogOK;
        }

        /// <summary>
        /// Works like CreateNewBackupProfile but fills the dialog from the current profile
        /// (argument true) with the Edit action. It also handles a rename by removing the registry
        /// entry stored under the previous name.
        /// </summary>
        private bool EditBackupProfile()
        {
            VideoSettingWindow dialog = new VideoSettingWindow(GetCurrentProfileInfoForBackupViewModel(true));
            dialog.Owner = System.Windows.Application.Current.MainWindow;
            dialog.Focus();
            dialog.eProfileAction = VideoSettingWindow.ProfileAction.Create;
            dialog.ViewModel.Category = CRegistryProfile.CATEGORY.BACKUP;
            dialog.ViewModel.eProfileAction = VideoSettingWindow.ProfileAction.Edit;
            // The name is read before ShowDialog so it can be compared with the name the dialog
            // holds after the user confirms.
            string strPrevName = dialog.ViewModel.strProfileName;
            dialog.ShowDialog();
            bool IsDialogOK = dialog.DialogResult.Value;

            if (IsDialogOK)
            {
                // The entry under the old name is removed only when the name changed. With an
                // unchanged name nothing is deleted, and the refresh below runs in both cases.
                if (!dialog.ViewModel.strProfileName.Equals(strPrevName))
                {
                    CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(
                        DeviceDisplayName, strPrevName, CRegistryProfile.CATEGORY.BACKUP);
                }

                CRecMain.Singleton.InvokeIfNecessary(false, () =>
                      {
                          RefreshBackupProfile(-1, true);
                      });
            }
            return IsDialogOK;
        }

        /// <summary>
        /// Asks for confirmation in a warning MessageWindow. The current backup profile is removed
        /// from the registry for DeviceDisplayName only when the result is CENTER, and only then
        /// does the method return true.
        /// </summary>
        private bool RemoveCurrentBackupProfile()
        {
            CREG_USER_PROFILE oCurrentProfile = GetCurrentBackupProfile();

            MessageWindow oMessage = new MessageWindow(MessageWindow.MessageType.WARNING);
            oMessage.SetTitle(Application.Current.FindResource("LAB_DELETE_PROFILE").ToString());
            string strMessage = string.Empty;
            // The resource text is a format string that takes the profile name. If formatting
            // throws, the unformatted resource text is shown instead, so the dialog still opens.
            try
            {
                strMessage = string.Format(Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString(),
                    oCurrentProfile.strProfileName);
            }
            catch (Exception)
            {
                strMessage = Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString();
            }
            oMessage.SetMessageContent(strMessage, "");
            string strButtonLeftExt = Application.Current.FindResource("LAB_DELETE_CONFIRM").ToString();
            string strButtonRight = Application.Current.FindResource("LAB_CANCEL").ToString();
            // Two buttons are shown; the cancel label is passed before the delete label.
            oMessage.SetBtn(MessageWindow.ButtonNum.TWO, strButtonRight, strButtonLeftExt);

            oMessage.Owner = Application.Current.MainWindow;
            MessageWindow.Button result = oMessage.ShowDialogEx();
            // Any other result, including closing the window, leaves the registry untouched and
            // returns false.
            if (result == MessageWindow.Button.CENTER)
            {
                CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(DeviceDisplayName, 
                    oCurrentProfile.strProfileName, CRegistryProfile.CATEGORY.BACKUP);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the current backup profile's resolution exactly as stored. Returns "" when there
        /// is no profile or the stored resolution is empty or whitespace.
        /// </summary>
        public string BackupResolutionInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || string.IsNullOrWhiteSpace(oCurrentProfile.strResolution))
                    return "";

                strInfo = oCurrentProfile.strResolution;
                return strInfo;
            }
        }

        /// <summary>
        /// Always returns an empty string; no profile data is read.
        /// </summary>
        public string BackupFormatInfo
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// When CRecMain reports PIP support the icon is always hidden, whatever flag is stored.
        /// The setter still stores the flag and notifies, so the getter returns the stored value
        /// whenever SupportPIP is false.
        /// </summary>
        public bool bIsShowStreamProfileWaringIcon
        {
            get
            {
                if (CRecMain.Singleton.SupportPIP == true)
                {
                    return false;
                }
                else
                {
                    return this.m_bIsShowStreamProfileWaringIcon;
                }
            }
            set
            {
                this.m_bIsShowStreamProfileWaringIcon = value;
                OnPropertyChanged("bIsShowStreamProfileWaringIcon");
            }
        }

        /// <summary>
        /// Same rule as bIsShowStreamProfileWaringIcon, applied to the record profile icon flag.
        /// </summary>
        public bool bIsShowRecordProfileWaringIcon
        {
            get
            {
                if (CRecMain.Singleton.SupportPIP == true)
                {
                    return false;
                }
                else
                {
                    return this.m_bIsShowRecordProfileWaringIcon;
                }
            }
            set
            {
                this.m_bIsShowRecordProfileWaringIcon = value;
                OnPropertyChanged("bIsShowRecordProfileWaringIcon");
            }
        }

        /// <summary>
        /// While StreamDump is false the icon is hidden. Only when StreamDump is true does the
        /// stored m_bIsShowWaringIcon decide the result.
        /// </summary>
        public bool bIsShowWaringIcon
        {
            get
            {
                if (StreamDump == false)
                {
                    return false;
                }
                return this.m_bIsShowWaringIcon;
            }
            set
            {
                this.m_bIsShowWaringIcon = value;
                OnPropertyChanged("bIsShowWaringIcon");
            }
        }

        /// <summary>
        /// Returns the frame rate as a plain number string, for example nFPS 30 gives "30". Returns
        /// "" for zero, a negative value or a missing profile.
        /// </summary>
        public string BackupFrameRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || oCurrentProfile.nFPS <= 0)
                    return "";

                strInfo = oCurrentProfile.nFPS + "";
                return strInfo;
            }
        }

        /// <summary>
        /// Divides nVideoBitrate by 1000.0 and adds " Mbps": 8000 gives "8 Mbps" and 2500 gives
        /// "2.5 Mbps". ToString() has no format provider, so the decimal separator follows the
        /// current culture.
        /// </summary>
        public string BackupVideoBitRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || oCurrentProfile.nVideoBitrate <= 0)
                    return "";

                strInfo = (oCurrentProfile.nVideoBitrate / 1000.0).ToString() + " Mbps";
                return strInfo;
            }
        }

        /// <summary>
        /// Only the value 6 maps to "5.1 channels". Every other positive count, such as 1 or 2, is
        /// shown as "2 channels", and 0 or less gives "".
        /// </summary>
        public string BackupAudioChannelInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || oCurrentProfile.nAudioChannel <= 0)
                    return "";

                if (oCurrentProfile.nAudioChannel == 6)
                {
                    strInfo = string.Format("5.1 channels");
                }
                else
                {
                    strInfo = string.Format("2 channels");
                }

                return strInfo;
            }
        }

        /// <summary>
        /// When nAudioChannel is 6 the stored bitrate is multiplied by 6, so 128 becomes "768
        /// kbps". Any other channel count shows the stored value unchanged, for example "128 kbps".
        /// Only the bitrate is checked for being positive.
        /// </summary>
        public string BackupAudioBitRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || oCurrentProfile.nAudioBitrate <= 0)
                    return "";

                if (oCurrentProfile.nAudioChannel == 6)
                {
                    strInfo = (6 * oCurrentProfile.nAudioBitrate).ToString() + " kbps";
                }
                else
                {
                    strInfo = oCurrentProfile.nAudioBitrate + " kbps";
                }
                return strInfo;
            }
        }

        /// <summary>
        /// The guard checks the resolution, not the encoder, so a profile with a blank resolution
        /// gives "" even when eEncoder is set. Otherwise the encoder enum's description text is
        /// returned.
        /// </summary>
        public string BackupCodecInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || string.IsNullOrWhiteSpace(oCurrentProfile.strResolution))
                    return "";

                strInfo = oCurrentProfile.eEncoder.GetDescription().ToString();
                return strInfo;
            }
        }

        public string BackupCodecFormatInfo
        {
            get
            {
                string strInfo = string.Empty;
                Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE eCodecType =
                    Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_VIDEO_CODEC_H264; //For default 
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || string.IsNullOrWhiteSpace(oCurrentProfile.strResolution))
                    return "";

                // Only an exact match with the integer value of the H264 enum member is shown as
                // H264. Any other stored nCodecType, including values outside the enum, is shown
                // as H265. The H264 default set above is always overwritten once a profile exists.
                if (oCurrentProfile.nCodecType == (int)Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_VIDEO_CODEC_H264)
                {
                    eCodecType = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_VIDEO_CODEC_H264;
                }
                else
                {
                    eCodecType = Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_CODEC_TYPE.GARVIDEX_VIDEO_CODEC_H265;
                }
                return eCodecType.GetDescription().ToString();
            }
        }

        /// <summary>
        /// Returns the description of eH264Profile. It uses the same resolution guard as the other
        /// backup strings, so a blank resolution gives "".
        /// </summary>
        public string BackupProfileFormatInfo
        {
            get
            {
                string strInfo = string.Empty;
                CREG_USER_PROFILE oCurrentProfile = GetCurBackupProfile(-1);
                if (oCurrentProfile == null || string.IsNullOrWhiteSpace(oCurrentProfile.strResolution))
                    return "";

                strInfo = oCurrentProfile.eH264Profile.GetDescription().ToString();
                return strInfo;
            }
        }
        #endregion

        /// <summary>
        /// Takes the text from vmRecordProfile's resolution combobox in self mode, or from
        /// m_Model's record quality resolution otherwise. Gives "" when m_Model is null or the
        /// chosen source is missing.
        /// </summary>
        public string RecResolutionInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (m_Model != null)
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxResolution != null)     // Device Self
                    {
                        strInfo = vmRecordProfile.cbbxResolution.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityResolution != null)   // Profile
                    {
                        strInfo = m_Model.RecQualityResolution.Content.ToString();
                    }

                    // UI requirement: Set the height pixel value to the first position
                    if (!CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        try
                        {
                            string[] resInfo = strInfo.Split(new char[] { 'x' });
                            int width = int.Parse(resInfo[0]);
                            int height = int.Parse(resInfo[1]);
                            if (width < height)
                            {
                                strInfo = height + "x" + width;
                            }
                        }
                        catch { }
                    }
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Uses the same source selection as RecResolutionInfo: the format combobox in self mode,
        /// m_Model.RecQualityFormat otherwise, and "" when m_Model is null.
        /// </summary>
        public string RecFormatInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (m_Model != null)
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxFormat != null)    // Device Self
                    {
                        strInfo = vmRecordProfile.cbbxFormat.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityFormat != null)   // Profile
                    {
                        strInfo = m_Model.RecQualityFormat.Content.ToString();
                    }
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Chooses its source the same way as the other record strings. If neither source gives
        /// text, including when m_Model is null, it falls back to the LAB_VRR_FPS_VRR resource.
        /// </summary>
        public string RecFrameRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (m_Model != null)
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxFramRate != null)      // Device Self
                    {
                        strInfo = vmRecordProfile.cbbxFramRate.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityFrameRate != null)   // Profile
                    {
                        CAVerDebug.Log("[TestRecFps] m_Model.RecQualityFrameRate = {0}", m_Model.RecQualityFrameRate);
                        strInfo = m_Model.RecQualityFrameRate.Content.ToString();
                    }
                }
                if (string.IsNullOrEmpty(strInfo))
                {
                    // FindResource throws when the key is missing. The "as string" cast yields
                    // null if the resource exists but is not a string.
                    strInfo = Application.Current.FindResource("LAB_VRR_FPS_VRR") as string;

                }
                return strInfo;
            }
        }

        public string RecVideoBitRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                // UI Requirement
                try
                {
                    // With FEATURE_ENCODE_PARAMETER on, the LIVE_STREAM quality tag selected, no
                    // PIP support and a device name without the fixed identifier, the auto-mode
                    // label is returned instead of a bitrate. Any exception from the feature
                    // lookup or from converting cbbxQuality.Tag is swallowed, and the normal
                    // bitrate path below runs.
                    bool bFeature = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(
                    DeviceDisplayName, CDeviceFeatureParser.DeviceFeature.FEATURE_ENCODE_PARAMETER);
                    if (bFeature && Convert.ToInt32(cbbxQuality.Tag) == (int)STREAM_QUALITY.LIVE_STREAM
                        && !CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        try
                        {
                            // TryFindResource returns null rather than throwing when the key is
                            // missing. The literal " Auto" is therefore reached only if the lookup
                            // itself throws.
                            return (Application.Current.TryFindResource("LAB_MULTI_PROFILE_AUTO_MODE") as string);
                        }
                        catch { }
                        return " Auto";
                    }
                }
                catch (Exception)
                {
                }

                if (m_Model != null)
                {
                    // In self mode the bitrate is formatted like the backup one but without a
                    // space, so 12000 gives "12Mbps". In self mode a bitrate of zero or less gives
                    // "", because the else branch requires profile mode.
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.nVideoBitrate > 0)
                    {
                        strInfo = (vmRecordProfile.nVideoBitrate / 1000.0).ToString() + "Mbps";
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityVideoBitRate != null)    //from profile. 
                    {
                        strInfo = m_Model.RecQualityVideoBitRate.Content.ToString();
                    }
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Reads the audio channel text from the record combobox in self mode or from m_Model in
        /// profile mode. Gives "" when m_Model is null or the guarded source is missing.
        /// </summary>
        public string RecAudioChannelInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (m_Model != null)
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxAudioBitRate != null)  // Device Self
                    {
                        strInfo = vmRecordProfile.cbbxAudioChannel.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityAudioChannel != null)          // Profile
                    {
                        strInfo = m_Model.RecQualityAudioChannel.Content.ToString();
                    }
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Reads the audio bitrate text, choosing the source the same way as RecAudioChannelInfo.
        /// </summary>
        public string RecAudioBitRateInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (m_Model != null)
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxAudioBitRate != null)   // Device Self
                    {
                        strInfo = vmRecordProfile.cbbxAudioBitRate.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityAudioBitRate != null)          // Profile
                    {
                        strInfo = m_Model.RecQualityAudioBitRate.Content.ToString();
                    }
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Chooses between vmRecordProfile's codec combobox and m_Model's codec format entry. Any
        /// exception, such as a null m_Model or a null Content, is swallowed and gives "".
        /// </summary>
        public string RecCodecFormatInfo
        {
            get
            {
                string strInfo = string.Empty;
                try
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxEncoder != null)
                    {
                        strInfo = vmRecordProfile.cbbxCodec.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityCodec != null)
                    {
                        strInfo = m_Model.RecCodecFormatInfo.Content.ToString();
                    }
                }
                catch (Exception)
                {
                }
                return strInfo;
            }
        }

        /// <summary>
        /// Works like RecCodecFormatInfo but reads the H264 profile combobox in self mode or
        /// m_Model.RecProfileForamtInfo otherwise. Errors again give "".
        /// </summary>
        public string RecProfileFormatInfo
        {
            get
            {
                string strInfo = string.Empty;
                try
                {
                    if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxEncoder != null)
                    {
                        strInfo = vmRecordProfile.cbbxH264.Content.ToString();
                    }
                    else if (!IsRecQualitySelf && m_Model.RecQualityCodec != null)
                    {
                        strInfo = m_Model.RecProfileForamtInfo.Content.ToString();
                    }
                }
                catch (Exception)
                {
                }

                return strInfo;
            }
        }

        /// <summary>
        /// Returns the encoder text for the active source. There is no try block here, so an
        /// exception raised while reading propagates to the binding.
        /// </summary>
        public string RecCodecInfo
        {
            get
            {
                string strInfo = string.Empty;
                if (IsRecQualitySelf && vmRecordProfile != null && vmRecordProfile.cbbxEncoder != null)
                {
                    strInfo = vmRecordProfile.cbbxEncoder.Content.ToString();
                }
                else if (!IsRecQualitySelf && m_Model.RecQualityCodec != null)
                {
                    strInfo = m_Model.RecQualityCodec.Content.ToString();
                }
                return strInfo;
            }
        }

        #region Stream Profile
        /// <summary>
        /// The getter always returns the backing field, null or not. The setter ignores null,
        /// keeping the previous view model, yet still raises the notification.
        /// </summary>
        public StreamProfileViewModel vmStreamProfile
        {
            get
            {
                if (m_vmStreamProfile != null)
                {
                    return m_vmStreamProfile;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (value != null)
                {
                    m_vmStreamProfile = value;
                }
                OnPropertyChanged("vmStreamProfile");
            }
        }

        /// <summary>
        /// Returns the profile list owned by vmStreamProfile, or null while no stream view model is
        /// set.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VMPARAMETER.ComboBoxItemData> obcStreamProfile
        {
            get
            {
                if (vmStreamProfile != null)
                {
                    return vmStreamProfile.obcProfile;
                }
                else
                {
                    return null;
                }
            }
        }

        public VMPARAMETER.ComboBoxItemData cbbxStreamProfile
        {
            get
            {
                if (vmStreamProfile != null)
                {
                    return vmStreamProfile.cbbxProfile;
                }
                else
                {
                    return null;
                }
            }
            // Does nothing without a stream view model or when the same item is chosen again. A
            // non-null choice turns bTabEnable off before anything else runs.
            set
            {
                if (vmStreamProfile == null)
                {
                    return;
                }
                if (vmStreamProfile.cbbxProfile == value)
                {
                    return;
                }

                if (value != null)
                {
                    bTabEnable = false;
                }

                // Null is stored only when the profile list is null or empty. When the list has
                // entries, a null is ignored, but the refreshes below still run.
                if (obcStreamProfile == null || obcStreamProfile.Count() <= 0 || value != null)
                {
                    vmStreamProfile.cbbxProfile = value;
                }
                // Order matters: the stream quality list is rebuilt for the new profile before
                // CRecMain refreshes the stream profile and stream UI, and bindings are notified
                // only after those refreshes.
                RefreshStreamQualityProfile(true);

                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM_PROFILE);

                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM);
                OnPropertyChanged("cbbxStreamProfile");

                // In PIP mode the MDI location info is refreshed after the profile change.
                if (CRecMain.Singleton.SupportPIP)
                {
                    CRecMain.Singleton.RefreshMdiLocationInfo();
                }
            }
        }
        #endregion

        #region Multi Stream Profile
        /// <summary>
        /// Passes Model's list through, and gives null while Model is not set.
        /// </summary>
        public ObservableCollection<VMPARAMETER.ComboBoxItemData> obcMultiStreamProfile
        {
            get
            {
                if (Model != null)
                {
                    return Model.obcMultiStreamProfile;
                }
                return null;
            }
        }

        public VMPARAMETER.ComboBoxItemData cbbxMultiStreamProfile
        {
            get
            {
                if (Model != null)
                {
                    return Model.cbbxMultiStreamProfile;
                }
                return null;
            }
            // Stores the new item first so the reads below see it. It then saves the name,
            // rebuilds the stream list, restarts the preview and pushes the scaler update.
            set
            {
                if (Model.cbbxMultiStreamProfile == value)
                {
                    return;
                }

                Model.cbbxMultiStreamProfile = value;
                string strMultiProfile = "";
                if (Model != null && Model.cbbxMultiStreamProfile != null && Model.cbbxMultiStreamProfile.Content != null)
                {
                    strMultiProfile = Model.cbbxMultiStreamProfile.Content.ToString();
                    // A whitespace-only name is turned into "" before it is saved under
                    // MULTI_STREAM_PROFILE_NAME and used to rebuild the list.
                    if (string.IsNullOrWhiteSpace(strMultiProfile))
                    {
                        strMultiProfile = "";
                    }

                    SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.MULTI_STREAM_PROFILE_NAME, strMultiProfile);
                    UpdateMultiStreamList(strMultiProfile);
                }

                // The preview is restarted only after both init flags are set and nRecAirMultiAir
                // is non-zero. This keeps a selection made during initialization from sending the
                // command.
                if (m_bInitCompleted && bIsImportInitCompleted == true && nRecAirMultiAir != 0)
                {
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                }

                // Sends the current source video info as both old and new value and remembers it
                // in strPreSourceVideoInfo. This happens only for a non-null selection, without
                // PIP, on a device with a scaler and a non-blank source.
                if (!CRecMain.Singleton.SupportPIP && value != null && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") &&
                    bHasScaler && Model != null && !string.IsNullOrWhiteSpace(Model.SourceVideoInfo))
                {
                    SendUpdateEvent(Model.SourceVideoInfo, Model.SourceVideoInfo, true);
                    strPreSourceVideoInfo = Model.SourceVideoInfo;
                }

                OnPropertyChanged("cbbxMultiStreamProfile");
            }
        }

        /// <summary>
        /// Loads the multi-stream registry entry for the profile name and replaces
        /// oMultiStreamItemList with one MultiStreamShowInfo per stream of each encoder.
        /// </summary>
        private void UpdateMultiStreamList(string _strProfileName)
        {
            CREG_MULTI_STREAM_INFO cREG_MULTI_STREAM_INFO =
                CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, _strProfileName);
            // The list is cleared only when the profile exists and has at least one encoder;
            // otherwise the previous items stay.
            if (cREG_MULTI_STREAM_INFO != null &&
                cREG_MULTI_STREAM_INFO.oEncoderList != null && cREG_MULTI_STREAM_INFO.oEncoderList.Count > 0)
            {
                int nGraphId = 0;
                int nSenderId = 0;

                // Clear last time info
                oMultiStreamItemList.Clear();

                // nGraphId counts non-null encoders and nSenderId restarts at 0 for each one. Two
                // encoders with two and one streams give the keys 0|0, 0|1 and 1|0.
                foreach (EncoderInfo info in cREG_MULTI_STREAM_INFO.oEncoderList)
                {
                    nSenderId = 0;
                    if (info != null)
                    {
                        // Preview encoder combobox info
                        EncoderItem EncoderItem = new EncoderItem();
                        EncoderItem.oStreamItemList = new ObservableCollection<MultiStreamItem>();

                        // A resolution "1920x1080" with nFPS 60 gives the label "1920x1080@60p",
                        // which every stream of that encoder shares.
                        string strPreview = string.Format("{0}@{1}p", info.strResolution, info.nFPS);

                        // Preview stream profile list
                        foreach (RegStreamInfo regStreamInfo in info.StreamProfileInfoList)
                        {
                            // The stream account ID is resolved to its stream profile to get the
                            // service type and account ID shown in the item.
                            StreamProfileInfo streamProfileInfo =
                                CRegistryManager.Singleton.RegProfileInfo.GetStreamProfileInfo(DeviceDisplayName, regStreamInfo.StreamAccountID);

                            MultiStreamShowInfo msi = new MultiStreamShowInfo()
                            {
                                nGraphId = nGraphId,
                                nSenderId = nSenderId++,
                                StreamType = streamProfileInfo.eStreamService,
                                strAccountID = streamProfileInfo.strID,
                                strShowInfo = strPreview,
                                strUrl = GetUrl(regStreamInfo.StreamAccountID),
                            };
                            oMultiStreamItemList.Add(msi);
                        }
                        nGraphId++;
                        EncoderItem.SetComboBoxInitValue(info.strResolution, info.nFPS, info.nVideoBitrate, (int)info.eEncodeType);
                    }
                }
            }
        }
        /// <summary>
        /// Get Url using strStreamAccountID
        /// </summary>
        private string GetUrl(string strStreamAccountID)
        {
            // Loads the STREAM profile for the account ID, builds a temporary
            // StreamProfileViewModel from it, and assembles a viewer or dashboard URL for that
            // profile's service.
            string url = "";
            try
            {
                CREG_USER_PROFILE oRegProfileInfoForViewModel = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(DeviceDisplayName, strStreamAccountID, CRegistryProfile.CATEGORY.STREAM);

                // The profile name is overwritten with the account ID so that InitProfileEx loads
                // that same profile into the temporary view model.
                oRegProfileInfoForViewModel.strProfileName = strStreamAccountID;

                StreamProfileViewModel vm = new VIEWMODELS.VIEWMODEL.StreamProfileViewModel(DeviceDisplayName, false);
                vm.InitProfileEx(DeviceDisplayName, oRegProfileInfoForViewModel.strProfileName , true);
                vm.IsStreamLogin();

                if (oRegProfileInfoForViewModel != null && vm != null)
                {
                    // Services without a case leave the URL "".
                    switch (oRegProfileInfoForViewModel.eStreamService)
                    {
                        // Several services build the URL by adding strUserID to a fixed channel
                        // prefix; the Twitch and Smashcast cases do the same.
                        case STREAM_SERVICE.Beam:
                            {
                                url += "https://mixer.com/";
                                url += oRegProfileInfoForViewModel.strUserID;
                            }
                            break;

                        case STREAM_SERVICE.Twitch:
                            {
                                url += "http://www.twitch.tv/";
                                url += oRegProfileInfoForViewModel.strUserID;
                            }
                            break;

                        case STREAM_SERVICE.Nicolive:
                            {
                                url += "http://live.nicovideo.jp/watch/";

                                string strLvId = string.Empty;
                                string strStreamKey = string.Empty;
                                string strBackupKey = string.Empty;
                                bool bIsLive = false;
                                // GetStreamKey fills the live ID through ref arguments. If the
                                // live ID is empty, the URL is just the watch prefix.
                                vm.GetStreamKey(ref strStreamKey, ref strBackupKey, ref strLvId, ref bIsLive, false);
                                if (!string.IsNullOrEmpty(strLvId))
                                {
                                    url += strLvId;
                                }
                            }
                            break;
                        case STREAM_SERVICE.AfreecaTV:
                            {
                                // This case and the Kuaishou one assign a fixed dashboard address
                                // instead of appending, so no user data is used.
                                url = "http://dashboard.sooplive.co.kr/index.php";
                            }
                            break;
                        case STREAM_SERVICE.Kuaishou:
                            {
                                url = "https://studio.kuaishou.com/live/list";
                            }
                            break;
                        case STREAM_SERVICE.YouTube:
                            {
                                url += "https://www.youtube.com/watch?v=";
                                // The broadcast ID comes from the temporary view model's YouTube
                                // parameters, which InitProfileEx filled earlier.
                                url += vm.YoutubeParam.objBroadcastInfo.GetBroadcastId();
                            }
                            break;

                        case STREAM_SERVICE.Smashcast:
                            {
                                url += "http://www.Smashcast.tv/";
                                url += oRegProfileInfoForViewModel.strUserID;
                            }
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }

            // Exceptions are swallowed and the part built so far is returned. For example, if
            // reading the broadcast ID throws, only the YouTube prefix is returned; if the profile
            // lookup throws, "" is returned.
            return url;
        }

        /// <summary>
        /// Finds the first item whose "nGraphId|nSenderId" text matches strGraphIdSenderId,
        /// ignoring case (for example "1|0"), and passes both rates to it. With no list or no match
        /// nothing happens, and errors are swallowed.
        /// </summary>
        public void SetMultiStreamNetSpeed(string strGraphIdSenderId, double dBitRate, double VideoRate)
        {
            try
            {
                if (oMultiStreamItemList != null && oMultiStreamItemList.Count > 0)
                {
                    MultiStreamShowInfo item = oMultiStreamItemList.FirstOrDefault(x =>
                        (x != null && (x.nGraphId + "|" + x.nSenderId).Equals(strGraphIdSenderId, StringComparison.InvariantCultureIgnoreCase)));
                    if (item != null)
                    {
                        item.SetNetQuality(dBitRate, VideoRate);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A blank or whitespace URL is ignored, so the previous strCurrentStreamUrl is kept.
        /// </summary>
        public void SetStreamUrl(string strUrl)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(strUrl))
                {
                    strCurrentStreamUrl = strUrl;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Matches an item by the same "graph|sender" key as SetMultiStreamNetSpeed and replaces
        /// its URL. With no match nothing changes.
        /// </summary>
        public void SetMultiStreamUrl(string strGraphIdSenderId, string strUrl)
        {
            try
            {
                if (oMultiStreamItemList != null && oMultiStreamItemList.Count > 0)
                {
                    MultiStreamShowInfo item = oMultiStreamItemList.FirstOrDefault(x =>
                        (x != null && (x.nGraphId + "|" + x.nSenderId).Equals(strGraphIdSenderId, StringComparison.InvariantCultureIgnoreCase)));
                    if (item != null)
                    {
                        item.strUrl = strUrl;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Assigning a new collection replaces the list that UpdateMultiStreamList and the Set
        /// methods work on.
        /// </summary>
        public ObservableCollection<MultiStreamShowInfo> oMultiStreamItemList
        {
            get
            {
                return m_oMultiStreamItemList;
            }
            set
            {
                m_oMultiStreamItemList = value;
                OnPropertyChanged("oStreamItemList");
            }
        }

        /// <summary>
        /// A null selection is ignored, so the last selected item is kept.
        /// </summary>
        public MultiStreamShowInfo oMultiStreamItemSelected
        {
            get
            {
                return m_oMultiStreamItemSelected;
            }
            set
            {
                if (value == null)
                {
                    return;
                } 
                m_oMultiStreamItemSelected = value;
                OnPropertyChanged("oStreamItemSelected");
            }
        }
        #endregion

        #region MultiStream_QualityProfile
        /// <summary>
        /// Fills obcStreamQualityProfile with one item per STREAM_QUALITY value and selects the one
        /// saved for the current stream profile. Returns -1 when that value was found or no stream
        /// profile is selected, and otherwise the saved nStreamQualityIndex.
        /// </summary>
        public int UpdateStreamQualityProfile()
        {
            if (cbbxStreamProfile == null || cbbxStreamProfile.Content == null)
            {
                return -1;
            }

            int nSelectIndex = -1;
            // The returned registry entry supplies eStreamQuality, used for the selection, and
            // nStreamQualityIndex, used for the return value.
            CREG_USER_PROFILE regProfileInfo = CRegistryManager.Singleton.RegProfileInfo.
                GetQualityType(DeviceDisplayName, cbbxStreamProfile.Content.ToString());
            CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedStreamQualityProfileName(DeviceDisplayName, cbbxStreamProfile.Content.ToString());
            bool bIndexFind = false;

            // profile
            foreach (STREAM_QUALITY eQuality in Enum.GetValues(typeof(STREAM_QUALITY)))
            {
                // STREAM_QUALITY_COUNT only counts the members, so it gets no item.
                if (eQuality == STREAM_QUALITY.STREAM_QUALITY_COUNT)
                {
                    continue;
                }

                ComboBoxItemData cbitem = new ComboBoxItemData();
                try
                {
                    // The label is the resource whose key is the enum description. If that lookup
                    // throws, the description itself is used and the failure is logged.
                    cbitem.Content = Application.Current.FindResource(eQuality.GetDescription().ToString()).ToString();
                }
                catch (Exception ex)
                {
                    cbitem.Content = eQuality.GetDescription().ToString();
                    CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", ex);
                }
                cbitem.Tag = Convert.ToInt32(eQuality);
                // Items are appended to the existing collection rather than replacing it.
                obcStreamQualityProfile.Add(cbitem);

                // Assigning cbbxStreamQualityProfile runs its whole setter, including registry
                // writes, preview restart and dashboard refresh. Only the first matching item is
                // selected.
                if (bIndexFind == false && eQuality == regProfileInfo.eStreamQuality)
                {
                    cbbxStreamQualityProfile = cbitem;
                    bIndexFind = true;
                }
            }

            // A found value returns -1. Otherwise the caller gets the stored index, for example 4,
            // to select by position.
            if (bIndexFind)
            {
                nSelectIndex = -1;
            }
            else
            {
                nSelectIndex = regProfileInfo.nStreamQualityIndex;
            }

            return nSelectIndex;
        }

        public System.Collections.ObjectModel.ObservableCollection<VMPARAMETER.ComboBoxItemData> obcStreamQualityProfile
        {
            get { return m_obcStreamQualityProfile; }
            set
            {
                m_obcStreamQualityProfile = value;
                OnPropertyChanged("obcStreamQualityProfile");
            }
        }

        /// <summary>
        /// Stores the quality choice for the current stream profile in the registry, derives
        /// IsStreamQualitySelf from the item's Tag, and refreshes the stream profile, preview and
        /// dashboard. Choosing the same item again does nothing.
        /// </summary>
        public VMPARAMETER.ComboBoxItemData cbbxStreamQualityProfile
        {
            get { return m_cbbxStreamQualityProfile; }
            set
            {
                if (m_cbbxStreamQualityProfile == value)
                {
                    return;
                }

                if (value != null)
                {
                    bTabEnable = false;
                }

                m_cbbxStreamQualityProfile = value;

                if (cbbxStreamProfile != null && cbbxStreamProfile.Content != null)
                {
                    if (m_cbbxStreamQualityProfile != null)
                    {
                        // The tag saved under STREAM_QUALITY is the integer STREAM_QUALITY value
                        // that UpdateStreamQualityProfile put on each item.
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY,
                            Convert.ToInt32(m_cbbxStreamQualityProfile.Tag), cbbxStreamProfile.Content.ToString());
                    }

                    int selectIndex = obcStreamQualityProfile.IndexOf(m_cbbxStreamQualityProfile);
                    // nIndex becomes 0 when the item is not in the list. The index itself is saved
                    // only when it was found.
                    int nIndex = selectIndex < 0 ? 0 : obcStreamQualityProfile.IndexOf(m_cbbxStreamQualityProfile);
                    if (selectIndex >= 0)
                    {
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX,
                            nIndex, cbbxStreamProfile.Content.ToString());
                    }

                    // Positions 3 and up also save the item's label as STREAM_QUALITY_PROFILE;
                    // lower positions save "". For example, position 4 saves its label and
                    // position 1 saves "".
                    if (nIndex >= 3)
                    {
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE,
                            m_cbbxStreamQualityProfile.Content.ToString(), cbbxStreamProfile.Content.ToString());
                    }
                    else
                    {
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE,
                            "", cbbxStreamProfile.Content.ToString());
                    }
                }

                // IsStreamQualitySelf is true only when the Tag parses to 3 or more. A tag of 4
                // gives true, 2 gives false, and a non-numeric tag gives false because TryParse
                // leaves 0.
                IsStreamQualitySelf = false;
                if (m_cbbxStreamQualityProfile != null && m_cbbxStreamQualityProfile.Tag != null)
                {
                    int nQualityProfileTag = -1;
                    if (!int.TryParse(m_cbbxStreamQualityProfile.Tag.ToString(), out nQualityProfileTag))
                    {
                        IsStreamQualitySelf = false;
                    }

                    if (nQualityProfileTag >= 3)
                    {
                        IsStreamQualitySelf = true;
                    }
                }
                // vmStreamProfile.UpdateProfile runs after IsStreamQualitySelf is set, so it sees
                // the new mode.
                vmStreamProfile.UpdateProfile();

                // Like the multi-stream setter, the preview restarts only when initialization is
                // complete, nRecAirMultiAir is non-zero and the new value is not null.
                if (m_bInitCompleted == true && bIsImportInitCompleted == true
                    && nRecAirMultiAir != 0 && value != null)
                {
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                }

                if (!CRecMain.Singleton.SupportPIP && value != null && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A") &&
                    bHasScaler && Model != null && !string.IsNullOrWhiteSpace(Model.SourceVideoInfo))
                {
                    SendUpdateEvent(Model.SourceVideoInfo, Model.SourceVideoInfo, true);
                    strPreSourceVideoInfo = Model.SourceVideoInfo;
                }
                // The dashboard is refreshed before bindings are notified of the new selection.
                CRecMain.Singleton.RefreshDashBoardWindow(true);
                OnPropertyChanged("cbbxStreamQualityProfile");
            }
        }
        #endregion

        /// <summary>
        /// Holds the list of backup profiles for streaming and raises a notification whenever the
        /// whole collection is replaced.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<VMPARAMETER.ComboBoxItemData> obcStreamBackupProfile
        {
            get
            {
                return m_obcStreamBackupProfile;
            }
            set
            {
                m_obcStreamBackupProfile = value;
                OnPropertyChanged("obcStreamBackupProfile");
            }
        }
    }
}
