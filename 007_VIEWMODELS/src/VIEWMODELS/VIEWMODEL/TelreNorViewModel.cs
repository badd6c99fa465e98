/*
 * Holds bindable values for a fixed-width slider that shows the current time, the duration and
 * recording positions as pixels at 30 px per minute. CurrentTimePosition and Duration convert to
 * dValue and dDurationWidth when they change. dSliderWidth is not stored: it is dDurationWidth
 * plus a fixed 28 px, and setting it subtracts that amount again. Every other property is a plain
 * field that raises its own notification when its value changes.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace VIEWMODELS.VIEWMODEL
{
	public class TelreNorViewModel : BaseViewModel
	{
		public Thickness SliderMargin
		{
			get
			{
				return m_SliderMargin;
			}
			set
			{
				if (this.m_SliderMargin != value)
				{
					this.m_SliderMargin = value;
					base.OnPropertyChanged("SliderMargin");
				}
			}
		}

		public double MaximalValue
		{
			get
			{
				return this.m_MaximalValue;
			}
			set
			{
				if (this.m_MaximalValue != value)
				{
					this.m_MaximalValue = value;
					base.OnPropertyChanged("MaximalValue");
				}
			}
		}

		public double dGradientWidth
		{
			get
			{
				return this.m_dGradientWidth;
			}
			set
			{
				if (this.m_dGradientWidth != value)
				{
					this.m_dGradientWidth = value;
					base.OnPropertyChanged("dGradientWidth");
				}
			}
		}

		public double dMaskWidth
		{
			get
			{
				return this.m_dMaskWidth;
			}
			set
			{
				if (this.m_dMaskWidth != value)
				{
					this.m_dMaskWidth = value;
					base.OnPropertyChanged("dMaskWidth");
				}
			}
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
				}
			}
		}

		public Point MouseCenter
		{
			get
			{
				return this.m_MouseCenter;
			}
			set
			{
				if (this.m_MouseCenter != value)
				{
					this.m_MouseCenter = value;
					base.OnPropertyChanged("MouseCenter");
				}
			}
		}

		public double dSliderWidth
		{
			get
			{
				// 28 equals the sum of the left and right values of the default SliderMargin, 14
				// each. Example: setting 100 stores a duration width of 72; setting 20 stores 0,
				// so reading back gives 28.
				return dDurationWidth + 28;
			}
			set
			{
				var dWidth = value - 28;
				if (dWidth < 0)
				{
					dWidth = 0.0;
				}
				dDurationWidth = dWidth;
			}
		}

		public double dDurationWidth
		{
			get
			{
				return m_dDurationWidth;
			}
			set
			{
				if (m_dDurationWidth != value)
				{
					m_dDurationWidth = value;
					// dSliderWidth is derived from this value, so it is announced as well.
					base.OnPropertyChanged("dSliderWidth");
					base.OnPropertyChanged("dDurationWidth");
				}
			}
		}

		public double dValue
		{
			get
			{
				return m_dValue;
			}
			set
			{
				if (m_dValue != value)
				{
					m_dValue = value;
					base.OnPropertyChanged("dValue");
				}
			}
		}

		public double dRecordingLeft
		{
			get
			{
				return m_dRecordingLeft;
			}
			set
			{
				if (m_dRecordingLeft != value)
				{
					m_dRecordingLeft = value;
					base.OnPropertyChanged("dRecordingLeft");
				}
			}
		}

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
					this.m_CurrentTimePosition = value;
					// 2 minutes give 60 px. Casting 30 to float is exact, so the cast does not
					// change the result.
					this.dValue = value.TotalMinutes * (float) TelreNorViewModel.PIXEL_PER_MINUTE;
					base.OnPropertyChanged("CurrentTimePosition");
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
					// Duration width on the same scale; dSliderWidth follows through the
					// dDurationWidth setter.
					this.dDurationWidth = value.TotalMinutes * (float) TelreNorViewModel.PIXEL_PER_MINUTE;
					base.OnPropertyChanged("Duration");
				}
			}
		}

		public TimeSpan RecordingPosition
		{
			get
			{
				return this.m_RecordingPosition;
			}
			set
			{
				// No pixel conversion happens here; dRecordingLeft has to be set separately.
				if (this.m_RecordingPosition != value)
				{
					this.m_RecordingPosition = value;
					base.OnPropertyChanged("RecordingPosition");
				}
			}
		}

		public static readonly LinearGradientBrush BRUSH_TIMESHIFT = new LinearGradientBrush(Color.FromRgb(147, 10, 6), Color.FromRgb(222, 15, 9), new Point(0.0, 0.5), new Point(1.0, 0.5));

		public static readonly LinearGradientBrush BRUSH_RECORDING = new LinearGradientBrush(Color.FromRgb(147, 10, 6), Color.FromRgb(222, 15, 9), new Point(0.0, 0.5), new Point(1.0, 0.5));

		public static readonly SolidColorBrush BRUSH_RECORDING_MASK = new SolidColorBrush(Color.FromRgb(45, 45, 45));

		private Thickness m_SliderMargin = new Thickness(14.0, 23.0, 14.0, 0.0);

		private double m_MaximalValue = 100.0;

		private double m_dGradientWidth;

		private double m_dMaskWidth;

		public static readonly int PIXEL_PER_MINUTE = 30;

		private double m_dDurationWidth;

		private double m_dValue;

		private double m_dRecordingLeft;

		private LinearGradientBrush m_GradientBrush = TelreNorViewModel.BRUSH_TIMESHIFT;

		private Point m_MouseCenter = new Point(0.0, 0.0);

		private TimeSpan m_CurrentTimePosition = TimeSpan.Zero;

		private TimeSpan m_Duration = TimeSpan.Zero;

		private TimeSpan m_RecordingPosition = TimeSpan.Zero;
	}
}
