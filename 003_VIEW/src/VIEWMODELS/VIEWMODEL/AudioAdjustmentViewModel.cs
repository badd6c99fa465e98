namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// AudioAdjustmentDlg shows the volume that its timer reads from the current device.
    /// </summary>
    public class AudioAdjustmentViewModel : ViewModel
    {
        private int m_VolumeValue;
        public int VolumeValue
        {
            get { return m_VolumeValue; }
            set { m_VolumeValue = value; OnPropertyChanged("VolumeValue"); }
        }
    }
}
