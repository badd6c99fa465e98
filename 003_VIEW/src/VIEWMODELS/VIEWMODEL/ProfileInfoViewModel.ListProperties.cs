using System.Collections.ObjectModel;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The profile editor's lists and selections over the fields its other pieces declare.
    /// </summary>
    public partial class ProfileInfoViewModel
    {
        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioBitRate
        {
            get { return m_obcComboBoxAudioBitRate; }
            set { m_obcComboBoxAudioBitRate = value; OnPropertyChanged("obcComboBoxAudioBitRate"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioChannel
        {
            get { return m_obcComboBoxAudioChannel; }
            set { m_obcComboBoxAudioChannel = value; OnPropertyChanged("obcComboBoxAudioChannel"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxAudioFormat
        {
            get { return m_obcComboBoxAudioFormat; }
            set { m_obcComboBoxAudioFormat = value; OnPropertyChanged("obcComboBoxAudioFormat"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxBitDepth
        {
            get { return m_obcComboBoxBitDepth; }
            set { m_obcComboBoxBitDepth = value; OnPropertyChanged("obcComboBoxBitDepth"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxCodec
        {
            get { return m_obcComboBoxCodec; }
            set { m_obcComboBoxCodec = value; OnPropertyChanged("obcComboBoxCodec"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxEncoder
        {
            get { return m_obcComboBoxEncoder; }
            set { m_obcComboBoxEncoder = value; OnPropertyChanged("obcComboBoxEncoder"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxFormat
        {
            get { return m_obcComboBoxFormat; }
            set { m_obcComboBoxFormat = value; OnPropertyChanged("obcComboBoxFormat"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxFramRate
        {
            get { return m_obcComboBoxFramRate; }
            set { m_obcComboBoxFramRate = value; OnPropertyChanged("obcComboBoxFramRate"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxGOP
        {
            get { return m_obcComboBoxGOP; }
            set { m_obcComboBoxGOP = value; OnPropertyChanged("obcComboBoxGOP"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxH264
        {
            get { return m_obcComboBoxH264; }
            set { m_obcComboBoxH264 = value; OnPropertyChanged("obcComboBoxH264"); }
        }

        public ObservableCollection<ComboBoxItemData> obcComboBoxLevel
        {
            get { return m_obcComboBoxLevel; }
            set { m_obcComboBoxLevel = value; OnPropertyChanged("obcComboBoxLevel"); }
        }

        public ComboBoxItemData cbbxResolution
        {
            get { return m_cbbxResolution; }
            set { m_cbbxResolution = value; OnPropertyChanged("cbbxResolution"); }
        }

        public ComboBoxItemData cbbxAudioBitRate
        {
            get { return m_cbbxAudioBitRate; }
            set { m_cbbxAudioBitRate = value; OnPropertyChanged("cbbxAudioBitRate"); }
        }

        public ComboBoxItemData cbbxAudioChannel
        {
            get { return m_cbbxAudioChannel; }
            set { m_cbbxAudioChannel = value; OnPropertyChanged("cbbxAudioChannel"); }
        }

        public ComboBoxItemData cbbxAudioFormat
        {
            get { return m_cbbxAudioFormat; }
            set { m_cbbxAudioFormat = value; OnPropertyChanged("cbbxAudioFormat"); }
        }

        public ComboBoxItemData cbbxCodec
        {
            get { return m_cbbxCodec; }
            set { m_cbbxCodec = value; OnPropertyChanged("cbbxCodec"); }
        }

        public ComboBoxItemData cbbxEncoder
        {
            get { return m_cbbxEncoder; }
            set { m_cbbxEncoder = value; OnPropertyChanged("cbbxEncoder"); }
        }

        public ComboBoxItemData cbbxFormat
        {
            get { return m_cbbxFormat; }
            set { m_cbbxFormat = value; OnPropertyChanged("cbbxFormat"); }
        }

        public ComboBoxItemData cbbxFramRate
        {
            get { return m_cbbxFramRate; }
            set { m_cbbxFramRate = value; OnPropertyChanged("cbbxFramRate"); }
        }

        public ComboBoxItemData cbbxGOP
        {
            get { return m_cbbxGOP; }
            set { m_cbbxGOP = value; OnPropertyChanged("cbbxGOP"); }
        }

        public ComboBoxItemData cbbxH264
        {
            get { return m_cbbxH264; }
            set { m_cbbxH264 = value; OnPropertyChanged("cbbxH264"); }
        }

        public ComboBoxItemData cbbxLevel
        {
            get { return m_cbbxLevel; }
            set { m_cbbxLevel = value; OnPropertyChanged("cbbxLevel"); }
        }

        public string strProfileName
        {
            get { return m_strProfileName; }
            set { m_strProfileName = value; OnPropertyChanged("strProfileName"); }
        }
    }
}
