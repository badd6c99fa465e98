/*
 * Defines a holder for one update entry, a dialog that lists updates from an
 * UpdateNotificationViewModel, and a converter that turns a zero-based index into a one-based
 * number. The window keeps its view model in DataContext and creates one in the given mode when
 * none is passed. While loaded it sets the main window's MAINWND_DOMODAL command to true and
 * clears it on unload, and like the other windows it rescales its layout whenever the zoom size is
 * at most 1. ShowDialogEx opens the dialog only when the view model holds at least one update
 * entry.
 */
using RECentral;
using RECentral.VIEW_MODEL;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using VIEW.WINDOW;


namespace VIEW.WINDOW
{
    /// <summary>
    /// Container for one update entry; the constructor starts every string empty, InfoType at NONE,
    /// IsBeta false and IsNotify true.
    /// </summary>
    public class AVerUpdateInfoEx
    {

        public AVerUpdateInfoEx()
        {
            InfoType = UpdateType.NONE;
            InfoName = "";
            NewVersion = "";
            ReleaseNote = "";
            UpdateLink = "";
            IsBeta = false;
            ReleaseDate = "";
            IsNotify = true;
            DownloadLink = "";
        }

        public UpdateType InfoType { get; set; }
        public string InfoName { get; set; }
        public string NewVersion { get; set; }
        public string ReleaseNote { get; set; }
        public string UpdateLink { get; set; }
        public bool IsBeta { get; set; }
        public string ReleaseDate { get; set; }
        public bool IsNotify { get; set; }
        public string DownloadLink { get; set; }
    }
    /// <summary>
    /// UpdateNotificationWindow.xaml 的互動邏輯
    /// </summary>
    public partial class UpdateNotificationWindow : Window
    {
        /// <summary>
        /// Reads and writes DataContext; the getter returns null when DataContext holds some other
        /// type.
        /// </summary>
        public UpdateNotificationViewModel ViewModel
        {
            get { return DataContext as UpdateNotificationViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// A null vm is replaced by a new view model built with mode, which defaults to Normal.
        /// </summary>
        public UpdateNotificationWindow(UpdateNotificationViewModel vm, UpdateMode mode = UpdateMode.Normal)
        {
            InitializeComponent();

            if (vm == null)
            {
                ViewModel = new UpdateNotificationViewModel(mode);
            }
            else
            {
                ViewModel = vm;
            }
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        public UpdateNotificationWindow()
        {
            InitializeComponent();
            ViewModel = new UpdateNotificationViewModel(UpdateMode.Normal);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
            }
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.DragMove();
                if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
                }
            }
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Paired with OnWindowUnloaded, which sets the same command back to false.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true, false);
            }
            Topmost = false;
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void OnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // ShowDialogEx returns false for a dialog closed with this button.
            this.DialogResult = false;
            this.Close();
        }

        public bool? ShowDialogEx()
        {
            // With no update entries the dialog is never shown and null is returned, which is
            // distinct from the false of the close button.
            if (ViewModel.obcUpdateInfo.Count > 0)
                return ShowDialog();
            return null;
        }
    }

    /// <summary>
    /// Shows a zero-based index as a one-based number, so 0 becomes 1; value must be a boxed int.
    /// ConvertBack returns null, so only one-way bindings get a usable value.
    /// </summary>
    public class IndexConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int nIndex = (int)value;
            return nIndex += 1;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
