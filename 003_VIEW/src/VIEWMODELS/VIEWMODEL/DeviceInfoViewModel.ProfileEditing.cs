/*
 * Builds and edits the capture device's record, multi-stream and backup profiles, and keeps the
 * quality and backup combo-box lists in step with the profiles stored through
 * CRegistryManager.Singleton.RegProfileInfo. GetCurrentProfilInfo turns the selected quality item
 * into a CREG_USER_PROFILE: either a preset read from the control layer and adjusted for encoder,
 * codec, frame rate and bitrate, or a named profile read from the registry. The edit and action
 * methods open modal windows, write or remove registry entries, and then call the Refresh methods
 * to rebuild the lists and restore a selection. Both lists keep a fixed number of leading items:
 * three in obcComboBoxQuality and two in obcStreamBackupProfile. Registry profile names are
 * appended after them, tagged 3 and 2. Record-profile list updates after an edit run through
 * CRecMain.Singleton.InvokeIfNecessary.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Interop;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using VIEWMODELS.VMPARAMETER;
using VIEW.WINDOW;
using System.Threading;
using RECentral.REGISTRY;
using Controllayer.REGISTRY.STRUCTURE;
using Controllayer.StreamAP.Models;
using RECentral;
using Controllayer.DeviceInfo.Models;
using Controllayer.REGISTRY;
using Controllayer.USER_COLLECT_API;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class DeviceInfoViewModel : ViewModel, IDisposable
    {
        #region private methods

        /// <summary>
        /// Opens the video setting dialog in Edit mode on the current record profile and returns
        /// the dialog result. When bIsSettingPage is false, it may flag a preview restart and then
        /// refreshes the record profile UI. When it is true, only a rename triggers work: the
        /// quality list is rebuilt by hand. In both cases a confirmed edit starts a short
        /// background loop that refreshes the profile info again.
        /// </summary>
        private bool EditRecordProfile(bool bIsSettingPage = false)
        {
            // Passing true builds the view model in edit mode. The same instance is handed to the
            // dialog and read again after it closes.
            ProfileInfoViewModel nInitStreamInfoModel = GetCurrentProfileInfoViewModel(true);

            // These sentinels (empty text, -1, -1) mark a failed snapshot. The restart check below
            // only runs when all three were read successfully.
            string strResolution = "";
            int nFramerate = -1;
            double nVideoBitrate = -1;
            try
            {
                strResolution = nInitStreamInfoModel.cbbxResolution.Content.ToString();
                nFramerate = Convert.ToInt32(nInitStreamInfoModel.cbbxFramRate.Tag);
                nVideoBitrate = nInitStreamInfoModel.nVideoBitrate;
            }
            catch { }
            // The selected name is kept before the dialog opens, so that a rename can be found by
            // comparing it with window.ViewModel.strProfileName afterwards.
            string strOldName = cbbxQuality.Content.ToString();


            // Both the window and its ViewModel get the Edit action and the settings-page flag
            // before ShowDialog, because the dialog blocks until it closes.
            VideoSettingWindow window = new VideoSettingWindow(nInitStreamInfoModel);
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.Focus();
            window.eProfileAction = VideoSettingWindow.ProfileAction.Edit;
            window.ViewModel.eProfileAction = VideoSettingWindow.ProfileAction.Edit;
            window.ViewModel.bIsSettingPage = bIsSettingPage;
            window.ShowDialog();
            bool bRet = (bool)window.DialogResult;
            if (bRet)
            {
                // Outside the settings page, bIsNeedRestartPreview is cleared first. It becomes
                // true only when the device has no PIP support, its display name lacks the given
                // GUID text, and the resolution, frame rate or bitrate differs from the snapshot.
                if (!bIsSettingPage)
                {
                    try
                    {
                        bIsNeedRestartPreview = false;
                        if (!RECentral.CRecMain.Singleton.SupportPIP && !DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                        {
                            if (!string.IsNullOrWhiteSpace(strResolution) && nFramerate > 0 && nVideoBitrate > 0)
                            {
                                // Example: a snapshot of "1920x1080" at 60 fps compared with
                                // "1920x1080" at 30 fps after the dialog differs in frame rate, so
                                // a preview restart is requested.
                                if (strResolution != nInitStreamInfoModel.cbbxResolution.Content.ToString() ||
                                    nFramerate != Convert.ToInt32(nInitStreamInfoModel.cbbxFramRate.Tag) ||
                                    nVideoBitrate != nInitStreamInfoModel.nVideoBitrate)
                                {
                                    bIsNeedRestartPreview = true;
                                }
                            }
                        }
                    }
                    catch { }

                    // RefreshRecordProfile runs before and after removing the old item. The first
                    // pass adds the renamed profile from the registry, and the second rebuilds the
                    // list once the old-name item is gone.
                    RECentral.CRecMain.Singleton.InvokeIfNecessary((true),
                        new Action(() =>
                        {
                            RefreshRecordProfile(-1, true);

                            if (!window.ViewModel.strProfileName.Equals(strOldName)) // the profile is change its name.
                            {
                                ComboBoxItemData objTempCbbxQuality = new ComboBoxItemData();
                                objTempCbbxQuality.Content = strOldName;
                                this.vmRecordProfile.RemoveProfileEx(objTempCbbxQuality); // remove the old profile ui
                            }

                            RefreshRecordProfile(-1, true); // refresh all profile ui
                            // After the refresh, cbbxQuality decides which profile
                            // GetCurrentProfilInfo returns. That profile is pushed into
                            // vmRecordProfile and synced by its name.
                            CREG_USER_PROFILE stProfileInfo = this.GetCurrentProfilInfo();
                            this.vmRecordProfile.SetProfileWindow(stProfileInfo);
                            this.vmRecordProfile.SyncProfileViewModelEx(stProfileInfo.strProfileName); // refresh SyncProfileViewModel with given ProfileName after change profile name.
                        }));
                }
                else if (!window.ViewModel.strProfileName.Equals(strOldName)) // the profile is change its name. 
                {
                    // On the settings page, a rename deletes the old registry entry. The user
                    // entries after the first three quality items are rebuilt, and the new name is
                    // selected by a case-insensitive match, falling back to the first item.
                    RECentral.CRecMain.Singleton.InvokeIfNecessary((true), new Action(() =>
                    {
                        RECentral.REGISTRY.CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(DeviceDisplayName, strOldName, window.ViewModel.Category);

                        List<string> lstProfileName = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD);
                        // Removing at index 3 until three items remain keeps the leading entries
                        // and drops every registry-based one. The loop below then appends each
                        // registry name with Tag 3.
                        while (3 < this.obcComboBoxQuality.Count)
                        {
                            this.obcComboBoxQuality.RemoveAt(3);
                        }
                        for (int i = 0; i < lstProfileName.Count; i++)
                        {
                            ComboBoxItemData objItemData = new ComboBoxItemData();
                            try
                            {
                                objItemData.Content = lstProfileName[i];
                                objItemData.Tag = 3;
                            }
                            catch (Exception err)
                            {
                                InfoTracker.CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", err);
                            }
                            this.obcComboBoxQuality.Add(objItemData);
                        }

                        // FindIndex returns -1 when the new name is not in the list, so the else
                        // branch selects the first item.
                        int nSelectIdx = obcComboBoxQuality.ToList().FindIndex(x => x.Content.ToString().Equals(window.ViewModel.strProfileName, StringComparison.InvariantCultureIgnoreCase));
                        if (nSelectIdx >= 0 && this.obcComboBoxQuality.Count > nSelectIdx)
                        {
                            this.cbbxQuality = this.obcComboBoxQuality[nSelectIdx];
                        }
                        else
                        {
                            this.cbbxQuality = this.obcComboBoxQuality.First();
                        }

                        RECentral.REGISTRY.CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(DeviceDisplayName, strOldName, window.ViewModel.Category); // delete the old name profile

                        this.vmRecordProfile.UpdateRecordProfileList(DeviceDisplayName);
                    }));
                    
                }

                // This runs for both branches once the dialog is confirmed. It requests
                // REFRESH_REC_PROFILE_INFO three times, one second apart, on a separate thread so
                // the caller is not blocked.
                Thread thBGRefresh = new Thread(delegate (object o) {  // In case module(uuvc)'s bitrate will change some seconds later after video streaming.
                    for (int count = 0; count < 3; count++)
                    {
                        Thread.Sleep(1000);
                        RECentral.CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO, true, true);
                    }
                });
                thBGRefresh.Start();
            }

            // The result is the dialog's DialogResult. The registry and list updates above run
            // only when it is true.
            return bRet;
        }

        /// <summary>
        /// Wraps GetCurrentProfilInfo in a new ProfileInfoViewModel for this device. bIsEdit is
        /// copied into bIsEditMode before the profile is applied with SetProfileWindow.
        /// </summary>
        private ProfileInfoViewModel GetCurrentProfileInfoViewModel(bool bIsEdit = false)
        {
            ProfileInfoViewModel vmStreamProfileEx = new ProfileInfoViewModel(this.DeviceDisplayName);
            vmStreamProfileEx.bIsEditMode = bIsEdit;

            vmStreamProfileEx.SetProfileWindow(GetCurrentProfilInfo());

            return vmStreamProfileEx;
        }

        /// <summary>
        /// Returns the record profile for the selected quality item. With no selection, the first
        /// list item is selected and used; with an empty or null list, the result is null. Tags at
        /// or below Low_Quality take a preset from the control layer and adjust it. Any larger tag
        /// loads the named profile from the registry's RECORD category.
        /// </summary>
        public CREG_USER_PROFILE GetCurrentProfilInfo()
        {
            CREG_USER_PROFILE stUserProfile = new CREG_USER_PROFILE(false);
            if (cbbxQuality == null)
            {
                if (obcComboBoxQuality == null || obcComboBoxQuality.Count == 0)
                {
                    return null;
                }
                else
                {
                    cbbxQuality = obcComboBoxQuality.First();
                }
            }

            // Only the preset path asks the control layer. RECORD_GET_QUALITY_PARAM fills the
            // QUALITY_PARAM with high, medium and low profiles for this display name and
            // screen-capture flag.
            if (Convert.ToInt32(cbbxQuality.Tag) <= (int)GARVIDEX_DEVICE_QUALITY.Low_Quality)
            {
                QUALITY_PARAM model = new QUALITY_PARAM();
                var deviceDisplayName = DeviceDisplayName;
                model.strDisplayName = deviceDisplayName;
                model.bIsScreenCapture = IsScreenCapture;
                object param = model;

                var ret = CControllayer.Singleton.GetCommand(CTRL_CMD.RECORD_GET_QUALITY_PARAM, ref param);
                model = param as QUALITY_PARAM;
                // The High preset takes the live VideoFPS when the device has no scaler and that
                // value is positive. It is also marked bOptimalProfile, which later allows the
                // HEVC preference.
                if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.High_Quality)
                {
                    stUserProfile = model.objHighQuality;

                    if (!bHasScaler && VideoFPS > 0)
                    {
                        stUserProfile.nFPS = VideoFPS;
                    }

                    stUserProfile.bOptimalProfile = true;
                }
                else if ((int)GARVIDEX_DEVICE_QUALITY.Medium_Quality == Convert.ToInt32(cbbxQuality.Tag))
                {
                    stUserProfile = model.objMidQuality;
                }
                else if ((int)GARVIDEX_DEVICE_QUALITY.Low_Quality == Convert.ToInt32(cbbxQuality.Tag))
                {
                    stUserProfile = model.objLowQuality;
                }

                // The encoder, codec, frame-rate and bitrate adjustments below are skipped when
                // PIP is supported, or when the display name contains the GUID in CDeviceGUID used
                // here. In those cases the preset is returned as read.
                if (!RECentral.CRecMain.Singleton.SupportPIP)
                {
                    if (!DeviceDisplayName.Contains(CDeviceGUID.AVerCaptureCardStudio_GUID))
                    {
                        GARVIDEX_ENCODE_CODEC_TYPE eCodec = (GARVIDEX_ENCODE_CODEC_TYPE)(uint)stUserProfile.nCodecType;
                        GARVIDEX_ENCODE_BIT_DEPTH eBitDepth = (GARVIDEX_ENCODE_BIT_DEPTH)(uint)stUserProfile.nBitDepth;
                        GARVIDEX_PROFILE_H264_PROFILE eH264Profile = stUserProfile.eH264Profile;
                        GARVIDEX_PROFILE_H264_QUALITY eH264Quality = stUserProfile.eH264Quality;

                        // The availability checks only run when nRecAirMultiAir is 0. Otherwise
                        // eCodec keeps the preset's own codec for the HEVC bitrate checks below.
                        if (nRecAirMultiAir == 0)
                        {
                            GARVIDEX_ENCODE_TYPE eEncoder = stUserProfile.eEncoder;
                            CheckAvailableEncoder(ref eEncoder);
                            stUserProfile.eEncoder = eEncoder;
                            bool bPreferHevc = false;
                            // HEVC is preferred only for HDR input, and only when the quality is
                            // user-defined (IsRecQualitySelf) or the profile is the optimal High
                            // preset.
                            if (IsRecQualitySelf || stUserProfile.bOptimalProfile)
                            {
                                if (bIsHdr)
                                {
                                    bPreferHevc = true;
                                }
                            }

                            // CheckAvailableCodecAndBitdepth may replace the codec, bit depth and
                            // H.264 profile through ref parameters. The results are written back
                            // into stUserProfile; eH264Quality is passed through unchanged.
                            CheckAvailableCodecAndBitdepth((int)eEncoder, ref eCodec, ref eBitDepth, ref eH264Profile, bPreferHevc);
                            stUserProfile.nCodecType = (int)eCodec;
                            stUserProfile.nBitDepth = (int)eBitDepth;
                            stUserProfile.eH264Profile = eH264Profile;
                            stUserProfile.eH264Quality = eH264Quality;
                        }

                        if (Convert.ToInt32(cbbxQuality.Tag) == (int)GARVIDEX_DEVICE_QUALITY.High_Quality)//high setting
                        {
                            try
                            {
                                // For the High preset, the bitrate is recalculated from the frame
                                // rate and resolution stored for the device, if both registry
                                // values exist. A non-positive result from GetCustomVideoBitrate
                                // leaves the preset bitrate in place.
                                Object objFPS = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                                                DeviceDisplayName,
                                                                REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                                Object objResolution = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(
                                                                DeviceDisplayName,
                                                                REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                                if (objFPS != null && objResolution != null)
                                {
                                    int nFPS = Convert.ToInt32(objFPS);
                                    string strResolution = objResolution.ToString();
                                    int nBitRate = RECentral.CRec.GetCustomVideoBitrate(strResolution, nFPS);

                                    if (nBitRate > 0)
                                    {
                                        stUserProfile.nVideoBitrate = nBitRate;
                                    }
                                }

                                // HEVC bitrate rule, also used for Medium and Low: above 1.5 times
                                // MINIMUM_BITRATE_H265 the bitrate is cut to two thirds; between
                                // the minimum and 1.5 times it, it is set to the minimum. With a
                                // minimum of 4000, 9000 becomes 6000 and 5000 becomes 4000.
                                if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.HEVC && stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265)
                                {
                                    stUserProfile.nVideoBitrate = (stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265 + CCheckAvailable.MINIMUM_BITRATE_H265 / 2) ? (stUserProfile.nVideoBitrate * 2 / 3) : CCheckAvailable.MINIMUM_BITRATE_H265;
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }
                        else if ((int)GARVIDEX_DEVICE_QUALITY.Medium_Quality == Convert.ToInt32(cbbxQuality.Tag))
                        {
                            // The Medium and Low presets are capped at VIDEO_FPS_60 before the
                            // same HEVC bitrate rule is applied.
                            if (stUserProfile.nFPS > CDeviceInfo.VIDEO_FPS_60)
                            {
                                stUserProfile.nFPS = CDeviceInfo.VIDEO_FPS_60;
                            }

                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.HEVC && stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265)
                            {
                                stUserProfile.nVideoBitrate = (stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265 + CCheckAvailable.MINIMUM_BITRATE_H265 / 2) ? (stUserProfile.nVideoBitrate * 2 / 3) : CCheckAvailable.MINIMUM_BITRATE_H265;
                            }
                        }
                        else if ((int)GARVIDEX_DEVICE_QUALITY.Low_Quality == Convert.ToInt32(cbbxQuality.Tag))
                        {
                            if (stUserProfile.nFPS > CDeviceInfo.VIDEO_FPS_60)
                            {
                                stUserProfile.nFPS = CDeviceInfo.VIDEO_FPS_60;
                            }

                            if (eCodec == GARVIDEX_ENCODE_CODEC_TYPE.HEVC && stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265)
                            {
                                stUserProfile.nVideoBitrate = (stUserProfile.nVideoBitrate > CCheckAvailable.MINIMUM_BITRATE_H265 + CCheckAvailable.MINIMUM_BITRATE_H265 / 2) ? (stUserProfile.nVideoBitrate * 2 / 3) : CCheckAvailable.MINIMUM_BITRATE_H265;
                            }
                        }
                    }
                }
            }
            else
            {
                // Named user profiles come straight from the registry with no adjustment, keyed by
                // the device and the item's displayed text.
                stUserProfile = RECentral.REGISTRY.CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(
                                                        DeviceDisplayName,
                                                        cbbxQuality.Content.ToString(),
                                                        RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD);
            }

            return stUserProfile;
        }
        
        #endregion

        #region multistream profile

        /// <summary>
        /// Runs the create, edit or delete flow for multi-stream profiles. Nothing runs when
        /// vmRecordProfile is null. Only a successful action restarts the stream preview and
        /// refreshes the multi-stream list for the Model's selected profile.
        /// </summary>
        public bool MultiStreamProfileAction(VideoSettingWindow.ProfileAction Action)
        {
            bool isSucceed = false;

            if (this.vmRecordProfile != null)
            {
                switch (Action)
                {
                    case VideoSettingWindow.ProfileAction.Create:
                        isSucceed = this.CreateNewMultiStreamProfile();
                        break;
                    case VideoSettingWindow.ProfileAction.Edit:
                        isSucceed = this.EditMultiStreamProfile();
                        break;
                    case VideoSettingWindow.ProfileAction.Delete:
                        if (this.RemoveCurrentMultiStreamProfile())
                        {
                            // After a delete, the selection is cleared before the refresh. The
                            // empty name passed to RefreshMultiStreamProfile means there is no
                            // preferred profile to select.
                            this.cbbxMultiStreamProfile = null;
                            
                            this.RefreshMultiStreamProfile("");
                            isSucceed = true;
                        }
                        break;
                }
            }

            if (isSucceed)
            {
                // The preview restart is sent before UpdateMultiStreamList. The list update is
                // skipped when Model or its selected item's content is null.
                RECentral.CRecMain.Singleton.SetApCommand(RECentral.AP_CMD.START_STREAM_PREVIEW, null, new object[] { });
                if (Model != null && Model.cbbxMultiStreamProfile != null && Model.cbbxMultiStreamProfile.Content != null)
                {
                    UpdateMultiStreamList(Model.cbbxMultiStreamProfile.Content.ToString());
                }
            }

            return isSucceed;
        }

        /// <summary>
        /// Shows the multi-stream creation window and treats a non-blank returned name as success.
        /// That name is passed to RefreshMultiStreamProfile. Exceptions are logged and give false.
        /// </summary>
        public bool CreateNewMultiStreamProfile()
        {
            bool isSucceed = false;
            try
            {
                var profileName = new AutoGroupWindow(DeviceDisplayName)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    eAction = VideoSettingWindow.ProfileAction.Create,
                    WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                }
                .ShowWindow();

                if (!string.IsNullOrWhiteSpace(profileName))//if New Multi-Stream Profile was created successfully
                {
                    this.RefreshMultiStreamProfile(profileName);
                    isSucceed = true;
                }
            }
            catch (Exception e)
            {
                DorteRo.DorviTecDebug.Log(e.Message);
            }

            return isSucceed;
        }

        /// <summary>
        /// Edits the selected multi-stream profile and returns the dialog result; an exception
        /// gives false. After a confirmed edit, a profile left with zero streams is deleted without
        /// asking. A renamed profile has its original registry entry removed before the list is
        /// refreshed with the new name.
        /// </summary>
        public bool EditMultiStreamProfile()
        {
            var isSucceed = false;

            try
            {
                // With no selected profile there is nothing to edit, so false is returned without
                // opening a window.
                if (cbbxMultiStreamProfile == null || cbbxMultiStreamProfile.Content == null)
                {
                    return false;
                }

                // The original name is compared with the edited name after the dialog closes to
                // detect a rename.
                string strOriginalMultiStreamName = cbbxMultiStreamProfile.Content.ToString();

                AutoGroupWindow oAutoGroupWindow = new AutoGroupWindow(DeviceDisplayName, cbbxMultiStreamProfile.Content.ToString());
                oAutoGroupWindow.eAction = VideoSettingWindow.ProfileAction.Edit;
                oAutoGroupWindow.Owner = System.Windows.Application.Current.MainWindow;
                oAutoGroupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                // The assignment stores the dialog result in isSucceed, so the method reports
                // success even when the stream count or rename checks below find nothing to do.
                if (isSucceed = oAutoGroupWindow.ShowDialogWithResult())
                {
                    var nStreamCount = 0;
                    // Streams are counted across every encoder item, skipping null entries. An
                    // exception stops the count where it is, and a count of 0 leads to deletion
                    // below.
                    if (oAutoGroupWindow.AutoStreamVM.EncoderVM != null && oAutoGroupWindow.AutoStreamVM.EncoderVM.oEncoderItemList != null)
                    {
                        try
                        {
                            foreach (EncoderItem oEncoderItem in oAutoGroupWindow.AutoStreamVM.EncoderVM.oEncoderItemList)
                            {
                                if (oEncoderItem != null && oEncoderItem.oStreamItemList != null)
                                {
                                    nStreamCount += oEncoderItem.oStreamItemList.Count<MultiStreamItem>();
                                }
                            }
                        }
                        catch (Exception) { }
                    }

                    if (nStreamCount == 0)//if the number of Stream is zero, remove profile in registry
                    {
                        this.RemoveCurrentMultiStreamProfile(false);
                        this.cbbxMultiStreamProfile = null;
                        this.RefreshMultiStreamProfile("");
                    }
                    else if (!oAutoGroupWindow.AutoStreamVM.EncoderVM.strProfileName.Equals(strOriginalMultiStreamName))//if profile name was changed, remove original profile in Registry
                    {
                        // This removal must come before RefreshMultiStreamProfile. At this point
                        // cbbxMultiStreamProfile still holds the original name, so that is the
                        // entry deleted.
                        this.RemoveCurrentMultiStreamProfile(false);
                        this.RefreshMultiStreamProfile(oAutoGroupWindow.AutoStreamVM.EncoderVM.strProfileName);
                    }
                }
            }
            catch (Exception e)
            {
                isSucceed = false;
                DorteRo.DorviTecDebug.Log(e.Message);
            }

            return isSucceed;
        }

        /// <summary>
        /// Builds an EncoderListViewModel from the stored multi-stream profile. The stored name is
        /// copied into both strProfileName and strNameBeforeEdit, along with the network limitation
        /// and this device's name. The encoder list starts empty.
        /// </summary>
        public EncoderListViewModel GetMultiStreamProfileInfo(string strProfileName)
        {
            EncoderListViewModel ret = new EncoderListViewModel();

            var ouput =CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, strProfileName);
            ret.strProfileName = ouput.strMultiStreamProfileName;
            ret.strNameBeforeEdit = ouput.strMultiStreamProfileName;
            ret.nNetLimitation = ouput.nNetLimitation;
            ret.strCurrentDeviceDisplayName = this.DeviceDisplayName;
            ret.oEncoderItemList = new ObservableCollection<EncoderItem>();
            
            return ret;
        }

        /// <summary>
        /// Deletes the selected multi-stream profile from the MULTI_STREAM registry category. It
        /// returns false when nothing is selected or the name is blank, when a confirmation is
        /// required and not given, or when an exception is logged.
        /// </summary>
        public bool RemoveCurrentMultiStreamProfile(bool bNeedAsk = true)
        {
            bool isSucceed = false;
            try
            {
                if (cbbxMultiStreamProfile == null || cbbxMultiStreamProfile.Content == null || string.IsNullOrWhiteSpace(cbbxMultiStreamProfile.Content.ToString()))
                {
                    return false;
                }

                MessageWindow.Button btnResult = MessageWindow.Button.NONE;
                // The confirmation dialog has two buttons labelled from resources; only a CENTER
                // result counts as confirmation. With bNeedAsk false, btnResult stays NONE and the
                // delete goes ahead without asking.
                if (bNeedAsk)
                {
                    var oMessageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string strTitle = System.Windows.Application.Current.FindResource("LAB_DELETE_PROFILE").ToString();
                    oMessageWindow.SetTitle(strTitle);

                    string strMessage = string.Empty;
                    // When string.Format fails on the resource text, the message falls back to the
                    // unformatted resource string.
                    try
                    {
                        strMessage = string.Format(System.Windows.Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString(), cbbxMultiStreamProfile.Content.ToString());
                    }
                    catch (Exception)
                    {
                        strMessage = System.Windows.Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString();
                    }
                    oMessageWindow.SetMessageContent(strMessage);

                    string strLabDeleteConfirm = System.Windows.Application.Current.FindResource("LAB_DELETE_CONFIRM").ToString();
                    string strLabCancel = System.Windows.Application.Current.FindResource("LAB_CANCEL").ToString();
                    oMessageWindow.SetBtn(MessageWindow.ButtonNum.TWO, strLabCancel, strLabDeleteConfirm);
                    oMessageWindow.Owner = System.Windows.Application.Current.MainWindow;
                    btnResult = oMessageWindow.ShowDialogEx();
                }

                if ((!bNeedAsk || MessageWindow.Button.CENTER == btnResult))
                {
                    CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(DeviceDisplayName, cbbxMultiStreamProfile.Content.ToString(), RECentral.REGISTRY.CRegistryProfile.CATEGORY.MULTI_STREAM);

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                DorteRo.DorviTecDebug.Log(e.Message);
            }

            return isSucceed;
        }

        private void GetMultiStreamProfile()
        {
            var profile = CRegistryManager.Singleton.RegProfileInfo.GetMultiStreamProfileInfo(DeviceDisplayName, "");
        }

        #endregion multistream profile

        #region record profile

        /// <summary>
        /// Rebuilds the user entries of the quality list from the RECORD registry category, then
        /// chooses the selection. A valid nIndex wins; otherwise the last selected profile name is
        /// matched case-insensitively, falling back to the first item. UpdateSelfProfile runs
        /// afterwards when requested, even if the rebuild threw.
        /// </summary>
        public void RefreshRecordProfile(int nIndex = -1, bool bIsNeedUpdateSelfProfile = true)
        {
            if (this.vmRecordProfile != null)
            {
                try
                {
                    List<string> lstProfileName = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD);
                    while (3 < obcComboBoxQuality.Count)
                    {
                        try
                        {
                            // If the item about to be removed is the current selection,
                            // cbbxQuality is set to null first. This stops the selection from
                            // pointing at an item no longer in the list.
                            if (obcComboBoxQuality != null && obcComboBoxQuality.Count > 3 && obcComboBoxQuality[3] == cbbxQuality)
                            {
                                cbbxQuality = null;
                            }
                        }
                        catch { }
                        obcComboBoxQuality.RemoveAt(3);
                    }

                    // Each registry name becomes an item with Tag 3. GetCurrentProfilInfo uses
                    // that tag to load the profile from the registry instead of the control-layer
                    // presets.
                    for (int i = 0; i < lstProfileName.Count; i++)
                    {
                        ComboBoxItemData objItemData = new ComboBoxItemData();
                        try
                        {
                            objItemData.Content = lstProfileName[i];
                            objItemData.Tag = 3;
                        }
                        catch (Exception err)
                        {
                            InfoTracker.CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", err);
                        }
                        obcComboBoxQuality.Add(objItemData);
                    }

                    // Example: with the three leading items and two registry names, the list has 5
                    // items. nIndex 4 selects the second registry profile, and nIndex 5 or -1
                    // falls through to the last-selected lookup.
                    if (nIndex >= 0 && nIndex < this.obcComboBoxQuality.Count)
                    {
                        this.cbbxQuality = this.obcComboBoxQuality[nIndex];
                    }
                    else
                    {
                        /* use cbbxQuality last time */
                        string strLastProfileName = CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedProfileName(DeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.RECORD);
                        // When no last-selected name is stored, the selection is left as it is,
                        // which may be null if the selected item was removed above.
                        if (!string.IsNullOrEmpty(strLastProfileName))
                        {
                            int nSelectIdx = obcComboBoxQuality.ToList().FindIndex(x => x.Content.ToString().Equals(strLastProfileName, StringComparison.InvariantCultureIgnoreCase));
                            if (nSelectIdx >= 0 && this.obcComboBoxQuality.Count > nSelectIdx)
                            {
                                this.cbbxQuality = this.obcComboBoxQuality[nSelectIdx];
                            }
                            else
                            {
                                this.cbbxQuality = this.obcComboBoxQuality.First();
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (bIsNeedUpdateSelfProfile)
                {
                    this.vmRecordProfile.UpdateSelfProfile();
                }
            }
        }
        #endregion record profile

        #region backup profile
        /// <summary>
        /// Same rebuild as RefreshRecordProfile but for the BACKUP category. The first two items
        /// are kept and registry names are appended with Tag 2. Unlike the record version, this
        /// method has no exception handling and does not clear a selection pointing at a removed
        /// item.
        /// </summary>
        public void RefreshBackupProfile(int nIndex = -1, bool bIsNeedUpdateSelected = true)
        {
            List<string> lstProfileName = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP);
            while (2 < obcStreamBackupProfile.Count)
            {
                obcStreamBackupProfile.RemoveAt(2);
            }

            for (int i = 0; i < lstProfileName.Count; i++)
            {
                ComboBoxItemData objItemData = new ComboBoxItemData();
                try
                {
                    objItemData.Content = lstProfileName[i];
                    objItemData.Tag = 2;
                }
                catch (Exception err)
                {
                    InfoTracker.CAVerDebug.Log("Record Quality Set Content Failed, Exception = {0}", err);
                }
                obcStreamBackupProfile.Add(objItemData);
            }

            // A valid index selects directly and returns. Otherwise the last selected BACKUP name
            // is matched case-insensitively, and an unmatched name falls back to the first item.
            if (nIndex >= 0 && nIndex < this.obcStreamBackupProfile.Count)
            {
                this.cbbxStreamBackupProfile = this.obcStreamBackupProfile[nIndex];
                return;
            }

            /* use cbbxQuality last time */
            string strLastProfileName = CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedProfileName(DeviceDisplayName, RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP);
            if (!string.IsNullOrEmpty(strLastProfileName))
            {
                int nSelectIdx = obcStreamBackupProfile.ToList().FindIndex(x => x.Content.ToString().Equals(strLastProfileName, StringComparison.InvariantCultureIgnoreCase));
                if (nSelectIdx >= 0 && this.obcStreamBackupProfile.Count > nSelectIdx)
                {
                    this.cbbxStreamBackupProfile = this.obcStreamBackupProfile[nSelectIdx];
                    return;
                }

                this.cbbxStreamBackupProfile = this.obcStreamBackupProfile.First();
            }
        }

        /// <summary>
        /// Returns the backup profile for type nType: 1 is the record profile, 0 is the AirCast
        /// profile falling back to the record profile, and 2 or any other value is a named BACKUP
        /// registry profile. A negative nType reads the type from the selected item's Tag; no
        /// selection or an empty Tag gives null. It also sets bIsShowWaringIcon.
        /// </summary>
        public CREG_USER_PROFILE GetCurBackupProfile(int nType = -1)
        {
            CREG_USER_PROFILE tRecProfile = null;

            if (nType < 0)
            {
                nType = 0;
                if (cbbxStreamBackupProfile == null || cbbxStreamBackupProfile.Tag == null || string.IsNullOrEmpty(cbbxStreamBackupProfile.Tag.ToString()))
                {
                    return null;
                }

                // An unparsable Tag is treated as type 0.
                if (!int.TryParse(cbbxStreamBackupProfile.Tag.ToString(), out nType))
                {
                    nType = 0;
                }
            }

            switch (nType)
            {
                case 1:
                    tRecProfile = GetCurRecProfile();
                    break;

                case 0:
                    tRecProfile = GetCurAirProfile();
                    if (tRecProfile == null)
                    {
                        tRecProfile = GetCurRecProfile();
                    }
                    break;

                // Registry backup profiles take their encoder from the stream profile's encoder
                // combo box and their format from the record profile's format combo box, not from
                // the stored values.
                case 2:
                default:
                    tRecProfile = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(
                                                        DeviceDisplayName,
                                                        cbbxStreamBackupProfile.Content.ToString(),
                                                        RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP);
                    tRecProfile.eEncoder = (GARVIDEX_ENCODE_TYPE)(uint)Convert.ToUInt64(vmStreamProfile.cbbxEncoder.Tag);
                    tRecProfile.eFormat = (GARVIDEX_PROFILE_RECORD_FORMAT)System.Convert.ToUInt64(vmRecordProfile.cbbxFormat.Tag);
                    break;
            }

            try
            {
                // The warning icon is set only for type 1 profiles of at least 60 fps with a "WxH"
                // resolution. Example: "3840x2160" at 60 fps sets it to true, while "1920x1080" at
                // 60 fps or any other type sets it to false. A parse failure leaves the flag
                // unchanged.
                if (nType == 1 && tRecProfile != null && !string.IsNullOrWhiteSpace(tRecProfile.strResolution)
                    && tRecProfile.strResolution.Contains("x") && tRecProfile.nFPS >= 60)
                {
                    int nWidth = Convert.ToInt32(tRecProfile.strResolution.Split(new char[] { 'x' })[0]);
                    int nHeight = Convert.ToInt32(tRecProfile.strResolution.Split(new char[] { 'x' })[1]);

                    bIsShowWaringIcon = (nWidth >= 3840) && !(nHeight < 2160);
                }
                else
                {
                    bIsShowWaringIcon = false;
                }
            }
            catch (Exception)
            {
            }

            return tRecProfile;
        }

        /// <summary>
        /// Runs the create, edit or delete flow for backup profiles. Nothing runs when
        /// vmRecordProfile is null. After the switch, an analytics event is sent through
        /// Ga4Controller whatever the outcome: a delete or edit detail for those actions, and the
        /// video setting detail otherwise.
        /// </summary>
        public bool BackupProfileAction(VideoSettingWindow.ProfileAction Action)
        {
            bool isSucceed = false;

            if (this.vmRecordProfile != null)
            {
                switch (Action)
                {
                    case VideoSettingWindow.ProfileAction.Create:
                        isSucceed = this.CreateNewBackupProfile();
                        break;
                    case VideoSettingWindow.ProfileAction.Edit:
                        isSucceed = this.EditBackupProfile();
                        break;
                    case VideoSettingWindow.ProfileAction.Delete:
                        // After a confirmed delete, the list is rebuilt and its first item
                        // selected. The stored BACKUP_PROFILE device setting is then cleared to an
                        // empty string.
                        if (this.RemoveCurrentBackupProfile())
                        {
                            this.RefreshBackupProfile();
                            this.cbbxStreamBackupProfile = this.obcStreamBackupProfile.First();
                            CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(
                                this.DeviceDisplayName,
                                REG_DEVICEINFO_ATTRIBUTE.BACKUP_PROFILE,
                                string.Empty,
                                string.Empty);
                            isSucceed = true;
                        }
                        break;
                }

                try
                {
                    GA_FUNCTION_DETIAL detial = GA_FUNCTION_DETIAL.RECORD_BACKUP_VIDEO_SETTING;
                    if (Action == VideoSettingWindow.ProfileAction.Delete)
                    {
                        detial = GA_FUNCTION_DETIAL.RECORD_BACKUP_VIDEO_DELETE;
                    }
                    else if (Action == VideoSettingWindow.ProfileAction.Edit)
                    {
                        detial = GA_FUNCTION_DETIAL.RECORD_BACKUP_VIDEO_EDIT;
                    }
                    
                    CControllayer.Singleton.Ga4Controller.SendGaFunction(
                        GA_FUNCTION_ACTION.RECORD,
                        detial,
                        -1, -1, "", "", -1, true);
                }
                catch (Exception e)
                {
                    DorteRo.DorviTecDebug.Log(e.Message);
                }
            }

            return isSucceed;
        }
        
        /// <summary>
        /// Like GetCurBackupProfile, but it also sets bIsSameWithStreamProfile and never returns
        /// null for lack of a selection. That flag is true only when an AirCast profile exists for
        /// type 0.
        /// </summary>
        public CREG_USER_PROFILE GetCurrentBackupProfile()
        {
            var profileInfo = new CREG_USER_PROFILE(false);
            int nInitType = 0;
            // With no selection or no Tag, nInitType stays 0. A non-numeric Tag, or a value
            // outside 0 to 2, is also turned into 0.
            if (cbbxStreamBackupProfile != null && cbbxStreamBackupProfile.Tag != null && !int.TryParse(cbbxStreamBackupProfile.Tag.ToString(), out nInitType))
            {
                nInitType = 0;
            }
            if (nInitType < 0 || nInitType > 2)
            {
                nInitType = 0;
            }
            if (nInitType == 1)                         //Video Recording/Screen Capture
            {
                profileInfo = this.GetCurRecProfile();
                profileInfo.bIsSameWithStreamProfile = false;
            }
            else if (nInitType == 0)                    //AirCast
            {
                profileInfo = this.GetCurAirProfile();
                if (profileInfo == null)
                {
                    profileInfo = this.GetCurRecProfile();
                    profileInfo.bIsSameWithStreamProfile = false;
                }
                else
                {
                    profileInfo.bIsSameWithStreamProfile = true;
                }
            }
            else
            {
                // Type 2 loads the named BACKUP profile and replaces its encoder with the stream
                // profile's selected encoder.
                profileInfo = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(
                                                        DeviceDisplayName,
                                                        cbbxStreamBackupProfile.Content.ToString(),
                                                        RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP);

                profileInfo.bIsSameWithStreamProfile = false;
                profileInfo.eEncoder = (GARVIDEX_ENCODE_TYPE)(uint)Convert.ToUInt64(vmStreamProfile.cbbxEncoder.Tag);
            }

            return profileInfo;
        }

        /// <summary>
        /// Builds a ProfileInfoViewModel in the BACKUP category from GetCurrentBackupProfile.
        /// </summary>
        private ProfileInfoViewModel GetCurrentProfileInfoForBackupViewModel(bool bIsEdit = false)
        {
            ProfileInfoViewModel vmProfileInfo = new ProfileInfoViewModel(this.DeviceDisplayName);

            CREG_USER_PROFILE stUserProfile = this.GetCurrentBackupProfile();
            if (!bIsEdit)
            {
                // When not editing, the profile is renamed "New Profile" so that it serves as the
                // starting point for a new backup profile rather than overwriting the current
                // one's name.
                stUserProfile.strProfileName = "New Profile";
            }

            vmProfileInfo.Category = RECentral.REGISTRY.CRegistryProfile.CATEGORY.BACKUP;
            vmProfileInfo.bIsEditMode = bIsEdit;
            vmProfileInfo.SetProfileWindow(stUserProfile);

            return vmProfileInfo;
        }

        #endregion stream backup profile
    }
}
