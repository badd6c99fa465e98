/*
 * Keeps the capture page's device list, capture state and open dialogs in step. Most handlers end
 * by calling UpdateDeviceSingleListItem(false), and opening and closing capture pair that call
 * with UpdateUIStatus(true) or UpdateUIStatus(false). Two refreshes run inside try blocks that
 * discard any exception, so their callers never see a failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Controllayer;
using HCControlLibrary;
using RECentral;
using VIEW.MDI;
using VIEW.WINDOW;
using MgrControllayer;
using CefSharp;
using VIEW.USER_CONTROL;
using System.Windows.Media.Effects;
using AVerFileManager;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using System.IO.Compression;
using System.Management;
using System.Windows.Media.Media3D;
using Microsoft.WindowsAPICodePack.Shell;
using Newtonsoft.Json;
using WebSocketSharp;

namespace VIEW.PAGE
{
    public partial class CCapturePage : Page
    {
        private void RefreshDeviceList()
        {
            // Unlike RefreshDevice, this swallows any exception from the same refresh.
            try
            {
                UpdateDeviceSingleListItem(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OpenDevices()
        {
            // The device is activated before the scene list and device list are rebuilt, and the
            // UI status is set last.
            ActiveDevice(false);
            InitListViewScene();
            UpdateDeviceSingleListItem(false);
            UpdateUIStatus(true);
        }

        private void RefreshDevice()
        {
            UpdateDeviceSingleListItem(false);
        }

        private static void CloseAllDialog()
        {
            //關閉所有 Window
            Window winMain = Application.Current.MainWindow;
            var cols = winMain.OwnedWindows;

            foreach (Window w in cols)
            {
                // Owned windows of these two types stay open; every other owned window is closed.
                if (!(w is CEVRWindow) && !(w is CMDIWindow))
                {
                    w.Close();
                }
            }

            // The main window is re-enabled even when no window was closed.
            Application.Current.MainWindow.IsEnabled = true;
        }

        private void CloseCapture()
        {
            CaptureTypeChange(false, false);
            // The merge list is set to null before the UI status is switched off and the list
            // redrawn.
            CRecMain.Singleton.SetPIPMergeList(null, true);

            UpdateUIStatus(false);
            UpdateDeviceSingleListItem(false);
        }

        private void RefreshAllDeviceAppList()
        {
            UpdateDeviceSingleListItem(false);
        }

        private static void RefreshAllHdcpList()
        {
            try
            {
                // Any exception from the HDCP refresh is discarded.
                CRecMain.Singleton.vmCMacroVisionHDCPManager.RefreshHDCPList();
            }
            catch (Exception)
            {

            }
        }
    }
}
