/*
 * Shows a feedback form, fills its report-type and device lists, and sends the report from a
 * worker thread. ShowWindow initialises the report API, shows the form modally, and returns the
 * sent flag. On load, the device list is built from the feature parser and the current device is
 * preselected. The send handler copies the form values and per-device driver, firmware and bus
 * text into the report API, sends it, and shows a success or failure message on the UI thread.
 * While open, the window rescales when display settings change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using static relive.CAverDebug;
using System.Runtime.Serialization.Json;
using System.Text;
using Controllayer.USER_COLLECT_API;
using Microsoft.Win32;
using Controllayer;
using RECentral;
using Math = System.Math;

namespace VIEW.WINDOW
{
    /// <summary>
    /// UserFeedbackWindow.xaml 的互動邏輯
    /// </summary>
    public partial class UserFeedbackWindow : Window
    {
        /// <summary>
        /// This is set to true only on the UI thread after a successful send, and ShowWindow
        /// returns it.
        /// </summary>
        bool bIsSend = false;
        UserFeedbackViewModel vm = new UserFeedbackViewModel();
        public UserFeedbackWindow()
        {
            InitializeComponent();
            DataContext = vm;

            // SystemEvents is static, so the handler is removed on Closed; otherwise the static
            // event would keep this window referenced.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        /// <summary>
        /// Exceptions from Init or ShowDialog are logged, and the flag's current value is returned
        /// anyway.
        /// </summary>
        public bool ShowWindow()
        {
            try
            {
                CControllayer.Singleton.oUserReportApi.Init();
                ShowDialog();
            }
            catch (Exception ex) { Debug.WriteException(ex); }

            return bIsSend;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            InitCombobox();

            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void InitCombobox()
        {
            // The labels come from resources; if a key is missing, TryFindResource returns null
            // and the item name is null.
            ComboBoxFeedBackItem item1 = new ComboBoxFeedBackItem(this.TryFindResource("LAB_PROBLEM_REPORT") as string, 0);
            vm.obcFeedbackItemCollect.Add(item1);

            ComboBoxFeedBackItem item2 = new ComboBoxFeedBackItem(this.TryFindResource("LAB_FEATURE_SUGGESTION") as string, 1);
            vm.obcFeedbackItemCollect.Add(item2);
            // The item with index 0, the problem report, becomes the default type.
            foreach (ComboBoxFeedBackItem item in vm.obcFeedbackItemCollect)
            {
                if (item.nIndex == 0)
                {
                    vm.cbbxSelectedFeedbackItemCollect = item;
                    break;
                }
            }

            // Entries missing a type name or a name are skipped. Duplicates by type name, ignoring
            // case, keep the first one, and nIndex keeps the parser position, so indexes can have
            // gaps.
            List<string> strList = CControllayer.Singleton.FeatureParser.GetAllDeviceList();
            for (int i = 0; i < strList.Count; i++)
            {
                try
                {
                    string strName = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strList[i], CDeviceFeatureParser.DeviceFeature.TYPENAME);
                    string strDeviceName = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(strList[i], CDeviceFeatureParser.DeviceFeature.NAME);
                    if (string.IsNullOrWhiteSpace(strName) || string.IsNullOrWhiteSpace(strDeviceName)) { continue; }

                    ComboBoxFeedBackItem item = new ComboBoxFeedBackItem(strName, strDeviceName, i);
                    var oItemAlter = vm.obcDeviceNameItemCollect.FirstOrDefault(x => x != null && x.strName.Equals(item.strName, StringComparison.InvariantCultureIgnoreCase));
                    if (oItemAlter == null)
                    {
                        vm.obcDeviceNameItemCollect.Add(item);
                    }
                }
                catch (Exception ex) { Debug.WriteException(ex); }
            }
            // With no usable device there is no device selection, so a later send cannot read a
            // product name.
            if (vm.obcDeviceNameItemCollect.Count <= 0)
            {
                return;
            }

            // The current device is preferred; otherwise the first listed device is used, if there
            // is one.
            VIEWMODELS.VIEWMODEL.DeviceInfoViewModel vmDevInfo = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();

            if (vmDevInfo == null)
            {
                try
                {
                    var vmDevInfos = CRecMain.Singleton.DeviceManager.GetListDevInfoViewModel();
                    if(vmDevInfos != null && vmDevInfos.Count > 0)
                    {
                        vmDevInfo = vmDevInfos[0];
                    }
                }
                catch(Exception ex) { Debug.WriteException(ex); }
            }

            // The first item is the default. An exact, case-insensitive match of the type name to
            // the device name wins and stops the loop. Otherwise a loose match lowercases the
            // name, and when the DISPLAYNAME flag is false it also strips a fixed vendor word and
            // spaces. For example, "Live Cam 2" becomes "livecam2" and matches a device named
            // "LiveCam 2". The last loose match found is kept.
            vm.cbbxDeviceNameItemCollect = vm.obcDeviceNameItemCollect[0];
            bool bIsFind = false;
            ComboBoxFeedBackItem itemAlter = null;
            foreach (ComboBoxFeedBackItem item in vm.obcDeviceNameItemCollect)
            {
                if (vmDevInfo != null && item.strName.Equals(vmDevInfo.DeviceName, StringComparison.InvariantCultureIgnoreCase))
                {
                    bIsFind = true;
                    vm.cbbxDeviceNameItemCollect = item;
                    break;
                }

                if (vmDevInfo != null)
                {
                    string nameAlter = item.strName.ToLower();
                    bool bUseTitle = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(vmDevInfo.DeviceDisplayName, CDeviceFeatureParser.DeviceFeature.DISPLAYNAME);
                    if (!bUseTitle)
                    {
                        nameAlter = item.strName.ToLower().Replace("dortero", "").Replace(" ", "");
                    }

                    if(nameAlter.Equals(vmDevInfo.DeviceName.ToLower().Replace(" ",""), StringComparison.InvariantCultureIgnoreCase))
                    {
                        itemAlter = item;
                    }
                }
            }
            // The loose match is used only when no exact match was found.
            if(!bIsFind && itemAlter != null)
            {
                vm.cbbxDeviceNameItemCollect = itemAlter;
            }
        }

        private void OnbtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void OnDragMove(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        private string GetRandomWord()
        {
            Random rd = new Random();
            // Next(65, 90) excludes 90, so each of the three characters is a letter from A through
            // Y.
            String result = "" + Convert.ToChar(rd.Next(65, 90))
                + Convert.ToChar(rd.Next(65, 90))
                + Convert.ToChar(rd.Next(65, 90));
            return result;
        }

        private void OnSendReportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.vm != null && this.vm.cbbxSelectedFeedbackItemCollect != null)
                {
                    switch (this.vm.cbbxSelectedFeedbackItemCollect.nIndex)
                    {
                        case 0:
                            //report
                            break;
                        case 1:
                            //suggest
                            break;
                    }
                }
            }
            catch(Exception ex) { DorteRo.DorviTecDebug.Log(ex.Message); }

            // The worker reads view-model values directly. If no type or device is selected, the
            // null access throws, the exception is logged, and nothing is sent.
            Thread thread = new Thread(new ParameterizedThreadStart((o) =>
            {
                try
                {
                    AVerUserApi.UserInfo userInfo = new AVerUserApi.UserInfo();
                    // Index 0 maps to a problem report, and any other index maps to a suggestion.
                    userInfo.eType = vm.cbbxSelectedFeedbackItemCollect.nIndex == 0 ? AVerUserApi.ReportType.TYPE_REPORT : AVerUserApi.ReportType.TYPE_SUGGEST;
                    userInfo.strDescription = vm.strDescription;
                    userInfo.strProductName = vm.cbbxDeviceNameItemCollect.strName;
                    userInfo.strEmail = vm.strEMAIL;
                    userInfo.strReporter = vm.strReporter;
                    userInfo.bCanSendSystemInfo = vm.bIsChecked;
                    userInfo.strDeviceName = this.vm.cbbxDeviceNameItemCollect.strDeviceName;


                    string sPcieInfo = string.Empty;
                    string sUsbInfo = string.Empty;

                    try
                    {
                        // Each device adds one line of the form "DR Version: x, FW Version: y,
                        // <bus text>". The bus text is PCIe info when bShowPcieInfo is set and USB
                        // info otherwise. A device that throws is logged and skipped.
                        for (int i = 0; i < CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl.Count; i++)
                        {
                            try
                            {
                                if (CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].bShowPcieInfo)
                                {
                                    sPcieInfo += "DR Version: " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].DriverVersion + ", FW Version: " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].FirmwareVersion + ", " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].PCIEInfoToString() + "\n";
                                }
                                else
                                {
                                    sUsbInfo += "DR Version: " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].DriverVersion + ", FW Version: " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].FirmwareVersion + ", " + CRecMain.Singleton.DeviceManager.vmListDevInfoTabCtrl[i].USBInfoToString() + "\n";
                                }
                            }
                            catch (Exception ex) { Debug.WriteException(ex); }
                        }
                    }
                    catch (Exception ex) { Debug.WriteException(ex); }


                    // SetUserInfo must come before SendInBackground, whose return value picks the
                    // message shown.
                    CControllayer.Singleton.oUserReportApi.SetUserInfo(userInfo, sPcieInfo, sUsbInfo);
                    var bIsSuccess = CControllayer.Singleton.oUserReportApi.SendInBackground();


                    // The message runs on the UI thread and is owned by the main window, because
                    // this form has already been closed by then.
                    CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                    {
                        try
                        {
                            MessageWindow window;
                            if (bIsSuccess)
                            {
                                window = new MessageWindow(MessageWindow.MessageType.DONE);
                                window.SetTitle(CRecMain.Singleton.GetResource("LAB_SEND_SUCCEED"));
                                window.SetMessageContent(CRecMain.Singleton.GetResource("LAB_SEND_SUCCEED_MSG"), "");
                                bIsSend = true;
                            }
                            else
                            {
                                window = new MessageWindow(MessageWindow.MessageType.ERROR);
                                window.SetTitle(CRecMain.Singleton.GetResource("LAB_SEND_FAILED"));
                                window.SetMessageContent(CRecMain.Singleton.GetResource("LAB_SEND_FAILED_MSG"), "");
                            }

                            window.SetBtn(MessageWindow.ButtonNum.ONE, CRecMain.Singleton.GetResource("LAB_OK"), "", "");
                            window.Owner = System.Windows.Application.Current.MainWindow;
                            window.ShowDialogEx();
                        }
                        catch (Exception ex){ Debug.WriteException(ex); }
                    }));

                    Hide();
                }
                catch (Exception ex) { Debug.WriteException(ex); }
            }));
            // The form closes right after the worker starts, so ShowDialog returns while the send
            // continues on a foreground thread.
            thread.Start();

            this.Close();
            return;
        }

        /// <summary>
        /// Characters are appended one at a time while the chunk's UTF-8 size is under 490 bytes,
        /// so a chunk can run a few bytes over. For example, 500 ASCII characters give chunks of
        /// 490 and 10, and empty input gives an empty list.
        /// </summary>
        List<string> Covert2SeveralPackage(string strDescription)
        {
            byte[] bytesDescription = Encoding.UTF8.GetBytes(strDescription);
            List<string> SeveralPackage = new List<string>();

            string strPackage = "";

            for (int i = 0; i < strDescription.Length; i++)
            {
                byte[] bytesPackage = Encoding.UTF8.GetBytes(strPackage);
                if (bytesPackage.Length < 490)
                {
                    strPackage += strDescription.Substring(i, 1);
                }
                else
                {
                    bytesPackage = Encoding.UTF8.GetBytes(strPackage);
                    SeveralPackage.Add(Encoding.UTF8.GetString(bytesPackage, 0, bytesPackage.Length));

                    strPackage = strDescription.Substring(i, 1);
                }
            }

            if (!string.IsNullOrEmpty(strPackage))
            {
                byte[] bytesPackage = Encoding.UTF8.GetBytes(strPackage);
                SeveralPackage.Add(Encoding.UTF8.GetString(bytesPackage, 0, bytesPackage.Length));
            }

            return SeveralPackage;
        }
        private void OnDescriptionChanged(object sender, System.Windows.Controls.TextChangedEventArgs args)
        {
            System.Windows.Controls.TextBox oTxtBoxRef = (System.Windows.Controls.TextBox)sender;
            if (null == vm || null == oTxtBoxRef)
            {
                return;
            }
            // The placeholder label shows only while the description is empty.
            if (string.IsNullOrEmpty(oTxtBoxRef.Text))
            {
                LabelSetting.Visibility = Visibility.Visible;
            }
            else
            {
                LabelSetting.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// The two-argument form is used for report types and leaves strDeviceName null; the
    /// three-argument form is used for devices, with the type name in strName.
    /// </summary>
    public class ComboBoxFeedBackItem
    {
        public ComboBoxFeedBackItem(string _strName, int _nIndex)
        {
            this.strName = _strName;
            this.nIndex = _nIndex;
        }

        public ComboBoxFeedBackItem(string _strName, string _strDeviceName, int _nIndex)
        {
            this.strName = _strName;
            this.nIndex = _nIndex;

            this.strDeviceName = _strDeviceName;
        }

        public string strName { get; set; }
        public string strDeviceName { get; set; }
        public int nIndex { get; set; }
    }
}
