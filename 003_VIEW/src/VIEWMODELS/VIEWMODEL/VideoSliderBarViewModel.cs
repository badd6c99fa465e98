using System;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The playback range slider of a video (video editor, media PIP settings): its length and the start and end
    /// of the part kept, in seconds.
    /// </summary>
    public class VideoSliderBarViewModel : ViewModel
    {
        private TimeSpan m_Duration;
        public TimeSpan Duration
        {
            get { return m_Duration; }
            set { m_Duration = value; OnPropertyChanged("Duration"); }
        }

        private double m_dStartPosition;
        public double dStartPosition
        {
            get { return m_dStartPosition; }
            set { m_dStartPosition = value; OnPropertyChanged("dStartPosition"); }
        }

        private double m_dEndPosition;
        public double dEndPosition
        {
            get { return m_dEndPosition; }
            set { m_dEndPosition = value; OnPropertyChanged("dEndPosition"); }
        }
    }
}
