/*
 * Code-behind for the dialog that sets a live-editing time limit, with TimeSettingViewModel as its
 * data context. It seeds the view model with a default time and the current remaining recording
 * time. It revalidates on every text change and refreshes the remaining time whenever a
 * RECORD_INFO event arrives between load and unload. Confirming writes the chosen span to
 * CRecMain.Singleton.LiveEditingLimitTime, and ShowDialogEx reports whether the dialog ended that
 * way. Display-setting changes, dragging and loading re-scale the window through
 * ScaleAccordingScreen when the main window's dZoomSize is at most 1.
 */
using RECentral;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VIEW.WINDOW
{
    /// <summary>
    /// TimeSettingWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class TimeSettingWindow : Window
    {
        private TimeSettingViewModel m_viewModel;
        public TimeSettingWindow(TimeSpan defaultTime)
        {
            InitializeComponent();

            m_viewModel = new TimeSettingViewModel();
            // The default time goes in before the remaining time is read, so the call below can
            // clamp it and fill the text.
            m_viewModel.CurrentTimeSpanTime = defaultTime;
            DataContext = m_viewModel;

            tbkDuration.Text += " (hh : mm)";
            // Called directly once so the remaining time and the clamped current time exist before
            // any RECORD_INFO event.
            OnRecordInformation(null, null);

            // A static event keeps this window reachable until the handler is removed in
            // OnWindowUnloaded.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// seamless UI Display Resolution change event 지원 code block 
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            var txtBox = e.OriginalSource as TextBox;
            if (txtBox != null)
            {
                txtBox.Focus();
                txtBox.SelectAll();
            }
        }

        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            m_bCancel = true;
            this.Close();
        }

        private void OnConfirmBtnClick(object sender, RoutedEventArgs e)
        {
            // Writes out the view model's last accepted span, not the raw text.
            CRecMain.Singleton.LiveEditingLimitTime = m_viewModel.CurrentTimeSpanTime;
            m_bCancel = false;
            Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.IsDown)
            {
                // Enter confirms only while OK is enabled, matching the button's state. Key.Enter
                // and Key.Return are the same value in WPF.
                if (e.Key == Key.Enter || e.Key == Key.Return)
                {
                    if (m_viewModel.IsBtnOkEnable)
                    {
                        OnConfirmBtnClick(null, null);
                    }
                }
                if (e.Key == Key.Escape)
                {
                    OnCloseBtnClick(null, null);
                }
            }
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (null != sender)
            {
                this.Focus();
                // DragMove returns once the mouse button is released, so the scaling below applies
                // to wherever the window ended up.
                this.DragMove();

                if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        public bool ShowDialogEx()
        {
            var rtnValue = false;

            // Exceptions from ShowDialog are swallowed and yield false.
            try
            {                
                this.ShowDialog();

                if (!m_bCancel)
                {
                    rtnValue = true;
                }

            }
            catch (Exception ) { }

            return rtnValue;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Copies the box's text into the view model, then validates it. The validation may
            // rewrite CurrentTime with normalized text.
            m_viewModel.CurrentTime = ((TextBox)(this.tbxCurrentTime)).Text;

            m_viewModel.updateCurrentTextTime();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
            // Registered on load and removed on unload, so remaining-time updates reach this
            // dialog only while it is shown.
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.RECORD_INFO, new EventHandler(OnRecordInformation));
        }

        private void OnWindowUnloaded(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.RECORD_INFO, new EventHandler(OnRecordInformation));
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        /// <summary>
        /// Starts true and only confirm clears it, so closing by Escape, the close button or the
        /// title bar makes ShowDialogEx return false.
        /// </summary>
        private bool m_bCancel = true;

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {

        }

        private void OnRecordInformation(object sender, EventArgs e)
        {
            // Remaining minutes are rebuilt from three digit fields: hours 2, tens 3 and units 5
            // give 120 + 30 + 5 = 155 minutes, which is 02:35.
            m_viewModel.RemainTimeSpanTime = TimeSpan.FromMinutes(
                (CRecMain.Singleton.vmCapturePage.RemainTime.HourUnits * 60) +
                  CRecMain.Singleton.vmCapturePage.RemainTime.MinuteTens * 10 +
                  CRecMain.Singleton.vmCapturePage.RemainTime.MinuteUnits);

            // Clamped to the eight-hour maximum before it is shown or used as the upper limit for
            // the chosen time.
            if (m_viewModel.RemainTimeSpanTime > m_viewModel.MaxTime)
            {
                m_viewModel.RemainTimeSpanTime = m_viewModel.MaxTime;
            }
            // The display text gets a leading separator, giving " : 02:35".
            m_viewModel.RemainTime = " : " + m_viewModel.RemainTimeSpanTime.ToString().Substring(0, m_viewModel.m_nMaxLength);

            // If the remaining time drops below the chosen time, the chosen time follows it down
            // and the text is refreshed.
            if (m_viewModel.CurrentTimeSpanTime > m_viewModel.RemainTimeSpanTime)
            {
                m_viewModel.CurrentTimeSpanTime = m_viewModel.RemainTimeSpanTime;
            }
            m_viewModel.CurrentTime = m_viewModel.CurrentTimeSpanTime.ToString().Substring(0, m_viewModel.m_nMaxLength);
        }
    }

}
