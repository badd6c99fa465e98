using System;
using Controllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One stream profile (platform and account) in a multi-stream list: CDNSelectWindow's check list and EncoderItem.oStreamItemList.
    /// Checking or unchecking it calls OnMultiSelectChange(nIndex, bIsSelected) once the list is built (bInitFinish).
    /// </summary>
    public class MultiStreamItem : ViewModel
    {
        private int m_nIndex;
        public int nIndex
        {
            get { return m_nIndex; }
            set { m_nIndex = value; OnPropertyChanged("nIndex"); }
        }

        private STREAM_SERVICE m_StreamType;
        public STREAM_SERVICE StreamType
        {
            get { return m_StreamType; }
            set { m_StreamType = value; OnPropertyChanged("StreamType"); }
        }

        private string m_strAccountID;
        public string strAccountID
        {
            get { return m_strAccountID; }
            set { m_strAccountID = value; OnPropertyChanged("strAccountID"); }
        }

        private string m_strProfileName;
        public string strProfileName
        {
            get { return m_strProfileName; }
            set { m_strProfileName = value; OnPropertyChanged("strProfileName"); }
        }

        private string m_strProfileIndexPlusCdnIndex;
        public string strProfileIndexPlusCdnIndex
        {
            get { return m_strProfileIndexPlusCdnIndex; }
            set { m_strProfileIndexPlusCdnIndex = value; OnPropertyChanged("strProfileIndexPlusCdnIndex"); }
        }

        private bool m_bIsFirstItem;
        public bool bIsFirstItem
        {
            get { return m_bIsFirstItem; }
            set { m_bIsFirstItem = value; OnPropertyChanged("bIsFirstItem"); }
        }

        private bool m_bIsEnable = true;
        public bool bIsEnable
        {
            get { return m_bIsEnable; }
            set { m_bIsEnable = value; OnPropertyChanged("bIsEnable"); }
        }

        private STREAM_SUPPORT_PARAM m_objSupportParam;
        public STREAM_SUPPORT_PARAM objSupportParam
        {
            get { return m_objSupportParam; }
            set { m_objSupportParam = value; OnPropertyChanged("objSupportParam"); }
        }

        public bool bInitFinish;

        public Action<int, bool> OnMultiSelectChange;

        private bool m_bIsSelected;
        public bool bIsSelected
        {
            get { return m_bIsSelected; }
            set
            {
                m_bIsSelected = value;
                OnPropertyChanged("bIsSelected");
                if (bInitFinish && OnMultiSelectChange != null)
                {
                    OnMultiSelectChange(nIndex, value);
                }
            }
        }

        public STREAM_SUPPORT_PARAM CopySupportParam()
        {
            return CloneClass.DeepClone(objSupportParam);
        }
    }
}
