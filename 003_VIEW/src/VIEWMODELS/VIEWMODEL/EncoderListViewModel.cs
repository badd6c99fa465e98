/*
 * Manages one multi-stream profile: an ordered list of encoder items, its name, a network limit,
 * and CPU and network usage labels for display. Whenever the list is replaced or changed,
 * RefreshIndex renumbers every item and copies hardware support flags from the items into this
 * model. CheckName checks a proposed name against the profile names stored in the registry for the
 * current device under the MULTI_STREAM category. DeepClone builds a separate copy of the profile
 * and its items that can be edited apart from the source.
 */
using Microsoft.Win32;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows;
using VIEW.WINDOW;
using static VIEW.WINDOW.VideoSettingWindow;
namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>for EncoderItem Profile Management Window</summary>
    public class EncoderListViewModel : ViewModel, ICloneable
    {
        /// <summary>
        /// Device key passed to the registry lookup in CheckName, so name clashes are only checked
        /// among this device's profiles.
        /// </summary>
        public string strCurrentDeviceDisplayName = "";
        /// <summary>
        /// Together with strNameBeforeEdit, decides in CheckName whether an unchanged name still
        /// has to be made unique.
        /// </summary>
        public ProfileAction eAction;
        /// <summary>
        /// These flags are overwritten both by the oEncoderItem setter and by RefreshIndex, so
        /// after a refresh they match the last item in the list.
        /// </summary>
        public bool m_bSupportNvidia = false;
        public bool m_bSupportQSV = false;
        public bool m_bSupportAMD = false;

        public ObservableCollection<EncoderItem> oEncoderItemList
        {
            get
            {
                return m_oEncoderItemList;
            }
            // Removes the handler from the old list before adding it to the new one, so edits to
            // the old list no longer renumber items here. The new list is then numbered at once.
            set
            {
                if (m_oEncoderItemList != null)
                {
                    m_oEncoderItemList.CollectionChanged -= OnCollectionChanged;
                }
                m_oEncoderItemList = value;
                m_oEncoderItemList.CollectionChanged += OnCollectionChanged;
                RefreshIndex();
                m_oEncoderItemList = value;
                OnPropertyChanged("oEncoderItemList");
            }
        }
        private ObservableCollection<EncoderItem> m_oEncoderItemList = new ObservableCollection<EncoderItem>();
        private EncoderItem m_oEncoderItem;
        public EncoderItem oEncoderItem
        {
            get
            {
                return m_oEncoderItem;
            }
            set
            {
                // A null assignment is ignored, which keeps the previous selection and its support
                // flags.
                if (value == null) { return; }
                m_oEncoderItem = value;
                m_bSupportAMD = value.m_bSupportAMD;
                m_bSupportNvidia = value.m_bSupportNvidia;
                m_bSupportQSV = value.m_bSupportQSV;
                OnPropertyChanged("oEncoderItem");
            }
        }
        private int m_nNetLimitation = 20000;
        public int nNetLimitation
        {
            get
            {
                return m_nNetLimitation;
            }
            set
            {
                // Clamps the limit to the range 300 to 2000000. For example, 100 becomes 300 and
                // 2500000 becomes 2000000. Both names are raised because the GUI value is derived
                // from this one.
                m_nNetLimitation = value;

                if (m_nNetLimitation < 300)
                {
                    m_nNetLimitation = 300;
                }
                if (m_nNetLimitation > 2000000)
                {
                    m_nNetLimitation = 2000000;
                }

                OnPropertyChanged("nNetLimitation");
                OnPropertyChanged("nNetLimitationGUI");
            }
        }
        /// <summary>
        /// Shows the limit in thousands, so 20000 appears as 20. Setting 1.2345 stores (int)1234.5
        /// = 1234, and setting 0.1 gives 100, which the setter then clamps to 300.
        /// </summary>
        public double nNetLimitationGUI
        {
            get { return (double)nNetLimitation / 1000; }
            set { nNetLimitation = (int)(value * 1000); }
        }
        /// <summary>
        /// The name the profile had when editing started. An empty value means there was no earlier
        /// name.
        /// </summary>
        public string strNameBeforeEdit = "";
        private string m_strProfileName = "Default Profile";
        public string strProfileName
        {
            get { return m_strProfileName; }
            set
            {
                m_strProfileName = value;

                OnPropertyChanged("strProfileName");
            }
        }
        /// <summary>
        /// A blank input falls back to the earlier name, or to "Default Profile" if there is none.
        /// A new profile with no earlier name is always made unique. On an edit, the name is only
        /// adjusted if it differs from the earlier name, so keeping the same name does not clash
        /// with its own registry entry.
        /// </summary>
        public string CheckName(string strInput)
        {
            if (string.IsNullOrWhiteSpace(strInput))
            {
                if (string.IsNullOrWhiteSpace(strNameBeforeEdit))
                {
                    strInput = "Default Profile";
                }
                else
                {
                    strInput = strNameBeforeEdit;
                }
            }
            string strResult = strInput;
            var ProfileList = CRegistryManager.Singleton.RegProfileInfo.GetProfileNameList(strCurrentDeviceDisplayName, CRegistryProfile.CATEGORY.MULTI_STREAM);
            if (string.IsNullOrWhiteSpace(strNameBeforeEdit) && eAction == ProfileAction.Create)
            {
                strResult = strResult = AdjustName(ProfileList, strResult);
            }
            else if (!strInput.Equals(strNameBeforeEdit))
            {
                strResult = AdjustName(ProfileList, strResult);
            }

            return strResult;
        }
        /// <summary>
        /// Adds " (n)" to the original text, with n starting at 1, until the result is not in the
        /// list. For example, "A" checked against {"A", "A (1)"} gives "A (2)". Suffixes are not
        /// stacked, because each try is built from strResult.
        /// </summary>
        private string AdjustName(List<string> ProfileList, string strResult)
        {
            int i = 1;
            string Temp = strResult;
            while (ProfileList.Contains(Temp))
            {
                Temp = string.Format("{0} ({1})", strResult, i++);
            }
            return strResult = Temp;
        }

        /// <summary>
        /// The three warning visibilities start Collapsed and raise a change on every set, even
        /// when the value is the same.
        /// </summary>
        private Visibility m_WaringMessageHWProblem = Visibility.Collapsed;
        public Visibility WaringMessageHWProblem
        {
            get
            {
                return m_WaringMessageHWProblem;
            }
            set
            {
                m_WaringMessageHWProblem = value;
                OnPropertyChanged("WaringMessageHWProblem");
            }
        }

        private Visibility m_WaringHWWorkProblem = Visibility.Collapsed;
        public Visibility WaringHWWorkProblem
        {
            get
            {
                return m_WaringHWWorkProblem;
            }
            set
            {
                m_WaringHWWorkProblem = value;
                OnPropertyChanged("WaringHWWorkProblem");
            }
        }
        private Visibility m_WaringNetWorkProblem = Visibility.Collapsed;
        public Visibility WaringNetWorkProblem
        {
            get
            {
                return m_WaringNetWorkProblem;
            }
            set
            {
                m_WaringNetWorkProblem = value;
                OnPropertyChanged("WaringNetWorkProblem");
            }
        }

        /// <summary>
        /// Returns a new instance with default values only. DeepClone is the method that copies the
        /// profile's data.
        /// </summary>
        new public object Clone()
        {
            EncoderListViewModel newItem = new EncoderListViewModel();

            return newItem;
        }
        /// <summary> For "Multistream" (so called "Profile")</summary>
        public EncoderListViewModel DeepClone()
        {
            /*
             * To ensure the data of EncoderListViewModel between  view model and model (cRegistryEncoderSettingList) are different address *
             * To retain data that belongs to view model (EncoderListViewModel)
             */
            EncoderListViewModel newItem = new EncoderListViewModel();

            // Copies the action and both names, then deep-clones each non-null item. Null items
            // are skipped, so the copy can hold fewer items. Each Add raises the copy's
            // CollectionChanged, so the copy renumbers itself and takes its support flags from the
            // cloned items. Any exception is swallowed, and the copy is returned as far as it got.
            try
            {
                newItem.eAction = this.eAction;
                newItem.strProfileName = this.strProfileName;
                newItem.strNameBeforeEdit = this.strNameBeforeEdit;

                foreach (var eItem in this.oEncoderItemList)
                {
                    if (eItem != null)
                    {
                        EncoderItem newEncoderItem = eItem.DeepClone();
                        newItem.oEncoderItemList.Add(newEncoderItem);
                    }
                }
            }
            catch (Exception)
            {
            }


            return newItem;
        }

        private double m_nConsumptionPerformance = 0;
        public double nConsumptionPerformance
        {
            get
            {
                return m_nConsumptionPerformance;
            }
            set
            {
                try
                {
                    double nValue = value;
                    // Setting the same value returns early, so neither this property nor the text
                    // property raises a change.
                    if (m_nConsumptionPerformance == nValue) { return; }
                    m_nConsumptionPerformance = nValue;
                    OnPropertyChanged("nConsumptionPerformance");
                    OnPropertyChanged("strConsumptionPerformanceText");
                }
                catch (Exception)
                {
                }


            }
        }

        private string m_strConsumptionPerformanceText = "{0}: {1}%";
        public string strConsumptionPerformanceText
        {
            get
            {
                // Zero shows two spaces in place of the number. Otherwise the text reads, for
                // example, "<label>: 35.5%", where the label comes from the application resource.
                if (nConsumptionPerformance == 0)
                {
                    return string.Format(m_strConsumptionPerformanceText, Application.Current.TryFindResource("LAB_MULTI_PROFILE_CPU_RESOURCE") as string, "  ");
                }

                return string.Format(m_strConsumptionPerformanceText, Application.Current.TryFindResource("LAB_MULTI_PROFILE_CPU_RESOURCE") as string, nConsumptionPerformance);
            }
        }
        private double m_nConsumptionOfNetWork = 0;
        private string m_strConsumptionOfNetWorText = "{0}: {1} Mbps";
        public double nConsumptionOfNetWor
        {
            get
            {
                return m_nConsumptionOfNetWork;
            }
            set
            {
                try
                {
                    // Truncates toward zero to two decimals: 12.3456 times 100 is 1234.56, cast to
                    // 1234, then divided to give 12.34. Values that differ only after the second
                    // decimal therefore count as unchanged.
                    double nValue = (Int32)(value * 100) / 100d;

                    if (m_nConsumptionOfNetWork == nValue) { return; }
                    m_nConsumptionOfNetWork = nValue;
                    OnPropertyChanged("nConsumptionOfNetWor");
                    OnPropertyChanged("strConsumptionOfNetWorText");
                }
                catch (Exception)
                {
                }
            }
        }
        public string strConsumptionOfNetWorText
        {
            get
            {
                // Same pattern as the CPU text, with a Mbps unit and the network label resource.
                if (nConsumptionOfNetWor == 0)
                {
                    return string.Format(m_strConsumptionOfNetWorText, Application.Current.TryFindResource("LAB_MULTI_PROFILE_NET_RESOURCE") as string, "  ");
                }

                return string.Format(m_strConsumptionOfNetWorText, Application.Current.TryFindResource("LAB_MULTI_PROFILE_NET_RESOURCE") as string, nConsumptionOfNetWor);
            }
        }
        /// <summary>
        /// Every kind of change (add, remove, move, replace or reset) triggers a full renumber of
        /// the list.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {


            RefreshIndex();
        }
        /// <summary>
        /// Gives items nProfileIndex 0 to n-1 in list order and refreshes each item's CDN index. If
        /// the list is empty, nothing is numbered and the support flags keep their previous values.
        /// </summary>
        public void RefreshIndex()
        {
            if (m_oEncoderItemList != null)
            {
                int nIndex = 0;
                foreach (EncoderItem encoderItem in m_oEncoderItemList)
                {
                    encoderItem.nProfileIndex = nIndex++;
                    encoderItem.RefreshCdnIndex();

                    m_bSupportQSV = encoderItem.m_bSupportQSV;
                    m_bSupportNvidia = encoderItem.m_bSupportNvidia;
                    m_bSupportAMD = encoderItem.m_bSupportAMD;
                }
            }
        }
    }
}
