/*
 * Displays one warning popup, kept as a single cached window, whose header and message text come
 * from string resources chosen by a warning type. ShowMessage fills the view model and shows the
 * window, losing focus hides it again, and closing it clears the cache so GetInstance builds a
 * fresh window next time.
 */
using InfoTracker;
using System.Windows;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.MESSAGE
{
    /// <summary>
    /// FunctionalButtonWarningMessage.xaml 的互動邏輯
    /// </summary>
    public partial class FunctionalButtonWarningMessage : Window
    {
        static FunctionalButtonWarningMessage s_Instance = null;
        static object s_InstanceLock = new object();
        /// <summary>
        /// Double-checked locking, as in the folder prompt; the new window starts hidden with an
        /// empty WarningMessageViewModel.
        /// </summary>
        public static FunctionalButtonWarningMessage GetInstance()
        {
            if (s_Instance == null)
            {
                lock (s_InstanceLock)
                {
                    if (s_Instance == null)
                        s_Instance = new FunctionalButtonWarningMessage();
                }
            }
            return s_Instance;
        }
        public FunctionalButtonWarningMessage()
        {
            this.InitializeComponent();

            ViewModel = new WarningMessageViewModel();
            this.Visibility = System.Windows.Visibility.Hidden;
        }
        public WarningMessageViewModel ViewModel
        {
            get { return this.DataContext as WarningMessageViewModel; }
            set { this.DataContext = value; }
        }

        internal void ShowMessage(EnumFunctionalWarningMessage type)
        {
            // The grid is emptied before the type is checked, so an unknown type still clears it
            // but otherwise leaves the window as it was.
            this.Grid_Message.Children.Clear();
            switch (type)
            {
                case EnumFunctionalWarningMessage.HDCP:
                    {
                        // TryFindResource returns null for a missing key, and the as cast gives
                        // null for a resource that is not a string, so either case leaves that
                        // text empty.
                        ViewModel.strHeader = TryFindResource("LAB_MESSAGE_HDCP_TITLE") as string;
                        ViewModel.strMessage = TryFindResource("LAB_MESSAGE_HDCP_CONTENT") as string;
                    }
                    break;
                case EnumFunctionalWarningMessage.DiskFull:
                    {
                        ViewModel.strHeader = TryFindResource("LAB_MESSAGE_DISKFULL_TITLE") as string;
                        ViewModel.strMessage = TryFindResource("LAB_MESSAGE_DISKFULL_CONTENT") as string;
                    }
                    break;
                case EnumFunctionalWarningMessage.DiskNotFound:
                    {
                        ViewModel.strHeader = TryFindResource("LAB_FILE_NOT_EXIST") as string;
                        ViewModel.strMessage = TryFindResource("LAB_CONFIRM_VALID_PATH") as string;
                    }
                    break;
                case EnumFunctionalWarningMessage.Net:
                    {
                        ViewModel.strHeader = TryFindResource("LAB_TITLE_NETWORK_NORESPOND") as string;
                        ViewModel.strMessage = TryFindResource("LAB_UNABLE_START_STREAMING") as string;
                    }
                    break;
                // A type without a case returns before the window is made visible.
                default:
                    return;
            }


            this.Visibility = System.Windows.Visibility.Visible;
            this.Show();
        }

        /// <summary>
        /// Internal wrapper over Window.Hide; unlike the deactivation handler, it does not go
        /// through InvokeIfNecessary.
        /// </summary>
        internal void Hide()
        {
            base.Hide();
        }

        /// <summary>
        /// The warning is dismissed as soon as the window loses focus, with the hide routed through
        /// CRecMain.Singleton.InvokeIfNecessary.
        /// </summary>
        private void Window_Deactivated(object sender, System.EventArgs e)
        {
            CAVerDebug.Log("");
            RECentral.CRecMain.Singleton.InvokeIfNecessary(false, () =>
            {
                this.Visibility = System.Windows.Visibility.Hidden;
                base.Hide();
            }
            );
        }

        /// <summary>
        /// Clears the cache under the same lock GetInstance uses, so GetInstance builds a new
        /// window after this one is closed.
        /// </summary>
        private void Window_Closed(object sender, System.EventArgs e)
        {
            lock (s_InstanceLock)
            {
                s_Instance = null;
            }
        }
    }
}
