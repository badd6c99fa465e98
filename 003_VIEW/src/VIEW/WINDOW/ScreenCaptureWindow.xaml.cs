/*
 * Lets the user pick a screen capture mode and returns the result as a ScreenCaptureSetting.
 * ShowWindow resets Setting, blocks on ShowDialog, and then returns whatever Setting holds. The
 * full-screen and custom buttons minimize the main window, run a SelectWindow in the matching
 * mode, store its result, restore the main window and close. Closing through the close button
 * returns the freshly reset default.
 */
using System.Windows;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using RECentral;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for ScreenCaptureWindow.xaml
    /// </summary>
    public partial class ScreenCaptureWindow : Window
    {
        #region public functions (4)
        public ScreenCaptureWindow()
        {
            // The view model is created before InitializeComponent and assigned as DataContext
            // immediately after it.
            vm = new ScreenCaptureWindowViewModel();
            InitializeComponent();
            DataContext = vm;
            vm.ModeSelectPage = Visibility.Visible; // need not switch page
        }

        public ScreenCaptureSetting ShowWindow()
        {
            try
            {
                // Reset before showing, so a dialog dismissed without a choice returns a
                // default-constructed setting.
                Setting = new ScreenCaptureSetting();
                ShowDialog();
            }
            catch (System.Exception e)
            {
                // If showing the dialog throws, the message is logged and the reset setting is
                // still returned.
                InfoTracker.CAVerDebug.Log("Fail, error message :" + e.Message);
            }
            return Setting;
        }

        void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.DragMove();

            }
        }

        #endregion

        #region private values (6)
        private ScreenCaptureWindowViewModel vm;
        private ScreenCaptureSetting Setting = new ScreenCaptureSetting();
        #endregion

        #region private functions (8)

        #region Button Control
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnClickFullScreen(object sender, RoutedEventArgs e)
        {
            // The main window is minimized for the whole selection and restored only after
            // ShowSelectWindow returns.
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            SelectWindow win = new SelectWindow();
            Setting = win.ShowSelectWindow(ScreenCaptureMode.FullScreen, false);
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Close();
        }

        private void OnClickCustomScreen(object sender, RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
            SelectWindow win = new SelectWindow();
            // Same flow as full screen, but the selection runs in region mode.
            Setting = win.ShowSelectWindow(ScreenCaptureMode.RegionScreen, false);
            Application.Current.MainWindow.WindowState = WindowState.Normal;
            Close();
        }
        #endregion

        #endregion
    }
}
