/*
 * Maps settings in a window-layout dialog onto the live MDI child window and its capture device,
 * and reports the results back to the dialog. Size and position go through m_tcUICoordinate:
 * getters turn the child's container values into rounded UI integers, and setters reverse them,
 * clamp them and push them back with UpdateMdiChild. Every size or position getter also records a
 * snapshot into the Temp* properties, so simply reading WinWidth, WinHeight, WinTop or WinLeft
 * changes state. Decoder, HDR-to-SDR luminance, buffering and DXVA settings go to CControllayer,
 * the registry, or the device view model held in m_vmDevInfo. The active device is picked by
 * CRecMain.Singleton.SupportPIP, using either the MDI child's DeviceDisplayName or
 * m_strSingleDisplayName.
 */
using Controllayer;
using Controllayer.GraphManagerParam;
using HCControlLibrary;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Windows.Media;
using VIEW.WINDOW;
using System.Windows;
using System.Windows.Controls;
using VIEW.MDI;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class CMdiSettingDialogViewModel
        : ViewModel
        , IDisposable
    {
        /// <summary>
        /// Applies a newly chosen video format to the device, saves it to the registry and restarts
        /// the preview so the change shows.
        /// </summary>
        private void OnDecoderChanged(uint nDecoder)
        {
            // If GetVideoFormat fails, nOldVal is not trusted and the change is always applied,
            // even if the format is already the same.
            uint nOldVal = 0;
            // Returns early when the device already uses the requested format, which avoids a
            // needless preview restart.
            if(CControllayer.Singleton.GetVideoFormat(DisplayName, ref nOldVal)) {
                if(nOldVal == nDecoder)
                    return;
            }
            CAVerDebug.Log("[TestDecoder] [OnDecoderChanged] nDecoder = {0}", nDecoder);

            // SupportPIP is passed through, so the control layer knows which mode the format is
            // meant for.
            CControllayer.Singleton.SetVideoFormat(DisplayName, nDecoder, CRecMain.Singleton.SupportPIP);

            // In PIP mode only the PIP format key is written. The plain VIDEO_FORMAT key stays as
            // it was.
            if (CRecMain.Singleton.SupportPIP == true)
            {
                // A 10-bit format is never stored as the PIP format. The PIP key keeps its earlier
                // value in that case.
                if(false == CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder))) {
                    RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP, nDecoder);
                }
            }
            else
            {
                // In single mode the plain format key is always saved. The PIP key is then written
                // too, but only for formats that are not 10-bit.
                RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT, nDecoder);

                if(false == CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder))) {
                    RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP, nDecoder);
                }
            }
            // The preview restarts only after the format has been set, so the new stream uses it.
            // The order is blank first, then preview.
            if (CRecMain.Singleton.SupportPIP == true)
            {
                if (m_MdiChild.ViewModel != null) {
                    m_MdiChild.ViewModel.StartBlank();
                    m_MdiChild.ViewModel.StartPreview();
                }
            }
            else
            {
                // With no device view model in single mode, the format is stored but the preview
                // is not restarted.
                if (m_vmDevInfo != null)
                {
                    m_vmDevInfo.StartBlank(true);
                    // A nRecAirMultiAir of zero selects the normal preview. Any other value
                    // restarts the stream preview instead.
                    if(m_vmDevInfo.nRecAirMultiAir == 0) {
                        m_vmDevInfo.StartPreview(false);
                    } else {
                        m_vmDevInfo.StartStreamPreview(false);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the device's source-video text into SourceInfo, but only when it differs from the
        /// current value. It also colours the text by its first character.
        /// </summary>
        private void UpdateSourceInfo()
        {
            try
            {
                if (m_vmDevInfo != null && this.SourceInfo != m_vmDevInfo.SourceVideoInfo)
                {
                    // Text that does not start with a digit turns the foreground red. Char.IsDigit
                    // throws on an empty or null string; the catch below logs that, and SourceInfo
                    // is then left unchanged.
                    if (!Char.IsDigit(m_vmDevInfo.SourceVideoInfo, 0))
                    {
                        // The foreground brush is set through InvokeIfNecessary rather than
                        // assigned directly on the calling thread.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            oForegroundColor = Brushes.Red;
                        });
                    }
                    else
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            oForegroundColor = (SolidColorBrush)(new BrushConverter().ConvertFrom("#FFA39F9E"));
                        });
                    }

                    // SourceInfo is updated after the colour is queued, so both are in step for
                    // the next comparison above.
                    this.SourceInfo = m_vmDevInfo.SourceVideoInfo;
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error : " + ex.Message);
            }
        }

        /// <summary>
        /// Attaches this dialog to the device view model for DisplayName. It re-hooks
        /// OnSourceChanged and copies HDR, colour-depth and audio-channel values from that model.
        /// </summary>
        public void InitDevInfoViewModel(bool bIsNeedUpdate = true)
        {
            if (m_vmDevInfo != null)
            {
                // Unhooking before the lookup matters because GetDevInfoViewModel may return the
                // same instance again. Without the -=, that instance would call OnSourceChanged
                // twice on each source change.
                m_vmDevInfo.OnSourceChanged -= OnSourceChanged;
                m_vmDevInfo = null;
            }

            m_vmDevInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(DisplayName);
            if (m_vmDevInfo != null)
            {
                // Callers can pass false to attach without refreshing SourceInfo and its colour
                // yet.
                if(bIsNeedUpdate) {
                    UpdateSourceInfo();
                }

                // bNotHdrMode is the inverse of the device's auto-record HDR check. For example, a
                // check of true gives false.
                this.bNotHdrMode = (m_vmDevInfo.bIsAutoRecordHdrCheck == true) ? false : true;

                m_vmDevInfo.OnSourceChanged += OnSourceChanged;
                // The device model gets a back reference to this dialog view model.
                m_vmDevInfo.MdiViewModel = this;

                this.bIsHdr = m_vmDevInfo.bIsHdr;
                this.nColorDepth = m_vmDevInfo.nColorDepth;
                this.nAudioChannel = m_vmDevInfo.nAudioChannel;
            }
            // Both notifications fire even when no device model was found, so bound controls still
            // refresh.
            OnPropertyChanged("bHasScaler");
            OnPropertyChanged("IsSourceInfoManual");
        }

        /// <summary>
        /// Same attach sequence as InitDevInfoViewModel, but keyed by m_strSingleDisplayName. It
        /// does not copy bIsHdr, nColorDepth or nAudioChannel, and it raises only
        /// IsSourceInfoManual.
        /// </summary>
        public void InitSingleDevInfoViewModel(bool bIsNeedUpdate = true)
        {
            if (m_vmDevInfo != null)
            {
                m_vmDevInfo.OnSourceChanged -= OnSourceChanged;
                m_vmDevInfo = null;
            }

            m_vmDevInfo = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(this.m_strSingleDisplayName);
            if (m_vmDevInfo != null)
            {
                if (bIsNeedUpdate)
                {
                    UpdateSourceInfo();
                }

                this.bNotHdrMode = (m_vmDevInfo.bIsAutoRecordHdrCheck == true) ? false : true;

                m_vmDevInfo.OnSourceChanged += OnSourceChanged;
                m_vmDevInfo.MdiViewModel = this;
            }
            OnPropertyChanged("IsSourceInfoManual");
        }

        /// <summary>
        /// Returns the existing colour model without creating it. It gives null if InitColorSetting
        /// has not run yet, or if neither colour range nor colour control is enabled.
        /// </summary>
        public ColorAdjustmentViewModel ColorSettingWithoutInit
        {
            get {
                if(m_ColorSetting != null) {
                    if(m_ColorSetting.bEnableColorRange == true || m_ColorSetting.bEnableColorCtrl == true) {
                        return m_ColorSetting;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Unlike ColorSettingWithoutInit, this getter calls InitColorSetting first and then reads
        /// m_ColorSetting directly. It returns null when neither colour range nor colour control is
        /// enabled.
        /// </summary>
        public ColorAdjustmentViewModel ColorSetting
        {
            get
            {
                InitColorSetting();
                if (m_ColorSetting.bEnableColorRange == true || m_ColorSetting.bEnableColorCtrl == true)
                {
                    return m_ColorSetting;
                } else 
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The setter expects a non-null dialog, because it sets the dialog's ViewModel straight
        /// away.
        /// </summary>
        public ColorAdjustmentDialog ColorSettingDialog
        {
            get { return m_ColorSettingDialog; }
            set { 
                m_ColorSettingDialog = value;
                // The dialog gets whatever ColorSetting returns, so its ViewModel can be null when
                // colour features are off.
                m_ColorSettingDialog.ViewModel = ColorSetting;
                // Sets bForceOnceUpdate so a later refresh is forced once for the newly attached
                // dialog.
                bForceOnceUpdate = true;
            }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public bool EnablePosReset
        {
            get
            {
                return m_bEnablePosReset;
            }
            set
            {
                if (value == m_bEnablePosReset)
                {
                    return;
                }
                m_bEnablePosReset = value;

                this.OnPropertyChanged("EnablePosReset");
            }
        }

        /// <summary>
        /// Same change-only notification as EnablePosReset, for the web position reset flag.
        /// </summary>
        public bool EnableWebPosReset
        {
            get
            {
                return m_bEnableWebPosReset;
            }
            set
            {
                if (value == m_bEnableWebPosReset)
                {
                    return;
                }

                m_bEnableWebPosReset = value;
                this.OnPropertyChanged("EnableWebPosReset");
            }
        }

        /// <summary>
        /// Copies all four edges into the destination through ref, so the caller's own field is
        /// updated rather than a local copy.
        /// </summary>
        private void CopyRectClipBolder(InfoTracker.RECT rectSrc, ref InfoTracker.RECT rectDst)
        {
            rectDst.Top = rectSrc.Top;
            rectDst.Bottom = rectSrc.Bottom;
            rectDst.Left = rectSrc.Left;
            rectDst.Right = rectSrc.Right;
        }

        /// <summary>
        /// Records snapshot values that are taken from the width getter. The clip snapshot (width
        /// plus the UI clip rectangle) is recorded only while no clip edge is being set, unless
        /// bForce is true.
        /// </summary>
        private void SaveTempWinWidthForMirrorClip(int nWidth, bool bForce = false)
        {
            if ((SetClipLeft == false && SetClipRight == false && SetClipTop == false && SetClipBottom == false) || bForce == true)
            {
                TempWinWidthForClip = nWidth;
                CopyRectClipBolder(m_stClipRectForUI, ref TempClipBolderForUI);
            }
            // The mirror status is captured only while no mirror change is in progress, so it
            // keeps the value from before that change.
            if (SetMirrorStatus == false)
            {
                TempMirrorStatus = eMirrorStatus;
            }
            // The mirror width snapshot is updated on every call, whatever the clip or mirror
            // flags are.
            TempWinWidthForMirror = nWidth;
        }

        /// <summary>
        /// Width in UI units: the child's container width goes through TransformX and is rounded.
        /// Reading it also refreshes the width snapshots.
        /// </summary>
        public int WinWidth
        {
            get
            {
                if (m_MdiChild != null)
                {
                    try
                    {
                        int val = 0;
                        double width = 0;

                        // Math.Round comes before Convert.ToInt32, so a value such as 639.6
                        // becomes 640 rather than being cut down.
                        width = Math.Round(m_tcUICoordinate.TransformX(m_MdiChild.Width));
                        val = Convert.ToInt32(width);
                        SaveTempWinWidthForMirrorClip(val);

                        return val;
                    }
                    catch
                    {
                    }
                }

                return 0;
            }
            // Negative values, and the case where there is no child or container, are ignored
            // without notice.
            set
            {
                if (value < 0 || m_MdiChild == null || m_MdiChild.Container == null)
                {
                    return;
                }

                // The UI value is reversed into container units. All size limits below act on
                // dVal.
                double dVal = m_tcUICoordinate.ReverseX(value);

                // Clamping and keep-ratio logic run only in normal edits. While recovering, or
                // while a left/right clip edge or the mirror status is being set, the raw width is
                // applied in the else branch instead.
                if (this.bIsRecoverFlagOn == false && this.SetClipLeft == false && this.SetClipRight == false && this.SetMirrorStatus == false)
                {
                    if (WinLeft < MinWinLeft)
                    {
                        // The window is pulled back inside the allowed left edge before resizing.
                        this.WinLeft = this.MinWinLeft;
                    }

                    if (WinTop < 0)
                    {
                        // The MinWinTop setter ignores its value and only raises a notification,
                        // so this assignment refreshes bindings and does not move the window.
                        this.MinWinTop = this.MinWinTop;
                    }


                    // With keep ratio on, the width is turned into a height through m_dCurRatio.
                    // For example, 1600 at a 16:9 ratio gives a height of 900.
                    if (this.KeepRatio == true)
                    {
                        double dRatio = m_dCurRatio, dTempH;
                        dTempH = (dVal / dRatio);
                        
                        if(dVal >= MaxWinWidth)
                        {
                            // If the request is past the maximum width and its height would also
                            // be past the maximum height, nothing changes. This exits before
                            // CheckPosIsChanged and before the notifications.
                            if(dTempH >= MaxWinHeight)
                            {
                                return;
                            }
                            // The width is pinned to the maximum and the height follows the ratio.
                            // For example, a maximum of 1920 at 16:9 gives a height of 1080.
                            m_MdiChild.Width = MaxWinWidth;
                            m_MdiChild.Height = m_MdiChild.Width / dRatio;
                        }
                        else
                        {
                            double dTempW, dTemp2H;
                            // The height is clamped between 24 and MaxWinHeight, and the width is
                            // then rebuilt from it. So the width applied can differ from the one
                            // requested: 20 at 16:9 gives a height of 11.25, which is raised to
                            // 24, giving a width of about 42.7.
                            if(dTempH > MaxWinHeight)
                            {
                                dTemp2H = MaxWinHeight;
                            }
                            else if(dTempH < 24)
                            {
                                dTemp2H = 24;
                            } 
                            else
                            {
                                dTemp2H = dTempH;
                            }
                            dTempW = dTemp2H * dRatio;

                            m_MdiChild.Width = dTempW;
                            m_MdiChild.Height = dTemp2H;
                        }

                        // After the height changes, the top edge is pulled back if it now lies
                        // past the lower limit.
                        if (WinTop > MaxWinTop)
                        {
                            this.WinTop = this.MaxWinTop;
                        }
                    }
                    else
                    {
                        // Without keep ratio, only the width changes, clamped to the range from 24
                        // to MaxWinWidth.
                        if (dVal < 24)
                        {
                            m_MdiChild.Width = 24;
                        }
                        else if (dVal > MaxWinWidth)
                        {
                            m_MdiChild.Width = MaxWinWidth;
                        }
                        else
                        {
                            m_MdiChild.Width = dVal;
                        }
                    }

                    // A wider window can push its left edge past the limit, so it is clamped here
                    // before the child is updated.
                    if (WinLeft > MaxWinLeft)
                    {
                        WinLeft = MaxWinLeft;
                    }

                    m_MdiChild.UpdateMdiChild();

                    // Height and all position limits are notified because a width change can move
                    // each of them.
                    OnPropertyChanged("WinHeight");
                    OnPropertyChanged("WinWidth");
                    OnPropertyChanged("MinWinTop");
                    OnPropertyChanged("MinWinLeft");
                    OnPropertyChanged("MaxWinTop");
                    OnPropertyChanged("MaxWinLeft");
                }
                else
                {
                    // In recovery, clip or mirror mode, the width is applied exactly as given,
                    // with no clamping or ratio handling.
                    m_MdiChild.Width = dVal;
                    m_MdiChild.UpdateMdiChild();
                    OnPropertyChanged("WinWidth");
                }
                // Runs for both branches, so every width change, clamped or raw, is checked for a
                // position change.
                CheckPosIsChanged();
            }
        }

        /// <summary>
        /// The 24-unit minimum used by the width setter, shown in UI units. The setter ignores its
        /// value and only raises a notification.
        /// </summary>
        public int MinWinWidth
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return Convert.ToInt32(m_tcUICoordinate.TransformX(24));
                }
                return 0;
            }
            set
            {
                OnPropertyChanged("MinWinWidth");
            }
        }

        /// <summary>
        /// The maximum width is the container's actual width times nMaxZoomSize, in UI units. For
        /// example, a width of 960 with a zoom of 2 gives 1920 before the transform.
        /// </summary>
        public int MaxWinWidth
        {
            get
            {
                if (m_MdiChild != null && m_MdiChild.Container != null)
                {
                    return Convert.ToInt32(m_tcUICoordinate.TransformX(m_MdiChild.Container.ActualWidth * CRecMain.Singleton.nMaxZoomSize));
                }

                return 0;
            }
            // The setter only raises a notification, so bindings re-read the getter.
            set
            {
                OnPropertyChanged("MaxWinWidth");
            }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public bool bShowDevLimitMsg
        {
            get { return m_bShowDevLimitMsg; }
            set
            {
                if (m_bShowDevLimitMsg == value)
                {
                    return;
                }

                m_bShowDevLimitMsg = value;

                OnPropertyChanged("bShowDevLimitMsg");
            }
        }

        /// <summary>
        /// Tells whether the HDR-to-SDR luminance control should be shown. It only checks whether
        /// the matching luminance getter succeeds; the luminance value itself is ignored.
        /// </summary>
        public bool bShowHdrLight
        {
            get
            {
                try
                {
                    uint nDecoder = 0;
                    string strDevName = "";
                    uint nMaxLight = 0;

                    // In single mode, the control is shown only when the single decoder combo
                    // exists and bIsHdr is true. The decoder Tag then chooses between the 10-bit
                    // path and the hdr2sdr path.
                    if (!CRecMain.Singleton.SupportPIP)
                    {
                        if (m_cbbxSingleDecoder != null && bIsHdr)
                        {
                            nDecoder = Convert.ToUInt32(m_cbbxSingleDecoder.Tag);
                            if (CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder)))
                            {
                                //for 10bit hdr case
                                if (!CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(this.m_strSingleDisplayName))
                                {
                                    strDevName = this.m_strSingleDisplayName;
                                }
                                else if (m_MdiChild != null && CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(m_MdiChild.DeviceDisplayName))
                                {
                                    strDevName = m_MdiChild.DeviceDisplayName;
                                }
                                else
                                {
                                    return false;
                                }

                                if (m_vmDevInfo != null)
                                {
                                    // With auto-record HDR checked, the control stays hidden
                                    // unless the preview is currently in HDR.
                                    if (m_vmDevInfo.bIsAutoRecordHdrCheck == true && m_vmDevInfo.bIsCurrentHdrPreview == false)
                                    {
                                        return false;
                                    }
                                }

                                // The value 3000 only fills the ref argument before the call.
                                nMaxLight = 3000;
                                if (CControllayer.Singleton.GetHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                //for using hdr2sdr
                                if (!CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(this.m_strSingleDisplayName))
                                {
                                    strDevName = this.m_strSingleDisplayName;
                                }
                                else if (m_MdiChild != null && CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(m_MdiChild.DeviceDisplayName))
                                {
                                    strDevName = m_MdiChild.DeviceDisplayName;
                                }
                                else
                                {
                                    return false;
                                }

                                nMaxLight = 3000;
                                if (CControllayer.Singleton.GetDeviceHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // In PIP mode the decoder is not consulted. Only bIsHdr and the
                        // device-level hdr2sdr getter decide, with the name taken from the MDI
                        // child.
                        if (bIsHdr)
                        {
                            if (!CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(this.m_strSingleDisplayName))
                            {
                                strDevName = this.m_strSingleDisplayName;
                            }
                            else if (m_MdiChild != null && CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(m_MdiChild.DeviceDisplayName))
                            {
                                strDevName = m_MdiChild.DeviceDisplayName;
                            }
                            else
                            {
                                return false;
                            }

                            nMaxLight = 3000;
                            if (CControllayer.Singleton.GetDeviceHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// hdr to sdr max Luminance value
        /// </summary>
        public int nHdrLight
        {
            // Reads the current maximum luminance from the control layer, using the same
            // device-name rule as bShowHdrLight. It returns 3000 when there is no name or the read
            // fails.
            get
            {
                string strDevName = "";

                if (!CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(this.m_strSingleDisplayName))
                {
                    strDevName = this.m_strSingleDisplayName;
                }
                else if (m_MdiChild != null && CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(m_MdiChild.DeviceDisplayName))
                {
                    strDevName = m_MdiChild.DeviceDisplayName;
                }
                else
                {
                    return 3000; //by default
                }
                uint nMaxLight = 3000;
                uint nDecoder = 0;

                try
                {
                    // The decoder comes from the single combo in single mode and from the PIP
                    // combo in PIP mode. A missing Tag or a failed conversion leaves it at 0.
                    if (!CRecMain.Singleton.SupportPIP && m_cbbxSingleDecoder != null && m_cbbxSingleDecoder.Tag != null)
                    {
                        nDecoder = Convert.ToUInt32(m_cbbxSingleDecoder.Tag);
                    } 
                    else if (CRecMain.Singleton.SupportPIP && m_cbbxDecoder != null && m_cbbxDecoder.Tag != null)
                    {
                        nDecoder = Convert.ToUInt32(m_cbbxDecoder.Tag);
                    }
                }
                catch { }

                // Decoder 0 is checked like any other value, so a missing Tag can still pick
                // either branch, depending on what Is10bitVideoFormat says about 0.
                if (CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder)))
                {
                    //for 10bit hdr case
                    if (CControllayer.Singleton.GetHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                    {
                        return (Int32)nMaxLight;
                    } 
                }
                else
                {
                    //for using hdr2sdr
                    if (CControllayer.Singleton.GetDeviceHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                    {
                        return (Int32)nMaxLight;
                    }
                }

                return 3000; //by default
            }
            // Writes a new maximum luminance through the 10-bit or hdr2sdr setter that matches the
            // current decoder. It returns quietly when no device name or decoder Tag is available.
            set
            {
                string strDevName = "";

                if (!CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(this.m_strSingleDisplayName))
                {
                    strDevName = this.m_strSingleDisplayName;
                }
                else if (m_MdiChild != null && CRecMain.Singleton.SupportPIP && !String.IsNullOrWhiteSpace(m_MdiChild.DeviceDisplayName))
                {
                    strDevName = m_MdiChild.DeviceDisplayName;
                }
                else
                {
                    return;
                }

                uint nMaxLight = 3000;

                uint nDecoder = 0;

                if (!CRecMain.Singleton.SupportPIP && m_cbbxSingleDecoder != null && m_cbbxSingleDecoder.Tag != null)
                {
                    nDecoder = Convert.ToUInt32(m_cbbxSingleDecoder.Tag);
                    if (CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder)))
                    {
                        //for 10bit hdr case
                        if (CControllayer.Singleton.GetHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                        {
                            // m_nHdrLight takes the value before the set call, so it holds the new
                            // value even if SetHdrToSdrMaxLuminance then fails. The notification
                            // fires only on success.
                            m_nHdrLight = value;
                            // The cast to UInt32 wraps negative values in an unchecked context: -1
                            // becomes 4294967295.
                            if (CControllayer.Singleton.SetHdrToSdrMaxLuminance(strDevName, (UInt32)m_nHdrLight))
                            {
                                OnPropertyChanged("nHdrLight");
                                return;
                            }
                        }
                    }
                    else
                    {
                        //for using hdr2sdr
                        if (CControllayer.Singleton.GetDeviceHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                        {
                            m_nHdrLight = value;
                            if (CControllayer.Singleton.SetDeviceHdrToSdrMaxLuminance(strDevName, (UInt32)m_nHdrLight))
                            {
                                OnPropertyChanged("nHdrLight");
                                return;
                            }
                        }
                    }
                }
                else if (CRecMain.Singleton.SupportPIP && m_cbbxDecoder != null && m_cbbxDecoder.Tag != null)
                {
                    nDecoder = Convert.ToUInt32(m_cbbxDecoder.Tag);
                    if (CControllayer.Singleton.Is10bitVideoFormat((AVER_VIDEO_FORMAT)Convert.ToUInt32(nDecoder)))
                    {
                        //for 10bit hdr case
                        if (CControllayer.Singleton.GetHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                        {
                            m_nHdrLight = value;
                            if (CControllayer.Singleton.SetHdrToSdrMaxLuminance(strDevName, (UInt32)m_nHdrLight))
                            {
                                OnPropertyChanged("nHdrLight");
                                return;
                            }
                        }
                    }
                    else
                    {
                        //for using hdr2sdr
                        if (CControllayer.Singleton.GetDeviceHdrToSdrMaxLuminance(strDevName, ref nMaxLight))
                        {
                            m_nHdrLight = value;
                            if (CControllayer.Singleton.SetDeviceHdrToSdrMaxLuminance(strDevName, (UInt32)m_nHdrLight))
                            {
                                OnPropertyChanged("nHdrLight");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These Temp* auto-properties hold the snapshots that the size and position getters record
        /// through the SaveTemp* helpers. The *ForClip values are recorded only when no clip edge
        /// is being set, and the *ForMirror values on every read.
        /// </summary>
        public int TempWinHeightForClip
        {
            set;get;
        }

        public int TempWinWidthForClip
        {
            set;get;
        }

        public int TempWinTopForClip
        {
            set;get;
        }

        public int TempWinLeftForClip
        {
            set;get;
        } 
        
        public int TempWinWidthForMirror
        {
            set;get;
        }

        public int TempWinHeightForMirror
        {
            set;get;
        }

        public int TempWinTopForMirror
        {
            set;get;
        }

        public int TempWinLeftForMirror
        {
            set;get;
        }

        /// <summary>
        /// Mirror status captured while SetMirrorStatus is false, so it keeps the status from
        /// before a mirror change starts.
        /// </summary>
        public AVER_VIDEO_MIRROR_STATUS TempMirrorStatus
        {
            set;get;
        }

        /// <summary>
        /// Height counterpart of SaveTempWinWidthForMirrorClip, with the same clip, force and
        /// mirror-status rules.
        /// </summary>
        private void SaveTempWinHeightForMirrorClip(int nHeight, bool bForce = false)
        {
            if ((SetClipLeft == false && SetClipRight == false && SetClipTop == false && SetClipBottom == false) || bForce == true)
            {
                TempWinHeightForClip = nHeight;
                CopyRectClipBolder(m_stClipRectForUI, ref TempClipBolderForUI);
            }
            if (SetMirrorStatus == false)
            {
                TempMirrorStatus = eMirrorStatus;
            }
            TempWinHeightForMirror = nHeight;
        }

        /// <summary>
        /// Height in UI units: the child's height goes through TransformY and is rounded. Reading
        /// it refreshes the height snapshots, and any exception returns 0.
        /// </summary>
        public int WinHeight
        {
            get
            {
                if (m_MdiChild != null)
                {
                    try
                    {
                        int val = 0;
                        double height = 0;

                        height = Math.Round(m_tcUICoordinate.TransformY(m_MdiChild.Height));
                        val = Convert.ToInt32(height);
                        SaveTempWinHeightForMirrorClip(val);

                        return val;
                    }
                    catch
                    {
                    }
                }

                return 0;
            }
            // Vertical counterpart of the WinWidth setter. Negative values, and the case where
            // there is no child or container, are ignored.
            set
            {
                if (value < 0 || m_MdiChild == null || m_MdiChild.Container == null)
                {
                    return;
                }

                double dVal = m_tcUICoordinate.ReverseY(value);

                // The raw height is applied directly while recovering, or while the top/bottom
                // clip or the mirror status is being set. Otherwise the edges are pre-clamped to
                // their minimums and the height is constrained.
                if(this.bIsRecoverFlagOn == false && this.SetClipTop == false && this.SetClipBottom == false && this.SetMirrorStatus == false) 
                {
                    if (WinLeft < MinWinLeft)
                    {
                        this.WinLeft = this.MinWinLeft;
                    }

                    if (WinTop < MinWinTop)
                    {
                        this.WinTop = this.MinWinTop;
                    }

                    if (this.KeepRatio == true)
                    {
                        double dRatio = m_dCurRatio, dTempW;
                        // The width is derived from the height through the ratio. For example, 900
                        // at 16:9 gives 1600.
                        dTempW = (dVal * dRatio);

                        if(dVal >= MaxWinHeight)
                        {
                            // A request past both the maximum height and the matching maximum
                            // width is dropped, with no notification and no CheckPosIsChanged.
                            if(dTempW >= MaxWinWidth)
                            {
                                return;
                            }
                            // The height is pinned to the maximum and the width follows the ratio.
                            // For example, 1080 at 16:9 gives 1920.
                            m_MdiChild.Height = MaxWinHeight;
                            m_MdiChild.Width = m_MdiChild.Height * dRatio;
                        }
                        else
                        {
                            double dTemp1W, dTempH;
                            // The width is clamped between 24 and MaxWinWidth, and the height is
                            // recomputed from it. So 10 at 16:9 gives a width of 17.8, which is
                            // raised to 24, giving a height of 13.5.
                            if(dTempW > MaxWinWidth)
                            {
                                dTemp1W = MaxWinWidth;
                            }
                            else if(dTempW < 24)
                            {
                                dTemp1W = 24;
                            }
                            else
                            {
                                dTemp1W = dTempW;
                            }
                            dTempH = (dTemp1W / dRatio);

                            m_MdiChild.Width = dTemp1W;
                            m_MdiChild.Height = dTempH;
                        }

                        // A ratio-driven width change can push the left edge out, so it is clamped
                        // here.
                        if (WinLeft > MaxWinLeft)
                        {
                            this.WinLeft = this.MaxWinLeft;
                        }
                    }
                    else
                    {
                        // Without keep ratio, only the height changes, clamped to the range from
                        // 24 to MaxWinHeight.
                        if (dVal < 24) 
                        {
                            m_MdiChild.Height = 24;
                        } 
                        else if (dVal > MaxWinHeight)
                        {
                            m_MdiChild.Height = MaxWinHeight;
                        }
                        else
                        {
                            m_MdiChild.Height = dVal;
                        }
                    }

                    // A taller window can push its top edge past the lower limit, so it is clamped
                    // before the update.
                    if (WinTop > MaxWinTop)
                    {
                        WinTop = MaxWinTop;
                    }

                    m_MdiChild.UpdateMdiChild();

                    OnPropertyChanged("WinHeight");
                    OnPropertyChanged("WinWidth");
                    OnPropertyChanged("MinWinTop");
                    OnPropertyChanged("MinWinLeft");
                    OnPropertyChanged("MaxWinTop");
                    OnPropertyChanged("MaxWinLeft");
                }
                else
                {
                    // The height is applied exactly as given, with no clamping or ratio handling,
                    // in recovery, clip or mirror mode.
                    m_MdiChild.Height = dVal;
                    m_MdiChild.UpdateMdiChild();
                    OnPropertyChanged("WinHeight");
                }
                CheckPosIsChanged();
            }
        }

        /// <summary>
        /// The 24-unit height minimum shown in UI units. The setter only raises a notification.
        /// </summary>
        public int MinWinHeight
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return Convert.ToInt32(m_tcUICoordinate.TransformY(24));
                }
                return 0;
            }
            set
            {
                OnPropertyChanged("MinWinHeight");
            }
        }

        /// <summary>
        /// The maximum height is the container's actual height times nMaxZoomSize, in UI units.
        /// </summary>
        public int MaxWinHeight
        {
            get
            {
                if (m_MdiChild != null && m_MdiChild.Container != null)
                {
                    return Convert.ToInt32(m_tcUICoordinate.TransformY(m_MdiChild.Container.ActualHeight * CRecMain.Singleton.nMaxZoomSize));
                }

                return 0;
            }
            set
            {
                OnPropertyChanged("MaxWinHeight");
            }
        }

        /// <summary>
        /// Records the top position. The clip snapshot is recorded only while no clip edge is being
        /// set, unless forced; the mirror snapshot is recorded on every call. No mirror status is
        /// captured here.
        /// </summary>
        private void SaveTempWinTopForMirrorClip(int nTop, bool bForce = false)
        {
            if ((SetClipLeft == false && SetClipRight == false && SetClipTop == false && SetClipBottom == false) || bForce == true)
            {
                TempWinTopForClip = nTop;
                CopyRectClipBolder(m_stClipRectForUI, ref TempClipBolderForUI);
            }
            TempWinTopForMirror = nTop;
        }

        /// <summary>
        /// Top position in UI units, rounded from the child's Position.Y. Reading it refreshes the
        /// top snapshots.
        /// </summary>
        public int WinTop
        {
            get
            {
                if (m_MdiChild != null)
                {
                    int nTop = 0;
                    double dPos = 0;
                    dPos = Math.Round(m_tcUICoordinate.TransformY(m_MdiChild.Position.Y));
                    nTop = Convert.ToInt32(dPos);
                    SaveTempWinTopForMirrorClip(nTop);
                    return nTop;
                }

                return 0;
            }
            // Values that fall near the middle of the allowed range snap to the midpoint. The
            // position is then set from a full rectangle in container units.
            set
            {
                if (m_MdiChild == null || m_MdiChild.Container == null)
                {
                    return;
                }

                // dTemp is 1% of the range and nTemp is its integer midpoint. With limits 0 and
                // 1000, values from 471 to 529 snap to 500; 470 and 530 are outside.
                double dTemp = (MaxWinTop - MinWinTop) / 100.0;
                int nTemp = (MaxWinTop + MinWinTop) / 2;
                if (value > (nTemp - (3 * dTemp)) && value < (nTemp + (3 * dTemp)))
                {
                    value = nTemp;
                }
                // Building the rectangle reads the WinLeft, WinWidth and WinHeight getters, which
                // also refreshes their snapshots.
                System.Windows.Rect rect = m_tcUICoordinate.ReverseRect(new System.Windows.Rect()
                {
                    X = WinLeft,
                    Y = value,
                    Width = WinWidth,
                    Height = WinHeight
                });
                // The point returned by the container's InvalidateSize becomes the new Position,
                // so the final top may differ from value.
                m_MdiChild.Position = m_MdiChild.Container.InvalidateSize(rect, true);
                m_MdiChild.UpdateMdiChild();
                CheckPosIsChanged();
                OnPropertyChanged("WinTop");
            }
        }

        /// <summary>
        /// Lowest top value, taken from MinPosition. It is 0 when there is no child. The setter
        /// only raises a notification.
        /// </summary>
        public int MinWinTop
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return Convert.ToInt32(MinPosition.Y);
                }
                return 0;
            }
            set
            {
                OnPropertyChanged("MinWinTop");
            }
        }

        /// <summary>
        /// Highest top value, taken from MaxPosition. MaxPosition itself returns (0,0) when there
        /// is no child or container.
        /// </summary>
        public int MaxWinTop
        {
            get
            {
                return Convert.ToInt32(MaxPosition.Y);
            }
            set
            {
                OnPropertyChanged("MaxWinTop");
            }
        }

        /// <summary>
        /// Left-edge counterpart of SaveTempWinTopForMirrorClip, with the same rules.
        /// </summary>
        private void SaveTempWinLeftForMirrorClip(int nLeft, bool bForce = false)
        {
            if ((SetClipLeft == false && SetClipRight == false && SetClipTop == false && SetClipBottom == false) || bForce == true)
            {
                TempWinLeftForClip = nLeft;
                CopyRectClipBolder(m_stClipRectForUI, ref TempClipBolderForUI);
            }
            TempWinLeftForMirror = nLeft;
        }

        /// <summary>
        /// Left position in UI units, rounded from the child's Position.X. Reading it refreshes the
        /// left snapshots.
        /// </summary>
        public int WinLeft
        {
            get
            {
                if (m_MdiChild != null)
                {
                    int nLeft = 0;
                    double dPos = 0;
                    dPos = Math.Round(m_tcUICoordinate.TransformX(m_MdiChild.Position.X));
                    nLeft = Convert.ToInt32(dPos);
                    SaveTempWinLeftForMirrorClip(nLeft);
                    return nLeft;
                }

                return 0;
            }
            set
            {
                if (m_MdiChild == null || m_MdiChild.Container == null)
                {
                    return;
                }
                // Same snap-to-centre rule as WinTop: values strictly within 3% of the range
                // around the midpoint become the midpoint.
                double dTemp = (MaxWinLeft - MinWinLeft) / 100.0;
                int nTemp = (MaxWinLeft + MinWinLeft) / 2;
                if ((double)value > (nTemp - (3 * dTemp)) && value < (nTemp + (3 * dTemp)))
                {
                    value = nTemp;
                }
                // The top, width and height getters are read here too, which refreshes their
                // snapshots before the reverse transform.
                System.Windows.Rect rect = m_tcUICoordinate.ReverseRect(new System.Windows.Rect()
                {
                    X = value,
                    Y = WinTop,
                    Width = WinWidth,
                    Height = WinHeight
                });
                // The position applied is whatever InvalidateSize returns for the rectangle, not
                // the raw value.
                m_MdiChild.Position = m_MdiChild.Container.InvalidateSize(rect, true);
                m_MdiChild.UpdateMdiChild();
                CheckPosIsChanged();
                OnPropertyChanged("WinLeft");
            }
        }

        /// <summary>
        /// Smallest left value, taken from MinPosition.X. It is 0 without a child, and the setter
        /// only raises a notification.
        /// </summary>
        public int MinWinLeft
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return Convert.ToInt32(MinPosition.X);
                }
                return 0;
            }
            set
            {
                OnPropertyChanged("MinWinLeft");
            }
        }

        /// <summary>
        /// Largest left value, taken from MaxPosition.X. The setter only raises a notification.
        /// </summary>
        public int MaxWinLeft
        {
            get
            {
                return Convert.ToInt32(MaxPosition.X);
            }
            set
            {
                OnPropertyChanged("MaxWinLeft");
            }
        }
        /// <summary>
        /// Asks InvalidateSize for the point it returns when the window, at its current size, is
        /// placed at the far positive extent (container size times nMaxZoomSize). That point is
        /// then turned into UI units.
        /// </summary>
        public Point MaxPosition
        {
            get
            {
                if (m_MdiChild != null && m_MdiChild.Container != null)
                {
                    Rect rect = new Rect()
                    {
                        X = m_MdiChild.Container.ActualWidth * CRecMain.Singleton.nMaxZoomSize,
                        Y = m_MdiChild.Container.ActualHeight * CRecMain.Singleton.nMaxZoomSize,
                        Width = m_MdiChild.Width,
                        Height = m_MdiChild.Height
                    };

                    Point temp = m_MdiChild.Container.InvalidateSize(rect, true);
                    return m_tcUICoordinate.TransformPoint(temp);
                }
                return new Point(0, 0);
            }
        }

        /// <summary>
        /// Same as MaxPosition but at the far negative extent. This gives the lowest left and top
        /// values that InvalidateSize returns for the current window size.
        /// </summary>
        public Point MinPosition
        {
            get
            {
                if (m_MdiChild != null && m_MdiChild.Container != null)
                {
                    Rect rect = new Rect()
                    {
                        X = -m_MdiChild.Container.ActualWidth * CRecMain.Singleton.nMaxZoomSize,
                        Y = -m_MdiChild.Container.ActualHeight * CRecMain.Singleton.nMaxZoomSize,
                        Width = m_MdiChild.Width,
                        Height = m_MdiChild.Height
                    };

                    Point temp = m_MdiChild.Container.InvalidateSize(rect, true);
                    return m_tcUICoordinate.TransformPoint(temp);
                }
                return new Point(0, 0);
            }
        }

        /// <summary>
        /// Opacity percentage of the MDI child. It is 0 when there is no child.
        /// </summary>
        public int WinOpacity
        {
            get
            {
                int nVal = 0;

                if (m_MdiChild != null)
                {
                    nVal = m_MdiChild.WinOpacity;
                }

                return nVal;
            }
            set
            {
                // The equality check runs before clamping. So with the current value at 100, a
                // request of 150 is clamped to 100 but is still written and notified.
                if (m_MdiChild == null || value == m_MdiChild.WinOpacity)
                {
                    return;
                }

                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 100)
                {
                    value = 100;
                }

                m_MdiChild.WinOpacity = value;
                // SetMdiChildInfo is called after the new opacity is stored, so the child applies
                // it.
                m_MdiChild.SetMdiChildInfo();
                OnPropertyChanged("WinOpacity");
            }
        }

        /// <summary>
        /// Shown only when CheckOpenBufferSwitch is true for DisplayName. Otherwise it is
        /// collapsed.
        /// </summary>
        public Visibility BufferSwitchVisibility
        {
            get
            {
                bool bIsOpenBufferSwitch = CheckOpenBufferSwitch(this.DisplayName);
                if(bIsOpenBufferSwitch == true) {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reads the device's buffer flag, and defaults to true when no device model is attached.
        /// </summary>
        public bool EnableBuffering
        {
            get
            {
                bool bValue = true;

                if(m_vmDevInfo != null) {
                    bValue = m_vmDevInfo.EnableBuffer;
                }

                return bValue;
            }
            // The setter expects m_vmDevInfo to be set, because it writes to it without a null
            // check.
            set
            {
                m_vmDevInfo.EnableBuffer = value;
                OnPropertyChanged("EnableBuffering");
            }
        }

        /// <summary>
        /// Forwards the device's DXVA-switch visibility, and stays collapsed when no device model
        /// is attached.
        /// </summary>
        public Visibility SupportDxvaSwitch
        {
            get
            {
                if (m_vmDevInfo != null)
                {
                    return m_vmDevInfo.SupportDxvaSwitch;
                }
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The getter returns false no matter what the device holds. The setter forwards the value
        /// to m_vmDevInfo, which must be set.
        /// </summary>
        public bool EnableDxva
        {
            get
            {
                return false;
            }
            set
            {
                m_vmDevInfo.EnableDxva = value;
                OnPropertyChanged("EnableDxva");
            }
        }

        /// <summary>
        /// Forwards the device's enable state, and defaults to true when no device model is
        /// attached.
        /// </summary>
        public bool IsDxvaSwitchEnabled
        {
            get
            {
                bool bValue = true;

                if (m_vmDevInfo != null)
                {
                    bValue = m_vmDevInfo.IsDxvaSwitchEnabled;
                }

                return bValue;
            }
        }

        /// <summary>
        /// Mirrors the child's KeepRatio flag. It is false without a child, and the setter does
        /// nothing when there is no child.
        /// </summary>
        public bool KeepRatio
        {
            get
            {
                bool bVal = false;

                if (m_MdiChild != null)
                {
                    bVal = m_MdiChild.KeepRatio;
                }

                return bVal;
            }
            set
            {
                if (m_MdiChild == null)
                {
                    return;
                }

                m_MdiChild.KeepRatio = value;
                // UpdateCurrentKeepRatioValue runs right after the child's flag changes and before
                // the position check.
                UpdateCurrentKeepRatioValue();
                CheckPosIsChanged();
                OnPropertyChanged("KeepRatio");
            }
        }

        /// <summary>
        /// Mirrors the child's KeepPosition flag, with the same no-child handling as KeepRatio.
        /// </summary>
        public bool KeepPosition
        {
            get
            {
                bool bVal = false;

                if (m_MdiChild != null)
                {
                    bVal = m_MdiChild.KeepPosition;
                }

                return bVal;
            }
            set
            {
                if (m_MdiChild == null)
                {
                    return;
                }

                m_MdiChild.KeepPosition = value;
                CheckPosIsChanged();
                OnPropertyChanged("KeepPosition");
            }
        }

        /// <summary>
        /// Stores the playback position and sends it to the control layer at once. It raises no
        /// change notification.
        /// </summary>
        public double CurPos
        {
            get
            {
                return m_dCurPos;
            }
            set
            {
                m_dCurPos = value;
                CControllayer.Singleton.SetMediaPosition(DisplayName, m_dCurPos);
            }
        }

        /// <summary>
        /// A negative m_dDuration means the duration has not been loaded yet. The first read then
        /// queries the control layer.
        /// </summary>
        public double Duration
        {
            get
            {
                if(m_dDuration < 0) {
                    double dblMediaPos = -1;
                    double dblMediaDur = -1;
                    // Only the duration output is kept. If the call leaves it at -1, the cached
                    // value stays negative and the next read queries again.
                    CControllayer.Singleton.GetMediaPosition(DisplayName, ref dblMediaPos, ref dblMediaDur);
                    m_dDuration = dblMediaDur;
                }
                return m_dDuration;
            }
            set
            {
                m_dDuration = value;
                if (this.vmVideoSlider != null)
                {
                    // The slider gets whole seconds, because the cast truncates: 125.9 becomes 125
                    // seconds, or 00:02:05.
                    this.vmVideoSlider.Duration = TimeSpan.FromSeconds((int)m_dDuration);
                }
                // MediaPosition is derived from Duration, so it is notified whenever Duration
                // changes.
                OnPropertyChanged("MediaPosition");
            }
        }

        /// <summary>
        /// Text showing elapsed time over total time. Both values are cut to whole seconds and use
        /// the default TimeSpan format.
        /// </summary>
        public string MediaPosition
        {
            get
            {
                // For example, a SliderMediaPos of 65.7 and a Duration of 3600 give "00:01:05 /
                // 01:00:00". Reading Duration here can trigger its first query.
                return string.Format("{0} / {1}", TimeSpan.FromSeconds((int)SliderMediaPos), TimeSpan.FromSeconds((int)Duration));
            }
        }
    }
}
