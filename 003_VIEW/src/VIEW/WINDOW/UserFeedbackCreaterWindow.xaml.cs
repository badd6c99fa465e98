/*
 * Collects diagnostic files into a temp folder and zips them for a feedback report. The start
 * handler clears old output and starts a background watcher thread. It then launches two dxdiag
 * runs and a registry export as separate processes, and exports the Application event log
 * in-process, each writing into the Info subfolder. The watcher polls until one dxdiag text file
 * and both the event-log and registry files exist, or 20 seconds pass. It then zips the Info
 * folder, deletes the raw files, and sets the view model's page to 2 with the zip path, or to 3.
 * The page number also sets a window-size value on the view model.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using VIEWMODELS.VIEWMODEL;
using Debug = relive.CAverDebug.Debug;
using System.Runtime.Serialization.Json;
using Controllayer.USER_COLLECT_API;
using Microsoft.Win32;
using Controllayer;
using RECentral;
using Math = System.Math;
using System.Diagnostics;
using System.IO.Compression;

namespace VIEW.WINDOW
{
    /// <summary>
    /// UserFeedbackCreaterWindow.xaml 的互動邏輯
    /// </summary>
    public partial class UserFeedbackCreaterWindow : Window
    {
        /// <summary>
        /// These are filled once in the constructor: the report folder sits under the user's temp
        /// path, and its Info subfolder holds the raw files that get zipped.
        /// </summary>
        private String strTempFolder = "";
        private String strTargetFolder = "";
        private String strTargetInfoFolder = "";

        /// <summary>
        /// The watcher thread tests these exact paths, so each collector must write to the path it
        /// is given here.
        /// </summary>
        private String pathDxdiag = "";
        private String pathDxdiag2 = "";
        private String pathEvent = "";
        private String pathSetting = "";
        /// <summary>
        /// The zip is kept outside Info, so zipping Info never includes the zip itself, and the
        /// cleanup of raw files leaves it in place.
        /// </summary>
        private String pathZip = "";

        /// <summary>
        /// This holds the watcher from the latest start click, so a new click can stop it before
        /// the same files are cleared and reused.
        /// </summary>
        private Thread thread;

        UserFeedbackCreaterViewModel vm = new UserFeedbackCreaterViewModel();
        public UserFeedbackCreaterWindow()
        {
            InitializeComponent();
            DataContext = vm;

            strTempFolder = Path.GetTempPath();
            strTargetFolder = Path.Combine(strTempFolder, "RECentralReportDetial");
            strTargetInfoFolder = Path.Combine(strTargetFolder, "Info");

            pathDxdiag = Path.Combine(strTargetInfoFolder, "dxdiag.txt");
            pathDxdiag2 = Path.Combine(strTargetInfoFolder, "dxdiag2.txt");
            pathEvent = Path.Combine(strTargetInfoFolder, "temp.evtx");
            pathSetting = Path.Combine(strTargetInfoFolder, "setting.reg");
            pathZip = Path.Combine(strTargetFolder, "RECentralReport.zip");
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Screen-based scaling runs only while the main window's zoom is at most 1.0; at a
            // larger zoom the layout is left as it is.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }

            // Page 0 is the starting page, and its setter also sets the size value to 500.
            this.vm.nCurrentPage = 0;
        }

        private void OnbtnCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


        private void OnDragMove(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only after the mouse button is released, so the rescale uses
                // the screen where the window was dropped.
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1.0)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        private void OnStartClick(object sender, RoutedEventArgs e)
        {
            // Both folder levels must exist before any collector writes into Info.
            if (!Directory.Exists(strTargetFolder))
            {
                Directory.CreateDirectory(strTargetFolder);
            }

            if (!Directory.Exists(strTargetInfoFolder))
            {
                Directory.CreateDirectory(strTargetInfoFolder);
            }

            // Page 1 is shown while collecting, and its setter switches the size value to 200.
            this.vm.nCurrentPage = 1;
            // An earlier watcher is aborted here, so that it stops before its files are deleted
            // below.
            if (this.thread != null)
            {
                this.thread.Abort();
                this.thread = null;
            }

            // Leftovers from a previous run are removed first. Otherwise the watcher could see old
            // files and finish at once, and ZipFile.CreateFromDirectory throws if the zip already
            // exists.
            if (File.Exists(pathZip))
            {
                File.Delete(pathZip);
            }
            if (File.Exists(pathDxdiag))
            {
                File.Delete(pathDxdiag);
            }
            if (File.Exists(pathDxdiag2))
            {
                File.Delete(pathDxdiag2);
            }
            if (File.Exists(pathEvent))
            {
                File.Delete(pathEvent);
            }
            if (File.Exists(pathSetting))
            {
                File.Delete(pathSetting);
            }

            if (this.thread == null)
            {
                this.thread = new Thread(new ParameterizedThreadStart((o) =>
                {
                    try
                    {
                        // The 20-second limit is measured from this single timestamp, so the loop
                        // ends 20 seconds after it starts whether or not any file appears.
                        DateTime dtLastWriteTime = DateTime.Now;
                        while (true)
                        {
                            // The watcher polls every 500 ms, which gives about 40 checks before
                            // the limit.
                            Thread.Sleep(500);
                            if (DateTime.Now.Subtract(dtLastWriteTime).TotalSeconds >= 20)
                            {
                                break;
                            }
                            // Either dxdiag output counts, but the event-log file and the registry
                            // file are both required.
                            if (File.Exists(pathDxdiag) || File.Exists(pathDxdiag2))
                            {
                                if(File.Exists(pathEvent) && File.Exists(pathSetting))
                                {
                                    break;
                                }
                            }
                        }

                        // Even when every file is present, it waits 2 more seconds, because a file
                        // existing does not mean its writer has finished.
                        if (File.Exists(pathDxdiag) || File.Exists(pathDxdiag2))
                        {
                            if (File.Exists(pathEvent) && File.Exists(pathSetting))
                            {
                                Thread.Sleep(2000);
                            }
                        }
                    }
                    catch
                    {

                    }
                    try
                    {
                        // The same file test decides the outcome: success zips Info and shows page
                        // 2 with the zip path, while a missing file or any exception shows page 3.
                        if (File.Exists(pathDxdiag) || File.Exists(pathDxdiag2))
                        {
                            if (File.Exists(pathEvent) && File.Exists(pathSetting))
                            {
                                System.IO.Compression.ZipFile.CreateFromDirectory(strTargetInfoFolder, pathZip);

                                // The view-model properties are set through InvokeIfNecessary
                                // because this code runs on the watcher thread.
                                CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                                {
                                    vm.strZipFilePath = pathZip;
                                    vm.nCurrentPage = 2;
                                }));
                            }
                            else
                            {
                                CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                                {
                                    vm.nCurrentPage = 3;
                                }));
                            }
                        }
                        else
                        {
                            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                            {
                                vm.nCurrentPage = 3;
                            }));
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteException(ex);
                        CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                        {
                            vm.nCurrentPage = 3;
                        }));
                    }
                    // The raw files are deleted after every outcome, and only the zip, if one was
                    // made, remains; delete errors are ignored.
                    try
                    {
                        if (File.Exists(pathDxdiag))
                        {
                            File.Delete(pathDxdiag);
                        }
                        if (File.Exists(pathDxdiag2))
                        {
                            File.Delete(pathDxdiag2);
                        }
                        if (File.Exists(pathEvent))
                        {
                            File.Delete(pathEvent);
                        }
                        if (File.Exists(pathSetting))
                        {
                            File.Delete(pathSetting);
                        }
                    }
                    catch
                    {
                    }
                }));
                // As a background thread, the watcher does not keep the process alive when the app
                // exits.
                this.thread.IsBackground = true;
            }
            // The watcher starts before any collector, so its timer counts from before any output
            // exists.
            this.thread.Start();


            // dxdiag and regedit are started without waiting, while the event-log export below
            // runs synchronously on the UI thread inside this handler.
            ExcuteDialogFile(pathDxdiag, 0);
            ExcuteDialogFile(pathDxdiag2, 1);
            // These arguments select a window of one day back and event levels 1 through 2.
            ExportEventViewerLog(pathEvent, 0, 0, 1, 2);
            ExportRegEdit(pathSetting, @"HKEY_CURRENT_USER\Software\DorteRo");
        }
        /// <summary>
        /// Type 0 runs dxdiag from the system directory; any other type runs it through the Windows
        /// sysnative alias, which lets a 32-bit process reach the 64-bit copy. The /t switch writes
        /// a text report to filePath, and launch errors are swallowed.
        /// </summary>
        private void ExcuteDialogFile(string filePath, int type)
        {
            String paramS = "";
            if (type == 0)
            {
                try
                {
                    paramS = Path.Combine(Environment.SystemDirectory, "dxdiag.exe");
                    Execute(paramS, $"/t \"{filePath}\"", false);
                }
                catch (Exception ex)
                {
                }
            }
            else
            {
                try
                {
                    paramS = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Windows), @"sysnative\dxdiag.exe");
                    Execute(paramS, $"/t \"{filePath}\"", false);
                }
                catch (Exception ex)
                {
                }
            }
        }
        
        private void ExportRegEdit(string exportPath, string registryPath)
        {
            try
            {
                // Both paths are quoted so that spaces survive, giving arguments of the form /e
                // "…\setting.reg" "HKEY_CURRENT_USER\…", which makes regedit export that key to
                // the file.
                String filePath = "\""+exportPath + "\"";
                String regPath = "\"" + registryPath + "\"";
                String param = "/e " + filePath + " " + regPath;
                Execute("regedit.exe", param, false);
            }
            catch (Exception e){ Debug.WriteException(e); }
        }

        /// <summary>
        /// Only the first non-zero value among YearsAgo, MonthsAgo and DaysAgo is used. For
        /// example, (0,0,1) starts one day back, while (1,0,3) starts one year back and ignores the
        /// 3.
        /// </summary>
        private void ExportEventViewerLog(string filePath, int YearsAgo = 0, int MonthsAgo = 0, int DaysAgo = 0, int nMaxLevel = 5)
        {
            try
            {
                int parm_year = 0;
                int parm_month = 0;
                int parm_day = 0;

                if (YearsAgo != 0)
                {
                    parm_year = YearsAgo;
                }
                else if (MonthsAgo != 0)
                {
                    parm_month = MonthsAgo;
                }
                else if (DaysAgo != 0)
                {
                    parm_day = DaysAgo;
                }
                // The start time is converted to UTC because the query compares it against the
                // event's SystemTime, which is in UTC.
                var start = DateTime.Now.AddYears(-parm_year).AddMonths(-parm_month).AddDays(-parm_day).ToUniversalTime();
                var end = DateTime.UtcNow;
                Console.WriteLine(start.ToString("yyyy-MM-dd"));
                Console.WriteLine(end.ToString("hh:mm:ss"));

                string level = "";
                // This builds an OR list of levels: with nMaxLevel 2 it gives "Level=1 or
                // Level=2".
                for (int i = 1; i <= nMaxLevel; i++)
                {
                    level += "Level=" + i;
                    if (i + 1 <= nMaxLevel)
                    {
                        level += " or ";
                    }
                }

                // Any existing file at the target path is removed before exporting.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                // The XPath query selects Application events at those levels, skips two event IDs,
                // and bounds TimeCreated between start (.000Z) and end (.999Z) in 24-hour time.
                // The &gt; and &lt; are escapes because the query is XML.
                var LogQuery = "<QueryList> <Query Id=\"0\" Path=\"Application\"><Select Path=\"Application\">*[System[(" + level + ") " +
                     $"and (EventID!=2004 and EventID!=1008) and TimeCreated[@SystemTime&gt;='{start.ToString("yyyy-MM-dd")}T{start.ToString("HH:mm:ss")}.000Z' and @SystemTime&lt;='{end.ToString("yyyy-MM-dd")}T{end.ToString("HH:mm:ss")}.999Z']]]</Select> </Query> </QueryList>";

                var eventLog = new System.Diagnostics.Eventing.Reader.EventLogSession();
                // The true argument tolerates query errors, and the messages are rendered in the
                // current culture; any failure is swallowed, leaving no evtx file, so the watcher
                // ends on page 3.
                eventLog.ExportLogAndMessages("Application", System.Diagnostics.Eventing.Reader.PathType.LogName,
                                             LogQuery, filePath, true, System.Globalization.CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns true only after waiting for exit with no timeout, or with the result of
        /// WaitForExit when the timeout is positive. With bIsNeedWait false, as every caller here
        /// passes, it returns false right after starting. A launch failure is logged and also
        /// returns false.
        /// </summary>
        private bool Execute(string fullPath, string command, bool bIsNeedWait = true, int nTimeMilliseconds = -1, 
            bool bIsUseShellExecute = true, bool bIsCreateNoWindow = true)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fullPath;
                startInfo.Arguments = command;
                startInfo.UseShellExecute = bIsUseShellExecute;
                startInfo.CreateNoWindow = bIsCreateNoWindow;

                Process proces = new Process();
                proces.StartInfo = startInfo;
                proces.EnableRaisingEvents = true;

                proces.Start();

                if (bIsNeedWait && nTimeMilliseconds == -1)
                {
                    proces.WaitForExit();
                    return true;
                }
                else if (bIsNeedWait && nTimeMilliseconds > 0)
                {
                    return proces.WaitForExit(nTimeMilliseconds);
                }
            }
            catch (Exception ex) { Debug.WriteException(ex); }
            return false;
        }

        private void onOpenFolderClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Starting a folder path through the shell opens it in the file browser.
                Process.Start(strTargetFolder);
            }
            catch (Exception ex) { Debug.WriteException(ex); }
        }

        private void onOpenSupportUrlClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // This opens the support page in the default browser, and failures are only
                // logged.
                Process.Start("https://www.vendor.example/support/technical");
            }
            catch (Exception ex) { Debug.WriteException(ex); }
        }
    }

    /// <summary>
    /// This view model holds the page number, the zip path and a size value, and each setter raises
    /// its own change notification.
    /// </summary>
    public class UserFeedbackCreaterViewModel: ViewModel
    {
        private int m_nCurrentPage = 0;
        public int nCurrentPage 
        { 
            get 
            {
                return m_nCurrentPage;
            }
            set
            {
                this.m_nCurrentPage = value;
                // Page 1 gets size 200 and every other page gets 500. The size notification fires
                // before the page notification.
                if (this.m_nCurrentPage == 1)
                {
                    this.nAdjustWindowsSize = 200;
                }
                else
                {
                    this.nAdjustWindowsSize = 500;
                }

                OnPropertyChanged("nCurrentPage");
            } 
        }

        private string m_strZipFilePath = "";
        public string strZipFilePath
        {
            get
            {
                return m_strZipFilePath;
            }
            set
            {
                m_strZipFilePath = value;
                OnPropertyChanged("strZipFilePath");
            }
        }

        private int m_nAdjustWindowsSize = 500;
        public int nAdjustWindowsSize
        {
            get
            {
                return m_nAdjustWindowsSize;
            }
            set
            {
                m_nAdjustWindowsSize = value;
                OnPropertyChanged("nAdjustWindowsSize");
            }
        }

    }
}
