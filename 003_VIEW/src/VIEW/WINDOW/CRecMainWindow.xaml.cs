using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RECentral;
using VIEW.PAGE;

namespace VIEW.WINDOW
{
    /// <summary>
    /// The main window: the circle button switches its frame between the capture, management and settings pages.
    /// </summary>
    public partial class CRecMainWindow : Window
    {
        private CCapturePage m_pageCapture = null;
        private CManagementPage m_pageManagement = null;
        private CSettingsPage m_pageSetting = null;

        public CRecMainWindow()
        {
            InitializeComponent();
            this.DataContext = CRecMain.Singleton.vmRecMainWindow;
            CRecMain.Singleton.SetWindowManager(this);
            circleButton.OnCircleChangedEvent += OnCircleChanged;
        }

        private void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            this.Topmost = CRecMain.Singleton.IsPinTopmost;
            circleButton.PostCheckRadio((int)FeatureMode.Capture);
        }

        private void OnCircleChanged(object sender, Uri e, int nMode)
        {
            CRecMain.Singleton.vmRecMainWindow.PageMode = nMode;
            CRecMain.Singleton.vmRecMainWindow.strPageUri = e.ToString();

            Page page = null;
            switch (nMode)
            {
                case (int)FeatureMode.Media:
                    page = m_pageManagement ?? (m_pageManagement = new CManagementPage());
                    break;
                case (int)FeatureMode.Settings:
                    page = m_pageSetting ?? (m_pageSetting = new CSettingsPage());
                    break;
                default:
                    page = m_pageCapture ?? (m_pageCapture = new CCapturePage());
                    break;
            }

            frmPage.Navigate(page);
        }

        #region Called by the program
        public void ShowHotNews(bool bEnable)
        {
            circleButton.ShowHotNews(bEnable);
        }

        /// <summary>
        /// Switch the capture page to the multi-source (PIP) or the single-source mode.
        /// </summary>
        public void ForceSwitchPIP(bool bIsMulti)
        {
            if (null == m_pageCapture)
            {
                return;
            }
            m_pageCapture.ForceToSwitchMode(bIsMulti);
        }

        public void UpdateIntroductionStatus()
        {
            if (Visibility.Visible == CRecMain.Singleton.vmRecMainWindow.eIntroductionBtnVisibility)
            {
                ShowIntroduction();
            }
        }

        /// <summary>
        /// Color adjustment shows on the capture page, where the device's video is seen.
        /// </summary>
        public void ForceChangePageColorSetting(string strDisplayName)
        {
            circleButton.PostCheckRadio((int)FeatureMode.Capture);
        }

        /// <summary>
        /// The HDCP solution is on the device's tab of the settings page (its index is in the registry already).
        /// </summary>
        public void ForceChangePageHDCPSetting(string strDisplayName)
        {
            circleButton.PostCheckRadio((int)FeatureMode.Settings);
        }
        #endregion

        private void ShowIntroduction()
        {
            IntroductionWindow wndIntroduction = new IntroductionWindow();
            wndIntroduction.Owner = this;
            wndIntroduction.Show();
        }

        #region Title bar
        private void OnTitleBarMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (WindowState.Normal == this.WindowState)
            {
                DragMove();
            }
        }

        private void OnIntroductionClick(object sender, RoutedEventArgs e)
        {
            ShowIntroduction();
        }

        private void OnUploadTaskClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SHOW_UPLOAD_TASK_WINDOW);
        }

        private void OnPinClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.IsPinTopmost = !CRecMain.Singleton.IsPinTopmost;
            this.Topmost = CRecMain.Singleton.IsPinTopmost;
            CRecMain.Singleton.vmRecMainWindow.UpdatePin();
        }

        private void OnMinimizeClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MINIMIZE_WINODW);
        }

        private void OnMaximizeClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Maximized;
        }

        private void OnNormalClick(object sender, RoutedEventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.RESTORE_WINODW);
        }

        private void OnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        #endregion

        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            CRecMain.Singleton.vmRecMainWindow.CurWinState = this.WindowState;
        }

        /// <summary>
        /// The video and the sources' windows over the capture page follow the main window when it moves.
        /// </summary>
        private void OnWindowLocationChanged(object sender, EventArgs e)
        {
            CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.SIZELOCATIONCHANGED_EVENT, new CSizeLocationChangedArgs());
        }

        private void OnWindowClosing(object sender, CancelEventArgs e)
        {
            bool bShutDown = CRecMain.Singleton.SetApCommand(AP_CMD.CLOSE_AP);
            if (false == bShutDown)
            {
                e.Cancel = true;
            }
            else
            {
                Application.Current.Shutdown();
            }
        }
    }
}
