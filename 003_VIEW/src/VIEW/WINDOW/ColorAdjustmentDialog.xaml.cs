using System;
using System.Windows;
using System.Windows.Input;
using RECentral;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The color adjustment of a device: its color range and its color controls, as its ViewModel enables them.
    /// </summary>
    public partial class ColorAdjustmentDialog : Window
    {
        public ColorAdjustmentDialog()
        {
            InitializeComponent();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
        }

        public ColorAdjustmentViewModel ViewModel
        {
            get { return this.DataContext as ColorAdjustmentViewModel; }
            set { this.DataContext = value; }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true, true);

            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged);
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Button_Reset_Click(object sender, RoutedEventArgs e)
        {
            if (null == ViewModel)
            {
                return;
            }

            if (ViewModel.bEnableColorRange)
            {
                ViewModel.nColorRangeIndex = ViewModel.nDefaultColorRangeIndex;
            }
            if (ViewModel.bEnableColorCtrl && ViewModel.ResetCommand.CanExecute(null))
            {
                ViewModel.ResetCommand.Execute(null);
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                DragMove();
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.OemMinus ||
                e.Key == Key.Left || e.Key == Key.Right)
            {
                if (e.KeyboardDevice.Modifiers != ModifierKeys.None)
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }
    }
}
