/*
 * Hosts a color-adjustment window backed by a new ColorAdjustmentViewModel that serves as its
 * DataContext. While loaded, it sets the main window's modal command. It rescales on load, on drag
 * and on display-setting changes while the main zoom is at most 1.0, and it filters keystrokes
 * down to numeric-entry keys.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using VIEWMODELS.VIEWMODEL;
using RECentral;
using HCControlLibrary;
using System.Windows.Input;

namespace VIEW.WINDOW
{
    /// <summary>
    /// Interaction logic for ColorAdjustmentDialog_Component.xaml
    /// </summary>
    public partial class ColorAdjustmentDialog_Component : Window
    {
        public ColorAdjustmentDialog_Component()
        {
            InitializeComponent();
            this.ViewModel = new VIEWMODELS.VIEWMODEL.ColorAdjustmentViewModel();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(this.SystemEvents_DisplaySettingsChanged);
            // The handler is removed on Closed rather than on unload. The new delegate matches the
            // one added above because it wraps the same instance and method.
            this.Closed += delegate { Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(this.SystemEvents_DisplaySettingsChanged); };
        }

        public ColorAdjustmentViewModel ViewModel
        {
            get
            {
                // Returns null if DataContext holds some other type.
                return this.DataContext as ColorAdjustmentViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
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

        private void LoadColorCtrlValue()
        {
        }

        #region button event
        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only when the mouse button is released, so the rescale runs at
                // the drop position.
                DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only plain digits, keypad digits, Backspace, minus and Left/Right reach the
            // controls. For example, 5 passes, while Ctrl+5 and Tab are swallowed.
            if ((e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                (e.Key >= Key.D0 && e.Key <= Key.D9) ||
                e.Key == Key.Back || e.Key == Key.OemMinus ||
                e.Key == Key.Left || e.Key == Key.Right)
            {
                //在視訊會議介面中 拖拉視窗會自動觸發 鍵盤事件導致拖拉視窗無效
                if (e.KeyboardDevice.Modifiers != System.Windows.Input.ModifierKeys.None)
                {
                    // Even allowed keys are blocked when any modifier is held.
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
