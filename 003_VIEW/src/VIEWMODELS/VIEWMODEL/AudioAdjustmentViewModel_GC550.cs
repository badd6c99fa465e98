using Controllayer;
using Controllayer.GraphManagerParam;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// AudioAdjustmentDlg_GC550: the balance between the input source and the external source of a GC550;
    /// the dialog saves Balance to the device's registry on confirm and puts BackupBalance back on close.
    /// </summary>
    public class AudioAdjustmentViewModel_GC550 : ViewModel
    {
        private string m_DisplayName;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set { m_DisplayName = value; OnPropertyChanged("DisplayName"); }
        }

        private AV_AUDIO_SOURCE m_InputSource;
        public AV_AUDIO_SOURCE InputSource
        {
            get { return m_InputSource; }
            set { m_InputSource = value; OnPropertyChanged("InputSource"); }
        }

        private AVER_AUDIOMIX_EXTERNAL_SOURCE m_ExternalSource;
        public AVER_AUDIOMIX_EXTERNAL_SOURCE ExternalSource
        {
            get { return m_ExternalSource; }
            set { m_ExternalSource = value; OnPropertyChanged("ExternalSource"); }
        }

        private uint m_Balance = 50;
        public uint Balance
        {
            get { return m_Balance; }
            set { m_Balance = value; OnPropertyChanged("Balance"); }
        }

        // the saved balance the dialog opens with: the slider starts from it and closing puts it back
        private uint m_BackupBalance = 50;
        public uint BackupBalance
        {
            get { return m_BackupBalance; }
            set { m_BackupBalance = value; Balance = value; OnPropertyChanged("BackupBalance"); }
        }
    }
}
