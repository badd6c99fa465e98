/*
 * Hosts the HDMI color-adjustment window over a new ColorAdjustmentViewModel used as its
 * DataContext. It sets the main window's modal command while loaded and rescales when the main
 * zoom is at most 1.0. It also offers a reset that restores only the color range selection.
 */
using System.Windows;
using System;
using RECentral;
using VIEWMODELS.VIEWMODEL;
using System.Windows.Input;
using System.Windows.Interop;


namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for ColorAdjustmentDialog_HDMI.xaml
    /// </summary>
    public partial class ColorAdjustmentDialog_HDMI : Window
    {
        public ColorAdjustmentDialog_HDMI()
        {
            InitializeComponent();

            this.ViewModel = new VIEWMODELS.VIEWMODEL.ColorAdjustmentViewModel();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        /// <summary>
        /// Getter yields null when DataContext is not a ColorAdjustmentViewModel.
        /// </summary>
        public ColorAdjustmentViewModel ViewModel { get { return this.DataContext as ColorAdjustmentViewModel; } set { this.DataContext = value; } }
        private void SystemEvents_DisplaySettingsChanged(object sender, System.EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true, true);

            //即時批次修改DPI
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            // Unsubscribing on unload means the static display-settings event stops referencing
            // this window once it leaves the tree.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            // Copies the view model's default range index into the current one. Other color values
            // are left as they are.
            ViewModel.nColorRangeIndex = ViewModel.nDefaultColorRangeIndex;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove blocks until the button is released, so scaling below uses the window's
                // final position.
                DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }            
        }
    }
}
