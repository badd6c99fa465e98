/*
 * Dialog that edits one registry setting, which turns DXVA on or off. The checkbox starts from the
 * stored value, or checked when no value is stored. Save writes the value back and closes; Close
 * leaves the registry unchanged. While the dialog is loaded, the main window is told it is in
 * modal mode.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RECentral;


namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for LiveEditSettingWindow.xaml
    /// </summary>
    public partial class LiveEditSettingWindow : Window
    {
        public LiveEditSettingWindow()
        {
            InitializeComponent();


            // A stored 0 unchecks the box, and any other number checks it.
            var isDxvaEnable = RECentral.REGISTRY.CRegistryConfig.Singleton.Read<int?>(RECentral.REGISTRY.REG_CONFIG.ENABLE_DXVA, RECentral.REGISTRY.REG_ACCESS_RIGHT.INDEPENDENT);
            if (isDxvaEnable == null)
            {
                cbDXVAEnable.IsChecked = true;
                return;
            }

            cbDXVAEnable.IsChecked = Convert.ToBoolean(isDxvaEnable);

        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded and Unloaded turn the main window's modal state on and off as a pair.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }

        private void OnbtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void OnbtnSaveClick(object sender, RoutedEventArgs e)
        {
            RECentral.REGISTRY.CRegistryConfig.Singleton.Write(RECentral.REGISTRY.REG_CONFIG.ENABLE_DXVA, cbDXVAEnable.IsChecked, RECentral.REGISTRY.WRITE_TYPE.HKCU_CAVDS);

            this.Close();
        }
    }
}
