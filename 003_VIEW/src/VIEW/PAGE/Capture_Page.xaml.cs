using HCUpdateWindowProgress;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Controllayer;
using HCControlLibrary;
using RECentral;
using RECentral.MDI;
using VIEW.WINDOW;
using MgrControllayer;
using CommonLib;
using WPFMediaKit.DirectShow.Controls;
using VIEW.WINDOW.STREAMING;
using CefSharp;
using VIEW.USER_CONTROL;
using VIEW.USER_CONTROL.AudioCtrl;
using VIEW.USER_CONTROL.LiveStreaming;
using AVerSliderBar;
using VIEW.USER_CONTROL.VideoCtrl;
using System.Windows.Media.Effects;
using AVerFileManager;
using MgrControllayer.Module_API;
using HCStreamingMgr;
using Brushes = System.Windows.Media.Brushes;
using Point = System.Windows.Point;
using RECentral.Multi_Air_Profile_Setting;
using System.IO.Compression;
using System.Management;
using System.ServiceProcess;
using System.Windows.Media.Media3D;
using AVerDevicePackageInfo;
using DorteRoGdiPlusLib;
using AVerYouTubeApi;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using MgrControllayer.Device_Collection;
using Newtonsoft.Json;
using VIEW.USER_CONTROL.DpiConverter;
using WebSocketSharp;
using DeviceOperateObj = MgrControllayer.DeviceOperateObj;

namespace VIEW.PAGE
{
    public partial class CCapturePage : Page
    {
        private void RefreshDee()
        {
            try
            {
                UpdateDeviceSingleListItem(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OpenedootDevice()
        {
            ActiveDevice(false);
            InitListViewScene();
            UpdateDeviceSingleListItem(false);
            UpdateUIStatus(true);
        }

        private void RefreshDDeveDevice()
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
                if (!(w is CEVRWindow) && !(w is CMDIWindow))
                {
                    w.Close();
                }
            }

            Application.Current.MainWindow.IsEnabled = true;
        }

        private void CloseeAllDDialog()
        {
            CaptureTypeChange(false, false);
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
                CRecMain.Singleton.vmCMacroVisionHDCPManager.RefreshHDCPList();
            }
            catch (Exception)
            {

            }
        }
    }
}
