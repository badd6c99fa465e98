using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using RECentral4_Installer.View.WINDOWS;
using RECentral4_Installer.VIEWMODEL;
using Tools.LanguageHelp;

namespace RECentral4_Installer.TOOL
{
    /// <summary>
    /// 安裝程式的共用工具: 行程/服務/regsvr32 呼叫, 登錄檔讀寫, 磁碟空間, 版本比較, 訊息視窗, 取消與完成
    /// </summary>
    public static class Tool
    {
        private const string UNINSTALL_PATH = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string UNINSTALL_PATH_WOW64 = @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
        private const string SETTING_PATH = @"SOFTWARE\DorteRo\RECentral 4\Setting";

        #region 記錄
        public static void DebugView(string strMessage)
        {
            Trace.WriteLine("[RECentral4_Installer] " + strMessage);
        }
        #endregion

        #region 數值/顏色/版本
        public static Brush ConvertColor(string strColor)
        {
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(strColor));
        }

        public static string AddCommas2Integer(long lValue)
        {
            return lValue.ToString("#,0");
        }

        /// <summary>
        /// 安裝路徑所在磁碟的可用空間 (KB), 無法取得時為 0
        /// </summary>
        public static long GetRemainSize(string strPath)
        {
            try
            {
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(strPath));
                return drive.AvailableFreeSpace / 1024;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// 比較安裝版本與已安裝版本: -1 較老版本 0 等於版本 1 為較新版本
        /// </summary>
        public static int CompareVersionCanInstall(string strCurrentVersion, string strExistVersion)
        {
            Version vCurrent, vExist;
            if (!Version.TryParse(strCurrentVersion, out vCurrent) || !Version.TryParse(strExistVersion, out vExist))
            {
                return 0;
            }
            return Math.Sign(vCurrent.CompareTo(vExist));
        }
        #endregion

        #region 登錄檔
        public static SetValueStatus SettingValue(string strPath, string strName, string strValue)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(strPath))
                {
                    key.SetValue(strName, strValue);
                }
                return SetValueStatus.SUCCESS;
            }
            catch (Exception e)
            {
                DebugView("SettingValue fail: " + e.Message);
            }
            return SetValueStatus.FAIL;
        }

        public static int GetOsMajorVersion()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
            {
                object objMajor = key == null ? null : key.GetValue("CurrentMajorVersionNumber");
                if (objMajor is int)
                {
                    return (int)objMajor;
                }
            }
            return Environment.OSVersion.Version.Major;
        }

        /// <summary>
        /// 已安裝的 RECentral 所在的上層目錄, 找不到時沿用目前的安裝路徑
        /// </summary>
        public static string GetOrginalPath()
        {
            foreach (DriverInfo info in ReadUninstallInfo())
            {
                if (info.DisplayName.Contains("DorteRo RECentral") && !string.IsNullOrWhiteSpace(info.InstallLocation))
                {
                    string strPath = info.InstallLocation.TrimEnd('\\');
                    if (Path.GetFileName(strPath).StartsWith("DorteRo RECentral", StringComparison.OrdinalIgnoreCase))
                    {
                        strPath = Path.GetDirectoryName(strPath);
                    }
                    return strPath;
                }
            }
            return Singleton.InstallViewModel.strInstallPath;
        }

        /// <summary>
        /// 已安裝的 DorteRo 驅動程式 (RECentral 以外的 DorteRo 項目)
        /// </summary>
        public static void GetAVerDriverInfo(ref List<DriverInfo> driverInfos)
        {
            foreach (DriverInfo info in ReadUninstallInfo())
            {
                if (info.DisplayName.Contains("DorteRo") && !info.DisplayName.Contains("RECentral"))
                {
                    driverInfos.Add(info);
                }
            }
        }

        private static IEnumerable<DriverInfo> ReadUninstallInfo()
        {
            foreach (string strPath in new[] { UNINSTALL_PATH, UNINSTALL_PATH_WOW64 })
            {
                using (RegistryKey root = Registry.LocalMachine.OpenSubKey(strPath))
                {
                    if (root == null)
                    {
                        continue;
                    }
                    foreach (string strName in root.GetSubKeyNames())
                    {
                        using (RegistryKey key = root.OpenSubKey(strName))
                        {
                            string strDisplayName = key == null ? null : key.GetValue("DisplayName") as string;
                            if (string.IsNullOrEmpty(strDisplayName))
                            {
                                continue;
                            }
                            DriverInfo info = new DriverInfo();
                            info.DisplayName = strDisplayName;
                            info.DisplayVersion = key.GetValue("DisplayVersion") as string;
                            info.InstallLocation = key.GetValue("InstallLocation") as string;
                            info.InstallSource = key.GetValue("InstallSource") as string;
                            info.UninstallString = key.GetValue("UninstallString") as string;
                            yield return info;
                        }
                    }
                }
            }
        }

        public static string GetComputerSystemVendor()
        {
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Manufacturer FROM Win32_ComputerSystem"))
            {
                foreach (ManagementBaseObject obj in searcher.Get())
                {
                    return obj["Manufacturer"] as string;
                }
            }
            return "";
        }

        public static void UnregStreamEngine()
        {
            RegistryTool.DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\StreamEngines");
        }
        #endregion

        #region 行程/服務/regsvr32
        public static void Execute(string strFile, string strArguments, bool bIsWait, int nTimeout, bool bIsHide)
        {
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(strFile, strArguments);
                if (bIsHide)
                {
                    info.UseShellExecute = false;
                    info.CreateNoWindow = true;
                    info.WindowStyle = ProcessWindowStyle.Hidden;
                }
                using (Process process = Process.Start(info))
                {
                    if (bIsWait && process != null)
                    {
                        process.WaitForExit(nTimeout);
                    }
                }
            }
            catch (Exception e)
            {
                DebugView("Execute " + strFile + " fail: " + e.Message);
            }
        }

        public static bool ExecuteFile(string strFile, bool bIsWait)
        {
            try
            {
                using (Process process = Process.Start(strFile))
                {
                    if (bIsWait && process != null)
                    {
                        process.WaitForExit();
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                DebugView("ExecuteFile " + strFile + " fail: " + e.Message);
            }
            return false;
        }

        public static void ExecuteNet(string strFile, string strArguments, int nTimeout)
        {
            Execute(strFile, strArguments, true, nTimeout, true);
        }

        /// <summary>
        /// 結束同名行程, 有結束不了的回傳 false
        /// </summary>
        public static bool KillProcessesByName(string strName)
        {
            bool bIsAllKilled = true;
            foreach (Process process in Process.GetProcessesByName(strName))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception e)
                {
                    DebugView("KillProcessesByName " + strName + " fail: " + e.Message);
                    bIsAllKilled = false;
                }
            }
            return bIsAllKilled;
        }

        /// <summary>
        /// 結束從 RECentral 安裝目錄執行的行程 (安裝程式自己的目錄除外)
        /// </summary>
        public static void KillRECentralHandleProcess(string strInstallPath, string strInstallerPath, int nVersion)
        {
            string strFolder = Path.Combine(strInstallPath, "DorteRo RECentral " + nVersion);
            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    string strFile = process.MainModule.FileName;
                    if (strFile.StartsWith(strFolder, StringComparison.OrdinalIgnoreCase)
                        && !strFile.StartsWith(strInstallerPath, StringComparison.OrdinalIgnoreCase))
                    {
                        process.Kill();
                        process.WaitForExit(5000);
                    }
                }
                catch (Exception)
                {
                    // 系統行程無法讀取模組
                }
            }
        }

        /// <summary>
        /// 註冊/反註冊 DirectShow filter (regsvr32), strFile 已加引號
        /// </summary>
        public static void RegistGraph(string strFile, bool bIsReg)
        {
            Execute("regsvr32", (bIsReg ? "/s " : "/u /s ") + strFile, true, 10000, true);
        }

        /// <summary>
        /// 註冊/反註冊該版本安裝目錄下所有的 filter
        /// </summary>
        public static void DLLReg_UnReg(bool bIsReg, int nVersion)
        {
            string strFolder = Path.Combine(Singleton.InstallViewModel.strInstallPath, "DorteRo RECentral " + nVersion, "Filters");
            if (!Directory.Exists(strFolder))
            {
                return;
            }
            foreach (string strFile in Directory.GetFiles(strFolder, "*.ax", SearchOption.AllDirectories))
            {
                RegistGraph("\"" + strFile + "\"", bIsReg);
            }
        }
        #endregion

        #region 訊息視窗
        private static string FindString(string strKey)
        {
            return Singleton.View.TryFindResource(strKey) as string;
        }

        private static MessageWindow.Button ShowMessage(MessageWindow.MessageType eType, string strTitle, string strContent,
                                                       MessageWindow.ButtonNum eButtonNum, string strRightBtn, string strCenterBtn, Window owner)
        {
            MessageWindow winMsg = new MessageWindow(eType);
            winMsg.SetBtn(eButtonNum, strRightBtn, strCenterBtn);
            winMsg.SetTitle(strTitle);
            winMsg.SetMessageContent(strContent);
            if (owner != null && owner.IsActive)
            {
                winMsg.Owner = owner;
            }
            return winMsg.ShowDialogEx();
        }

        public static void WaringMessage(string strTitle, string strContent, Window owner)
        {
            Singleton.Dispatcher.Invoke(new Action(() =>
                ShowMessage(MessageWindow.MessageType.WARNING, strTitle, strContent, MessageWindow.ButtonNum.ONE, FindString("LAB_OK"), "", owner)));
        }

        public static void InstallWarningMassage()
        {
            Singleton.Dispatcher.Invoke(new Action(() =>
                ShowMessage(MessageWindow.MessageType.WARNING, FindString("LAB_WARNING"), FindString("LAB_MSG_CLOSE_AP"),
                            MessageWindow.ButtonNum.ONE, FindString("LAB_OK"), "", Singleton.View)));
        }

        public static void UninstallWarningMassage()
        {
            Singleton.Dispatcher.Invoke(new Action(() =>
                ShowMessage(MessageWindow.MessageType.WARNING, FindString("LAB_WARNING"), FindString("LAB_MSG_CLOSE_AP"),
                            MessageWindow.ButtonNum.ONE, FindString("LAB_OK"), "", Singleton.View)));
        }

        /// <summary>
        /// Windows 10 以前的系統: 詢問是否繼續安裝 (右鍵 是, 中鍵 否)
        /// </summary>
        public static MessageWindow.Button InstallWarningMassage_SystemIsNotWin10()
        {
            return (MessageWindow.Button)Singleton.Dispatcher.Invoke(new Func<MessageWindow.Button>(() =>
                ShowMessage(MessageWindow.MessageType.QUESTION, FindString("LAB_WARNING"), FindString("LAB_MSG_NOT_WIN10"),
                            MessageWindow.ButtonNum.TWO, FindString("LAB_YES"), FindString("LAB_NO"), Singleton.View)));
        }

        /// <summary>
        /// 詢問是否取消安裝, 是 回傳 true
        /// </summary>
        public static bool CancelMessage()
        {
            PopUpWindow winPopUp = new PopUpWindow();
            new CulturesHelper(winPopUp);
            if (Singleton.View != null && Singleton.View.IsActive)
            {
                winPopUp.Owner = Singleton.View;
            }
            return winPopUp.ShowWindow(POPWINDOW_Type.WARNING, FindString("LAB_CANCEL"), FindString("LAB_MSG_CANCEL_INSTALL"));
        }
        #endregion

        #region 取消/完成
        /// <summary>
        /// 中止安裝: 取消 Burn 的執行並關閉介面, 以使用者取消 (1602) 結束
        /// </summary>
        public static void CancelInstaller()
        {
            InstallViewModel vm = Singleton.InstallViewModel;
            vm.Canceled = true;
            vm.State = InstallViewModel.InstallState.Cancelled;
            Singleton.BootModel.FinalResult = 1602;
            SettingValue(SETTING_PATH, "CheckIsInstallNow", "false");
            Singleton.Dispatcher.InvokeShutdown();
        }

        /// <summary>
        /// 完成頁按下結束: 安裝完成時清除安裝中旗標, 依選項啟動 RECentral 或重新開機
        /// </summary>
        public static void SettingAfterFinished(bool bIsInstall, bool bIsApplyOption)
        {
            if (!bIsInstall)
            {
                return;
            }
            InstallViewModel vm = Singleton.InstallViewModel;
            SettingValue(SETTING_PATH, "CheckIsInstallNow", "false");
            if (!bIsApplyOption || Singleton.BootModel.FinalResult != 0)
            {
                return;
            }
            if (vm.bIsStartAP)
            {
                ExecuteFile(Path.Combine(vm.strInstallPath, "DorteRo RECentral 4", "RECentral 4.exe"), false);
            }
            if (vm.bIsNeedRestart)
            {
                Execute("shutdown", "/r /t 0", false, 0, true);
            }
        }
        #endregion
    }
}
