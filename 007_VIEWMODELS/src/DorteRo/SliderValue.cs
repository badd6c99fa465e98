using System;
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace DorteRo
{
    /// <summary>
    /// A position on a slider bar: the value of a click or of the thumbnail (ValueChangedEvent), or a mark
    /// of the live-editing bar. A mark closes the film block that starts at PreviousBlock (or at 0); the
    /// last mark is the recording position, so its time and block end at the bar's duration.
    /// </summary>
    public class SliderValue : BaseViewModel
    {
        private double m_nValue;

        private SliderValue m_PreviousBlock = null;

        private Visibility m_FilmBlockBackgroundVisibility = Visibility.Visible;

        private Visibility m_MarkVisibility = Visibility.Visible;

        public DorviTecScrollableSliderBarViewModel sliderViewModel = null;

        public LiveEditingSliderBarViewModel ParentViewModel = null;

        public double nValue
        {
            get
            {
                return m_nValue;
            }
            set
            {
                m_nValue = value;
                OnPropertyChanged("nValue");
                OnPropertyChanged("nBlockWidth");
            }
        }

        public TimeSpan Time
        {
            get
            {
                TimeSpan time = sliderViewModel.PixelToTimeSpan(nValue);
                if (time > sliderViewModel.Duration)
                {
                    return sliderViewModel.Duration;
                }
                return time;
            }
        }

        public SliderValue PreviousBlock
        {
            get
            {
                return m_PreviousBlock;
            }
            set
            {
                m_PreviousBlock = value;
                OnPropertyChanged("PreviousBlock");
                OnPropertyChanged("nBlockWidth");
            }
        }

        public double nBlockWidth
        {
            get
            {
                double dStart = (PreviousBlock == null) ? 0 : sliderViewModel.TimeSpanToPixel(PreviousBlock.Time);
                return Math.Max(0, sliderViewModel.TimeSpanToPixel(Time) - dStart);
            }
            set
            {
                OnPropertyChanged("nBlockWidth");
            }
        }

        public Visibility FilmBlockBackgroundVisibility
        {
            get
            {
                return m_FilmBlockBackgroundVisibility;
            }
            set
            {
                if (m_FilmBlockBackgroundVisibility != value)
                {
                    m_FilmBlockBackgroundVisibility = value;
                    OnPropertyChanged("FilmBlockBackgroundVisibility");
                }
            }
        }

        public Visibility MarkVisibility
        {
            get
            {
                return m_MarkVisibility;
            }
            set
            {
                if (m_MarkVisibility != value)
                {
                    m_MarkVisibility = value;
                    OnPropertyChanged("MarkVisibility");
                }
            }
        }
    }
}
