using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Markup;
using Controllayer;
using Controllayer.REGISTRY;
using InfoTracker;
using RECentral;
using VIEWMODELS.VMPARAMETER;
using EnumHelper = InfoTracker.EnumHelper;
using System.IO;
using CONSTANCES = Controllayer.REGISTRY.CONSTANCES;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Holds one encoder group's settings: the stream items it serves, the option lists for
    /// resolution, frame rate, encoder and bitrate, and the selection in each. When the stream item
    /// list changes, InitIntersectInfo works out the options every item supports and InitComboBox
    /// refills the lists, keeping earlier selections when they are still offered. Changing the
    /// resolution or frame rate selection recomputes VideoBitrateWeight.
    /// </summary>
    public class EncoderItem : ViewModel,ICloneable
    {
        private MultiStreamItem m_oStreamItemSelected = null;
        private ComboBoxItemData m_cbbxResolution;
        private ComboBoxItemData m_cbbxFrameRate;
        /// <summary>
        /// These flags are set by InitEncoderComboBox when the control layer reports an encoder
        /// whose value equals the matching ComboBoxItemData constant. They are only ever set to
        /// true here and never cleared.
        /// </summary>
        public bool m_bSupportNvidia = false;
        public bool m_bSupportAMD = false;
        public bool m_bSupportQSV = false;
        private ComboBoxItemData m_cbbxStreamEncoder;
        private ComboBoxItemData m_cbbxComboBoxStreamBitRate;
		private int m_nProfileIndex;
        private ObservableCollection<MultiStreamItem> m_oStreamItemList = new ObservableCollection<MultiStreamItem>();
        private ObservableCollection<ComboBoxItemData> m_obcResolution = new ObservableCollection<ComboBoxItemData>();
        private ObservableCollection<ComboBoxItemData> m_obcFrameRate = new ObservableCollection<ComboBoxItemData>();
        private ObservableCollection<ComboBoxItemData> m_obcComboBoxStreamEncoder = new ObservableCollection<ComboBoxItemData>();
        private ObservableCollection<ComboBoxItemData> m_obcComboBoxStreamBitRate = new ObservableCollection<ComboBoxItemData>();
        /// <summary>
        /// Guards InitIntersectInfo, so two calls on the same instance cannot run their
        /// clear-and-refill of the shared option lists at the same time.
        /// </summary>
        private object oLock = new object();
        public EncoderItem()
        {
            // The encoder list is filled first, so an encoder is already selected before any
            // stream item arrives. OnStreamEncoderChangeEvent is still unset at this point, so no
            // callback fires.
            InitEncoderComboBox();
        }

        public ObservableCollection<MultiStreamItem> oStreamItemList
        {
            get { return m_oStreamItemList; }
            // The old list is unhooked so that it no longer triggers recomputation. Replacing the
            // list does not itself call InitIntersectInfo; only later Add or Remove calls do. The
            // list created by the field initializer has no handler, so changes to it trigger
            // nothing until this setter has run once. A null value throws when the handler is
            // attached.
            set
            {
                if (m_oStreamItemList != null)
                {
                    m_oStreamItemList.CollectionChanged -= OnCollectionChanged;
                }
                m_oStreamItemList = value;
                m_oStreamItemList.CollectionChanged += OnCollectionChanged;
                OnPropertyChanged("oStreamItemList");
            }
        }

        public MultiStreamItem oStreamItemSelected
        {
            get { return m_oStreamItemSelected; }
            set
            {
                // A null assignment is ignored and keeps the previous item, for example when a
                // bound list clears its selection.
                if(value==null)
                    return;
                m_oStreamItemSelected = value;
                OnPropertyChanged("oStreamItemSelected");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcResolution
        {
            get { return m_obcResolution; }
            set
            {
                m_obcResolution = value;
                OnPropertyChanged("obcResolution");
            }
        }

        public ComboBoxItemData cbbxResolution
        {
            get { return m_cbbxResolution; }
            set
            {
                // Assigning the current value does nothing, which skips both the weight
                // recalculation and the change notification.
                if (m_cbbxResolution == value)
                    return;
                m_cbbxResolution = value;
                // The weight needs both selections. During InitComboBox the resolution is set
                // while the old frame rate is still selected, so the weight is computed once with
                // the old rate and again when the new rate is chosen.
                if(cbbxResolution!=null && m_cbbxFrameRate!=null)
                    UpdateWeight();
                OnPropertyChanged("cbbxResolution");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcFrameRate
        {
            get { return m_obcFrameRate; }
            set
            {
                m_obcFrameRate = value;
                OnPropertyChanged("obcFrameRate");
            }
        }

        public ComboBoxItemData cbbxFrameRate
        {
            get { return m_cbbxFrameRate; }
            set
            {
                if (m_cbbxFrameRate == value)
                    return;
                m_cbbxFrameRate = value;
                if (cbbxResolution != null && m_cbbxFrameRate != null)
                    UpdateWeight();
                OnPropertyChanged("cbbxFrameRate");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxStreamEncoder
        {
            get { return m_obcComboBoxStreamEncoder; }
            set
            {
                m_obcComboBoxStreamEncoder = value;
                OnPropertyChanged("obcComboBoxStreamEncoder");
            }
        }

        public delegate void OnStreamEncoderChange();

        /// <summary>
        /// The getter is private, so outside code can only assign a callback. Each assignment
        /// replaces the previous one.
        /// </summary>
        public OnStreamEncoderChange OnStreamEncoderChangeEvent
        {
            private get;
            set;
        }

        public ComboBoxItemData cbbxStreamEncoder
        {
            get { return m_cbbxStreamEncoder; }
            set
            {
                // This setter has no equality guard, so every non-null assignment runs the
                // callback, even if the item is unchanged. Exceptions thrown by the callback are
                // swallowed, so PropertyChanged is still raised. Assigning null, as
                // InitEncoderComboBox does before it refills the list, skips the callback.
                m_cbbxStreamEncoder = value;
                try
                {
                    if(m_cbbxStreamEncoder!=null)
                        if(OnStreamEncoderChangeEvent!=null)
                            OnStreamEncoderChangeEvent();
                }
                catch (Exception e){ }
                OnPropertyChanged("cbbxStreamEncoder");
            }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxStreamBitRate
        {
            get { return m_obcComboBoxStreamBitRate; }
            set
            {
                m_obcComboBoxStreamBitRate = value;
                OnPropertyChanged("obcComboBoxStreamBitRate");
            }
        }

        public ComboBoxItemData cbbxComboBoxStreamBitRate
        {
            get { return m_cbbxComboBoxStreamBitRate; }
            set
            {
                m_cbbxComboBoxStreamBitRate = value;
                OnPropertyChanged("cbbxComboBoxStreamBitRate");
            }
        }

        /// <summary>
        /// Picks one of three tiers by pixel count and scales it by the integer frame rate. For
        /// 1920x1080 at 30 fps, 2073600 &gt; 921600, so the weight is 8*30+16 = 256. For 1280x720
        /// at 60 fps, 921600 is not above 921600 but is above 230400, so it is 2*60+4 = 124. For
        /// 640x360 at 30 fps it is 30+2 = 32. The weight is 4 when any parse throws, because
        /// nWeightValue is only set after all the parses.
        /// </summary>
        private void UpdateWeight()
        {
            int nWeightValue = 4;
            try
            {
                if (cbbxResolution != null && cbbxResolution.Content!=null)
                {
                    string strResolution = cbbxResolution.Content.ToString();
                    // Content without an "x" cannot be split into width and height, so the method
                    // stores the default of 4 and returns early.
                    if (string.IsNullOrWhiteSpace(strResolution) || !strResolution.ToLower().Contains("x"))
                    {
                        VideoBitrateWeight = 4;
                        return;
                    }
                    string width = strResolution.Split('x')[0];
                    string height = strResolution.Split('x')[1];
                    int resolutionWidth = int.Parse(width);
                    int resolutionHeight = int.Parse(height);
                    // The frame rate is read from Tag, which holds the integer. Content holds only
                    // the display text.
                    int nFps = int.Parse(cbbxFrameRate.Tag.ToString());
                    if (resolutionWidth * resolutionHeight > 1280 * 720)
                    {
                        nWeightValue = 8 * nFps + 16;
                    }
                    else if (resolutionWidth * resolutionHeight > 640 * 360)
                    {
                        nWeightValue = 2 * nFps + 4;
                    }
                    else
                    {
                        nWeightValue = nFps + 2;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            VideoBitrateWeight = nWeightValue;
        }

        public int VideoBitrateWeight
        {
            get;
            private set;
        }

        /// <summary>
        /// The total is the per-stream weight times the number of stream items, so a weight of 256
        /// with 3 items gives 768. An empty list gives 0. The fallback of 4 applies only when
        /// reading the list throws.
        /// </summary>
        public int TotalWeightValue
        {
            get
            {
                try
                {
                    return VideoBitrateWeight * oStreamItemList.Count;
                }
                catch (Exception ex)
                {
                    
                }
                return 4;
            }
        }

        public int nProfileIndex
        {
            get { return m_nProfileIndex; }
            set
            {
                m_nProfileIndex = value;
                OnPropertyChanged("nProfileIndex");
            }
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InitIntersectInfo();
        }

        /// <summary>
        /// Tags each item with "profile|position". For example, profile 2 with three items gives
        /// "2|0", "2|1" and "2|2". Reordering the list or changing nProfileIndex does not call this
        /// method, so it must be called again afterwards.
        /// </summary>
        public void RefreshCdnIndex()
        {
            if (m_oStreamItemList != null)
            {
                int nCdnIndex = 0;
                foreach (MultiStreamItem item in m_oStreamItemList)
                {
                    item.strProfileIndexPlusCdnIndex = this.nProfileIndex + "|" + (nCdnIndex++);
                }
            }
        }

        /// <summary>
        /// Gets the resolution support based on the resolution/Fps compatible list then remove the items
        /// that does not have the same keys in dicVideoBitRateSupport
        /// </summary>
        public bool InitIntersectInfo()
        {
            // Starts from the first item's data and then folds in every item, including the first
            // again. It returns false, leaving all lists untouched, when there are no items or
            // when any item's support data is null. It returns true after the lists have been
            // rebuilt.
            lock (oLock)
            {
                if (oStreamItemList == null || oStreamItemList.Count <= 0)
                    return false;
                // The running dictionary and list are replaced on every pass (by ToDictionary and
                // ToList), so the items' own collections are only read, never changed.
                Dictionary<string, int> dicVideoBitRateSupport =
                    oStreamItemList[0].objSupportParam.dicVideoBitRateSupport.CloneObject();
                var ResolutionFpsSupportList =
                    oStreamItemList[0].objSupportParam.ShallowCopy().ResolutionFpsSupportList;
                foreach (MultiStreamItem item in oStreamItemList)
                {
                    var dicVideoBitRateSupport2 = item.objSupportParam.dicVideoBitRateSupport.CloneObject();
                    var ResolutionFpsSupportList2 = item.objSupportParam.ResolutionFpsSupportList.CloneObject();
                    if (dicVideoBitRateSupport2 == null || ResolutionFpsSupportList2 == null)
                        return false;
                    // Keeps only entries whose key and value both match. For example, {"4
                    // Mbps":4000, "3 Mbps":3000} folded with {"4 Mbps":4000, "6 Mbps":6000} leaves
                    // {"4 Mbps":4000}.
                    var IntersectedDicList = from x in dicVideoBitRateSupport2
                        where dicVideoBitRateSupport.GetValueOrDefault(x.Key) == x.Value
                        select x;

                    if (IntersectedDicList != null)
                        dicVideoBitRateSupport = IntersectedDicList.ToDictionary(x => x.Key, x => x.Value);

                    // Keeps the running list's entries, in their order, whose resolution name
                    // matches one in this item's list, ignoring case. An entry whose fps list is
                    // null or empty matches only the very same instance.
                    var IntersectedList = ResolutionFpsSupportList.Intersect(ResolutionFpsSupportList2,
                        new ResolutionCompare());
                    ResolutionFpsSupportList = IntersectedList.ToList();
                    var objSupportParam = item.CopySupportParam();
                    // Narrows the frame rates of each surviving resolution to those this item also
                    // offers for the same name; this name test is case-sensitive. For example,
                    // {60,30} against {30} becomes {30}. When no rate is shared, the entry keeps
                    // the list it had.
                    for (int nIndex = 0; nIndex < ResolutionFpsSupportList.Count; nIndex++)
                    {
                        int nIndex2 = 0;
                        for (; nIndex2 < objSupportParam.ResolutionFpsSupportList.Count; nIndex2++)
                        {
                            if (ResolutionFpsSupportList[nIndex].strResolution.Equals(
                                objSupportParam.ResolutionFpsSupportList[nIndex2].strResolution))
                            {
                                var ResFpsIntersectedList =
                                    ResolutionFpsSupportList[nIndex].nFpsList.Intersect(objSupportParam
                                        .ResolutionFpsSupportList[nIndex2].nFpsList);
                                if (ResFpsIntersectedList != null && ResFpsIntersectedList.Count() > 0)
                                {
                                    var fpsListResult = ResFpsIntersectedList.ToList();
                                    // The entry is cloned before its fps list is replaced, so the
                                    // sResolutionFps objects that the stream items hold are not
                                    // altered.
                                    ResolutionFpsSupportList[nIndex] = ResolutionFpsSupportList[nIndex].CloneObject();
                                    ResolutionFpsSupportList[nIndex].nFpsList = fpsListResult;
                                }
                            }
                        }
                    }
                }
                InitComboBox(dicVideoBitRateSupport, ResolutionFpsSupportList);
                return true;
            }
        }

        /// <summary>
        /// Rebuilds the lists in the order resolution, frame rate, bitrate, because the frame rates
        /// offered depend on the chosen resolution. For each list it remembers the old selection's
        /// text, clears the list, adds the new entries and reselects the entry with equal text.
        /// When nothing matches, the resolution falls back to 1920x1080, then 1280x720, then the
        /// last entry.
        /// </summary>
        private void InitComboBox(Dictionary<string, int> dicVideoBitRateSupport,List<sResolutionFps> ResolutionFpsSupportList)
        {
            bool bFind = false;
            string strResolution = cbbxResolution != null && cbbxResolution.Content != null
                ? cbbxResolution.Content.ToString()
                : "";
            obcResolution.Clear();
            // The selection is cleared before refilling, so that only an entry from the new list,
            // or the fallback, can be selected. Setting null does not call UpdateWeight.
            cbbxResolution = null;
            foreach (var item in ResolutionFpsSupportList)
            {
                ComboBoxItemData ItemInfo = new ComboBoxItemData();
                ItemInfo.Content = item.strResolution;
                ItemInfo.Tag = item.strResolution;
                obcResolution.Add(ItemInfo);
                if (!string.IsNullOrEmpty(strResolution) && strResolution.Equals(item.strResolution))
                {
                    bFind = true;
                    cbbxResolution = ItemInfo;
                }
            }
            if (!bFind && obcResolution.Count > 0)
            {
                var x1080p = from x in obcResolution where x.Content.Equals("1920x1080") select x;
                var x720p = from x in obcResolution where x.Content.Equals("1280x720") select x;
                if (x1080p != null && x1080p.Count() > 0)
                {
                    cbbxResolution = x1080p.FirstOrDefault();
                }
                else if (x720p != null && x720p.Count() > 0)
                {
                    cbbxResolution = x720p.FirstOrDefault();
                }
                if (cbbxResolution == null)
                {
                    cbbxResolution = obcResolution.LastOrDefault();
                }
            }
            bFind = false;

            string strFrameRate = cbbxFrameRate != null && cbbxFrameRate.Content != null
                ? cbbxFrameRate.Content.ToString()
                : "";
            obcFrameRate.Clear();
            cbbxFrameRate = null;
            if (cbbxResolution != null)
            {
                // Looks up the chosen resolution ignoring case. Each frame rate entry shows the
                // description of the FRAME_RATE value, while Tag keeps the integer that
                // UpdateWeight and SetComboBoxInitValue read. The earlier selection is matched by
                // its displayed text.
                if (ResolutionFpsSupportList.Exists(x =>
                    x.strResolution.Equals(cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase)))
                {
                    var fpsList = ResolutionFpsSupportList.Find(x => x.strResolution.Equals(cbbxResolution.Content.ToString(), StringComparison.InvariantCultureIgnoreCase));
                    if (fpsList != null)
                    {
                        List<int> FpsList = fpsList.nFpsList;
                        // Each frame rate is handled in its own try, so a value that fails is
                        // logged and skipped while the rest are still added.
                        foreach (int fps in FpsList)
                            try
                            {
                                ComboBoxItemData ItemInfo = new ComboBoxItemData();
                                ItemInfo.Content = EnumHelper.GetDescription((CONSTANCES.FRAME_RATE) fps);
                                ItemInfo.Tag = fps;
                                obcFrameRate.Add(ItemInfo);
                                if (!string.IsNullOrEmpty(strFrameRate) && ItemInfo.Content != null &&
                                    strFrameRate.Equals(ItemInfo.Content.ToString()))
                                {
                                    bFind = true;
                                    cbbxFrameRate = ItemInfo;
                                }
                            }
                            catch (Exception e)
                            {
                                CAVerDebug.Log(e.Message);
                            }
                    }
                }
            }

            // With no earlier match, the last rate in the list is chosen. For a list ordered
            // {60,30}, that is 30.
            if (!bFind && obcFrameRate.Count > 0)
            {
                cbbxFrameRate = obcFrameRate.LastOrDefault();
            }

            bFind = false;

            string strBitRate = cbbxComboBoxStreamBitRate != null && cbbxComboBoxStreamBitRate.Content != null
                ? cbbxComboBoxStreamBitRate.Content.ToString()
                : "";
            obcComboBoxStreamBitRate.Clear();
            cbbxComboBoxStreamBitRate = null;
            // Content is the dictionary key (the display text) and Tag is the integer value, so
            // the list follows the dictionary's enumeration order.
            foreach (var dic in dicVideoBitRateSupport)
            {
                ComboBoxItemData ItemInfo = new ComboBoxItemData();
                ItemInfo.Content = dic.Key;
                ItemInfo.Tag = dic.Value;
                obcComboBoxStreamBitRate.Add(ItemInfo);
                if (!string.IsNullOrEmpty(strBitRate) && strBitRate.Equals(ItemInfo.Content.ToString()))
                {
                    bFind = true;
                    cbbxComboBoxStreamBitRate = ItemInfo;
                }
            }

            // The bitrate fallback order is "4 Mbps", then "3 Mbps", then the last entry.
            if (!bFind && obcComboBoxStreamBitRate.Count > 0)
            {
                var m4mbps = from x in obcComboBoxStreamBitRate where x.Content.Equals("4 Mbps") select x;
                var m3mbps = from x in obcComboBoxStreamBitRate where x.Content.Equals("3 Mbps") select x;
                if (m4mbps != null && m4mbps.Count() > 0)
                {
                    cbbxComboBoxStreamBitRate = m4mbps.FirstOrDefault();
                }
                else if (m3mbps != null && m3mbps.Count() > 0)
                {
                    cbbxComboBoxStreamBitRate = m3mbps.FirstOrDefault();
                }

                if (cbbxComboBoxStreamBitRate == null)
                {
                    cbbxComboBoxStreamBitRate = obcComboBoxStreamBitRate.LastOrDefault();
                }
            }

            // The constructor normally fills this list, so the control layer is queried again only
            // when that first attempt left the list empty.
            if (obcComboBoxStreamEncoder.Count <= 0)
            {
                InitEncoderComboBox();
            }
        }

        /// <summary>
        /// Asks the control layer which hardware encoders the main device supports, looking the
        /// device up by its display name. Each encoder becomes an entry with its key as text and
        /// its value as Tag, and the first entry is selected. If no device info is found, nothing
        /// changes. Exceptions are swallowed, leaving whatever entries were added before the
        /// failure.
        /// </summary>
        private void InitEncoderComboBox()
        {
            try
            {
                DeviceInfoViewModel objDeviceInfoViewModel =CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (objDeviceInfoViewModel != null)
                {
                    SUPPORT_PARAM objTmp = new SUPPORT_PARAM();
                    objTmp.strDisplayName = objDeviceInfoViewModel.DeviceDisplayName;
                    // The support data comes back through ref in objTmp.dicHwEncodeSupport, which
                    // the loop below reads.
                    CControllayer.Singleton.GetHwEncodeSupport(ref objTmp);
                    bool bFind = false;
                    obcComboBoxStreamEncoder.Clear();
                    cbbxStreamEncoder = null;
                    foreach (var keyValue in objTmp.dicHwEncodeSupport)
                    {
                        ComboBoxItemData ItemInfo = new ComboBoxItemData();
                        ItemInfo.Content = string.Format("{0}", keyValue.Key);
                        ItemInfo.Tag = keyValue.Value;
                        obcComboBoxStreamEncoder.Add(ItemInfo);
                        if (keyValue.Value == ComboBoxItemData.HardWareAMD)
                        {
                            m_bSupportAMD = true;
                        }
                        else if (keyValue.Value == ComboBoxItemData.HardWareQSV)
                        {
                            m_bSupportQSV = true;
                        }
                        else if (keyValue.Value == ComboBoxItemData.HardWareNvidia)
                        {
                            m_bSupportNvidia = true;
                        }
                    }
                    // bFind is never set to true in this method, so this branch always runs and
                    // selects the first encoder. That selection is the one that fires
                    // OnStreamEncoderChangeEvent.
                    if (!bFind)
                    {
                       if(obcComboBoxStreamEncoder != null && obcComboBoxStreamEncoder.Count > 0)
                            cbbxStreamEncoder = obcComboBoxStreamEncoder.First();
                    }
                }
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Reapplies saved values to the lists as they currently are; it does not rebuild them.
        /// Each list is searched on its own. A blank resolution or a negative number leaves that
        /// list's selection as it is, and so does a value with no match. Resolution is compared
        /// exactly with Content. Frame rate, encoder and bitrate are compared with the text of Tag,
        /// so 30 matches Tag 30. An exception stops the remaining searches and is logged.
        /// </summary>
        public void SetComboBoxInitValue(string _strResolution, int _nFps, int _nVideoBitRate, int _EncoderEnumNumber)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(_strResolution))
                {
                    foreach (var item in obcResolution)
                    {
                        if (item != null && item.Content != null)
                        {
                            string strTmp = item.Content.ToString();
                            if (!string.IsNullOrWhiteSpace(strTmp) && _strResolution.Equals(strTmp))
                            {
                                cbbxResolution = item;
                                break;
                            }
                        }
                    }
                }

                // This step runs after the resolution is set, so the weight is first computed with
                // the old frame rate and then again if a frame rate matches.
                if (_nFps >= 0)
                {
                    foreach (var item in obcFrameRate)
                    {
                        if (item != null && item.Tag != null)
                        {
                            string strFps = item.Tag.ToString();
                            if (!string.IsNullOrWhiteSpace(strFps) && _nFps.ToString().Equals(strFps))
                            {
                                cbbxFrameRate = item;
                                break;
                            }
                        }
                    }
                }

                if (_EncoderEnumNumber >= 0)
                {
                    foreach (var item in obcComboBoxStreamEncoder)
                    {
                        if (item != null && item.Tag != null)
                        {
                            string strEncoderEnumNumber = item.Tag.ToString();
                            if (!string.IsNullOrWhiteSpace(strEncoderEnumNumber) && _EncoderEnumNumber.ToString().Equals(strEncoderEnumNumber))
                            {
                                cbbxStreamEncoder = item;
                                break;
                            }
                        }
                    }
                }

                if (_nVideoBitRate >= 0)
                {
                    foreach (var item in obcComboBoxStreamBitRate)
                    {
                        if (item != null && item.Tag != null)
                        {
                            string strVideoBitRate = item.Tag.ToString();
                            if (!string.IsNullOrWhiteSpace(strVideoBitRate) && _nVideoBitRate.ToString().Equals(strVideoBitRate))
                            {
                                cbbxComboBoxStreamBitRate = item;
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                CAVerDebug.Log(e.Message);
            }
        }

        /// <summary>
        /// Returns a new instance with only the encoder list that its constructor builds. Stream
        /// items and selections are not copied; DeepClone copies those.
        /// </summary>
        public object Clone()
        {
            return new EncoderItem();
        }

        /// <summary>
        /// The copy's list holds the same MultiStreamItem instances, not copies, and null items are
        /// left out. The list is assigned through the setter, so each Add reruns InitIntersectInfo
        /// and rebuilds the copy's lists. The selections are then reapplied, and each one takes
        /// effect only if its value exists in the rebuilt lists. The change callback is not copied.
        /// </summary>
        public EncoderItem DeepClone()
        {
            EncoderItem encoderViewModel = new EncoderItem();
            try
            {
                encoderViewModel.oStreamItemList = new ObservableCollection<MultiStreamItem>();
                foreach (MultiStreamItem item in oStreamItemList)
                {
                    if (item != null)
                    {
                        encoderViewModel.oStreamItemList.Add(item);
                    }
                }
                // The frame rate is read from the displayed Content. When that text is not a plain
                // integer, 30 is used.
                int nFps = 30; //30 fps as default
                if (cbbxFrameRate != null && cbbxFrameRate.Content != null)
                {
                    string strFps = cbbxFrameRate.Content.ToString();
                    if (!int.TryParse(strFps, out nFps))
                        nFps = 30;
                }

                int nVideoBitRate = 1500; //1500 as default
                if (cbbxComboBoxStreamBitRate != null && cbbxComboBoxStreamBitRate.Tag != null)
                {
                    string strVideoBitRate = cbbxComboBoxStreamBitRate.Tag.ToString();
                    if (!int.TryParse(strVideoBitRate, out nVideoBitRate))
                        nVideoBitRate = 1500;
                }

                int EncoderEnumNumber = 1;
                if (cbbxStreamEncoder != null && cbbxStreamEncoder.Tag != null)
                {
                    string strEncoderEnumNumber = cbbxStreamEncoder.Tag.ToString();
                    if (!int.TryParse(strEncoderEnumNumber, out EncoderEnumNumber))
                        EncoderEnumNumber = 1;
                }

                string strResolution = "1280x720";
                if (cbbxResolution != null && cbbxResolution.Content != null)
                {
                    strResolution = cbbxResolution.Content.ToString();
                    if (string.IsNullOrWhiteSpace(strResolution))
                        strResolution = "1280x720";
                }

                encoderViewModel.SetComboBoxInitValue(strResolution, nFps, nVideoBitRate, EncoderEnumNumber);
            }
            catch (Exception e)
            {
            }
            return encoderViewModel;
        }
    }

    public static class DictionaryExtention
    {
        /// <summary>
        /// Returns default(TValue) when the key is missing, which is 0 for int.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue val;
            dictionary.TryGetValue(key, out val);
            return val;
        }

        /// <summary>
        /// Keeps the original's comparer and capacity, so key matching (for example
        /// case-insensitive) carries over, and clones each value through ICloneable. A null
        /// original throws.
        /// </summary>
        public static Dictionary<TKey, TValue> CloneDictionaryCloningValues<TKey, TValue>(
            Dictionary<TKey, TValue> original) where TValue : ICloneable
        {
            var ret = new Dictionary<TKey, TValue>(original.Count, original.Comparer);
            foreach (var entry in original)
            {
                ret.Add(entry.Key, (TValue)entry.Value.Clone());
            }

            return ret;
        }
    }

    public static class CloneClass
    {
        /// <summary>
        /// Calls the protected Object.MemberwiseClone through reflection to make a shallow copy. A
        /// collection copied this way shares its internal storage with the original, so a change
        /// through either one shows in both. A null input, or a failed method lookup, returns null.
        /// </summary>
        public static T CloneObject<T>(this T obj) where T : class
        {
            if (obj == null) return default(T);
            System.Reflection.MethodInfo inst = obj.GetType().GetMethod("MemberwiseClone",
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.NonPublic);
            if (inst != null)
                return (T) inst.Invoke(obj, null);
            else
                return default(T);
        }

        /// <summary>
        /// Copies by serializing to memory and reading back, so every object in the graph must be
        /// marked serializable or the call throws.
        /// </summary>
        public static T DeepClone<T>(T obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Serialize(memoryStream, obj);
                memoryStream.Position = 0;
                return (T) binaryFormatter.Deserialize(memoryStream);
            }   
        }
    }

    /// <summary>
    /// Two entries are equal when they are the same instance, or when both are non-null with
    /// non-empty fps lists and their resolution names match ignoring case.
    /// </summary>
    public class ResolutionCompare : IEqualityComparer<sResolutionFps>
    {
        public bool Equals(sResolutionFps item1, sResolutionFps item2)
        {
            bool bResult = false;
            if (object.ReferenceEquals(item1, item2))
            {
                return true;
            }
            if (item1 == null || item2 == null
                              || item1.nFpsList == null || item2.nFpsList == null
                              || item1.nFpsList.Count <= 0 || item2.nFpsList.Count <= 0)
            {
                return bResult;
            }
            bResult = item1.strResolution.Equals(item2.strResolution, StringComparison.InvariantCultureIgnoreCase);
            return bResult;
        }

        public int GetHashCode(sResolutionFps item)
        {
            return item.strResolution.GetHashCode();
        }
    }

    /// <summary>
    /// Holds a fixed table of six resolution and frame rate pairs, ordered from 1920x1080 at 60 fps
    /// down to 640x360 at 30 fps.
    /// </summary>
    public class ClassifyStreamPlatform
    {
        public ClassifyStreamPlatform()
        {
            ClassifyInfoList = new List<ClassifyInfo>();
            ClassifyInfoList.Add(new ClassifyInfo("1920x1080", 60));
            ClassifyInfoList.Add(new ClassifyInfo("1920x1080", 30));
            ClassifyInfoList.Add(new ClassifyInfo("1280x720", 60));
            ClassifyInfoList.Add(new ClassifyInfo("1280x720", 30));
            ClassifyInfoList.Add(new ClassifyInfo("640x360", 60));
            ClassifyInfoList.Add(new ClassifyInfo("640x360", 30));
        }

        public List<ClassifyInfo> ClassifyInfoList { get; private set; }

        /// <summary>
        /// Builds a fresh table and gives each entry its own copy of the matching stream type list,
        /// matched by position. This assumes the table still holds its six constructor entries in
        /// the same order.
        /// </summary>
        public Object Clone()
        {
            ClassifyStreamPlatform obj = new ClassifyStreamPlatform();
            for (int nIndex = 0; nIndex < ClassifyInfoList.Count; nIndex++)
            {
                obj.ClassifyInfoList[nIndex].eStreamTypeList =
                    new List<Controllayer.STREAM_SERVICE>(ClassifyInfoList[nIndex].eStreamTypeList);
            }

            return obj;
        }
    }
}
