/*
 * Adds a time-shift limit to the scrollable slider. Duration is capped at MaximumTime, one hour by
 * default, and bDurationFull is set when the cap applies. CurrentTimePosition is clamped to
 * Duration. TimeText is computed on read as position over duration and is announced again whenever
 * either one changes. With bOnePage set, the pixel scale fits MaximumTime into the viewport width
 * instead of using the fixed pixels-per-minute scale.
 */
using DorteRo;
using System;
using System.Windows;
namespace VIEWMODELS.VIEWMODEL
{
    public class TimeShiftSliderBarViewModel : DorviTecScrollableSliderBarViewModel
    {
        public TimeShiftSliderBarViewModel()
        { }

        private bool m_bOnePage = false;

        public virtual void Reset()
        {
            CurrentTimePosition = TimeSpan.Zero;
            Duration = TimeSpan.Zero;
            // ThumbPosition and TimeText ignore assigned values, so these two lines only raise
            // notifications.
            ThumbPosition = new Thickness();

            TimeText = null;
        }

        public override TimeSpan CurrentTimePosition
        {
            get
            {
                return base.CurrentTimePosition;
            }
            set
            {
                DorviTecDebug.Log("Set CurrentTimePosition={0}", value);
                // The clamp also covers the round trip through dValue, because the base setter
                // calls back into this override. Example: with a 10-minute duration, 12 minutes
                // becomes 10.
                if (value > Duration)
                {
                    base.CurrentTimePosition = Duration;
                }
                else
                {
                    base.CurrentTimePosition = value;
                }
                TimeText = null;
            }
        }

        public override TimeSpan Duration
        {
            get
            {
                return base.Duration;
            }
            set
            {
                DorviTecDebug.Log("Set Duration={0}", value);
                // base.Duration clears bDurationFull and refreshes first, so the flag has to be
                // set after it. Example: 75 minutes with a one-hour maximum stores 1 hour and
                // marks the duration full, giving 1800 px at the fixed scale.
                if (value >= MaximumTime)
                {
                    base.Duration = MaximumTime;
                    this.bDurationFull = true;
                }
                else
                {
                    base.Duration = value;
                    this.bDurationFull = false;
                }
                TimeText = null;
            }
        }

        private TimeSpan m_MaximumTime = new TimeSpan(1, 0, 0);
        public TimeSpan MaximumTime
        {
            get
            {
                return m_MaximumTime;
            }
            set 
            {
                DorviTecDebug.Log("Set MaximumTime={0}", value);
                if (m_MaximumTime == value)
                {
                    return;
                }

                // Changing the maximum does not re-cap a Duration that is already stored; Refresh
                // only recomputes the pixel widths.
                m_MaximumTime = value;
                OnPropertyChanged("MaximumTime");
                TimeText = null;
                Refresh();
            }
        }

        public override Thickness ThumbPosition
        {
            get
            {
                return new Thickness(dValue - dScrollLeftValue, 0.0, 0.0, 0.0);
            }
            set
            {
                base.OnPropertyChanged("ThumbPosition");
            }
        }

        public string TimeText
        {
            get
            {
                // Uses the general short format, for example "0:01:30 / 1:00:00"; the setter
                // ignores its value.
                return string.Format("{0:g} / {1:g}", CurrentTimePosition, Duration);
            }
            set
            {
                this.OnPropertyChanged("TimeText");
            }
        }

        public bool bOnePage
        {
            get
            {
                return m_bOnePage;
            }
            set 
            {
                if (this.m_bOnePage == value)
                {
                    return;
                }
                // Switching the mode does not call Refresh, so the stored pixel widths keep the
                // old scale until something else refreshes them.
                this.m_bOnePage = value;
                this.OnPropertyChanged("bOnePage");
            }
        }

        public override double TimeSpanToPixel(TimeSpan time)
        {
            if (bOnePage == false)
            {
                return base.TimeSpanToPixel(time);
            }

            // Pixels per second of viewport: a 720 px viewport with a one-hour maximum gives 0.2,
            // so 90 s maps to 18 px.
            var dRatio = dScrollActualWidth / MaximumTime.TotalSeconds;

            return time.TotalSeconds * dRatio;
        }

        public override TimeSpan PixelToTimeSpan(double dPixel)
        {
            if (bOnePage == false)
            {
                return base.PixelToTimeSpan(dPixel);
            }

            var dRatio = dScrollActualWidth / MaximumTime.TotalSeconds;
            
            // Rounds up to whole seconds, while the base truncates: 18.1 px / 0.2 = 90.5 s becomes
            // 91 s.
            return TimeSpan.FromSeconds((int)Math.Ceiling(dPixel / dRatio));
        }
    }
}
