using System.Windows;
using System.Windows.Input;
using RECentral;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.MDI
{
    /// <summary>
    /// The settings of one source of the scene (an MdiChild): its name, position, size and source settings.
    /// ShowDialog answers true when the user confirms them.
    /// </summary>
    public partial class MdiSettingDialog : Window
    {
        private CMdiSettingDialogViewModel m_SettingViewModel = null;

        public CMdiSettingDialogViewModel SettingViewModel
        {
            get { return m_SettingViewModel; }
        }

        public MdiSettingDialog()
        {
            InitializeComponent();
        }

        public MdiSettingDialog(MdiChild _MdiChild) : this()
        {
            StartMdiSettingDialog(_MdiChild);
        }

        /// <summary>
        /// Shows the settings of _MdiChild.
        /// </summary>
        public void StartMdiSettingDialog(MdiChild _MdiChild)
        {
            m_SettingViewModel = new CMdiSettingDialogViewModel();
            m_SettingViewModel.m_MdiChild = _MdiChild;
            m_SettingViewModel.DisplayName = _MdiChild.DeviceDisplayName;
            m_SettingViewModel.InitDevInfoViewModel();
            m_SettingViewModel.PositionTitle = TryFindResource("LAB_ADJUST_POSITION") as string;
            m_SettingViewModel.Title = _MdiChild.MdiCustomName;
            this.DataContext = m_SettingViewModel;
        }

        public void CloseWindow()
        {
            OnCancelBtnClick(null, null);
        }

        private void OnOkBtnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void OnCancelBtnClick(object sender, RoutedEventArgs e)
        {
            if (this.IsLoaded)
            {
                this.DialogResult = false;
            }
            this.Close();
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (null != sender)
            {
                DragMove();
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }
    }
}
