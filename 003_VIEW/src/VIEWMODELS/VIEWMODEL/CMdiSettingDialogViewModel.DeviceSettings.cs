/*
 * Picks the dialog's resolution and frame-rate selections to match either a live source string
 * such as "1920x1080@60p" or a saved profile, falling back to the closest entry in obcResolution
 * and obcFrameRate when there is no exact text match. Before applying a profile,
 * CheckIsNeedForceRebuild compares the format, resolution and fps saved in the registry for
 * DisplayName with what CControllayer reports, so a decoder change is applied before any combo box
 * is set. The decoder selection properties save the chosen format to the registry, push it into
 * m_vmDevInfo and rebuild the resolution list. Most flags read through m_vmDevInfo and fall back
 * to fixed defaults when it is null.
 */
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using REGISTRY = RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using VIEWMODELS.VMPARAMETER;
using Controllayer;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class CMdiSettingDialogViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Parses SourceInfo as "WxH@Rate" followed by a final scan letter and selects the matching
        /// resolution and frame-rate items. Exact text matches win; otherwise GetSimilerResolution
        /// and GetSimilerFps pick the nearest entries. Any exception is logged and swallowed.
        /// bIsChangeDeviceSettingAccordingSource is reset to false afterwards whenever m_vmDevInfo
        /// exists.
        /// </summary>
        public void ChangeDeviceSettingAccordingSource(string SourceInfo)
        {
            try
            {
                // Local copy read from the feature parser; it hides the bHasScaler property inside
                // this method.
                bool bHasScaler = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(DisplayName, CDeviceFeatureParser.DeviceFeature.bHasScaler);
                if(!bHasScaler)
                {
                    // For devices without a scaler, the flag stays raised while the selections
                    // below change, and is cleared after the try block.
                    m_vmDevInfo.bIsChangeDeviceSettingAccordingSource = true;
                }
                //1920x1080@60p
                string strResolution = SourceInfo.Split('@').First();
                // For "1920x1080@60p", strResolution is "1920x1080" and this gives "60p". Trimming
                // the last character then leaves "60".
                string strFrameRate = SourceInfo.Split('@').Last();
                strFrameRate = strFrameRate.Substring(0, strFrameRate.Length - 1); //去掉p
                // The last character of the whole string is the scan letter, either "p" or "i" in
                // the forms handled here.
                string scanription = SourceInfo.Substring(SourceInfo.Length - 1);

                int nDevInterlaceSupportType = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(DisplayName, CDeviceFeatureParser.DeviceFeature.DevInterlaceSupportType);
                // Only when the device reports interlace support type 1 and the source is
                // interlaced is the rate halved. For "59.94i", the trimmed "59.94" becomes "59",
                // and Math.Ceiling(59 / 2.0) gives 30.
                if(1 == nDevInterlaceSupportType && "i" == scanription)
                {
                    strFrameRate = strFrameRate.Split('.').First();
                    // Convert.ToInt32 throws on non-numeric text, and the outer catch then ends
                    // the method.
                    int iMod = (int)Math.Ceiling(Convert.ToInt32(strFrameRate) / 2.0);
                    strFrameRate = Convert.ToString(iMod);
                }
                
                // Compares against each item's display text, so the source string must match the
                // Content text exactly, including the "x".
                IEnumerable<ComboBoxItemData> SelectedRes = obcResolution.Where(item => item != null && strResolution.Equals(item.Content.ToString()));
                if (SelectedRes.Count() > 0)
                {
                    int nFrameRate = 0;
                    cbbxResolution = SelectedRes.First();
                    // The frame-rate list is searched only after cbbxResolution is assigned, so it
                    // is matched against whatever obcFrameRate holds at that point.
                    IEnumerable<ComboBoxItemData> SelectedFrameRate = obcFrameRate.Where(item => item != null && strFrameRate.Equals(item.Content.ToString()));
                    if (SelectedFrameRate.Count() > 0)
                    {
                        cbbxFrameRate = SelectedFrameRate.First();
                    }
                    else if (int.TryParse(strFrameRate, out nFrameRate) && nFrameRate > 1)
                    {
                        ComboBoxItemData comboFrameRate = GetSimilerFps(nFrameRate);
                        uint Format = 0;
                        uint Width = 0;
                        uint Height = 0;
                        // GetDeviceGraphParamer fills the three values in the order Format, Width,
                        // Height. The branch runs only when all three are non-zero and the third
                        // value differs from the Tag of the chosen frame-rate item.
                        if(CControllayer.Singleton.GetDeviceGraphParamer(DisplayName, ref Format, ref Width, ref Height) && 
                            Format > 0 && Width > 0 && Height > 0 && Height != Convert.ToUInt32(comboFrameRate.Tag))
                        {
                            // Clearing the selection first means the next assignment changes the
                            // value from null, even when comboFrameRate is already the selected
                            // item.
                            cbbxFrameRate = null;
                        }
                        cbbxFrameRate = comboFrameRate;
                    }
                }
                else
                {
                    // Here the result is a resolution item, despite the variable name. null means
                    // no candidate was found, and the selections are then left untouched.
                    ComboBoxItemData comboFrameRate = GetSimilerResolution(strResolution);
                    if (comboFrameRate != null)
                    {
                        cbbxResolution = comboFrameRate;
                        int nFrameRate = 0;
                        // Same exact-text frame-rate lookup as above, run against the list that
                        // exists after the substitute resolution was selected.
                        IEnumerable<ComboBoxItemData> SelectedFrameRate = obcFrameRate.Where(item => item != null && strFrameRate.Equals(item.Content.ToString()));
                        if (SelectedFrameRate.Count() > 0)
                        {
                            cbbxFrameRate = SelectedFrameRate.First();
                        }
                        else if (int.TryParse(strFrameRate, out nFrameRate) && nFrameRate > 1)
                        {
                            cbbxFrameRate = GetSimilerFps(nFrameRate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from parsing or from the lookup helpers end up here. The log text names
                // a different method than this one.
                CAVerDebug.Log("ChangeResolutionAccordingSource Fail. ex: " + ex.Message);
            }
            // Runs after both success and failure, so the flag set near the top never stays raised
            // past this call.
            if(m_vmDevInfo != null)
            {
                m_vmDevInfo.bIsChangeDeviceSettingAccordingSource = false;
            }
        }

        /// <summary>
        /// Returns true when the resolution or fps saved in the registry differs from what the
        /// device graph reports. The ref flags separately signal that the saved decoder format
        /// differs from the device's current one. Both checks are skipped when the device has no
        /// scaler. If the saved fps cannot be converted, the exception propagates to the caller.
        /// </summary>
        public bool CheckIsNeedForceRebuild(ref bool bDecoderChange, ref uint unDecoderType)
        {
            bool bForceReBuild = false;
            uint nWidth = 0, nHeight = 0, nFps = 0;
            // Reads the bHasScaler property, which also raises a change notification for
            // bShowAutoResolution.
            if (bHasScaler)
            {
                //check需要强制rebuild才有会必要用这种方式检查decoder有无变化,
                //不需要强制rebuild,我们可以直接用m_vmDevInfo.VideoFormat
                uint format = 0;
                uint nRegVideoFormat = 0;
                // Under PIP, the format saved for PIP is compared instead of the plain video
                // format.
                if (CRecMain.Singleton.SupportPIP)
                {
                    object obj = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP);
                    if (obj != null)
                    {
                        nRegVideoFormat = Convert.ToUInt32(obj);
                    }
                }
                else
                {
                    object obj = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT);
                    if (obj != null)
                    {
                        nRegVideoFormat = Convert.ToUInt32(obj);
                    }
                }
                CControllayer.Singleton.GetVideoFormat(DisplayName, ref format);
                CAVerDebug.Log("[DevCheck] check regformat = {0} format = {1}", nRegVideoFormat, format);
                // Zero on either side means "unknown", so no decoder change is reported. For
                // example, saved 3 and current 5 sets bDecoderChange and unDecoderType = 3.
                if (nRegVideoFormat != 0 && format != 0 && nRegVideoFormat != format)
                {
                    bDecoderChange = true;
                    unDecoderType = nRegVideoFormat;
                }
                // Rebuild is judged only when all three reported values are non-zero. Here the
                // third value is treated as fps.
                if (CControllayer.Singleton.GetDeviceGraphParamer(DisplayName, ref nWidth, ref nHeight, ref nFps) && nWidth != 0 && nHeight != 0 && nFps != 0)
                {
                    object strFps = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FPS);
                    object strResolution = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_RESOLUTION);
                    if (strResolution != null && strFps != null)
                    {
                        string[] array = strResolution.ToString().Split(new char[] { 'x' });
                        int x = 0;
                        int y = 0;
                        // The saved resolution must split into exactly two integers. "1920x1080"
                        // gives x = 1920 and y = 1080; a malformed value skips the check and
                        // leaves bForceReBuild false.
                        if (array.Count() == 2 && int.TryParse(array[0], out x) && int.TryParse(array[1], out y))
                        {
                            // Any one mismatch is enough. For example, saved 1920x1080 at 60
                            // against a graph reporting 1920x1080 at 30 forces a rebuild.
                            if (x != nWidth || y != nHeight || nFps != Convert.ToInt32(strFps))
                            {
                                bForceReBuild = true;
                            }
                        }
                    }
                }
            }
            return bForceReBuild;

        }

        /// <summary>
        /// Applies a profile's resolution and fps to the selections and returns true only if a
        /// frame rate was assigned. A profile fps of 0 means the rate is taken from SourceInfo, or
        /// the last list item is used when SourceInfo is null. A profile fps of 1 or below zero
        /// assigns nothing and returns false, although the resolution may already have changed.
        /// Exceptions are logged and return false.
        /// </summary>
        public bool ChangeDeviceSettingAccordingProfile(string strProfileResolution, int nProfileFps, string SourceInfo = null)
        {
            bool bIsSetAccordingProfileWork = false;
            try
            {
                bool bDecoderChange = false;
                uint unDicoderType = 0;
                // The decoder check runs first so that a format change reaches the device before
                // resolutions and rates are matched.
                bool bNeedForceRebuild = CheckIsNeedForceRebuild(ref bDecoderChange, ref unDicoderType);
                // If a rebuild is not needed, the change goes through OnDecoderChanged. If a
                // rebuild is needed, the saved format is written straight to the device with
                // SetVideoFormat.
                if (bDecoderChange && false == bNeedForceRebuild)
                {
                    OnDecoderChanged(unDicoderType);
                }
                else if (bDecoderChange)
                {
                    CAVerDebug.Log("[TestDecoder] [ChangeDeviceSettingAccordingProfile] bDecoderChange nFormat = {0}", unDicoderType);
                    CControllayer.Singleton.SetVideoFormat(DisplayName, unDicoderType, false);
                }
                IEnumerable<ComboBoxItemData> SelectedRes = obcResolution.Where(item => item != null && strProfileResolution.Equals(item.Content.ToString()));
                if (SelectedRes.Count() > 0)
                {
                    cbbxResolution = SelectedRes.First();
                    // The profile fps is compared as decimal text, so 30 matches only an item
                    // whose Content reads "30".
                    IEnumerable<ComboBoxItemData> SelectedFrameRate = obcFrameRate.Where(item => item != null && nProfileFps.ToString().Equals(item.Content.ToString()));
                    if (SelectedFrameRate.Count() > 0)
                    {
                        // On a forced rebuild, bForceRebuild is flagged and the selection is
                        // cleared, so the following assignment is a change from null even if the
                        // same rate was already selected.
                        if (bNeedForceRebuild)
                        {
                            if (m_vmDevInfo != null)
                            {
                                m_vmDevInfo.bForceRebuild = true;
                            }
                            cbbxFrameRate = null;
                           
                        }
                        cbbxFrameRate = SelectedFrameRate.First();
                        bIsSetAccordingProfileWork = true;
                    }
                    else if (nProfileFps > 1)
                    {
                        // Falls back to the nearest rate GetSimilerFps finds when there is no
                        // exact match.
                        cbbxFrameRate = GetSimilerFps(nProfileFps);
                        bIsSetAccordingProfileWork = true;
                    }
                    else if (nProfileFps == 0)
                    {
                        if (SourceInfo != null)
                        {
                            //1920x1080@60p
                            string strSourceFrameRate = SourceInfo.Split('@').Last();
                            // Only "p" is removed. A rate such as "59.94i" therefore matches only
                            // an item with that exact text, and otherwise the last item is chosen.
                            string strFrameRate = strSourceFrameRate.Replace("p", "");
                            SelectedFrameRate = obcFrameRate.Where(item => item != null && strFrameRate.Equals(item.Content.ToString()));
                            if (SelectedFrameRate.Count() > 0)
                            {
                                cbbxFrameRate = SelectedFrameRate.First();
                            }
                            else
                            {
                                // Last() throws on an empty list. The catch below then returns
                                // false.
                                cbbxFrameRate = obcFrameRate.Last();
                            }
                        }
                        else
                        {
                            cbbxFrameRate = obcFrameRate.Last();
                        }
                        bIsSetAccordingProfileWork = true;
                    }
                }
                else
                {
                    // Ratio-only search: only same-aspect resolutions at least as large as the
                    // profile's are considered, and null results leave everything unchanged.
                    // Unlike the exact-match branch, this path never sets bForceRebuild.
                    ComboBoxItemData targetResolution = GetSimilerResolution(strProfileResolution, true);

                    if (targetResolution != null)
                    {
                        cbbxResolution = targetResolution;
                        IEnumerable<ComboBoxItemData> SelectedFrameRate = obcFrameRate.Where(item => item != null && nProfileFps.ToString().Equals(item.Content.ToString()));
                        if (SelectedFrameRate.Count() > 0)
                        {
                            cbbxFrameRate = SelectedFrameRate.First();
                            bIsSetAccordingProfileWork = true;
                        }
                        else if (nProfileFps > 1)
                        {
                            cbbxFrameRate = GetSimilerFps(nProfileFps);
                            bIsSetAccordingProfileWork = true;
                        }
                        else if (nProfileFps == 0)
                        {
                            if (SourceInfo != null)
                            {
                                //1920x1080@60p
                                string strSourceFrameRate = SourceInfo.Split('@').Last();
                                string strFrameRate = strSourceFrameRate.Replace("p", "");
                                SelectedFrameRate = obcFrameRate.Where(item => item != null && strFrameRate.Equals(item.Content.ToString()));
                                if (SelectedFrameRate.Count() > 0)
                                {
                                    cbbxFrameRate = SelectedFrameRate.First();
                                }
                                else
                                {
                                    cbbxFrameRate = obcFrameRate.Last();
                                }
                            }
                            else
                            {
                                cbbxFrameRate = obcFrameRate.Last();
                            }
                            bIsSetAccordingProfileWork = true;
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                CAVerDebug.Log("ChangeResolutionAccordingSource Fail. ex: " + ex.Message);
            }
            return bIsSetAccordingProfileWork;
        }

        /// <summary>
        /// Walks obcFrameRate from the last index towards the first and returns the first item
        /// whose integer Tag is at or below nSourcesFps. For example, with Tags 60, 50, 30 in that
        /// order and a source of 55, index 2 (30) is hit first and returned. If nothing qualifies,
        /// the last item is returned, or null when the list is empty.
        /// </summary>
        public ComboBoxItemData GetSimilerFps(int nSourcesFps)
        {
            ComboBoxItemData comboFrameRate = new ComboBoxItemData();
            try
            {
                bool bIsDispatch = false;
                for (int i = obcFrameRate.Count() - 1; i >= 0; i--)
                {
                    int nFrameRate = -1;
                    try
                    {
                        // Items whose Tag is missing or not an integer are skipped rather than
                        // ending the search.
                        if (int.TryParse(obcFrameRate[i].Tag.ToString(), out nFrameRate))
                        {
                            if (nFrameRate <= nSourcesFps)
                            {
                                comboFrameRate = obcFrameRate[i];
                                bIsDispatch = true;
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                if (!bIsDispatch)
                {
                    comboFrameRate = obcFrameRate.LastOrDefault();
                }
            }
            catch (Exception)
            {
            }
            return comboFrameRate;
        }

        /// <summary>
        /// Parses strSourcesResolution as "WxH" and picks a substitute from obcResolution by this
        /// priority: the first item with the same aspect ratio (within 0.015) that is at least as
        /// wide and tall; then, unless bIsRatioOnly, the smallest-area item that is larger in both
        /// dimensions; then the largest-area item that is no larger in either dimension. Returns
        /// null if none qualifies. Returns a new empty item if the source string fails to parse.
        /// </summary>
        public ComboBoxItemData GetSimilerResolution(string strSourcesResolution, bool bIsRatioOnly = false)
        {
            ComboBoxItemData comboResolution = new ComboBoxItemData();
            try
            {
                //筛选出相同比例的集合列表
                List<ComboBoxItemData> list = new List<ComboBoxItemData>();
                //符合条件Resolution需要大于sourcesresolution，其中的Width最小值
                ComboBoxItemData targetWidth = null;
                //符合条件Resolution需要小于sourcesresolution，其中的Width最大值
                ComboBoxItemData tempWidth = null;
                double targetWidthSub = double.MaxValue;
                double tempWidthSub = double.MaxValue;
                // Without an "x", First and Last are the same piece, so "1280" is read as
                // 1280x1280. Non-numeric text throws, and an empty new item is returned.
                string[] res = strSourcesResolution.Split('x');
                int rWidth = int.Parse(res.First());
                int rHeight = int.Parse(res.Last());
                foreach (ComboBoxItemData item in obcResolution)
                {
                    try
                    {
                        string[] value = item.Content.ToString().Split('x');
                        int Width = int.Parse(value.First());
                        int Height = int.Parse(value.Last());
                        if (!bIsRatioOnly)
                        {
                            // Area difference. For source 1280x720 (921600) and item 1920x1080
                            // (2073600), setSub is 1152000 and the item becomes a larger
                            // candidate.
                            double setSub = Width * Height - rWidth * rHeight;
                            if (setSub > 0.0)
                            {
                                if (setSub < targetWidthSub) //如果找到差值小的数，记住
                                {
                                    // A larger area alone is not enough; both sides must be at
                                    // least the source's. For source 1600x1200, the item 1920x1080
                                    // is rejected here because 1080 < 1200.
                                    if (Width >= rWidth && Height >= rHeight)
                                    {
                                        targetWidthSub = setSub;
                                        targetWidth = item;
                                    }
                                }
                            }
                            else
                            {
                                // Zero or negative differences land here, so an item with exactly
                                // the source size is a smaller-side candidate with difference 0.
                                setSub = Math.Abs(setSub);
                                if (setSub < tempWidthSub) //如果找到差值小的数，记住
                                {
                                    if (Width <= rWidth && Height <= rHeight)
                                    {
                                        tempWidthSub = setSub;
                                        tempWidth = item;
                                    }
                                }
                            }
                        }
                        // The ratio test applies in both modes. For source 1280x720, 1920x1080
                        // gives 1.7778 against 1.7778 and is listed, while 1024x768 (1.3333) is
                        // not.
                        if (Width >= rWidth && Height >= rHeight && Math.Abs((double)Width / Height - (double)(rWidth) / (rHeight)) <= 0.015)
                        {
                            //比例近似
                            list.Add(item);
                        }
                    }
                    catch (Exception) { continue; }
                }
                if (list.Count() > 0)
                {
                    // List order decides among ratio matches, so the first matching entry in
                    // obcResolution wins, not the closest in size.
                    comboResolution = list.FirstOrDefault();
                }
                else if (!bIsRatioOnly && targetWidth != null && targetWidth.Content != null && targetWidth.Content.ToString().Contains("x"))
                {
                    comboResolution = targetWidth;
                }
                else if (!bIsRatioOnly && tempWidth != null && tempWidth.Content != null && tempWidth.Content.ToString().Contains("x"))
                {
                    comboResolution = tempWidth;
                }
                else
                {
                    comboResolution = null;
                }
            }
            catch (Exception)
            {
            }
            return comboResolution;
        }

        /// <summary>
        /// Indicate the current device has built-in scaler or not.
        /// </summary>
        public bool bHasScaler
        {
            // Every read raises a change notification for bShowAutoResolution as a side effect,
            // and CheckIsNeedForceRebuild reads this property too. Returns false when m_vmDevInfo
            // is null.
            get
            {
                bool bResult = false;
                if (m_vmDevInfo != null)
                {
                    bResult = m_vmDevInfo.bHasScaler;
                }
                OnPropertyChanged("bShowAutoResolution");
                return bResult;
            }
        }
        /// <summary>
        /// Indicate the checkbox of "Auto" resolution should be shown or not.
        /// </summary>
        public bool bShowAutoResolution
        {
            get
            {
                return m_vmDevInfo == null ? false : m_vmDevInfo.bShowAutoResolution;
            }
        }
        /// <summary>
        /// Read straight from m_vmDevInfo, and false when it is null.
        /// </summary>
        public bool bIsOutOfRange
        {
            get
            {
                return m_vmDevInfo == null ? false : m_vmDevInfo.bIsOutOfRange;
            }
        }

        /// <summary>
        /// 关闭即播录时是否隐藏图控
        /// </summary>
        public bool bIsFullScreenHideRecentral
        {
            // Only under PIP is the registry value read. Without PIP, with no stored value, or
            // when conversion fails, the result is true.
            get
            {
                try
                {
                    if (CRecMain.Singleton.SupportPIP)
                    {
                        object obj = CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.IS_FULL_SCREEN_HIDE_RECENTRAL);
                        if (obj != null)
                        {
                            return Convert.ToBoolean(obj);
                        }
                    }
                }
                catch (Exception)
                {
                }
                return true;
            }
            // Saves only under PIP, but raises the change notification in every case, including
            // when saving fails.
            set
            {
                try
                {
                    if (CRecMain.Singleton.SupportPIP)
                    {
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.IS_FULL_SCREEN_HIDE_RECENTRAL, value);
                    }
                }
                catch (Exception)
                {
                }
               
                OnPropertyChanged("bIsFullScreenHideRecentral");
            }
        }
        /// <summary>
        /// Indicate the device does not support up scaling or not.
        /// </summary>
        public bool bNotSupportUpScaler
        {
            get
            {
                return m_vmDevInfo == null ? false : m_vmDevInfo.bNotSupportUpScaler;
            }
        }
        /// <summary>
        /// Indicate the scaler will auto normalize input resolution or not.
        /// </summary>
        public bool bIsAutoModify
        {
            // Returns true when there is no device info.
            get
            {
                if (m_vmDevInfo == null)
                {
                    return true; //如果为null默认为自动获取信号
                }
                return m_vmDevInfo.bIsAutoModify;
            }
            set
            {
                // Without a scaler or device info, the assignment is ignored and no notifications
                // are raised.
                if (!bHasScaler)
                {
                    return;
                }
                if (m_vmDevInfo != null)
                {
                    m_vmDevInfo.bIsAutoModify = value;
                }
                else
                {
                    return;
                }
                OnPropertyChanged("bIsAutoModify");
                // IsSourceInfoManual is notified as well because it is bound alongside this value.
                OnPropertyChanged("IsSourceInfoManual");
            }
        }
        
        /// <summary>
        /// 多画面的decoder列表
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcDecoder
        {
            get
            {
                return this.m_obcDecoder;
            }
            set
            {
                this.m_obcDecoder = value;
                OnPropertyChanged("obcDecoder");
            }
        }

        /// <summary>
        /// 目前设置的decoder
        /// </summary>
        public ComboBoxItemData cbbxDecoder
        {
            get
            {
                return this.m_cbbxDecoder;
            }
            // Assigning the same item does nothing. A non-null item's Tag is the format number. It
            // is saved under the PIP attribute, and also under VIDEO_FORMAT unless
            // m_bInitDecoderList is set. It is then pushed to m_vmDevInfo, or passed to
            // OnDecoderChanged when there is no device info, before the resolution list and
            // DecoderMsg are rebuilt. Notifications are raised even when the new value is null.
            set
            {
                if (this.m_cbbxDecoder == value)
                {
                    return;
                }
                this.m_cbbxDecoder = value;
                if (this.m_cbbxDecoder != null)
                {
                    uint nFormat = Convert.ToUInt32(this.m_cbbxDecoder.Tag);
                    //多画面下用来保存regist的decoder，主要是pip换流下，pip可能以一小时前的decoder重建，所以需要保存
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP, nFormat);
                    if (!m_bInitDecoderList)
                    {
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT, nFormat);
                    }
                    if (m_vmDevInfo != null)
                    {
                        m_vmDevInfo.VideoFormat = nFormat;
                    }
                    else
                    {
                        OnDecoderChanged(nFormat);
                    }
                    InitResolutionList();
                    DecoderMsg = GetDecoderDescription(DisplayName, nFormat);
                }
                OnPropertyChanged("cbbxDecoder");
                OnPropertyChanged("EnableDecoderReset");
                OnPropertyChanged("bShowHdrLight");
                OnPropertyChanged("nHdrLight");
            }
        }

        /// <summary>
        /// 检测单画面decoder是否一样
        /// </summary>
        public ComboBoxItemData cbbxTestDecoder
        {
            get
            {
                return this.m_cbbxTestDecoder;
            }
            // Writes the chosen format to the device and then reloads its supported resolution and
            // fps list into m_ResolutionFpsSupportList. If the query fails, the setter returns
            // before raising a notification, although the new value is already stored.
            set
            {
                if (this.m_cbbxTestDecoder == value)
                {
                    return;
                }
                this.m_cbbxTestDecoder = value;
                if (this.m_cbbxTestDecoder != null)
                {
                    uint nFormat = Convert.ToUInt32(this.m_cbbxTestDecoder.Tag);
                    CAVerDebug.Log("[TestDecoder] [cbbxTestDecoder] nFormat = {0}", nFormat);
                    CControllayer.Singleton.SetVideoFormat(DisplayName, nFormat, false);
                    object obj = new SUPPORT_PARAM();
                    ((SUPPORT_PARAM)obj).strDisplayName = DisplayName;
                    bool ret = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SUPPORTED_PARAM, ref obj);
                    if (!ret)
                    {
                        return;
                    }
                    SUPPORT_PARAM support = (obj as SUPPORT_PARAM);
                    support.strDisplayName = DisplayName;
                    m_ResolutionFpsSupportList = support.ResolutionFpsSupportList;
                }
                OnPropertyChanged("cbbxTestDecoder");
            }
        }
        /// <summary>
        /// 目前是否可以变更Sigle decoder值
        /// </summary>
        public bool bIsEnable2ChangeDecoder
        {
            // Returns false when both nRecAirMultiAir and nLastRecordFps are zero. Otherwise it
            // returns true only when there is no main device, or the main device is neither
            // recording nor streaming. m_vmDevInfo must be non-null here.
            get
            {
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (m_vmDevInfo.nRecAirMultiAir == 0 && m_vmDevInfo.nLastRecordFps == 0)
                {
                    return false;
                }
                if ((vmDev == null) || (!vmDev.IsRecording && !vmDev.IsStreaming))//没有正在录制或直播
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 单画面的decoder列表
        /// </summary>
        public ObservableCollection<ComboBoxItemData> obcSingleDecoder
        {
            get
            {
                return this.m_obcSingleDecoder;
            }
            set
            {
                this.m_obcSingleDecoder = value;
                OnPropertyChanged("obcSingleDecoder");
            }
        }

        /// <summary>
        /// 目前Sigleset设置decoder
        /// </summary>
        public ComboBoxItemData cbbxSingleDecoder
        {
            get
            {
                return this.m_cbbxSingleDecoder;
            }
            // Same guard and Tag-to-format rule as cbbxDecoder, but the format is saved under both
            // registry attributes unconditionally.
            set
            {
                if (this.m_cbbxSingleDecoder == value)
                {
                    return;
                }
                this.m_cbbxSingleDecoder = value;
                if (this.m_cbbxSingleDecoder != null)
                {
                    uint nFormat = Convert.ToUInt32(this.m_cbbxSingleDecoder.Tag);
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT_FOR_PIP, nFormat);
                    CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(DisplayName, REGISTRY.REG_DEVICEINFO_ATTRIBUTE.VIDEO_FORMAT, nFormat);
                    if (m_vmDevInfo != null)
                    {
                        //相同decoder时不update
                        CAVerDebug.Log("[TestDecoder][cbbxSingleDecoder] nFormat = {0}", nFormat);
                        // Compared before VideoFormat is overwritten, so
                        // bIsNeedUpdateAccordingDecoder is set only when the format really
                        // changes. It is never cleared here.
                        if (m_vmDevInfo.VideoFormat != nFormat)
                        {
                            bIsNeedUpdateAccordingDecoder = true;
                        }
                        m_vmDevInfo.VideoFormat = nFormat;
                    }
                    else
                    {
                        OnDecoderChanged(nFormat);
                    }
                    InitSingleResolutionList();
                    DecoderMsg = GetDecoderDescription(DisplayName, nFormat);

                    // When automatic HDR recording is checked and the chosen decoder's name
                    // differs from strDecoder2HdrName (case-insensitive), HDR is switched off.
                    if (m_vmDevInfo != null && m_cbbxSingleDecoder.Content != null
                                && m_vmDevInfo.bIsAutoRecordHdrCheck
                                && !m_vmDevInfo.strDecoder2HdrName.Equals(m_cbbxSingleDecoder.Content.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_vmDevInfo.SetHdrOff();
                    }

                    try
                    {
                        // bIsDecoderIsHdrDecoder is set only when both names are non-blank. It
                        // becomes true or false from a case-insensitive name comparison, and
                        // otherwise keeps its previous value.
                        if (m_vmDevInfo != null && !string.IsNullOrWhiteSpace(m_vmDevInfo.strDecoder2HdrName) && m_cbbxSingleDecoder != null
                            && m_cbbxSingleDecoder.Content != null && !string.IsNullOrWhiteSpace(m_cbbxSingleDecoder.Content.ToString()))
                        {
                            m_vmDevInfo.bIsDecoderIsHdrDecoder = m_cbbxSingleDecoder.Content.ToString().Equals(m_vmDevInfo.strDecoder2HdrName, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                OnPropertyChanged("cbbxSingleDecoder");
                OnPropertyChanged("EnableDecoderReset");
                OnPropertyChanged("SupportDxvaSwitch");
                OnPropertyChanged("bShowHdrLight");
                OnPropertyChanged("nHdrLight");
            }
        }

        public uint DefaultDecoder
        {
            // Returns 0 for an empty DisplayName. The device view model's default is used when one
            // exists; otherwise the feature parser's default format is used.
            get
            {
                uint nDefaultDecoder = 0;
                if (!string.IsNullOrEmpty(DisplayName))
                {
                    DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(DisplayName);
                    if (vmDev != null)
                    {
                        nDefaultDecoder = vmDev.DefaultVideoFormat;
                    }
                    else
                    {
                        nDefaultDecoder = CControllayer.Singleton.FeatureParser.GetDeviceInfo<uint>(DisplayName, CDeviceFeatureParser.DeviceFeature.DefaultDevVideoFormat);
                    }
                }
                return nDefaultDecoder;
            }
        }

        public bool EnableDecoderReset
        {
            get
            {
                // Under PIP the multi-view decoder is checked, and otherwise the single-view one.
                // Reset is enabled when nothing is selected or the selected Tag differs from
                // DefaultDecoder.
                if (CRecMain.Singleton.SupportPIP)
                {
                    if (cbbxDecoder == null || DefaultDecoder != Convert.ToUInt32(cbbxDecoder.Tag))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    if (cbbxSingleDecoder == null || DefaultDecoder != Convert.ToUInt32(cbbxSingleDecoder.Tag))
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        public bool UseOrigianlProperty
        {
            get
            {
                // Any non-zero feature value counts as true.
                int nScannerType = CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(DisplayName, CDeviceFeatureParser.DeviceFeature.CusDevManuSoftware);
                return Convert.ToBoolean(nScannerType);
            }
        }
        public string PropertyMsg
        {
            get
            {
                string PropertyMsg = string.Empty;
                if (UseOrigianlProperty)
                {
                    PropertyMsg = "LAB_VIDEO_INPUT";
                }
                else
                {
                    PropertyMsg = "LAB_COLOR";
                }
                // Only the resource key changes; the text comes from
                // CRecMain.Singleton.GetResource.
                return CRecMain.Singleton.GetResource(PropertyMsg);
            }
        }
        /// <summary>
        /// decoder说明信息
        /// </summary>
        public string DecoderMsg
        {
            set
            {
                // Equal strings are ignored, so the notification fires only on a real change.
                if (m_strDecoderMsg == value)
                {
                    return;
                }
                m_strDecoderMsg = value;
                OnPropertyChanged("DecoderMsg");
            }
            get
            {
                return m_strDecoderMsg;
            }
        }
    }
}
