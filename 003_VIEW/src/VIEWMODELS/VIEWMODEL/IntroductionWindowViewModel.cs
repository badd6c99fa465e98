/*
 * Holds the on-screen position and size of an introduction window and of the wizard, scene list,
 * source list, device list and preview areas it presents, as properties a view can bind to through
 * the ViewModel base. Most setters store the value and then call OnPropertyChanged with the
 * property's own name. The top and left setters of the lists and preview, and rtWizardLeft, store
 * the value without notifying. The wizard's right margin is computed from CurWinState, so both the
 * window-state setter and the scene-list visibility setter also raise a notification for
 * rtWizardMargin. CIntroElementsInfo is a separate plain record that carries flags, a wizard
 * message and InfoTracker.RECT rectangles for the same kinds of areas.
 */
using System.Windows;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Plain public-field record with no notification or logic, so changing a field here does not
    /// update the view model by itself.
    /// </summary>
    public class CIntroElementsInfo
    {
        public bool bIsPipMode = false;
        public bool bIsMaxWindow = false;
        /// <summary>
        /// Each rectangle field starts as a newly constructed InfoTracker.RECT, and strWizrdMsg
        /// starts as an empty string rather than null, so no field of a new instance is null.
        /// </summary>
        public InfoTracker.RECT rectIntroWnd = new InfoTracker.RECT();
        public InfoTracker.RECT rectWizard = new InfoTracker.RECT();
        public string strWizrdMsg = string.Empty;
        public InfoTracker.RECT rectPageSwitch = new InfoTracker.RECT();
        public InfoTracker.RECT rectModeSwitch = new InfoTracker.RECT();
        public InfoTracker.RECT rectSceneList = new InfoTracker.RECT();
        public InfoTracker.RECT rectSrcList = new InfoTracker.RECT();
        public InfoTracker.RECT rectDeviceList = new InfoTracker.RECT();
        public InfoTracker.RECT rectPrevWnd = new InfoTracker.RECT();
    }

    public class IntroductionWindowViewModel : ViewModel
    {
        /// <summary>
        /// The intro window geometry is kept as double, while every element rectangle below is kept
        /// as int, and the public properties follow the same split.
        /// </summary>
        private double m_rtIntroWndTop = 0;
        private double m_rtIntroWndLeft = 0;
        private double m_rtIntroWndWidth = 0;
        private double m_rtIntroWndHeight = 0;

        #region Wizard
        /// <summary>
        /// The wizard has no top coordinate here; only its left edge, its size and its message are
        /// held.
        /// </summary>
        private int m_rtWizardLeft = 0;
        private int m_rtWizardWidth = 0;
        private int m_rtWizardHeight = 0;
        private string m_strWizardMsg = string.Empty;
        #endregion

        #region MulitUI
        private int m_rtSceneListTop = 0;
        private int m_rtSceneListLeft = 0;
        private int m_rtSceneListWidth = 0;
        private int m_rtSceneListHeight = 0;
        /// <summary>
        /// All three list areas start Collapsed and stay hidden until a caller sets their
        /// visibility properties to Visible.
        /// </summary>
        private Visibility m_rtSceneListVisibility = Visibility.Collapsed;

        private int m_rtSrcListTop = 0;
        private int m_rtSrcListLeft = 0;
        private int m_rtSrcListWidth = 0;
        private int m_rtSrcListHeight = 0;
        private Visibility m_rtSrcListVisibility = Visibility.Collapsed;

        private int m_rtDeviceListTop = 0;
        private int m_rtDeviceListLeft = 0;
        private int m_rtDeviceListWidth = 0;
        private int m_rtDeviceListHeight = 0;
        private Visibility m_rtDeviceListVisibility = Visibility.Collapsed;

        /// <summary>
        /// The preview area has only a position and a size, with no visibility field of its own.
        /// </summary>
        private int m_rtPrevWndTop = 0;
        private int m_rtPrevWndLeft = 0;
        private int m_rtPrevWndWidth = 0;
        private int m_rtPrevWndHeight = 0;

        /// <summary>
        /// Starts as Normal, so rtWizardMargin reports a right margin of 138 until the state is
        /// changed.
        /// </summary>
        private WindowState m_eCurWinState = WindowState.Normal;
        #endregion

        #region Intro Window
        /// <summary>
        /// Each intro window setter assigns and notifies unconditionally, even when the new value
        /// equals the old one. The string passed to OnPropertyChanged must match the property name,
        /// so renaming a property means updating that literal too.
        /// </summary>
        public double rtIntroWndTop
        {
            get { return m_rtIntroWndTop; }
            set
            {
                m_rtIntroWndTop = value;
                OnPropertyChanged("rtIntroWndTop");
            }
        }

        public double rtIntroWndLeft
        {
            get { return m_rtIntroWndLeft; }
            set
            {
                m_rtIntroWndLeft = value;
                OnPropertyChanged("rtIntroWndLeft");
            }
        }

        public double rtIntroWndWidth
        {
            get { return m_rtIntroWndWidth; }
            set
            {
                m_rtIntroWndWidth = value;
                OnPropertyChanged("rtIntroWndWidth");
            }
        }

        public double rtIntroWndHeight
        {
            get { return m_rtIntroWndHeight; }
            set
            {
                m_rtIntroWndHeight = value;
                OnPropertyChanged("rtIntroWndHeight");
            }
        }
        #endregion Intro Window

        #region Wizard
        /// <summary>
        /// Stores the left edge without calling OnPropertyChanged, so bindings to rtWizardLeft are
        /// not told of the change.
        /// </summary>
        public int rtWizardLeft
        {
            get { return m_rtWizardLeft; }
            set
            {
                m_rtWizardLeft = value;
            }
        }

        public int rtWizardWidth
        {
            get { return m_rtWizardWidth; }
            set
            {
                m_rtWizardWidth = value;
                OnPropertyChanged("rtWizardWidth");
            }
        }
          

        public int rtWizardHeight
        {
            get { return m_rtWizardHeight; }
            set
            {
                m_rtWizardHeight = value;
                OnPropertyChanged("rtWizardHeight");
            }
        }

        public string strWizardMsg
        {
            get { return m_strWizardMsg; }
            set
            {
                m_strWizardMsg = value;
                OnPropertyChanged("strWizardMsg");
            }
        }
        #endregion

        #region SceneList
        /// <summary>
        /// The scene list top and left setters only store the value, while its width and height
        /// setters also raise a notification.
        /// </summary>
        public int rtSceneListTop
        {
            get { return m_rtSceneListTop; }
            set
            {
                m_rtSceneListTop = value;
            }
        }

        public int rtSceneListLeft
        {
            get { return m_rtSceneListLeft; }
            set
            {
                m_rtSceneListLeft = value;
            }
        }

        public int rtSceneListWidth
        {
            get { return m_rtSceneListWidth; }
            set
            {
                m_rtSceneListWidth = value;
                OnPropertyChanged("rtSceneListWidth");
            }
        }

        public int rtSceneListHeight
        {
            get { return m_rtSceneListHeight; }
            set
            {
                m_rtSceneListHeight = value;
                OnPropertyChanged("rtSceneListHeight");
            }
        }

        /// <summary>
        /// Also raises rtWizardMargin so that bindings read the computed margin again whenever the
        /// scene list is shown or hidden.
        /// </summary>
        public Visibility rtSceneListVisibility
        {
            get { return m_rtSceneListVisibility; }
            set
            {
                m_rtSceneListVisibility = value;
                OnPropertyChanged("rtSceneListVisibility");
                OnPropertyChanged("rtWizardMargin");
            }
        }
        #endregion SceneList

        #region SrcList
        /// <summary>
        /// Like the scene list, the source list raises notifications for its width, height and
        /// visibility but not for its top or left.
        /// </summary>
        public int rtSrcListTop
        {
            get { return m_rtSrcListTop; }
            set
            {
                m_rtSrcListTop = value;
            }
        }

        public int rtSrcListLeft
        {
            get { return m_rtSrcListLeft; }
            set
            {
                m_rtSrcListLeft = value;
            }
        }

        public int rtSrcListWidth
        {
            get { return m_rtSrcListWidth; }
            set
            {
                m_rtSrcListWidth = value;
                OnPropertyChanged("rtSrcListWidth");
            }
        }

        public int rtSrcListHeight
        {
            get { return m_rtSrcListHeight; }
            set
            {
                m_rtSrcListHeight = value;
                OnPropertyChanged("rtSrcListHeight");
            }
        }

        public Visibility rtSrcListVisibility
        {
            get { return m_rtSrcListVisibility; }
            set
            {
                m_rtSrcListVisibility = value;
                OnPropertyChanged("rtSrcListVisibility");
            }
        }
        #endregion SrcList

        #region DeviceList
        /// <summary>
        /// The device list follows the same pattern: its top and left are stored silently, and its
        /// size and visibility notify.
        /// </summary>
        public int rtDeviceListTop
        {
            get { return m_rtDeviceListTop; }
            set
            {
                m_rtDeviceListTop = value;
            }
        }

        public int rtDeviceListLeft
        {
            get { return m_rtDeviceListLeft; }
            set
            {
                m_rtDeviceListLeft = value;
            }
        }

        public int rtDeviceListWidth
        {
            get { return m_rtDeviceListWidth; }
            set
            {
                m_rtDeviceListWidth = value;
                OnPropertyChanged("rtDeviceListWidth");
            }
        }

        public int rtDeviceListHeight
        {
            get { return m_rtDeviceListHeight; }
            set
            {
                m_rtDeviceListHeight = value;
                OnPropertyChanged("rtDeviceListHeight");
            }
        }

        public Visibility rtDeviceListVisibility
        {
            get { return m_rtDeviceListVisibility; }
            set
            {
                m_rtDeviceListVisibility = value;
                OnPropertyChanged("rtDeviceListVisibility");
            }
        }
        #endregion DeviceList

        #region PreviewWnd
        /// <summary>
        /// The preview top and left are stored without notification, and only its width and height
        /// setters notify.
        /// </summary>
        public int rtPrevWndTop
        {
            get { return m_rtPrevWndTop; }
            set
            {
                m_rtPrevWndTop = value;
            }
        }

        public int rtPrevWndLeft
        {
            get { return m_rtPrevWndLeft; }
            set
            {
                m_rtPrevWndLeft = value;
            }
        }

        public int rtPrevWndWidth
        {
            get { return m_rtPrevWndWidth; }
            set
            {
                m_rtPrevWndWidth = value;
                OnPropertyChanged("rtPrevWndWidth");
            }
        }

        public int rtPrevWndHeight
        {
            get { return m_rtPrevWndHeight; }
            set
            {
                m_rtPrevWndHeight = value;
                OnPropertyChanged("rtPrevWndHeight");
            }
        }
        #endregion PreviewWnd

        #region Window State
        /// <summary>
        /// Drives rtWizardMargin, which has no backing field and is recomputed from this value on
        /// every read.
        /// </summary>
        public WindowState CurWinState
        {
            get { return m_eCurWinState; }
            set
            {
                // Returning early when the state is unchanged means neither CurWinState nor
                // rtWizardMargin is re-announced for a redundant assignment.
                if (m_eCurWinState == value)
                {
                    return;
                }
                m_eCurWinState = value;
                OnPropertyChanged("CurWinState");
                OnPropertyChanged("rtWizardMargin");
            }
        }
        /// <summary>
        /// Read-only and computed on each get, so it changes only through the notifications raised
        /// by the CurWinState and rtSceneListVisibility setters. For example, Normal gives
        /// Thickness(0, 0, 138, 0), while Maximized or Minimized both fall through to Thickness(0,
        /// 0, 116, 0).
        /// </summary>
        public Thickness rtWizardMargin
        {
            get
            {
                if (CurWinState == WindowState.Normal)
                {
                    return new Thickness(0, 0, 138, 0);
                }

                return new Thickness(0, 0, 116, 0);
            }
        }

        /// <summary>
        /// Starts at 5 on every side. Unlike CurWinState, its setter notifies even when the value
        /// is unchanged.
        /// </summary>
        private Thickness m_tkWinBorderThickness = new Thickness(5);
        public Thickness WinBorderThickness
        {
            get
            {
                return m_tkWinBorderThickness;
            }

            set
            {
                m_tkWinBorderThickness = value;
                OnPropertyChanged("WinBorderThickness");
            }
        }
        #endregion
    }
}
