using Controllayer;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// One running stream of a multi-stream preview (DeviceInfoViewModel.oMultiStreamItemList): which graph and sender,
    /// the platform and account, the preview text, the url and the net speed it reports.
    /// </summary>
    public class MultiStreamShowInfo : ViewModel
    {
        private int m_nGraphId;
        public int nGraphId
        {
            get { return m_nGraphId; }
            set { m_nGraphId = value; OnPropertyChanged("nGraphId"); }
        }

        private int m_nSenderId;
        public int nSenderId
        {
            get { return m_nSenderId; }
            set { m_nSenderId = value; OnPropertyChanged("nSenderId"); }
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

        private string m_strShowInfo;
        public string strShowInfo
        {
            get { return m_strShowInfo; }
            set { m_strShowInfo = value; OnPropertyChanged("strShowInfo"); }
        }

        private string m_strUrl;
        public string strUrl
        {
            get { return m_strUrl; }
            set { m_strUrl = value; OnPropertyChanged("strUrl"); }
        }

        private double m_dBitRate;
        public double dBitRate
        {
            get { return m_dBitRate; }
            set { m_dBitRate = value; OnPropertyChanged("dBitRate"); }
        }

        private double m_dVideoRate;
        public double dVideoRate
        {
            get { return m_dVideoRate; }
            set { m_dVideoRate = value; OnPropertyChanged("dVideoRate"); }
        }

        public void SetNetQuality(double dBitRate, double dVideoRate)
        {
            this.dBitRate = dBitRate;
            this.dVideoRate = dVideoRate;
        }
    }
}
