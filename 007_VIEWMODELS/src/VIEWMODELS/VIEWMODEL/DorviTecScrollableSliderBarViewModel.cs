/*
 * Maps a playback time and a duration onto a slider that scrolls sideways, at a fixed scale of
 * pixels per minute, and tracks where the thumb falls inside the visible window. Setting
 * CurrentTimePosition converts the time to pixels in dValue. The dValue setter clamps the value,
 * converts it back to whole seconds, rechecks thumb visibility and raises the thumb position
 * notifications. Setting Duration sets the slider width through Refresh. While bAutoScroll is on,
 * the scroll offset is pinned to dScrollMaximumLeft, which is the slider width minus the viewport
 * width. ThumbPosition, ThumbVisibility, dScrollMaximumLeft and dColorMaskWidth are computed on
 * read, and their setters only raise change notifications.
 */
using DorteRo;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VIEWMODELS.VIEWMODEL
{
	public class DorviTecScrollableSliderBarViewModel : BaseViewModel
	{
		/// <summary>
		/// A new time recomputes dValue, and the dValue setter writes back the time snapped to
		/// whole seconds, so the two values settle after a round trip. Example: 90.5 s gives 45.25
		/// px, which converts back to 90 s. That second pass sets dValue to 45 px, and 45 px
		/// converts to 90 s again, which matches, so the recursion stops.
		/// </summary>
		public virtual TimeSpan CurrentTimePosition
		{
			get
			{
				return this.m_CurrentTimePosition;
			}
			set
			{
				if (this.m_CurrentTimePosition != value)
				{
                    DorviTecDebug.Log("Set CurrentTimePosition={0}", value);
                    this.m_CurrentTimePosition = value;
                    this.dValue = this.TimeSpanToPixel(value);
					base.OnPropertyChanged("CurrentTimePosition");
					// While auto-scroll is on, each time change re-pins the scroll offset to the
					// right end; in that mode the dScrollLeftValue setter replaces whatever value
					// it is given.
					if (this.bAutoScroll)
					{
						this.dScrollLeftValue = this.dScrollMaximumLeft;
					}
				}
			}
		}

        /// <summary>
        /// Marks that Duration has reached its cap. It removes the extra pixel that dSliderWidth
        /// adds and lets dValue clamp one pixel short of the width. The setter raises no
        /// notification and triggers no refresh, so the effect shows only on the next read.
        /// </summary>
        public bool bDurationFull
        {
            get
            {
                return this.m_bDurationFull;
            }
            set
            {
                if (this.m_bDurationFull != value)
                {
                    this.m_bDurationFull = value;
                }
            }
        }

		public virtual TimeSpan Duration
		{
			get
			{
				return this.m_Duration;
			}
			set
			{
                if (this.m_Duration != value)
				{
					this.m_Duration = value;
                    // Cleared before Refresh so the new width is computed as not full;
                    // TimeShiftSliderBarViewModel sets the flag again after this setter returns
                    // when it caps the duration.
                    this.bDurationFull = false;
                    this.Refresh();
					base.OnPropertyChanged("Duration");
				}
			}
		}

		/// <summary>
		/// Recomputes the slider width and the thumb's pixel position from the stored times, using
		/// the current TimeSpanToPixel scale.
		/// </summary>
		public void Refresh()
		{
			this.dSliderWidth = TimeSpanToPixel(m_Duration);
            this.dValue = TimeSpanToPixel(CurrentTimePosition);
		}

		public TimeSpan? RecordStartTime
		{
			get
			{
				return m_RecordStartTime;
			}
			set 
			{
                if (m_RecordStartTime == value)
                {
                    return;
                }
				m_RecordStartTime = value;
				base.OnPropertyChanged("RecordStartTime");
                // Clearing the start time does not raise dColorMaskWidth, so a bound mask keeps
                // its last width until some other change raises that notification.
                if (!m_RecordStartTime.HasValue)
                {
                    return;
                }
				base.OnPropertyChanged("dColorMaskWidth");
			}
		}

		/// <summary>
		/// Scale used by TimeSpanToPixel and PixelToTimeSpan: 2 minutes map to 60 px.
		/// </summary>
		public static readonly int PIXEL_PER_MINUTE = 30;

		public static readonly ImageSource THUMB_IMAGE_DISABLE = new BitmapImage(new Uri("pack://application:,,,/TelreNor;component/Images/component_btn_volume_adjust_d.png"));

		public static readonly ImageSource THUMB_IMAGE_NORMAL = new BitmapImage(new Uri("pack://application:,,,/TelreNor;component/Images/component_btn_volume_adjust_n.png"));

		public static readonly ImageSource THUMB_IMAGE_PRESS = new BitmapImage(new Uri("pack://application:,,,/TelreNor;component/Images/component_btn_volume_adjust_c.png"));

		public static readonly ImageSource THUMB_IMAGE_MOUSEOVER = new BitmapImage(new Uri("pack://application:,,,/TelreNor;component/Images/component_btn_volume_adjust_m.png"));

		public static readonly LinearGradientBrush BRUSH_TIMESHIFT = new LinearGradientBrush(Color.FromRgb(147, 10, 6), Color.FromRgb(222, 15, 9), new Point(0.0, 0.5), new Point(1.0, 0.5));

		public static readonly LinearGradientBrush BRUSH_RECORDING = new LinearGradientBrush(Color.FromRgb(147, 10, 6), Color.FromRgb(222, 15, 9), new Point(0.0, 0.5), new Point(1.0, 0.5));

		public static readonly SolidColorBrush BRUSH_RECORDING_MASK = new SolidColorBrush(Color.FromRgb(45, 45, 45));

		private bool m_bDurationFull;

		private double m_dScrollLeftValue;

		private double m_dScrollActualWidth;

		private Visibility m_ScrollbarVisibility;

		private Visibility m_ValueRangeVisibility;

		private bool m_bThumbHidden;

		private double m_dValue;

		private double m_dSliderWidth;

		private TimeSpan? m_RecordStartTime;

		private Thickness m_ThumbnailPosition = new Thickness(0.0, 0.0, 0.0, 0.0);

		private string m_strThumbnailTime = "00:00:00";

		private Visibility m_ThumbnailVisibility = Visibility.Hidden;

		private Thickness m_SliderRange = new Thickness(0.0, 0.0, 0.0, 0.0);

		private bool m_bAutoScroll = true;

		private ScrollBarVisibility m_HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

        /// <summary>
        /// The default path and m_ThumbImage both point at the normal thumb image, so they agree
        /// until strThumbImagePath is first set.
        /// </summary>
        private string m_strThumbImagePath = "pack://application:,,,/TelreNor;component/Images/component_btn_volume_adjust_n.png";

        private ImageSource m_ThumbImage = THUMB_IMAGE_NORMAL;

		private LinearGradientBrush m_GradientBrush = DorviTecScrollableSliderBarViewModel.BRUSH_TIMESHIFT;
		private Thickness m_ThumbPosition = new Thickness(0.0, 0.0, 0.0, 0.0);

		private TimeSpan m_CurrentTimePosition = TimeSpan.Zero;

		private TimeSpan m_Duration = TimeSpan.Zero;

		public double dScrollLeftValue
		{
			get
			{
                DorteRo.DorviTecDebug.Log("Get bAutoScroll:{0}, m_dScrollLeftValue({1}) = dScrollMaximumLeft ({2})", 
                    bAutoScroll, this.m_dScrollLeftValue, this.dScrollMaximumLeft);
				return this.m_dScrollLeftValue;
			}
			// With auto-scroll on, any assigned value is replaced by dScrollMaximumLeft, and the
			// notifications are raised even if nothing changed. With auto-scroll off, an equal
			// value returns early. Each accepted value rechecks whether the thumb still lies in
			// the visible window.
			set
			{
                DorteRo.DorviTecDebug.Log("Set bAutoScroll:{0}, m_dScrollLeftValue({1}) = dScrollMaximumLeft ({2})",
                    bAutoScroll, this.m_dScrollLeftValue, this.dScrollMaximumLeft);

				if (this.bAutoScroll)
				{
                    this.m_dScrollLeftValue = this.dScrollMaximumLeft;
				}
				else
				{
					if (this.m_dScrollLeftValue == value)
					{
						return;
					}
					this.m_dScrollLeftValue = value;
				}
                base.OnPropertyChanged("dScrollLeftValue");
                this.RefreshThumbStatus();
                base.OnPropertyChanged("ThumbPosition");
                base.OnPropertyChanged("ThumbnailPosition");
			}
		}

		public double dScrollActualWidth
		{
			get
			{
                DorteRo.DorviTecDebug.Log("Get dScrollActualWidth:{0}", m_dScrollActualWidth);
				return this.m_dScrollActualWidth;
			}
			set
			{
                if (this.m_dScrollActualWidth == value)
                {
                    return;
                }
                DorteRo.DorviTecDebug.Log("Set dScrollActualWidth:{0}", m_dScrollActualWidth);
                this.m_dScrollActualWidth = value;
                base.OnPropertyChanged("dScrollActualWidth");
                // Refresh runs before the dependent notifications. When bOnePage is set, the pixel
                // scale itself depends on this width.
                this.Refresh();
                base.OnPropertyChanged("ThumbPosition");
                base.OnPropertyChanged("ThumbnailPosition");
                this.RefreshThumbStatus();
                base.OnPropertyChanged("dScrollMaximumLeft");
			}
		}

		public bool bAutoScroll
		{
			get
			{
                return this.m_bAutoScroll;
			}
            set
            {
                this.m_bAutoScroll = value;
                if (value)
                {
                    this.dScrollLeftValue = dScrollMaximumLeft;
                }
                base.OnPropertyChanged("bAutoScroll");
            }
		}

		public double dScrollMaximumLeft
		{
			get
			{
                // Reading this also sets ScrollbarVisibility. Example: a 61 px slider in a 40 px
                // viewport gives 21. In a 100 px viewport the difference is -39, so the scrollbar
                // is hidden and 0 is returned.
                var dMaximumLeft = this.dSliderWidth - this.dScrollActualWidth;
                if (dMaximumLeft < 0)
                {
                    ScrollbarVisibility = Visibility.Hidden;
                    return 0;
                }

                ScrollbarVisibility = Visibility.Visible;
                return dMaximumLeft;
			}
            set
            {
                // Ignores its value and only tells bindings to read the computed maximum again.
                base.OnPropertyChanged("dScrollMaximumLeft");
            }
		}

		public Visibility ScrollbarVisibility
		{
			get
			{
                return this.m_ScrollbarVisibility;
			}
            set
            {
                if (this.m_ScrollbarVisibility != value)
                {
                    this.m_ScrollbarVisibility = value;
                    base.OnPropertyChanged("ScrollbarVisibility");
                }
            }
		}

		public Visibility ThumbVisibility
		{
			get
            {
                // Hidden whenever bThumbHidden is set; otherwise it follows whether dValue lies
                // inside the visible window.
                if (this.bThumbHidden)
                {
                    return Visibility.Hidden;
                }

                return this.ValueRangeVisibility;

			}
            set
            {
                base.OnPropertyChanged("ThumbVisibility");
            }
		}

		public Visibility ValueRangeVisibility
		{
            get
            {
                return this.m_ValueRangeVisibility;
            }
            set
            {
                if (this.m_ValueRangeVisibility != value)
                {
                    this.m_ValueRangeVisibility = value;
                    base.OnPropertyChanged("ValueRangeVisibility");
                    base.OnPropertyChanged("ThumbVisibility");
                }
            }
		}

		public ScrollBarVisibility HorizontalScrollBarVisibility
		{
			get
			{
				return this.m_HorizontalScrollBarVisibility;
			}
			set
			{
				if (this.m_HorizontalScrollBarVisibility != value)
				{
					this.m_HorizontalScrollBarVisibility = value;
					base.OnPropertyChanged("HorizontalScrollBarVisibility");
				}
			}
		}

		public string strThumbImagePath
		{
			get
			{
				return m_strThumbImagePath;
			}
			set
			{
                DorviTecDebug.Log("Set Thumb Path = {0}", value);
                // An equal path returns early. A null or empty path keeps the previous path, but
                // the image is still reloaded from that path and the notification is still raised.
                if (this.m_strThumbImagePath == value)
                {
                    return;
                }

                if (!string.IsNullOrEmpty(value))
                {
                    this.m_strThumbImagePath = value;
                }
                ImageSourceConverter convert = new ImageSourceConverter();
                ThumbImage = (ImageSource)convert.ConvertFromString(strThumbImagePath);
                base.OnPropertyChanged("strThumbImagePath");
			}
		}
		public ImageSource ThumbImage
		{
			get
			{
				return this.m_ThumbImage;
			}
			set
			{
				if (this.m_ThumbImage != value)
				{
					this.m_ThumbImage = value;
					base.OnPropertyChanged("ThumbImage");
				}
			}
		}

		public bool bThumbHidden
		{
			get
			{
				return this.m_bThumbHidden;
			}
			set
            {
                if (this.m_bThumbHidden == value)
                {
                    return;
                }
				this.m_bThumbHidden = value;
                // Hiding goes through the ThumbVisibility setter, which only raises that
                // notification. Showing raises the notification directly, because the getter then
                // falls back to ValueRangeVisibility.
                if (value)
                {
                    this.ThumbVisibility = Visibility.Hidden;
                }
                else
                {
                    base.OnPropertyChanged("ThumbVisibility");
                }
                base.OnPropertyChanged("bThumbHidden");
			}
		}

        public Thickness ThumbnailPosition
		{
			get
			{
                return this.m_ThumbnailPosition;
			}
			set
			{
                if (this.m_ThumbnailPosition != value)
                {
                    this.m_ThumbnailPosition = value;
                    base.OnPropertyChanged("ThumbnailPosition");
                }
			}
		}

		public string strThumbnailTime
		{
			get
			{
				return this.m_strThumbnailTime;
			}
			set
			{
				if (this.m_strThumbnailTime != value)
				{
					this.m_strThumbnailTime = value;
					base.OnPropertyChanged("strThumbnailTime");
				}
			}
		}

		public System.Windows.Visibility ThumbnailVisibility
		{
			get
			{
				return this.m_ThumbnailVisibility;
			}
			set
			{
				if (this.m_ThumbnailVisibility != value)
				{
					this.m_ThumbnailVisibility = value;
					base.OnPropertyChanged("ThumbnailVisibility");
				}
			}
		}

		public Thickness SliderRange
		{
			get
			{
				return m_SliderRange;
			}
			set
			{
                if (this.m_SliderRange == value)
                {
                    return;
                }
				this.m_SliderRange = value;
				base.OnPropertyChanged("SliderRange");
			}
		}

		public virtual Thickness ThumbPosition
		{
			get
			{
                // The left margin is the thumb's pixel position minus the scroll offset. Example:
                // dValue 45 with offset 20 places the thumb 25 px into the viewport.
                return new Thickness(dValue - dScrollLeftValue, 0.0, 0.0, 0.0);
			}
			set
			{
                base.OnPropertyChanged("ThumbPosition");
			}
		}

		public double dValue
		{
			get
			{
				return this.m_dValue;
			}
			set
			{
                // An unchanged value still raises the notification, so bindings read the stored
                // value again even when nothing moved.
                if (this.m_dValue == value)
                {
                    this.OnPropertyChanged("dValue");
                    return;
                }

				this.m_dValue = value;

                // When the duration is full the thumb stops one pixel short of the slider end; a
                // 1800 px width clamps to 1799. Negative values clamp to 0.
                if (this.m_dValue >= this.dSliderWidth && bDurationFull) 
                {
                    this.m_dValue = this.dSliderWidth - 1;
                } 
                if (this.m_dValue < 0)
				{
					this.m_dValue = 0;
				}

                // The time is converted from the assigned value, not from the clamped m_dValue. It
                // goes through the virtual CurrentTimePosition setter, which can call back into
                // this setter as traced on CurrentTimePosition.
                this.CurrentTimePosition = this.PixelToTimeSpan(value);

                base.OnPropertyChanged("dValue");
                this.RefreshThumbStatus();
                base.OnPropertyChanged("ThumbPosition");
                base.OnPropertyChanged("ThumbnailPosition");
			}
		}

        public double dSliderWidth
        {
            get
            {
                // Adds one pixel when the duration is not full, so a thumb at the very end of the
                // duration stays below the reported width: 2 minutes are stored as 60 px and read
                // as 61. Widths under 1 px are returned unchanged.
                if (this.m_dSliderWidth >= 1 && !bDurationFull)
                {
                    return this.m_dSliderWidth + 1;
                }
                return this.m_dSliderWidth;
            }
            set
            {
                if (this.m_dSliderWidth == value)
                {
                    return;
                }
                this.m_dSliderWidth = value;
                // dScrollMaximumLeft and dColorMaskWidth are both read from this width, so they
                // are announced together with it.
                base.OnPropertyChanged("dSliderWidth");
                base.OnPropertyChanged("dScrollMaximumLeft");
                base.OnPropertyChanged("dColorMaskWidth");
            }
        }

		public double dColorMaskWidth
		{
			get
			{
                // Pixel offset of RecordStartTime on the same scale as the thumb, or 0 when it is
                // unset. Example: a start at 3 minutes gives 90 px at the default scale.
                if (m_RecordStartTime.HasValue)
                {
                    return TimeSpanToPixel(m_RecordStartTime.Value);
                }
                return 0;
			}
			set
			{
                base.OnPropertyChanged("dColorMaskWidth");
			}
		}

        public virtual double TimeSpanToPixel(TimeSpan time)
        {
            // Linear scale at PIXEL_PER_MINUTE; fractional pixels are kept.
            return time.TotalMinutes * PIXEL_PER_MINUTE;
        }

        public virtual TimeSpan PixelToTimeSpan(double dPixel)
        {
            // Truncates toward zero to whole seconds: 45.25 px becomes 90.5 s and then 90 s. For
            // sub-second times this is not an exact inverse of TimeSpanToPixel.
            return TimeSpan.FromSeconds((int) (dPixel * 60 / PIXEL_PER_MINUTE));
        }

        public LinearGradientBrush GradientBrush
		{
			get
			{
				return this.m_GradientBrush;
			}
			set
			{
				if (this.m_GradientBrush != value)
				{
					this.m_GradientBrush = value;
					base.OnPropertyChanged("GradientBrush");
					// The mask width does not depend on the brush, but it is announced along with
					// it.
					base.OnPropertyChanged("dColorMaskWidth");
				}
			}
		}

		private void RefreshThumbStatus()
		{
			// The thumb counts as visible only when dScrollLeftValue <= dValue < dScrollLeftValue
			// + dScrollActualWidth. With offset 20 and a 40 px viewport, 59 is visible and 60 is
			// hidden. Callers raise ThumbPosition after this runs.
			if (dValue < dScrollLeftValue
                || dValue >= dScrollLeftValue + dScrollActualWidth)
			{
				this.ValueRangeVisibility = Visibility.Hidden;
			}
			else
			{
				this.ValueRangeVisibility = Visibility.Visible;
			}

		}
	}
}
