/*
 * Rebuilds the decoder (video format) choice list obcDecoder for the device named by DisplayName
 * and sets the selected entry cbbxDecoder. UpdateDecoderList first reads the device's scaler name.
 * For the bu113 and gc551g2 scalers in link mode, and for gc553, it keeps only formats whose
 * support list fits the current resolution and frame rate. That support list comes either from the
 * cached DecoderInfoList on m_vmDevInfo or from switching the device to each format and issuing
 * GET_SUPPORT. Otherwise it lists every format whose bit is set in the support mask. A final pass
 * records whether the HDR decoder's name is among the entries and refreshes the UI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class CMdiSettingDialogViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// Device key passed to the feature parser, the link-mode query, SetVideoFormat and the
        /// GET_SUPPORT request in UpdateDecoderList. Every device call below goes through this
        /// value, so it has to be set before the list is built.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// 是否為HDR裝置
        /// </summary>
        public bool bIsHdr { get; set; }

        /// <summary>
        /// 根據硬體資訊決定資訊的生成方式
        /// </summary>
        /// <param name="unDecoder"></param>
        /// <param name="nSupportFormat"></param>
        /// <param name="strCurrentResolution"></param>
        private void UpdateDecoderList(uint unDecoder, uint nSupportFormat, string strCurrentResolution = "")
        {
            // The scaler name picks the filtering rules in the switch below. A blank result sends
            // the call to the plain bitmask list at the end.
            string strScalerName = Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(DisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.DecoderName);
            // The filtered paths need device info, a scaler name, a stable decoder above zero and
            // a resolution string whose first character is a digit. Failing any one of these falls
            // back to listing every format in the mask. A string with no '@' still passes this
            // test and fails later, during parsing.
            if (m_vmDevInfo != null && !string.IsNullOrWhiteSpace(strScalerName) && m_vmDevInfo.nStableScalerDecoder > 0 && !string.IsNullOrWhiteSpace(strCurrentResolution) && char.IsDigit(strCurrentResolution, 0))
            {
                // Lowercasing makes the match case-insensitive. Any other scaler name hits
                // default, which leaves obcDecoder and cbbxDecoder as they were; the HDR check at
                // the end still runs on that old list.
                switch (strScalerName.ToLower())
                {
                    case "bu113":
                    case "gc551g2":
                        // Starts as true, so true is the value passed in by ref. The link-mode
                        // call may overwrite it.
                        bool bIsLinkMode = true;
                        Controllayer.CControllayer.Singleton.GetDeviceLinkMode(DisplayName, ref bIsLinkMode);
                        if (bIsLinkMode)
                        {
                            try
                            {
                                // The list is cleared before the resolution is parsed. If parsing
                                // throws, the outer catch ends this path with an empty list while
                                // cbbxDecoder still holds its previous value.
                                obcDecoder.Clear();

                                #region Check InitAllDecoderList Count is Zero, then InitAllDecoderList
                                // The cached per-format support lists are built on demand the
                                // first time they are found empty. A null list is not initialized
                                // here, so the probing branch below is used instead.
                                if (m_vmDevInfo != null && m_vmDevInfo.DecoderInfoList != null && m_vmDevInfo.DecoderInfoList.Count <= 0)
                                {
                                    m_vmDevInfo.InitAllDecoderList();
                                }
                                #endregion

                                string Resolution = strCurrentResolution.Split('@')[0];
                                // Frame rate is the integer part after '@', with 'p', 'i' and
                                // spaces removed. For example "59.94p" becomes "59.94", then "59",
                                // giving 59, and "60i" gives 60. A string with no '@' throws an
                                // index error here, which the outer catch absorbs.
                                int Fps = Convert.ToInt32(strCurrentResolution.Split('@')[1].Replace("p", "").Replace("i", "").Replace(" ", "").Split('.')[0]);

                                if (m_vmDevInfo != null && m_vmDevInfo.DecoderInfoList != null && m_vmDevInfo.DecoderInfoList.Count > 0)
                                {
                                    // Cached path: each DecoderInfo carries its format together
                                    // with a support list collected earlier, so no device call is
                                    // made per format in this loop.
                                    foreach (DeviceInfoViewModel.DecoderInfo element in m_vmDevInfo.DecoderInfoList)
                                    {
                                        try
                                        {
                                            // Filters run before the support checks. 10-bit
                                            // formats go when bIsHdr is false. BGR8 goes for
                                            // 3840x2160, 2560x1440, 1920x1080, 1280x720 or any
                                            // rate above 60, such as "1280x1024@75". NV12 goes for
                                            // the 720x576, 720x480 and 640x480 sizes.
                                            if (!bIsHdr && Controllayer.CControllayer.Singleton.Is10bitVideoFormat(element.Format))
                                            {
                                                continue;
                                            }
                                            if (Resolution.Equals("3840x2160") || Resolution.Equals("2560x1440") || Resolution.Equals("1920x1080") || Fps > 60 || Resolution.Equals("1280x720"))
                                            {
                                                if (element.Format == Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT.AVER_VIDEO_FORMAT_BGR8)
                                                {
                                                    continue;
                                                }
                                            }
                                            if (Resolution.Equals("720x576") || Resolution.Equals("720x480") || Resolution.Equals("640x480"))
                                            {
                                                if (element.Format == Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT.AVER_VIDEO_FORMAT_NV12)
                                                {
                                                    continue;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }

                                        // An exception thrown in the filter block above is
                                        // swallowed. The format then falls through to these
                                        // support checks as if no filter had applied.
                                        try
                                        {
                                            VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                                            cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(element.Format);
                                            cbbxData.Tag = element.Format;

                                            // A format is kept when any one of the checks below is
                                            // true. Each check reads only this format's own
                                            // support list.
                                            var param = element.param.ResolutionFpsSupportList;
                                            var IsContain4096x2160 = param.Exists((x) => { return (x != null && x.strResolution.Equals(Resolution, StringComparison.InvariantCultureIgnoreCase) && x.nFpsList.Exists((y) => { return y == Fps; })); });
                                            // For a 3840x2160 source, a list holding either
                                            // 3840x2160 or 1920x1080, at any rate, is enough. The
                                            // next line applies the same rule to 2560x1440
                                            // sources.
                                            var IsContainRelatedResolution_3840x2160 = Resolution.Equals("3840x2160") && param.Exists((x) => { return x != null && (x.strResolution.Equals("3840x2160", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                            var IsContainRelatedResolution_2560x1440 = Resolution.Equals("2560x1440") && param.Exists((x) => { return x != null && (x.strResolution.Equals("2560x1440", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                            // Matches the current resolution at any frame rate.
                                            // The probing branch below has no counterpart, so
                                            // there a resolution listed only at other rates is not
                                            // enough.
                                            var IsContainResolution = param.Exists((x) => { return x != null && x.strResolution.Equals(Resolution, StringComparison.InvariantCultureIgnoreCase); });
                                            // The device's stable decoder is kept whatever its
                                            // support list says, compared by numeric format value.
                                            // It must still pass the filters above.
                                            bool bStableDecoder = false;
                                            if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                            {
                                                bStableDecoder = Convert.ToInt32(element.Format) == m_vmDevInfo.nStableScalerDecoder;
                                            }
                                            if (bStableDecoder || IsContain4096x2160 || IsContainRelatedResolution_3840x2160 || IsContainRelatedResolution_2560x1440 || IsContainResolution)
                                            {
                                                obcDecoder.Add(cbbxData);
                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                }
                                else
                                {
                                    // Probing path, used when no cached list exists: each enum
                                    // format whose bit is set in nSupportFormat is tried on the
                                    // device. A format value of 4 against mask 6 gives 4 & 6 = 4,
                                    // nonzero, so it is tried. A value of 0 never passes.
                                    var stVideoFormats = Enum.GetValues(typeof(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT));
                                    foreach (var item in stVideoFormats)
                                    {
                                        if (Convert.ToBoolean(Convert.ToUInt32(item) & nSupportFormat))
                                        {
                                            try
                                            {
                                                // Same filters as the cached path. Here a continue
                                                // also skips the device probe for that format.
                                                try
                                                {
                                                    if (!bIsHdr && Controllayer.CControllayer.Singleton.Is10bitVideoFormat((Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT)item))
                                                    {
                                                        continue;
                                                    }
                                                    if (Resolution.Equals("3840x2160") || Resolution.Equals("2560x1440") || Resolution.Equals("1920x1080") || Fps > 60 || Resolution.Equals("1280x720"))
                                                    {
                                                        if ((Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT)item == Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT.AVER_VIDEO_FORMAT_BGR8)
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                    if (Resolution.Equals("720x576") || Resolution.Equals("720x480") || Resolution.Equals("640x480"))
                                                    {
                                                        if ((Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT)item == Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT.AVER_VIDEO_FORMAT_NV12)
                                                        {
                                                            continue;
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {

                                                }

                                                VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                                                cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(item);
                                                cbbxData.Tag = item;

                                                // The device is switched to this format before
                                                // GET_SUPPORT, so that the returned resolution list
                                                // belongs to it. The device stays on the last probed
                                                // format until the selection step below calls
                                                // SetVideoFormat again.
                                                Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(item), RECentral.CRecMain.Singleton.SupportPIP);
                                                Controllayer.SUPPORT_PARAM support = new Controllayer.SUPPORT_PARAM();
                                                support.strDisplayName = DisplayName;
                                                object data = support;
                                                // GET_SUPPORT fills the object passed by ref. When
                                                // it returns false, the format is dropped, even if
                                                // it is the stable decoder.
                                                bool bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_SUPPORT, ref data);
                                                if (bRet)
                                                {
                                                    support = data as Controllayer.SUPPORT_PARAM;

                                                    var param = support.ResolutionFpsSupportList;
                                                    var IsContain4096x2160 = param.Exists((x) => { return (x != null && x.strResolution.Equals(Resolution, StringComparison.InvariantCultureIgnoreCase) && x.nFpsList.Exists((y) => { return y == Fps; })); });
                                                    var IsContainRelatedResolution_3840x2160 = Resolution.Equals("3840x2160") && param.Exists((x) => { return x != null && (x.strResolution.Equals("3840x2160", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                                    var IsContainRelatedResolution_2560x1440 = Resolution.Equals("2560x1440") && param.Exists((x) => { return x != null && (x.strResolution.Equals("2560x1440", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                                    bool bStableDecoder = false;
                                                    if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                                    {
                                                        bStableDecoder = Convert.ToInt32(item) == m_vmDevInfo.nStableScalerDecoder;
                                                    }
                                                    // There is no any-rate resolution match here. A
                                                    // format whose list has the resolution only at other
                                                    // frame rates is left out, unless it is the stable
                                                    // decoder or a 3840x2160 or 2560x1440 rule covers
                                                    // it.
                                                    if (bStableDecoder || IsContain4096x2160 || IsContainRelatedResolution_3840x2160 || IsContainRelatedResolution_2560x1440)
                                                    {
                                                        obcDecoder.Add(cbbxData);
                                                    }
                                                }

                                            }
                                            catch (Exception ex)
                                            {

                                            }

                                        }
                                    }
                                }

                                #region Check Decoders List Contains stable_decoder
                                // Selection starts from a null choice. If the caller's unDecoder
                                // survived filtering, it wins and is set on the device; the first
                                // entry with that value is taken.
                                cbbxDecoder = null;
                                bool bContainStableDecoder = false;
                                foreach (VIEWMODELS.VMPARAMETER.ComboBoxItemData element in obcDecoder)
                                {
                                    uint u = Convert.ToUInt32(element.Tag);
                                    if (u == unDecoder)
                                    {
                                        bContainStableDecoder = true;
                                        Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(element.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                        cbbxDecoder = element;
                                        break;
                                    }
                                }
                                if (!bContainStableDecoder)
                                {
                                    if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                    {
                                        // Fallback order is: the last entry matching
                                        // nDefaultDecoder, then the last entry matching the stable
                                        // decoder, then the last entry of all. For the three SD
                                        // sizes, nDefaultDecoder becomes the NV12 value instead of
                                        // the stable decoder.
                                        int nDefaultDecoder = m_vmDevInfo.nStableScalerDecoder;
                                        if (Resolution.Equals("720x480") || Resolution.Equals("640x480") || Resolution.Equals("720x576"))
                                        {
                                            nDefaultDecoder = Convert.ToInt32(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT.AVER_VIDEO_FORMAT_NV12);
                                        }
                                        // Tags hold enum values, so Convert.ToUInt32 compares them
                                        // numerically against the int default. With an empty list
                                        // all three lookups give null, the Tag read below throws,
                                        // and the outer catch leaves cbbxDecoder null.
                                        var dataMatch = obcDecoder.LastOrDefault((x) => { return x != null && x.Tag != null && Convert.ToUInt32(x.Tag) == nDefaultDecoder; })
                                            ?? obcDecoder.LastOrDefault((x) => { return x != null && x.Tag != null && Convert.ToUInt32(x.Tag) == m_vmDevInfo.nStableScalerDecoder; })
                                            ?? obcDecoder.LastOrDefault();

                                        Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(dataMatch.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                        cbbxDecoder = dataMatch;
                                    }
                                    else
                                    {
                                        // Taken when device info is null or the stable decoder is
                                        // negative. The last entry is chosen and set on the
                                        // device.
                                        var data = obcDecoder.LastOrDefault();
                                        Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(data.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                        cbbxDecoder = data;
                                    }
                                }
                                #endregion

                            }
                            catch
                            {
                                /*normal Exception*/
                            }

                            // Leaves the switch for link mode. The non-link branch needs its own
                            // break because both branches sit under the same two case labels.
                            break;
                        }
                        else
                        {
                            // Without link mode nothing is filtered. Every format in the mask is
                            // listed in enum order, and the device's format is not changed here.
                            obcDecoder.Clear();
                            cbbxDecoder = null;
                            // The flag is true for the whole rebuild and goes back to false only
                            // after a selection has been made.
                            m_bInitDecoderList = true;
                            var arrVideoFormats = Enum.GetValues(typeof(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT));
                            foreach (var item in arrVideoFormats)
                            {
                                if (Convert.ToBoolean(Convert.ToUInt32(item) & nSupportFormat))
                                {
                                    VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                                    cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(item);
                                    cbbxData.Tag = item;
                                    obcDecoder.Add(cbbxData);
                                    // Preselects the entry whose value equals unDecoder. If none
                                    // matches, the first entry is taken below. An empty mask
                                    // leaves cbbxDecoder null.
                                    if (unDecoder == Convert.ToUInt32(item))
                                    {
                                        cbbxDecoder = cbbxData;
                                    }
                                }
                            }

                            if (0 < obcDecoder.Count && null == cbbxDecoder)
                            {
                                cbbxDecoder = obcDecoder[0]; //auto select first data.
                            }
                            m_bInitDecoderList = false;
                            break;
                        }
                    // gc553 uses the same two sources as link mode, but there is no link-mode
                    // query and no 10-bit, BGR8 or NV12 filter. Only the exact resolution-and-rate
                    // rule, the 3840x2160 rule and the stable-decoder rule decide.
                    case "gc553":
                        try
                        {
                            // Cleared before parsing, so a failed parse leaves an empty list with
                            // cbbxDecoder unchanged, as in the link-mode path.
                            obcDecoder.Clear();

                            #region Check InitAllDecoderList Count is Zero, then InitAllDecoderList
                            if (m_vmDevInfo != null && m_vmDevInfo.DecoderInfoList != null && m_vmDevInfo.DecoderInfoList.Count <= 0)
                            {
                                m_vmDevInfo.InitAllDecoderList();
                            }
                            #endregion

                            string Resolution = strCurrentResolution.Split('@')[0];
                            // Parsed the same way as in link mode: "29.97p" gives 29. A missing
                            // '@' throws into the outer catch.
                            int Fps = Convert.ToInt32(strCurrentResolution.Split('@')[1].Replace("p", "").Replace("i", "").Replace(" ", "").Split('.')[0]);

                            if (m_vmDevInfo != null && m_vmDevInfo.DecoderInfoList != null && m_vmDevInfo.DecoderInfoList.Count > 0)
                            {
                                // Cached path: no device calls are made, and every format in
                                // DecoderInfoList is judged without any bit-mask test.
                                foreach (DeviceInfoViewModel.DecoderInfo element in m_vmDevInfo.DecoderInfoList)
                                {

                                    try
                                    {
                                        VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                                        cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(element.Format);
                                        cbbxData.Tag = element.Format;
                                        var param = element.param.ResolutionFpsSupportList;
                                        var IsContain4096x2160 = param.Exists((x) => { return (x != null && x.strResolution.Equals(Resolution, StringComparison.InvariantCultureIgnoreCase) && x.nFpsList.Exists((y) => { return y == Fps; })); });
                                        var IsContainRelatedResolution_3840x2160 = Resolution.Equals("3840x2160") && param.Exists((x) => { return x != null && (x.strResolution.Equals("3840x2160", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                        bool bStableDecoder = false;
                                        if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                        {
                                            // The stable decoder is matched by numeric format
                                            // value and is kept regardless of its support list.
                                            bStableDecoder = Convert.ToInt32(element.Format) == m_vmDevInfo.nStableScalerDecoder;
                                        }
                                        if (bStableDecoder || IsContain4096x2160 || IsContainRelatedResolution_3840x2160)
                                        {
                                            obcDecoder.Add(cbbxData);
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                }
                            }
                            else
                            {
                                // Probing path: every enum format with its bit set in
                                // nSupportFormat is tried on the device in enum order.
                                var stVideoFormats = Enum.GetValues(typeof(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT));
                                foreach (var item in stVideoFormats)
                                {
                                    if (Convert.ToBoolean(Convert.ToUInt32(item) & nSupportFormat))
                                    {
                                        try
                                        {
                                            VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                                            cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(item);
                                            cbbxData.Tag = item;

                                            // Logs each probed format's description before the
                                            // device is switched to it.
                                            InfoTracker.CAVerDebug.Log("[TestDecoder] [UpdateDecoderList] kp = {0}", cbbxData.Content);

                                            // Switching first makes the following GET_SUPPORT
                                            // describe this format. The device keeps the last
                                            // probed format unless the selection step sets
                                            // another.
                                            Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(item), RECentral.CRecMain.Singleton.SupportPIP);

                                            Controllayer.SUPPORT_PARAM support = new Controllayer.SUPPORT_PARAM();
                                            support.strDisplayName = DisplayName;
                                            object data = support;
                                            // On false the format is skipped entirely, including
                                            // the stable decoder.
                                            bool bRet = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_SUPPORT, ref data);
                                            if (bRet)
                                            {
                                                support = data as Controllayer.SUPPORT_PARAM;

                                                var param = support.ResolutionFpsSupportList;
                                                var IsContain4096x2160 = param.Exists((x) => { return (x != null && x.strResolution.Equals(Resolution, StringComparison.InvariantCultureIgnoreCase) && x.nFpsList.Exists((y) => { return y == Fps; })); });
                                                var IsContainRelatedResolution_3840x2160 = Resolution.Equals("3840x2160") && param.Exists((x) => { return x != null && (x.strResolution.Equals("3840x2160", StringComparison.InvariantCultureIgnoreCase) || x.strResolution.Equals("1920x1080", StringComparison.InvariantCultureIgnoreCase)); });
                                                bool bStableDecoder = false;
                                                if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                                {
                                                    bStableDecoder = Convert.ToInt32(item) == m_vmDevInfo.nStableScalerDecoder;
                                                }
                                                if (bStableDecoder || IsContain4096x2160 || IsContainRelatedResolution_3840x2160)
                                                {
                                                    obcDecoder.Add(cbbxData);
                                                }

                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                        }
                                    }
                                }
                            }

                            // Keeps unDecoder if it is in the list and sets it on the device.
                            // Otherwise the last entry matching the stable decoder is used, with
                            // no further fallback to another entry.
                            cbbxDecoder = null;
                            bool bContainStableDecoder = false;
                            foreach (VIEWMODELS.VMPARAMETER.ComboBoxItemData element in obcDecoder)
                            {
                                uint u = Convert.ToUInt32(element.Tag);
                                if (u == unDecoder)
                                {
                                    bContainStableDecoder = true;
                                    Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(element.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                    cbbxDecoder = element;
                                    break;
                                }
                            }

                            if (!bContainStableDecoder)
                            {
                                if (m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder >= 0)
                                {
                                    // If the stable decoder was not kept, dataMatch is null and
                                    // the Tag read throws. The outer catch then leaves cbbxDecoder
                                    // null and the device on whichever format was last set.
                                    var dataMatch = obcDecoder.LastOrDefault((x) => { return x != null && x.Tag != null && Convert.ToUInt32(x.Tag) == m_vmDevInfo.nStableScalerDecoder; });
                                    Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(dataMatch.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                    cbbxDecoder = dataMatch;
                                }
                                else
                                {
                                    // Taken when device info is null or the stable decoder is
                                    // negative: the last entry is chosen and set on the device.
                                    var data = obcDecoder.LastOrDefault();
                                    Controllayer.CControllayer.Singleton.SetVideoFormat(DisplayName, Convert.ToUInt32(data.Tag), RECentral.CRecMain.Singleton.SupportPIP);
                                    cbbxDecoder = data;
                                }
                            }
                        }
                        catch
                        {
                            /*normal Exception*/
                        }

                        break;
                    default:
                        break;

                }

            }
            else
            {
                // Fallback for calls that fail the entry test. It gives the same unfiltered mask
                // listing as the non-link branch and does not call SetVideoFormat.
                obcDecoder.Clear();
                cbbxDecoder = null;
                m_bInitDecoderList = true;
                var arrVideoFormats = Enum.GetValues(typeof(Controllayer.GraphManagerParam.AVER_VIDEO_FORMAT));
                foreach (var item in arrVideoFormats)
                {
                    if (Convert.ToBoolean(Convert.ToUInt32(item) & nSupportFormat))
                    {
                        VIEWMODELS.VMPARAMETER.ComboBoxItemData cbbxData = new VMPARAMETER.ComboBoxItemData();
                        cbbxData.Content = InfoTracker.EnumHelper.GetEnumDescription(item);
                        cbbxData.Tag = item;
                        obcDecoder.Add(cbbxData);
                        if (unDecoder == Convert.ToUInt32(item))
                        {
                            cbbxDecoder = cbbxData;
                        }
                    }
                }

                // No entry matched unDecoder, so the first listed format is chosen. An empty list
                // keeps cbbxDecoder null.
                if (0 < obcDecoder.Count && null == cbbxDecoder)
                {
                    cbbxDecoder = obcDecoder[0]; //auto select first data.
                }
                m_bInitDecoderList = false;
            }

            #region HDR Status Function Check
            // Runs after every path, including default. It needs a non-empty list and a stable
            // decoder above zero. Otherwise bContainHdrDecoder keeps its old value and no refresh
            // is sent.
            if (obcDecoder != null && obcDecoder.Count > 0 && m_vmDevInfo != null && m_vmDevInfo.nStableScalerDecoder > 0)
            {
                bool bContainHdrDecoder = false;
                foreach (VIEWMODELS.VMPARAMETER.ComboBoxItemData element in obcDecoder)
                {
                    // Matching is by display text, not by Tag. The entry's description must equal
                    // strDecoder2HdrName ignoring case, and a blank HDR name never matches.
                    if (element != null && element.Tag != null
                        && element != null && element.Content != null
                        && !string.IsNullOrWhiteSpace(element.Content.ToString()) && !string.IsNullOrWhiteSpace(m_vmDevInfo.strDecoder2HdrName)
                        && element.Content.ToString().Equals(m_vmDevInfo.strDecoder2HdrName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        bContainHdrDecoder = true;
                        break;
                    }
                }
                // The flag is written before both refresh calls run, so they follow the list just
                // built.
                m_vmDevInfo.bContainHdrDecoder = bContainHdrDecoder;
                RECentral.CRecMain.Singleton.RefreshUIStatus(RECentral.REFRESH_UI_ACTION.REFRESH_HDR_INFO, true, true);
                RefreshGUI();
            }
            #endregion
        }
    }
}
