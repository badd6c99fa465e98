using System.Collections.ObjectModel;
using VIEWMODELS.VMPARAMETER;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The setting dialog's lists, selections and source values over the fields its other pieces declare.
    /// </summary>
    public partial class CMdiSettingDialogViewModel
    {
        public ObservableCollection<ComboBoxItemData> obcResolution
        {
            get { return m_obcResolution; }
            set { m_obcResolution = value; OnPropertyChanged("obcResolution"); }
        }

        /// <summary>the resolution picked; picking another one lists its frame rates</summary>
        public ComboBoxItemData cbbxResolution
        {
            get { return m_cbbxResolution; }
            set
            {
                bool bChanged = m_cbbxResolution != value;
                m_cbbxResolution = value;
                OnPropertyChanged("cbbxResolution");
                if (bChanged && value != null && value.Content != null)
                {
                    InitFrameRateList(GetFrameRatesOf(value.Content.ToString()));
                }
            }
        }

        public ObservableCollection<ComboBoxItemData> obcFrameRate
        {
            get { return m_obcFrameRate; }
            set { m_obcFrameRate = value; OnPropertyChanged("obcFrameRate"); }
        }

        /// <summary>the frame rate picked; picking one applies the resolution and frame rate to the device</summary>
        public ComboBoxItemData cbbxFrameRate
        {
            get { return m_cbbxFrameRate; }
            set
            {
                if (m_cbbxFrameRate == value)
                {
                    return;
                }
                m_cbbxFrameRate = value;
                OnPropertyChanged("cbbxFrameRate");
                if (value != null)
                {
                    ApplyResolutionFrameRate();
                }
            }
        }

        public ObservableCollection<ComboBoxItemData> obcTestFrameRate
        {
            get { return m_obcTestFrameRate; }
            set { m_obcTestFrameRate = value; OnPropertyChanged("obcTestFrameRate"); }
        }

        public ComboBoxItemData cbbxTestFrameRate
        {
            get { return m_cbbxTestFrameRate; }
            set { m_cbbxTestFrameRate = value; OnPropertyChanged("cbbxTestFrameRate"); }
        }

        public ComboBoxItemData cbbxTestResolution
        {
            get { return m_cbbxTestResolution; }
            set { m_cbbxTestResolution = value; OnPropertyChanged("cbbxTestResolution"); }
        }

        public ComboBoxItemData cbbxSingleDevice
        {
            get { return m_cbbxSingleDevice; }
            set { m_cbbxSingleDevice = value; OnPropertyChanged("cbbxSingleDevice"); }
        }

        public int nAudioChannel
        {
            get { return m_nAudioChannel; }
            set { m_nAudioChannel = value; OnPropertyChanged("nAudioChannel"); }
        }

        public uint nColorDepth
        {
            get { return m_nColorDepth; }
            set { m_nColorDepth = value; OnPropertyChanged("nColorDepth"); }
        }

        public bool bNotHdrMode
        {
            get { return m_bNotHdrMode; }
            set { m_bNotHdrMode = value; OnPropertyChanged("bNotHdrMode"); }
        }

        public string SourceInfo
        {
            get { return m_strSourceInfo; }
            set { m_strSourceInfo = value; OnPropertyChanged("SourceInfo"); }
        }

        public double SliderMediaPos
        {
            get { return m_dSliderMediaPos; }
            set { m_dSliderMediaPos = value; OnPropertyChanged("SliderMediaPos"); }
        }
    }
}
