using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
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
    /// A device's record, stream, stream-quality and multi-stream profiles: the capture page's add/edit/delete
    /// buttons, the lists refreshed after a change, the profiles the setup guide creates, and what the page shows
    /// of the stream profile.
    /// </summary>
    public partial class DeviceInfoViewModel
    {
        // stream profiles and their custom qualities are kept under the software encoder, shared by all cards (SaveQualityProfileInfo)
        private const string STREAM_PROFILE_DEVICE = "@device:sw:{860BB310-5D01-11D0-BD3B-00A0C911CE86}\\{680D5FEE-EA3B-4D5C-A668-4180FCBB510A}";

        #region stream profile info (the page's labels)

        public string StreamResolutionInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strResolution; }
        }

        public string StreamFrameRateInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strFramRate; }
        }

        public string StreamVideoBitRateInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strVideoBitRate; }
        }

        public string StreamAudioBitRateInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strAudioBitRate; }
        }

        public string StreamAudioChannelInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strAudioChannel; }
        }

        public string StreamEncoderInfo
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strEncoder; }
        }

        public string StreamH264Profile
        {
            get { return vmStreamProfile == null ? "" : vmStreamProfile.strH264Profile; }
        }

        #endregion

        #region record profile

        public bool RecordProfileAction(VideoSettingWindow.ProfileAction Action, bool bIsSettingPage = false)
        {
            bool isSucceed = false;
            if (vmRecordProfile == null)
            {
                return false;
            }
            switch (Action)
            {
                case VideoSettingWindow.ProfileAction.Create:
                    isSucceed = CreateNewRecordProfile();
                    break;
                case VideoSettingWindow.ProfileAction.Edit:
                    isSucceed = EditRecordProfile(bIsSettingPage);
                    break;
                case VideoSettingWindow.ProfileAction.Delete:
                    if (RemoveCurrentRecordProfile())
                    {
                        RefreshRecordProfile(-1, true);
                        cbbxQuality = obcComboBoxQuality.FirstOrDefault();
                        SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.RECORD_PROFILE, string.Empty);
                        isSucceed = true;
                    }
                    break;
            }
            if (isSucceed && !bIsSettingPage)
            {
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO, true, true);
            }
            return isSucceed;
        }

        private bool CreateNewRecordProfile()
        {
            VideoSettingWindow dialog = new VideoSettingWindow(GetCurrentProfileInfoViewModel(false));
            dialog.Owner = Application.Current.MainWindow;
            dialog.eProfileAction = VideoSettingWindow.ProfileAction.Create;
            dialog.ViewModel.Category = CRegistryProfile.CATEGORY.RECORD;
            dialog.ViewModel.eProfileAction = VideoSettingWindow.ProfileAction.Create;
            dialog.ShowDialog();
            bool bOk = dialog.DialogResult == true;
            if (bOk)
            {
                string strName = dialog.ViewModel.strProfileName;
                CRecMain.Singleton.InvokeIfNecessary(false, () =>
                {
                    RefreshRecordProfile(-1, true);
                    SelectRecordProfile(strName);
                });
            }
            return bOk;
        }

        private bool RemoveCurrentRecordProfile()
        {
            if (cbbxQuality == null || cbbxQuality.Content == null)
            {
                return false;
            }
            string strName = cbbxQuality.Content.ToString();
            if (!ConfirmDeleteProfile(strName))
            {
                return false;
            }
            CRegistryManager.Singleton.RegProfileInfo.RemoveProfileInfo(DeviceDisplayName, strName, CRegistryProfile.CATEGORY.RECORD);
            return true;
        }

        private void SelectRecordProfile(string strName)
        {
            ComboBoxItemData item = obcComboBoxQuality.FirstOrDefault(x => x.Content != null && x.Content.ToString().Equals(strName, StringComparison.InvariantCultureIgnoreCase));
            if (item != null)
            {
                cbbxQuality = item;
            }
        }

        private bool ConfirmDeleteProfile(string strName)
        {
            MessageWindow oMessage = new MessageWindow(MessageWindow.MessageType.WARNING);
            oMessage.SetTitle(Application.Current.FindResource("LAB_DELETE_PROFILE").ToString());
            string strMessage;
            try
            {
                strMessage = string.Format(Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString(), strName);
            }
            catch (Exception)
            {
                strMessage = Application.Current.FindResource("LAB_SURETO_DELETE_PROFILE").ToString();
            }
            oMessage.SetMessageContent(strMessage, "");
            oMessage.SetBtn(MessageWindow.ButtonNum.TWO, Application.Current.FindResource("LAB_CANCEL").ToString(),
                Application.Current.FindResource("LAB_DELETE_CONFIRM").ToString());
            oMessage.Owner = Application.Current.MainWindow;
            return oMessage.ShowDialogEx() == MessageWindow.Button.CENTER;
        }

        public string CreateNewRecordProfileAuto(CREG_USER_PROFILE oProfile)
        {
            if (oProfile == null)
            {
                return string.Empty;
            }
            CREG_USER_PROFILE oNew = (CREG_USER_PROFILE)oProfile.Clone();
            string strBase = string.IsNullOrWhiteSpace(oNew.strProfileName) ? "Optimal Profile" : oNew.strProfileName;
            oNew.strProfileName = UniqueName(strBase, CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(DeviceDisplayName, CRegistryProfile.CATEGORY.RECORD));
            oNew.bOptimalProfile = true;
            CRegistryManager.Singleton.RegProfileInfo.SaveProfileInfo(DeviceDisplayName, oNew, CRegistryProfile.CATEGORY.RECORD);
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                RefreshRecordProfile(-1, true);
                SelectRecordProfile(oNew.strProfileName);
            });
            return oNew.strProfileName;
        }

        private static string UniqueName(string strBase, List<string> lstUsed)
        {
            string strName = strBase;
            for (int n = 2; lstUsed != null && lstUsed.Any(x => x.Equals(strName, StringComparison.InvariantCultureIgnoreCase)); n++)
            {
                strName = string.Format("{0} ({1})", strBase, n);
            }
            return strName;
        }

        public void UpdateProfile()
        {
            RefreshRecordProfile(-1, true);
            if (vmStreamProfile != null)
            {
                vmStreamProfile.UpdateStreamProfileList(DeviceDisplayName);
                vmStreamProfile.UpdateProfile();
            }
            RefreshStreamQualityProfile(true);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO, true, true);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);
        }

        public void UpdateHwEncode()
        {
            try
            {
                SUPPORT_PARAM sp = new SUPPORT_PARAM();
                sp.strDisplayName = DeviceDisplayName;
                if (CControllayer.Singleton.GetHwEncodeSupport(ref sp) && sp.dicHwEncodeSupport.Count > 0)
                {
                    eEncoder = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE)sp.dicHwEncodeSupport.First().Value;
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("UpdateHwEncode failed: {0}", ex.Message);
            }
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO, true, true);
        }

        public void UpdateDeviceInfo(bool bCheckDeviceState)
        {
            CREG_DEVICE_INFO devInfo = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName);
            if (devInfo == null)
            {
                return;
            }
            InitDeviceInfo_VideoInput_AudioInput(devInfo);
            InitDeviceInfo_RecordQuality(devInfo);
            InitDeviceInfo_BackupProfile(devInfo);
            InitDeviceInfo_StreamProfile(devInfo);
            InitDeviceInfo_ExternalVol(devInfo);
            if (bCheckDeviceState && (DeviceState == DeviceState.PREVIEWING || DeviceState == DeviceState.STREAM_PREVIEWING))
            {
                ReRunAction();
            }
        }

        #endregion

        #region stream profile

        public bool IsStreamLogin()
        {
            return vmStreamProfile != null && vmStreamProfile.IsStreamLogin();
        }

        public void UpdateAccessToken()
        {
            if (vmStreamProfile != null)
            {
                vmStreamProfile.UpdateAccessToken();
            }
        }

        public bool StreamProfileAdd()
        {
            if (vmStreamProfile == null)
            {
                return false;
            }
            StreamLoginWindow oWin = new StreamLoginWindow(DeviceDisplayName, null, StreamLoginViewModel.WindowCategory.ADD_STATE, IsScreenCapture);
            oWin.Owner = Application.Current.MainWindow;
            oWin.ShowDialog();
            if (oWin.eWindowDialogResult != StreamLoginWindow.WindowDialogResult.DONE)
            {
                return false;
            }
            vmStreamProfile.AddNewProfile(oWin.ViewModel.strProfileName);
            RefreshStreamQualityProfile(true);
            vmStreamProfile.UpdateProfile();
            UpdateStreamProfile(true);
            return true;
        }

        public bool StreamProfileEdit()
        {
            if (vmStreamProfile == null || cbbxStreamProfile == null || cbbxStreamProfile.Content == null)
            {
                return false;
            }
            string strProfileName = cbbxStreamProfile.Content.ToString();
            CREG_USER_PROFILE oProfileInfo = CRegistryManager.Singleton.RegProfileInfo.GetProfileInfo(DeviceDisplayName, strProfileName, CRegistryProfile.CATEGORY.STREAM);
            oProfileInfo.strProfileName = strProfileName;

            StreamLoginWindow oWin = new StreamLoginWindow(DeviceDisplayName, oProfileInfo, StreamLoginViewModel.WindowCategory.EDIT_STATE, IsScreenCapture);
            oWin.Owner = Application.Current.MainWindow;
            oWin.ShowDialog();
            bool bRet = false;
            if (oWin.eWindowDialogResult == StreamLoginWindow.WindowDialogResult.DONE)
            {
                vmStreamProfile.UpdateProfile();
                bRet = true;
            }
            else if (oWin.eWindowDialogResult == StreamLoginWindow.WindowDialogResult.DELETE)
            {
                vmStreamProfile.RemoveProfileEx(true);
                bRet = true;
            }
            UpdateStreamProfile(false);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true);
            return bRet;
        }

        public bool StreamProfileDelete()
        {
            if (vmStreamProfile == null || cbbxStreamProfile == null || cbbxStreamProfile.Content == null)
            {
                return false;
            }
            if (!ConfirmDeleteProfile(cbbxStreamProfile.Content.ToString()))
            {
                return false;
            }
            bool bRet = vmStreamProfile.RemoveProfileEx(true);
            UpdateStreamProfile(false);
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true);
            return bRet;
        }

        public void UpdateStreamProfile(bool bForceSelect)
        {
            if (vmStreamProfile == null)
            {
                return;
            }
            vmStreamProfile.UpdateStreamProfileList(DeviceDisplayName);
            if (bForceSelect || cbbxStreamProfile == null)
            {
                string strLast = CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedProfileName(DeviceDisplayName, CRegistryProfile.CATEGORY.STREAM);
                ComboBoxItemData item = obcStreamProfile == null ? null
                    : obcStreamProfile.FirstOrDefault(x => x.Content != null && x.Content.ToString().Equals(strLast, StringComparison.InvariantCultureIgnoreCase));
                if (item == null && obcStreamProfile != null)
                {
                    item = obcStreamProfile.FirstOrDefault();
                }
                if (item != null && item != cbbxStreamProfile)
                {
                    cbbxStreamProfile = item;
                }
            }
            OnPropertyChanged("obcStreamProfile");
            OnPropertyChanged("cbbxStreamProfile");
            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);
        }

        public void UpdateStreamProfileEx()
        {
            UpdateStreamProfile(false);
            RefreshStreamQualityProfile(true);
        }

        #endregion

        #region stream quality profile

        public bool StreamProfileAction(VideoSettingWindow.ProfileAction Action)
        {
            if (cbbxStreamProfile == null || cbbxStreamProfile.Content == null)
            {
                return false;
            }
            string strStreamProfile = cbbxStreamProfile.Content.ToString();
            bool isSucceed = false;
            switch (Action)
            {
                case VideoSettingWindow.ProfileAction.Create:
                case VideoSettingWindow.ProfileAction.Edit:
                    {
                        bool bEdit = Action == VideoSettingWindow.ProfileAction.Edit;
                        ProfileInfoViewModel vmQuality = new ProfileInfoViewModel(DeviceDisplayName);
                        vmQuality.Category = CRegistryProfile.CATEGORY.STREAMQUALITY;
                        vmQuality.StreamProfileName = strStreamProfile;
                        vmQuality.bIsEditMode = bEdit;
                        vmQuality.SetProfileWindow(GetCurAirProfile());
                        VideoSettingWindow dialog = new VideoSettingWindow(vmQuality);
                        dialog.Owner = Application.Current.MainWindow;
                        dialog.eProfileAction = Action;
                        dialog.ViewModel.eProfileAction = Action;
                        string strPrevName = dialog.ViewModel.strProfileName;
                        dialog.ShowDialog();
                        isSucceed = dialog.DialogResult == true;
                        if (isSucceed)
                        {
                            if (bEdit && !string.Equals(strPrevName, dialog.ViewModel.strProfileName))
                            {
                                CRegistryManager.Singleton.RegProfileInfo.RemoveQualityProfileInfo(STREAM_PROFILE_DEVICE, strStreamProfile, strPrevName);
                            }
                            SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, dialog.ViewModel.strProfileName, strStreamProfile);
                            RefreshStreamQualityProfile(true);
                        }
                    }
                    break;
                case VideoSettingWindow.ProfileAction.Delete:
                    if (cbbxStreamQualityProfile != null && cbbxStreamQualityProfile.Content != null && IsStreamQualitySelf
                        && ConfirmDeleteProfile(cbbxStreamQualityProfile.Content.ToString()))
                    {
                        CRegistryManager.Singleton.RegProfileInfo.RemoveQualityProfileInfo(STREAM_PROFILE_DEVICE, strStreamProfile, cbbxStreamQualityProfile.Content.ToString());
                        SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_PROFILE, string.Empty, strStreamProfile);
                        SaveRegValue(REG_DEVICEINFO_ATTRIBUTE.STREAM_QUALITY_INDEX, 0, strStreamProfile);
                        RefreshStreamQualityProfile(true);
                        isSucceed = true;
                    }
                    break;
            }
            if (isSucceed)
            {
                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO, true, true);
            }
            return isSucceed;
        }

        public void RefreshStreamQualityProfile(bool bSelect)
        {
            if (obcStreamQualityProfile == null)
            {
                obcStreamQualityProfile = new System.Collections.ObjectModel.ObservableCollection<ComboBoxItemData>();
            }
            ComboBoxItemData oldSelected = cbbxStreamQualityProfile;
            m_cbbxStreamQualityProfile = null;
            obcStreamQualityProfile.Clear();
            if (cbbxStreamProfile == null || cbbxStreamProfile.Content == null)
            {
                OnPropertyChanged("cbbxStreamQualityProfile");
                return;
            }
            string strStreamProfile = cbbxStreamProfile.Content.ToString();
            int nSelectIndex = UpdateStreamQualityProfile();
            ComboBoxItemData selectedStandard = m_cbbxStreamQualityProfile;
            m_cbbxStreamQualityProfile = null;

            List<string> lstCustom = CRegistryManager.Singleton.RegProfileInfo.GetCustomQualityProfileNameList(STREAM_PROFILE_DEVICE, strStreamProfile);
            foreach (string strName in lstCustom)
            {
                obcStreamQualityProfile.Add(new ComboBoxItemData() { Content = strName, Tag = (int)STREAM_QUALITY.STREAM_QUALITY_SELF });
            }

            ComboBoxItemData toSelect = selectedStandard;
            if (nSelectIndex >= 0)
            {
                string strLastQuality = CRegistryManager.Singleton.RegProfileInfo.GetLastSelectedStreamQualityProfileName(DeviceDisplayName, strStreamProfile);
                toSelect = obcStreamQualityProfile.FirstOrDefault(x => (int)STREAM_QUALITY.STREAM_QUALITY_SELF == Convert.ToInt32(x.Tag)
                    && x.Content != null && x.Content.ToString().Equals(strLastQuality, StringComparison.InvariantCultureIgnoreCase));
                if (toSelect == null && nSelectIndex < obcStreamQualityProfile.Count)
                {
                    toSelect = obcStreamQualityProfile[nSelectIndex];
                }
            }
            if (!bSelect && oldSelected != null)
            {
                toSelect = obcStreamQualityProfile.FirstOrDefault(x => Equals(x.Content, oldSelected.Content)) ?? toSelect;
            }
            cbbxStreamQualityProfile = toSelect ?? obcStreamQualityProfile.FirstOrDefault();
            OnPropertyChanged("obcStreamQualityProfile");
        }

        public CREG_USER_PROFILE GetQualityProfile(STREAM_SERVICE eService, STREAM_QUALITY eQuality)
        {
            STREAM_QUALITY_PARAM objStreamQualityParam = new STREAM_QUALITY_PARAM();
            objStreamQualityParam.strDisplayName = DeviceDisplayName;
            objStreamQualityParam.eServiceName = eService;
            objStreamQualityParam.eReqLv = eQuality;
            objStreamQualityParam.bIsScreenCapture = IsScreenCapture;
            object oSignal = objStreamQualityParam;
            if (CControllayer.Singleton.GetCommand(CTRL_CMD.GET_STREAM_QUALITY, ref oSignal)
                && oSignal is STREAM_QUALITY_PARAM oRet && oRet.objRetQuality != null)
            {
                return (CREG_USER_PROFILE)oRet.objRetQuality.Clone();
            }
            CREG_USER_PROFILE oDefault = new CREG_USER_PROFILE(false);
            oDefault.eStreamService = eService;
            oDefault.eStreamQuality = eQuality;
            return oDefault;
        }

        public string CreateNewStreamQualityProfileAuto(STREAM_SERVICE eService, string strStreamProfileName, string strResolution, int nFps)
        {
            CREG_USER_PROFILE oQuality = GetQualityProfile(eService, STREAM_QUALITY.NORMAL);
            oQuality.strResolution = strResolution;
            oQuality.nFPS = nFps;
            string[] wh = (strResolution ?? "").Split('x');
            int nWidth, nHeight;
            if (wh.Length == 2 && int.TryParse(wh[0], out nWidth) && int.TryParse(wh[1], out nHeight))
            {
                oQuality.nVideoBitrate = (int)Math.Round(dBaseVideoBitrateValue * nWidth * nHeight * nFps / 60.0);
            }
            oQuality.eStreamService = eService;
            oQuality.eStreamQuality = STREAM_QUALITY.STREAM_QUALITY_SELF;
            oQuality.strProfileName = UniqueName(string.Format("{0}@{1}p", strResolution, nFps),
                CRegistryManager.Singleton.RegProfileInfo.GetCustomQualityProfileNameList(STREAM_PROFILE_DEVICE, strStreamProfileName));
            CRegistryManager.Singleton.RegProfileInfo.SaveQualityProfileInfo(DeviceDisplayName, strStreamProfileName, oQuality);
            return oQuality.strProfileName;
        }

        #endregion

        #region multi-stream profile

        public void RefreshMultiStreamProfile(string strProfileName)
        {
            if (Model == null)
            {
                return;
            }
            List<string> lstNames = CRegistryManager.Singleton.RegProfileInfo.ListMultiStreamProfileName(DeviceDisplayName);
            Model.obcMultiStreamProfile.Clear();
            foreach (string strName in lstNames)
            {
                Model.obcMultiStreamProfile.Add(new ComboBoxItemData() { Content = strName, Tag = strName });
            }

            string strSelect = strProfileName;
            if (string.IsNullOrWhiteSpace(strSelect))
            {
                object objSaved = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.MULTI_STREAM_PROFILE_NAME);
                strSelect = objSaved == null ? "" : objSaved.ToString();
            }
            ComboBoxItemData item = Model.obcMultiStreamProfile.FirstOrDefault(x => x.Content.ToString().Equals(strSelect, StringComparison.InvariantCultureIgnoreCase))
                ?? Model.obcMultiStreamProfile.FirstOrDefault();
            Model.cbbxMultiStreamProfile = null;
            if (item != null)
            {
                cbbxMultiStreamProfile = item;
            }
            else
            {
                oMultiStreamItemList.Clear();
                OnPropertyChanged("cbbxMultiStreamProfile");
            }
            OnPropertyChanged("obcMultiStreamProfile");
        }

        #endregion
    }
}
