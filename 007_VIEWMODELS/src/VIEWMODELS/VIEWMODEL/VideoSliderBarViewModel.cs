namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// View model of the video editor's slider: the start and end of the cut, in seconds.
    /// </summary>
    public class VideoSliderBarViewModel : DorviTecScrollableSliderBarViewModel
    {
        private double m_dStartPosition = 0;
        private double m_dEndPosition = 0;

        public double dStartPosition
        {
            get { return m_dStartPosition; }
            set
            {
                if (m_dStartPosition == value)
                {
                    return;
                }
                m_dStartPosition = value;
                OnPropertyChanged("dStartPosition");
            }
        }

        public double dEndPosition
        {
            get { return m_dEndPosition; }
            set
            {
                if (m_dEndPosition == value)
                {
                    return;
                }
                m_dEndPosition = value;
                OnPropertyChanged("dEndPosition");
            }
        }
    }
}
