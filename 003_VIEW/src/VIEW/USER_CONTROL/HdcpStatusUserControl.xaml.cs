/*
 * Displays HDCP status from a CHDCPStatusViewModel that is held as the control's DataContext,
 * which each constructor sets after InitializeComponent. A left click on shorterStack opens
 * HdcpSolutionWindow as a modal dialog, passing it the view model's DisplayName and FatherWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;


namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// HdcpStatusUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class HdcpStatusUserControl : UserControl
    {
        /// <summary>
        /// No constructor sets this, so it stays null until a caller assigns FatherWindow, and it
        /// is handed as-is to the solution window.
        /// </summary>
        Window m_FatherWindow = null;

        public Window FatherWindow
        {
            get { return m_FatherWindow; }
            set { m_FatherWindow = value; }
        }

        public HdcpStatusUserControl()
        {
            InitializeComponent();

            // The parameterless constructor builds a view model with empty display and device
            // names.
            ViewModel = new CHDCPStatusViewModel("", "");
        }


        public HdcpStatusUserControl(string DisplayName, string DeviceName)
        {
            InitializeComponent();

            ViewModel = new CHDCPStatusViewModel(DisplayName, DeviceName);
        }

        public HdcpStatusUserControl(CHDCPStatusViewModel viewModel)
        {
            InitializeComponent();

            ViewModel = viewModel;
        }

        /// <summary>
        /// Nothing is stored here, and the getter returns null if DataContext was later replaced by
        /// an object of another type.
        /// </summary>
        CHDCPStatusViewModel ViewModel
        {
            get { return DataContext as CHDCPStatusViewModel; }
            set { DataContext = value; }
        }

        private void shorterStack_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HdcpSolutionWindow HdcpWindow = new HdcpSolutionWindow(ViewModel.DisplayName, FatherWindow);
            // The dialog is owned by the application's main window, not by FatherWindow, and
            // ShowDialog blocks this handler until the dialog closes.
            HdcpWindow.Owner = Application.Current.MainWindow;
            HdcpWindow.ShowDialog();
        }
    }
}
