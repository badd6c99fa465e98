/*
 * Gathers the shared members of the main class: singleton-instance fields, an update checker, a
 * pattern for RTMP URLs, a loading dialog, an LED helper and small nested data types.
 * ShowWaitingWindow and CloseWaitingWindow work as a pair through the oWaitingWindow field. The
 * nested types carry timer, broadcast, display-card and colour values. The colour classes clamp
 * values only in their property setters, not in their constructors.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using Controllayer;
using InfoTracker;
using VIEW.WINDOW;
using GraphManagerParam = Controllayer.GraphManagerParam;

namespace RECentral
{
	internal sealed partial class CRecMain
	{
		/// <summary>
		/// Volatile, so a write from one thread is seen by the others; it is meant to be used
		/// together with the lock object below.
		/// </summary>
		private static volatile CRecMain m_objInstance = null;

		private static object m_objInstanceLock = new object();

		public static readonly CUpdateChecker UpdateChecker = new CUpdateChecker();

		private static readonly Regex rtmpRegex = new Regex("^rtmps?://", RegexOptions.IgnoreCase);

		/// <summary>
		/// Builds a single-button loading dialog with localized strings. Any exception is
		/// swallowed, so a failure just means no dialog appears.
		/// </summary>
		private void ShowWaitingWindow()
		{
			try
			{
				this.oWaitingWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
				// TryFindResource returns null for a missing key, and "as string" gives null for a
				// non-string resource.
				this.oWaitingWindow.SetTitle(Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as string);
				this.oWaitingWindow.SetMessageContent(Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as string, "");
				this.oWaitingWindow.SetLoadingAnimation(true);
				this.oWaitingWindow.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as string, "", "");
				// Owning the dialog by the main window keeps it tied to that window; Topmost keeps
				// it above other windows.
				this.oWaitingWindow.Owner = Application.Current.MainWindow;
				this.oWaitingWindow.Topmost = true;
				this.oWaitingWindow.Show();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Closes whatever dialog ShowWaitingWindow last stored. Exceptions are ignored, including
		/// those from calling it with no dialog shown.
		/// </summary>
		private void CloseWaitingWindow()
		{
			try
			{
				this.oWaitingWindow.Close();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The object parameter fits a timer or thread-pool callback and is never read. Each call
		/// sends the TemporaryChange LED status to the control layer.
		/// </summary>
		private static void PrintToCamService(object o)
		{
			try
			{
				CControllayer.Singleton.SetCommand(CTRL_CMD.SET_LED_STATUS, GraphManagerParam.AVLED_STATUS.TemporaryChange);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Pairs a System.Threading.Timer with the name it is shown under.
		/// </summary>
		public class CustomTimer
		{
			public Timer oTimer;

			public string strDisplayName = "";
		}

		public class YoutubeBrocastStateParameter
		{
			public YoutubeBrocastStateParameter(string _strToken, string _strBID, string _strSID)
			{
				this.strToken = _strToken;
				this.strBID = _strBID;
				this.strSID = _strSID;
			}

			public string strToken = "";

			public string strBID = "";

			public string strSID = "";
		}

		/// <summary>
		/// Has the shape of a Win32 monitor-enumeration callback; returning true continues the
		/// enumeration.
		/// </summary>
		private delegate bool EnumMonitorsDelegate(IntPtr hMonitor, IntPtr hdcMonitor, ref RECT lprcMonitor, IntPtr dwData);

		public delegate void UpdateFileInfo(string _filename);

		public struct DisplayCardInfo
		{
			public string strDisplayCardName;

			public double dDisplayCardPoint;
		}

		public struct RGB
		{
			private byte _r;

			private byte _g;

			private byte _b;

			public RGB(byte r, byte g, byte b)
			{
				this._r = r;
				this._g = g;
				this._b = b;
			}

			public byte R
			{
				get
				{
					return this._r;
				}
				set
				{
					this._r = value;
				}
			}

			public byte G
			{
				get
				{
					return this._g;
				}
				set
				{
					this._g = value;
				}
			}

			public byte B
			{
				get
				{
					return this._b;
				}
				set
				{
					this._b = value;
				}
			}

			/// <summary>
			/// An overload taking RGB, so object.Equals(object) keeps the default struct behaviour.
			/// </summary>
			public bool Equals(RGB rgb)
			{
				return this.R == rgb.R && this.G == rgb.G && this.B == rgb.B;
			}
		}

		public struct HSL
		{
			private int _h;

			private float _s;

			private float _l;

			public HSL(int h, float s, float l)
			{
				this._h = h;
				this._s = s;
				this._l = l;
			}

			/// <summary>
			/// GetHue gives 0 to 360 and the cast truncates it, so 359.7 becomes 359. GetBrightness
			/// supplies HSL lightness from 0 to 1.
			/// </summary>
			public HSL(System.Drawing.Color color)
			{
				this._h = (int)color.GetHue();
				this._s = color.GetSaturation();
				this._l = color.GetBrightness();
			}

			/// <summary>
			/// Keeps the hue and saturation of the colour but replaces the lightness with nLight.
			/// </summary>
			public HSL(System.Drawing.Color color, double nLight)
			{
				this._h = (int)color.GetHue();
				this._s = color.GetSaturation();
				this._l = (float)nLight;
			}

			public int H
			{
				get
				{
					return this._h;
				}
				set
				{
					this._h = value;
				}
			}

			public float S
			{
				get
				{
					return this._s;
				}
				set
				{
					this._s = value;
				}
			}

			public float L
			{
				get
				{
					return this._l;
				}
				set
				{
					this._l = value;
				}
			}

			public bool Equals(HSL hsl)
			{
				// Uses exact float comparison for S and L.
				return this.H == hsl.H && this.S == hsl.S && this.L == hsl.L;
			}
		}

		public class ColorRGB
		{
			private int _r;

			private int _g;

			private int _b;

			/// <summary>
			/// Does not clamp. For example, new ColorRGB(300, 0, 0) keeps 300, which Color.FromArgb
			/// in GetColor rejects with an ArgumentException.
			/// </summary>
			public ColorRGB(int r, int g, int b)
			{
				this._r = r;
				this._g = g;
				this._b = b;
			}

			public int R
			{
				get
				{
					return this._r;
				}
				set
				{
					this._r = value;
					// Clamps to the range 0 to 255: 300 becomes 255 and -5 becomes 0.
					this._r = ((this._r > byte.MaxValue) ? byte.MaxValue : this._r);
					this._r = ((this._r < 0) ? 0 : this._r);
				}
			}

			public int G
			{
				get
				{
					return this._g;
				}
				set
				{
					this._g = value;
					this._g = ((this._g > byte.MaxValue) ? byte.MaxValue : this._g);
					this._g = ((this._g < 0) ? 0 : this._g);
				}
			}

			public int B
			{
				get
				{
					return this._b;
				}
				set
				{
					this._b = value;
					this._b = ((this._b > byte.MaxValue) ? byte.MaxValue : this._b);
					this._b = ((this._b < 0) ? 0 : this._b);
				}
			}

			public System.Drawing.Color GetColor()
			{
				return System.Drawing.Color.FromArgb(this._r, this._g, this._b);
			}
		}

		public class ColorHSV
		{
			private int _h;

			private int _s;

			private int _v;

			public ColorHSV(int h, int s, int v)
			{
				this._h = h;
				this._s = s;
				this._v = v;
			}

			public int H
			{
				get
				{
					return this._h;
				}
				set
				{
					this._h = value;
					// Hue is clamped to 0 to 360, while S and V below are clamped to 0 to 255.
					this._h = ((this._h > 360) ? 360 : this._h);
					this._h = ((this._h < 0) ? 0 : this._h);
				}
			}

			public int S
			{
				get
				{
					return this._s;
				}
				set
				{
					this._s = value;
					this._s = ((this._s > byte.MaxValue) ? byte.MaxValue : this._s);
					this._s = ((this._s < 0) ? 0 : this._s);
				}
			}

			public int V
			{
				get
				{
					return this._v;
				}
				set
				{
					this._v = value;
					this._v = ((this._v > byte.MaxValue) ? byte.MaxValue : this._v);
					this._v = ((this._v < 0) ? 0 : this._v);
				}
			}
		}
	}
}
