/*
 * Runs the install and uninstall wizard window, moving through numbered pages held in the view
 * model's nCurrentPageNumber: 0 welcome, 1 license, 2 install type, 3 destination, 4 detect info,
 * 5 installing, 6 uninstall type, 7 uninstalling, 8 uninstall selection. The constructor applies
 * localized labels and license text, picks a default install folder, and writes the detected
 * system vendor to a text file on drive C. OnNextClick and OnBackClick change pages, and some page
 * changes start real work: an update, an install or an uninstall. Before that work, running
 * application, helper and service processes are stopped. Then CommandThread helpers start a
 * completion watcher and run the matching view model command. State is shared through vm and the
 * static Singleton, whose paths and eState are set before each worker thread starts.
 */
namespace RECentral4_Installer.View
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using RECentral4_Installer;
    using RECentral4_Installer.TOOL;
    using System.Windows.Media.Animation;
    using System.Text;
    using RECentral4_Installer.VIEWMODEL;
    using RECentral4_Installer.View.WINDOWS;
    using Tools.LanguageHelp;
    using Microsoft.Win32;
    using System.Windows.Navigation;
    using System.Reflection;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// View model passed to the constructor; every page number, checkbox flag, install path and
        /// command used by the handlers is read from or written to this instance.
        /// </summary>
        InstallViewModel vm;
        #region 
        public MainWindow(InstallViewModel viewModel)
        {
            // Stored before anything else because the rest of the constructor writes default
            // values into it.
            vm = viewModel;
            InitializeComponent();
            new CulturesHelper(this);
            // Runs after InitializeComponent because it assigns text to named elements that
            // InitializeComponent creates; called earlier, those fields would be null and the
            // method's own catch would leave every label unset.
            LoadNewLanguage();
            LoadLicense();
            // Set after the code-behind texts are written, so XAML bindings resolve against the
            // same view model that vm refers to.
            this.DataContext = viewModel;
            Loaded += ((sender, e) =>
            {
                // The splash screen is closed only once the window has loaded, so it covers the
                // time spent building the window.
                Singleton.Model.Engine.CloseSplashScreen();
            });
            
            // Any way the window closes (Finish, Cancel or the system close) ends up executing
            // CancelCommand with this window as the parameter.
            this.Closed += (sender, e) => viewModel.CancelCommand.Execute(this);
            // On a 64-bit OS the default goes under the x86 Program Files folder; this is only a
            // starting value, which Browse or the update path in OnNextClick can replace.
            if (System.Environment.Is64BitOperatingSystem)
            {
                vm.strInstallPath = "C:\\Program Files (x86)\\DorteRo";
            }
            else
            {
                vm.strInstallPath = "C:\\Program Files\\DorteRo";
            }

            // The outer catch covers any exception from the vendor lookup or the file writes, so
            // the visibility defaults at the end of the constructor are always applied.
            try
            {
                string vendor = Tool.GetComputerSystemVendor();

                Tool.DebugView("Vendor: " + vendor);
               
                // The first test lowercases the vendor and looks for the marker text, so any
                // capitalisation of it matches; a null or blank vendor skips this branch and falls
                // through to the generic write below.
                if (!string.IsNullOrWhiteSpace(vendor)
                    && (vendor.ToLower().Contains("milenor") || vendor.Contains("MileNor")))
                {
                    // A matched vendor turns off shortcut creation for this install.
                    vm.bIsNeedShortCut = false;
                    try
                    {
                        DateTime curDate = DateTime.Today; //弄到現在的日期
                        // FileMode.Create overwrites an existing file, so the file only ever holds
                        // the result of the latest run.
                        using (FileStream fs = new FileStream(@"C:\SystemBoardInfoResult.txt",
                                                        FileMode.Create))
                        {
                            string str_date = curDate.ToString("d");
                            // The content is a line break, then "Found:", a tab and the fixed
                            // marker name; bytes come from Encoding.Default, so their encoding
                            // follows the runtime's default.
                            Byte[] writeContent = Encoding.Default.GetBytes("\r\n" + "Found:\t" + "MileNor");
                            fs.Write(writeContent, 0, writeContent.Length);
                            fs.Flush();
                            fs.Close();
                        }
                    }
                    catch (IOException ioe)
                    {
                        // IO failures here are only logged; the constructor carries on.
                        Tool.DebugView("Vendor getting error occur =>" + ioe.Message);
                    }
                }
                else
                {
                    try
                    {
                        DateTime curDate = DateTime.Today; //弄到現在的日期
                        using (FileStream fs = new FileStream(@"C:\SystemBoardInfoResult.txt",
                                                        FileMode.Create))
                        {
                            string str_date = curDate.ToString("d");
                            // The generic branch records the vendor text as returned; when it is
                            // null, string concatenation treats it as empty, so the file ends with
                            // just "Found:" and a tab.
                            Byte[] writeContent = Encoding.Default.GetBytes("\r\n" + "Found:\t" + vendor);
                            fs.Write(writeContent, 0, writeContent.Length);
                            fs.Flush();
                            fs.Close();
                        }
                    }
                    catch (IOException ioe)
                    {
                    }
                }
            }catch (Exception e)
            {

            }

            // Collapsed removes the driver-check area from layout entirely, while Hidden keeps the
            // GC510 area's space reserved but invisible.
            vm.vDriverCheckVisibility = Visibility.Collapsed;
            vm.vGC510Visibility = Visibility.Hidden;
        }

        #endregion

        /// <summary>
        /// Starts an install or update. It marks the install as running in the registry, stops
        /// running application versions 4 down to 2 and the background service, then starts the
        /// completion watcher and runs either the update or the install command on a CommandThread.
        /// If anything throws before the command starts, the catch writes the flag back to "false".
        /// </summary>
        public void OnInstallCkick()
        {
            try
            {
                Tool.DebugView("OnInstallCkick click, it start to install.");

                Tool.DebugView("Is not Pc or setting CState fail");
                // Shows the launch-application option and hides the restart prompt on the finish
                // page.
                vm.vStartApVisibility = Visibility.Visible;
                vm.vRestartPcVisibility = Visibility.Collapsed;

                // The registry flag is set before any process is stopped, so it is already present
                // while the old programs are being shut down.
                Tool.SettingValue(@"SOFTWARE\DorteRo\RECentral 4\Setting", "CheckIsInstallNow", "true");


                Assembly asm = Assembly.GetExecutingAssembly();
                // The folder that holds the running installer assembly is passed on as the second
                // path for the helper-process shutdown.
                FileInfo fileinfo = new FileInfo(asm.Location);
                // Loops over versions 4, 3 and 2, for example killing "RECentral 4", then
                // "RECentral 3", then "RECentral 2". An exception for one version is caught, so
                // the remaining versions are still processed.
                for (int nVersion = 4; nVersion >= 2; nVersion--)
                {
                    try
                    {
                        Tool.KillRECentralHandleProcess(Singleton.InstallViewModel.strInstallPath, fileinfo.DirectoryName, nVersion);
                        // When the kill helper reports false, the user gets the install warning
                        // and Tool.CancelInstaller is called.
                        if (Tool.KillProcessesByName("RECentral " + nVersion) == false)
                        { 
                            Tool.InstallWarningMassage();
                            
                            Tool.CancelInstaller();
                           
                        }
                           
                    }
                    catch(Exception e)
                    {

                    }
                    
                }

                // The service is asked to stop through "net stop" first; the kill by process name
                // afterwards deals with any service process that is still running.
                Tool.ExecuteNet("net", "stop RECentralService", -1);


                if (Tool.KillProcessesByName("RECentralService") == false)
                {
                    Tool.InstallWarningMassage();

                    Tool.CancelInstaller();
                   
                }

                Tool.SettingValue(@"SOFTWARE\DorteRo\RECentral 4\Setting", "CheckIsInstallNow", "true");

                // The completion watcher is started before the command thread and receives
                // Singleton.nCurrentInstallNumber.
                CommandThread.tCheckCompleteThread(this, Singleton.nCurrentInstallNumber);
                //安裝還是更新 跑的process 不同
                if (vm.UpdateEnabled_Major == true)
                {
                    // UpdateEnabled_Major chooses the update command; every other case, including
                    // a minor-only update, uses the plain install command.
                    CommandThread.tCommandThread(vm.UpdateInstallCommand, this);
                }
                else
                {
                    CommandThread.tCommandThread(vm.InstallCommand, this);
                }
            }
            catch (Exception)
            {
                Tool.SettingValue(@"SOFTWARE\DorteRo\RECentral 4\Setting", "CheckIsInstallNow", "false");
            }
        }

        public void UnistallDriver()
        {
            if (vm.eUninstallModeState == InstallModeState.CustomUninstall)   // do nothing at now
            {

            }
            else if (vm.eUninstallModeState == InstallModeState.ApOnlyUninstall)
            {

            }
            else
            {

            } 
        }

        /// <summary>
        /// Uninstalls in two guarded stages. The first stops the helper processes for versions 4
        /// down to 2. The second stops and unregisters the service, stops its process, unregisters
        /// version 4 components and the filter files, then unregisters the stream engine. An
        /// exception in either stage is caught, and the completion watcher and UninstallCommand
        /// below still start.
        /// </summary>
        public void OnUninstallCkick()
        {
            try
            {
                Tool.DebugView("OnUninstallCkick, start uninstall.");

                Assembly asm = Assembly.GetExecutingAssembly();
                FileInfo fileinfo = new FileInfo(asm.Location);
                // Same 4, 3, 2 countdown as in the install path; each version's exception is
                // caught on its own, so one failure does not stop the others.
                for (int nCurrentInstallNumber = 4; nCurrentInstallNumber >= 2; nCurrentInstallNumber--)
                {
                    try
                    {
                        Tool.KillRECentralHandleProcess(Singleton.InstallViewModel.strInstallPath, fileinfo.DirectoryName, nCurrentInstallNumber);
                    }
                    catch (Exception e)
                    {

                    }
                }
            }
            catch
            {

            }
            try
            {

                // The service is stopped before its executable is run with -UnregServer, and any
                // leftover process is then killed by name.
                Tool.ExecuteNet("net", "stop RECentralService", -1);


                // The service executable path is built from the shared install path plus the
                // product folder name.
                Tool.Execute(Singleton.InstallViewModel.strInstallPath + "\\DorteRo RECentral 4" +
                            @"\RECentralService.exe", "-UnregServer", true, -1, true);

                if (Tool.KillProcessesByName("RECentralService") == false)
                {
                    Tool.UninstallWarningMassage();

                    Tool.CancelInstaller();
                }
                // Called with false and version 4 only; the update path in OnNextClick makes the
                // same call for versions 4, 3 and 2.
                Tool.DLLReg_UnReg(false, 4);
                //build2.1.1708.10 反註冊前, 目錄路徑不能有空值. 
                Tool.RegistGraph("\"" + Singleton.InstallViewModel.strInstallPath + @"\AVerMedia RECentral 4\Filters\avmvprcs.ax" + "\"", false);
                Tool.RegistGraph("\"" + Singleton.InstallViewModel.strInstallPath + @"\AVerMedia RECentral 4\Filters\x86\avmvprcs_x86.ax" + "\"", false);
                Tool.RegistGraph("\"" + Singleton.InstallViewModel.strInstallPath + @"\AVerMedia RECentral 4\Filters\avmhc.ax" + "\"", false);
                Tool.RegistGraph("\"" + Singleton.InstallViewModel.strInstallPath + @"\AVerMedia RECentral 4\Filters\x86\avmhc_x86.ax" + "\"", false);
                Tool.UnregStreamEngine();


                UnistallDriver();
            }
            catch
            {

            }

            // These two calls sit outside both try blocks, so the watcher and the uninstall
            // command start even when the cleanup steps above threw.
            CommandThread.tCheckCompleteThread(this, Singleton.nCurrentInstallNumber);

            CommandThread.tCommandThread(vm.UninstallCommand, this);
        }

        // 關閉
        void OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the user confirms the cancel prompt.
            if (Tool.CancelMessage())
            {
                Singleton.InstallViewModel.CancelCommand.CanExecute(this);
                // Closing raises Closed, which runs CancelCommand through the handler added in the
                // constructor.
                this.Close();
            }
        }

        // 返回
        void OnBackClick(object sender, RoutedEventArgs e)
        {
            // Only pages 1, 2, 3, 7 and 8 have a previous page. Pages 0, 4, 5 and 6 ignore Back,
            // and both uninstall sub-pages (7 and 8) return to the uninstall type page 6.
            switch (vm.nCurrentPageNumber)
            {
                case 0://welcome 
                    {
                        //do nothing
                        break;
                    }
                case 1://license 
                    vm.nCurrentPageNumber = 0;
                    break;
                case 2://type 
                    vm.nCurrentPageNumber = 1;
                    break;
                case 3://destination 
                    // Going back from the destination page resets both component checkboxes to
                    // selected before showing the install type page again.
                    vm.bIsMainAPCheck = true; 
                    vm.bIsDriverCheck = true;
                    vm.nCurrentPageNumber = 2;
                    break;
                case 4://detect info 
                    {
                        break;
                    }
                case 5://installing 
                    {
                        break;
                    }
                case 6://uninstall type 
                    {
                        break;
                    }
                case 7://uninsatlling 
                    {
                        vm.nCurrentPageNumber = 6;
                        break;
                    }
                case 8:// Select the program you want to uninstall 
                    {
                        vm.nCurrentPageNumber = 6;
                        break;
                    }

            }
        }

        // 取消
        void OnCancelClick(object sender, RoutedEventArgs e)
        {
            // Same confirm-then-close path as OnCloseClick; closing triggers CancelCommand through
            // the Closed handler.
            if (Tool.CancelMessage())
            {
                Singleton.InstallViewModel.CancelCommand.CanExecute(this);
                this.Close();
            }
        }

        /// <summary>
        /// Re-runs detection and then starts the install or update. The shared detect-finished flag
        /// is cleared before Detect so that it reflects this run and not an earlier one; the wait
        /// helper is started after Detect and before OnInstallCkick.
        /// </summary>
        public void UpdateMode()
        {
            vm.bIsReDetectUpdate = true;
            Singleton.bIsDetectFinished = false;
            Singleton.Model.Engine.Detect();
            CommandThread.tWaitDetectFinishedThread();

            OnInstallCkick();
        }

        // 下一頁
        void OnNextClick(object sender, RoutedEventArgs e)
        {
            // Page transitions: 0 goes to 1. Page 1 goes to 2 for a fresh install, or starts an
            // update. Page 2 starts a complete install or goes to 3. Page 3 starts a custom
            // install. Page 6 branches by uninstall mode, page 8 starts the uninstall, and pages
            // 4, 5 and 7 ignore Next.
            switch (vm.nCurrentPageNumber)
            {
                case 0://welcome 
                    {
                        vm.nCurrentPageNumber = 1;
                        break;
                    }

                case 1://license --> detect 
                    
                    // With neither update flag set this is a fresh install and the wizard moves to
                    // the install type page; otherwise the update runs right away, skipping the
                    // type and destination pages.
                    if (vm.UpdateEnabled_Major == false && vm.UpdateEnabled_Minor == false)
                    {
                        vm.nCurrentPageNumber = 2;
                    }
                    else
                    {
                        try
                        {
                            // An OS major version below 10, for example 6, shows a warning; the
                            // CENTER button or closing the dialog with no choice (NONE) calls
                            // CancelInstaller, and any other button continues. Exceptions from the
                            // check are caught, so the update still goes ahead.
                            if (Tool.GetOsMajorVersion() < 10)
                            {
                                MessageWindow.Button result = Tool.InstallWarningMassage_SystemIsNotWin10();

                                if (result == MessageWindow.Button.CENTER || result == MessageWindow.Button.NONE)
                                {
                                    Tool.CancelInstaller();
                                }
                            }
                        }
                        catch (Exception ep)
                        {

                        }


                        vm.nCurrentPageNumber = 4;
                        vm.bIsMainAPCheck = true;
                        vm.bIsDriverCheck = true;
                        // For an update, the install path is replaced by the path returned from
                        // Tool.GetOrginalPath and passed to BootModel as the target folder.
                        vm.strInstallPath = Tool.GetOrginalPath();
                        Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath); 
                        if (!String.IsNullOrWhiteSpace(Singleton.strAlreadyExistInstallVersion )
                            && !Singleton.strAlreadyExistInstallVersion.Contains("3.0.0.")
                            && !Singleton.strAlreadyExistInstallVersion.Contains("2.0.0."))
                        {
                            try
                            {
                                // Both tmp subkeys are deleted before the copy calls; a failure
                                // here is caught, so the copies still run.
                                RegistryTool.DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\RECentral 3tmp");

                                RegistryTool.DeleteLocalCurrentUserSubKeyTree(@"SOFTWARE\DorteRo\RECentral 4tmp");
                            }
                            catch (Exception ex)
                            {

                            }

                            RegistryTool.CopyAllSetting(true, 3);
                            RegistryTool.CopyAllSetting(true, 4);
                            RegistryTool.CopyCdnSetting(true);
                        }
                        //build2.1.1710.25 進行替換前關掉windows service因為會有檔案佔用
                        Tool.ExecuteNet("net", "stop RECentralService", -1);

                        // A false result from the kill shows the install warning and calls
                        // CancelInstaller; otherwise the flow continues to unregistering the
                        // components.
                        if (Tool.KillProcessesByName("RECentralService") == false)
                        {
                            Tool.InstallWarningMassage();

                            Tool.CancelInstaller();
                        }

                        // Runs DLLReg_UnReg with false for versions 4, 3 and 2, in that order,
                        // before the update thread starts.
                        for (int nCurrentInstallNumber = 4; nCurrentInstallNumber >= 2; nCurrentInstallNumber--)
                        {
                            Tool.DLLReg_UnReg(false, nCurrentInstallNumber);
                        }

                        //更新
                        Singleton.eState = RECentralState.Update;
                        // Singleton.eState is set to Update just before this thread starts; both
                        // install branches below set it to Install in the same way.
                        CommandThread.tUpdateAndInstallThread();
                    }

                    break;

                case 2:
                    {
                        // bIsCompleteInstallCheck comes from OnInstallModeCheck. Complete skips
                        // the destination page and installs straight into the current path; Custom
                        // moves to page 3 so the user can choose a folder.
                        if (vm.bIsCompleteInstallCheck)
                        {
                            try
                            {
                                // Same OS check as the update path: a major version below 10
                                // warns, and CENTER or NONE calls CancelInstaller.
                                if (Tool.GetOsMajorVersion() < 10)
                                {
                                    MessageWindow.Button result = Tool.InstallWarningMassage_SystemIsNotWin10();

                                    if (result == MessageWindow.Button.CENTER || result == MessageWindow.Button.NONE)
                                    {
                                        Tool.CancelInstaller();
                                    }
                                }
                            }
                            catch (Exception ep)
                            {
                            }

                            vm.nCurrentPageNumber = 4;
                            vm.bIsMainAPCheck = true;   
                            vm.bIsDriverCheck = true;
                            Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath);
                            // The complete path also records the chosen folder in
                            // Singleton.cInstallInfo.InstallLocation and in BootModel before the
                            // install thread starts.
                            Singleton.cInstallInfo.InstallLocation = vm.strInstallPath;

                            RunPlatformDetect();
                            Singleton.eState = RECentralState.Install;
                            CommandThread.tUpdateAndInstallThread();
                        }
                        else
                        {
                            vm.nCurrentPageNumber = 3;
                        }
                    }
                    break;

                case 3:
                    try
                    {
                        // The custom path repeats the same version gate before using the folder
                        // picked on the destination page.
                        if (Tool.GetOsMajorVersion() < 10)
                        {
                            MessageWindow.Button result = Tool.InstallWarningMassage_SystemIsNotWin10();

                            if (result == MessageWindow.Button.CENTER || result == MessageWindow.Button.NONE)
                            {
                                Tool.CancelInstaller();
                            }
                        }
                    }
                    catch (Exception ep)
                    {
                    }




                    vm.nCurrentPageNumber = 4;
                    // The user-chosen path, possibly set through OnBrowseClick, becomes
                    // BootModel's target folder before eState is set to Install and the thread
                    // starts.
                    Singleton.BootModel.SetTargetFolderPath(vm.strInstallPath);

                    RunPlatformDetect();
                    Singleton.eState = RECentralState.Install;
                    CommandThread.tUpdateAndInstallThread();




                    break;

                case 4:       //
                    {
                        break;
                    }
                case 5:       //
                    {
                        break;
                    }

                case 6:       //
                    {

                        // ApOnlyUninstall and CompleteUninstall both move to the uninstalling page
                        // and start the uninstall right away; CustomUninstall first shows the
                        // selection page 8; any other mode leaves the page unchanged.
                        if (vm.eUninstallModeState == InstallModeState.ApOnlyUninstall)
                        {
                            vm.nCurrentPageNumber = 7;

                            // When the without-settings option is on, the version 3, version 4 and
                            // CDN settings are copied before the uninstall starts.
                            if (vm.bUnInstallAPOnlyWithoutSetting)
                            {
                                RegistryTool.CopyAllSetting(true, 3);
                                RegistryTool.CopyAllSetting(true, 4);
                                RegistryTool.CopyCdnSetting(true);
                            }

                            OnUninstallCkick();
                        }
                        else if (vm.eUninstallModeState == InstallModeState.CompleteUninstall)
                        {
                            vm.nCurrentPageNumber = 7;
                            OnUninstallCkick();
                        }
                        else if (vm.eUninstallModeState == InstallModeState.CustomUninstall)
                        {
                            vm.nCurrentPageNumber = 8;
                        }
                        else
                        {
                        }
                    }
                    break;
                case 8:
                    // Leaving the selection page starts the same uninstall sequence used by the
                    // other modes.
                    vm.nCurrentPageNumber = 7;
                    OnUninstallCkick();
                    break;
            }
        }

        private void RunPlatformDetect()
        {
            try
            {
            }
            catch (System.Exception e)
            {
            }
        }

        // 結束
        void OnFinishedClick(object sender, RoutedEventArgs e)
        {
            // The completion flag is set before the tag is checked, so it is set even when the
            // sender is not an HCToggleButton.
            vm.bIsComplete = true;
            HCToggleButton btnObj = sender as HCToggleButton;
            if (btnObj != null)
            {
                // The tag "Install" calls SettingAfterFinished with true and "Uninstall" with
                // false, both with true as the second argument; other tags skip the call, and the
                // window closes in every case.
                switch (btnObj.Tag.ToString())
                {
                    case "Install":
                        {
                            Tool.SettingAfterFinished(true , true );
                            break;
                        }
                    case "Uninstall":
                        {
                            Tool.SettingAfterFinished(false , true );
                            break;
                        }
                }
            }
            this.Close();
        }

       
        // 安裝方式
        void OnInstallModeCheck(object sender, RoutedEventArgs e)
        {
            HCRadioButton resultBtn = sender as HCRadioButton;
            if (resultBtn != null)
            {
                // Tags are compared ignoring case, so "complete" and "COMPLETE" both count as
                // Complete; any other tag leaves bIsCompleteInstallCheck unchanged.
                if (resultBtn.Tag.ToString().Equals("Complete", StringComparison.InvariantCultureIgnoreCase))
                {
                    vm.bIsCompleteInstallCheck = true; 
                }
                else if (resultBtn.Tag.ToString().Equals("Custom", StringComparison.InvariantCultureIgnoreCase))
                {
                    vm.bIsCompleteInstallCheck = false;
                }
            }
        }

      
        // 瀏覽
        void OnBrowseClick(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog FolderBrowser = new System.Windows.Forms.FolderBrowserDialog();

                // Show the FolderBrowserDialog.
                System.Windows.Forms.DialogResult result = FolderBrowser.ShowDialog();
                // Only an OK result with a folder that still exists updates the install path;
                // Cancel or a missing folder leaves the previous path.
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    if (!Directory.Exists(FolderBrowser.SelectedPath))
                    {
                        return;
                    }
                    vm.strInstallPath = FolderBrowser.SelectedPath;
                    long remainSize = Tool.GetRemainSize(vm.strInstallPath);
                    // The new path is kept even when space is short; the check only warns. For
                    // example, a 500 MB install against 300 MB free shows the localized warning
                    // but keeps the selected folder. Any exception in the dialog or the size
                    // lookup is caught.
                    if (vm.lInstallFileSize > remainSize)
                    {
                        string strTitle = TryFindResource("LAB_INSTALL_TYPE_COMPLETE") as string;
                        string strContent = TryFindResource("LAB_MSG_PATH_FAIL") as string;
                        Tool.WaringMessage(strTitle, strContent, Singleton.View);
                    }
                }
            }
            catch { }
        }

        // 開啟授權協議內的超連結
        private void OpenWebsiteInBrowser(object sender, RequestNavigateEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            // The link's NavigateUri is opened as an external process using its absolute form.
            Uri uri = hyperlink.NavigateUri;
            Process.Start(new ProcessStartInfo(uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink's own navigation, so the link opens
            // only in the external process started above.
            e.Handled = true;
        }

        /// <summary>
        /// Fills DriverListView with one item per driver reported by Tool.GetAVerDriverInfo. The
        /// display name is shown, and the uninstall string is stored in Tag for later use. When no
        /// drivers are found, the method returns and ItemsSource keeps its previous value.
        /// </summary>
        private void SetDriverList()
        {
            List<ListViewItem> listViewItems = new List<ListViewItem>();

            List<DriverInfo> driverInfos = new List<DriverInfo>();
            Tool.GetAVerDriverInfo(ref driverInfos);
            if (driverInfos.Count == 0)
            {
                return;
            }
            foreach (DriverInfo driverInfo in driverInfos)
            {
                var item = new ListViewItem();
                item.ContentTemplate = MainGrid.FindResource("ListViewTemplate") as DataTemplate;
                item.Content = driverInfo.DisplayName;
                item.Tag = driverInfo.UninstallString;
                listViewItems.Add(item);
            }
            DriverListView.ItemsSource = listViewItems;
            // All items start selected, so every listed driver is included unless the user
            // deselects it.
            DriverListView.SelectAll();
        }

        // Caption 區塊移動
        private void WindowDraging(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is down, so this handler suits a
            // left-button-down event on the caption area.
            this.DragMove();
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The driver list is built once the window has loaded, and the uninstall mode option
            // defaults to application-only.
            SetDriverList();
            vm.bUnInstallAPOnly = true;
           
        }

        private void LoadLicense()
        {
            // License paragraphs are joined with "\n\r" (line feed, then carriage return), and the
            // whole text is assigned to LicenseText in one go.
            LicenseText.Text =
"End User License Agreement"  + "\n\r"  +
"This agreement is a legal agreement between you, the End User or Qualified End User, and DorteRo Technologies, Inc. (\"DorteRo\")." +
"Do not install or use the Files until you have read and accepted all of the license terms. " +
"By installing or using this Software and/or Files, you accept the terms and conditions of this license agreement" + "\n\r"+
"*End User" + "\n\r" +
"End User means the person who purchases DorteRo products distributed with a diskette containing the Software." + "\n\r" +
"*Qualified End User" + "\n\r" +
"For the purpose of update or upgrade, End User who purchases DorteRo product which includes hardware and Software can download and use " +
"the Files provided in DorteRo Website."+ "\n\r" +
"*Files" + "\n\r" +
"Any File including without limitation AP, drivers and documentations as well as any future versions, improvements, developments, programming fixes, " +
"updates and upgrades thereof, provided in the DorteRo Website for Qualified End User."+ "\n\r" +
"* GRANT OF LICENSE"+ "\n\r" +
"DorteRo, as licensor, grants to you the licensee, a non-exclusive right to install and use the Software and/or Files in accordance with the terms "+
"contained in this license. You may not rent, lease, sublicense, modify, alter, reverse engineer, disassemble, de-complie, or create any derivative work of "+
"the Software and/or Files, or remove any copyright notice or proprietary legend contained in the Software and/or Files. You may also not reproduce the " +
"Software and/or Files unless for backup purpose. "+ "\n\r" +
"* OWNERSHIP OF SOFTWARE/ FILES"+ "\n\r" +
"DorteRo retains the copyright, title and ownership of the Software and/or Files. Use of the Software and/or Files is subject to the copyright laws of "+
"Taiwan and the competent laws. Use of any of the Software and/or Files in any manner that would violate the copyright laws of Taiwan and the country in "+
"which you are using the Software and/or Files is expressly forbidden. Further preproduction or redistribution of any Software and/or Files is expressly "+
"prohibited, unless such preproduction or redistribution is expressly permitted by the license agreement accompanying or included with such Files." + "\n\r" +
"* TERM"+ "\n\r" +
"This License shall continue for as long as you use the Software and Files, except that it will terminate if you fail to comply with any term or condition "+
"of this Agreement. "+ "\n\r" +
"* LIMITED WARRANTY"+ "\n\r" +
"DorteRo warrants the media on which the Software is furnished to be free of defects in material and workmanship, under normal use, for a period of ninety "+
"(90) days following the date of delivery to you. If there is defect in the media, it will be replaced free of charge."+ "\n\r" +
"DorteRo's entire and exclusive liability and remedy shall be limited to either, at DorteRo's option, repair or replacement of the Software that does not "+
"meet DorteRo's limited warranty or refund of the fee you paid for the product with a dated proof of purchase."+ "\n\r" +
"DorteRo and its suppliers do not and can not warrant the performance or results you may obtain by using the Software or the accompanying items. The " +
"foregoing states the sole and exclusive remedy for DorteRo's and its suppliers' breach of warranty. Except for the expressed warranty set forth above, "+
"DorteRo grants no other warranties as to non-infringement or third party rights, merchantability, or fitness for any particular purpose. No oral or " +
"written information or advice given by DorteRo, its resellers, agents, or employees shall create a warranty."+ "\n\r" +
"DorteRo dose not warrant the Files provided in the DorteRo Website. All Files available for download from the website are provided “AS IS” in connection "+
"with the Files, DorteRo makes no warranties of merchantability, fitness for a particular purpose, of title or of non-infringement of third party rights. Use "+
"of the Files is deeded acceptance of these terms." + "\n\r" +
"* LIMITATION OF LIABILITY"+ "\n\r" +
"In no event will DorteRo be liable for any damages, including any loss of profits, or other incidental or consequential damages, arising out of your use or "+
"inability to use the Software or written material, even if DorteRo has been advised of the possibility of such damages."+ "\n\r" +
"*Export Compliance "+ "\n\r" +
"You agree not to use or otherwise export or reexport, directly or indirectly, the Software and/or Files except as authorized by Taiwan law and the competent "+
"laws of the jurisdiction that Software and/or Files was obtained. The Software and/or Files may not be exported or reexported (i) to any U.S. embargoed country "+
"(currently Cuba, Iran, Libya, North Korea, Sudan and Syria) or (ii) to an end-user or end-use prohibited by Taiwan law or the laws of the jurisdiction that the " +
"Files was obtained. By downloading or using the Software and/or Files, you represent and warrant that you are not located in, under the control of, or a national "+
"or resident of any such country and are not a prohibited end-user or engaged in a prohibited end-use. "+ "\n\r" +
"";
            // Forces a layout pass so the long text is measured right away.
            UpdateLayout();
           
        }
        // 換語言
        void LoadNewLanguage()
        {
            try
            {
                

                // TryFindResource returns null for a missing key. Passing that null to
                // string.Format throws, and the catch below then stops the run, leaving this and
                // all later labels unchanged. Where Format is used, "4" fills the {0} placeholder.
                INSTALL_LAB_INSTALL_WELCOME.Text = string.Format(TryFindResource("LAB_INSTALL_WELCOME") as string, "4"); //0
                INSTALL_LAB_MSG_INSTALL_WELCOME.Text = string.Format(TryFindResource("LAB_MSG_INSTALL_WELCOME") as string, "4"); //1
                INSTALL_LAB_NEXT1.Content = TryFindResource("LAB_NEXT") as string; //2
                INSTALL_LAB_CANCEL1.Content = TryFindResource("LAB_CANCEL") as string; //3
                INSTALL_LAB_REVIEW_LICENSE.Text = string.Format(TryFindResource("LAB_REVIEW_LICENSE") as string, "4");//4
                INSTALL_LAB_ACCEPT_LICENSE.Text = TryFindResource("LAB_ACCEPT_LICENSE") as string; //5
                INSTALL_LAB_AGREE_IMPROVEMENT.Text = TryFindResource("LAB_AGREE_IMPROVEMENT") as string; //6
                INSTALL_LAB_LEARN_MORE.Text = TryFindResource("LAB_LEARN_MORE") as string; //7
                INSTALL_LAB_TYPE.Text = TryFindResource("LAB_INSTALL_TYPE") as string; //8
                INSTALL_LAB_TYPE_COMPLETE.Content = TryFindResource("LAB_INSTALL_TYPE_COMPLETE") as string; //9
                INSTLALL_LAB_MSG_TYPE_COMPLETE.Text = TryFindResource("LAB_MSG_TYPE_COMPLETE") as string; //10
                INSTALL_LAB_TYPE_CUSTOM.Content = TryFindResource("LAB_INSTALL_TYPE_CUSTOM") as string; //11
                INSTLALL_LAB_MSG_TYPE_CUSTOM.Text = TryFindResource("LAB_MSG_TYPE_CUSTOM") as string; //12
                INSTALL_LAB_BROWSE.Content = TryFindResource("LAB_BROWSER") as string; //13
                INSTALL_LAB_SPACE_REQUIRED.Text = TryFindResource("LAB_SPACE_REQUIRED") as string; //14
                INSTALL_LAB_SPACE_AVAILABLE.Text = TryFindResource("LAB_SPACE_AVAILABLE") as string; //15
                INSTALL_LAB_BACK2.Content = TryFindResource("LAB_BACK") as string; //16
                INSTALL_LAB_NEXT3.Content = TryFindResource("LAB_NEXT") as string; //17
                INSTALL_LAB_CANCEL3.Content = TryFindResource("LAB_CANCEL") as string; //18
                INSTALL_LAB_DESTINATION.Text = TryFindResource("LAB_DESTINATION") as string; //19
                INSTALL_LAB_BROWSE2.Content = TryFindResource("LAB_BROWSER") as string; //20
                INSTALL_LAB_SPACE_REQURED2.Text = TryFindResource("LAB_SPACE_REQUIRED") as string; //21
                INSTALL_LAB_SPACE_AVAILABLE2.Text = TryFindResource("LAB_SPACE_AVAILABLE") as string; //22
                INSTALL_LAB_DIR.Text = TryFindResource("LAB_DESTINATION") as string; //22
                INSTALL_LAB_BACK1.Content = TryFindResource("LAB_BACK") as string; //23
                INSTALL_LAB_NEXT2.Content = TryFindResource("LAB_NEXT") as string; //24
                INSTALL_LAB_CANCEL2.Content = TryFindResource("LAB_CANCEL") as string; //25
                INSTALL_LAB_BACK3.Content = TryFindResource("LAB_BACK") as string; //26
                INSTALL_LAB_NEXT4.Content = TryFindResource("LAB_NEXT") as string; //27
                INSTALL_LAB_CANCEL4.Content = TryFindResource("LAB_CANCEL") as string; //28
                INSTALL_LAB_MSG_INSTALLING.Text = string.Format(TryFindResource("LAB_MSG_INSTALLING") as string, "4"); //29
                INSTALL_LAB_MSG_INSTALL_COMPLETE.Text = string.Format(TryFindResource("LAB_MSG_INSTALL_COMPLETE") as string, "4"); //30
                INSTALL_LAB_LAUNCH_AP.Content = string.Format(TryFindResource("LAB_LAUNCH_AP") as string, "4"); //31
                INSTALL_LAB_FINISH1.Content = TryFindResource("LAB_FINISH") as string; //32
                INSTALL_LAB_UNINSTALL_TYPE.Text = TryFindResource("LAB_UNINSTALL_TYPE") as string; //33
                INSTALL_LAB_UNINSTALL_TYPE_ONLY_AP.Content = TryFindResource("LAB_UNINSTALL_TYPE_ONLY_AP") as string; //34
                INSTALL_LAB_UNINSTALL_TYPE_ONLY_AP_WITHOUT_SETTING.Text = TryFindResource("LAB_UNINSTALL_TYPE_ONLY_AP_WITHOUT_SETTING") as string; //35
                INSTALL_LAB_NEXT5.Content = TryFindResource("LAB_NEXT") as string; //36
                INSTALL_LAB_CANCEL6.Content = TryFindResource("LAB_CANCEL") as string; //37
                INSTALL_LAB_MSG_UNINSTALLING.Text = string.Format(TryFindResource("LAB_MSG_UNINSTALLING") as string, "4"); //38
                INSTALL_LAB_DRIVER_SELECTION.Text = TryFindResource("LAB_DRIVER_SELECTION") as string ; //39
                INSTALL_LAB_BACK4.Content = TryFindResource("LAB_BACK") as string; //40
                INSTALL_LAB_NEXT6.Content = TryFindResource("LAB_NEXT") as string; //41
                INSTALL_LAB_CANCEL7.Content = TryFindResource("LAB_CANCEL") as string; //42
                INSTALL_LAB_MSG_UNINSTALL_COMPLETE.Text = TryFindResource("LAB_MSG_UNINSTALL_COMPLETE") as string; //43
                INSTALL_LAB_FINISH2.Content = TryFindResource("LAB_FINISH") as string; //44
                TITLE_SELECT_INSTALL_ITEM.Text = TryFindResource("LAB_INSTALL_ITEMS") as string; //45
                // This assigns the uninstall-complete label a second time, now with {0} replaced
                // by "4", so this formatted text is the value that remains.
                INSTALL_LAB_MSG_UNINSTALL_COMPLETE.Text = string.Format(TryFindResource("LAB_MSG_UNINSTALL_COMPLETE") as string, "4");


         

                INSTALL_LAB_RESTART_PC.Content = TryFindResource("LAB_INSTALL_RESTART") as string; //46
                // A layout pass is forced so the new label texts are measured right away.
                UpdateLayout();
            }
            catch (Exception e)
            {

            }
        }
    }
}
