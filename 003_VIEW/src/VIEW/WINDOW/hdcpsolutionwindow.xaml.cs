/*
 * Code-behind for a dialog tied to one device display name, with an optional owning settings
 * window. Confirm finds the device's position among the vendor's own capture devices and stores a
 * derived tab index in the registry. It then switches the main window to that device's HDCP
 * setting page, closes the owning settings dialog and closes itself with a true result. Cancel and
 * close end with a false result. Loading, dragging and display-setting changes rescale the layout
 * when the main window's zoom is at most 1.
 */
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using VIEW.MDI;

namespace VIEW.WINDOW
{
    /// <summary>
    /// HdcpSolution.xaml 的互動邏輯
    /// </summary>
    public partial class HdcpSolutionWindow
    {
        private Window m_FatherWindow;
        public Window FatherWindow { get => m_FatherWindow; set => m_FatherWindow = value; }

        String m_DisplayName = "";
        public HdcpSolutionWindow(String displayName, Window fatherWindow = null)
        {
            this.FatherWindow = fatherWindow;
            this.m_DisplayName = displayName;
            InitializeComponent();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            // SystemEvents is static and holds a reference to the handler, so unsubscribing on
            // Closed stops a closed window from being kept alive and rescaled.
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only after the mouse button is released, so the rescale below
                // runs for the window's final position.
                this.DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }
        private void OnConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            Window mdiWindow = Application.Current.MainWindow;
            if (mdiWindow == null)
                return;
            List<Controllayer.AVER_DEVICE_INFO> allDeviceInfo = new List<Controllayer.AVER_DEVICE_INFO>();
            // The command may fill or replace the object passed by ref, so the result is read back
            // from retObject rather than allDeviceInfo.
            Object retObject = allDeviceInfo;
            Boolean retOK = Controllayer.CControllayer.Singleton.GetCommand(
                Controllayer.CTRL_CMD.CAPTURE_LIST, // get all capture list information(list order dependencies)
                ref retObject); // out param
            // The counter is incremented before each comparison, so the first own capture device
            // maps to 7 and the second to 8; list order decides the value.
            int tabindex = 6;
            const string PATH = "\\Setting";

            if (retOK == false)
            {
                InfoTracker.CAVerDebug.Log("[SettingPage][GetCaptureList] is Fail.");
            }
            else
            {
                allDeviceInfo = (List<Controllayer.AVER_DEVICE_INFO>)retObject; // cast to answer
                foreach (Controllayer.AVER_DEVICE_INFO info in allDeviceInfo)
                {
                    if (info.bIsAVerCapDevice == true)   // only own capture devices
                    {
                        tabindex++;
                        if (m_DisplayName == info.strDisplayName) // get current device display name
                        {
                            RegistryAdapter.Write(PATH, "UserCurtabindex", tabindex);
                            // If no display name matches, or the command fails, nothing is written
                            // and the registry keeps its earlier value.
                            break;
                        }
                    }
                }
            }

            {
                // This block runs even when the capture list could not be read, so the page switch
                // does not depend on the registry write.
                CRecMain.Singleton.DeviceManager.GetDevInfoTabCtrlViewModel(m_DisplayName).CurTabIndex = 3;
                CRecMainWindow vmWnd = (CRecMainWindow)mdiWindow;
                vmWnd.ForceChangePageHDCPSetting(m_DisplayName);
                if (FatherWindow != null)
                {
                    // Both casts are tried, and only the one matching the owner's type closes it;
                    // owners of any other type are left open.
                    MdiSettingDialog settingWindow = FatherWindow as MdiSettingDialog;
                    if (settingWindow != null)
                        settingWindow.CloseWindow();

                    SingleSettingDialog singleSettingWindow = FatherWindow as SingleSettingDialog;
                    if (singleSettingWindow != null)
                        singleSettingWindow.CloseWindow();
                }

                this.DialogResult = true;
                Close();
            }


        }

        private void OnCancelButtonClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }
    }
}
