/*
 * Connects a WPF installer window to the WiX bootstrapper engine. Engine callbacks become bindable
 * properties, and button commands become engine requests. Detection callbacks set the update flags
 * and the installed or not-installed State, and DetectPackageComplete then picks the first page. A
 * command calls model.PlanAction, PlanComplete switches State to Applying and calls
 * model.ApplyAction, and ApplyComplete stores the result and switches State to Applied. The page
 * number, the detected versions and the install or update mode live in the shared Singleton. The
 * remaining properties hold install options, disk space and uninstall mode, and their setters
 * cascade into one another.
 */
using RECentral4_Installer.Modal;
using RECentral4_Installer.TOOL;
using RECentral4_Installer.View.WINDOWS;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Tools.CommandHelp;
using Tools.LanguageHelp;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using ErrorEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs;

namespace RECentral4_Installer.VIEWMODEL
{
    /// <summary>
    /// Every bindable setter calls the base OnPropertyChanged with the property name as a literal
    /// string. Renaming a property means updating that string, and every other setter that raises
    /// it, or the bound controls stop refreshing.
    /// </summary>
    public class InstallViewModel : ViewModel
    {
        /// <summary>
        /// Holds the id with the "packid:" prefix added by the PackageId setter. It is never the
        /// raw engine id.
        /// </summary>
        private string _packageId = string.Empty;

        /// <summary>
        /// Fixed version, exposed read-only through Version. Nothing in this class changes it.
        /// </summary>
        private Version _version = new Version("2.0.0.0");

        public ICommand InstallCommand { get; private set; }
        public ICommand UpdateInstallCommand { get; private set; }
        public ICommand UninstallCommand { get; private set; }
        public ICommand CancelCommand { get; private set; }
        public ICommand LaunchNewsCommand { get; private set; }
        private ICommand repairCommand;
        /// <summary>
        /// The command is created lazily on the first get and then reused. It can execute only
        /// while State is Present, so a repair is offered only after detection has found the main
        /// package installed.
        /// </summary>
        public ICommand RepairCommand
        {
            get
            {
                return repairCommand
                       ?? (repairCommand = new RelayCommand(param => model.PlanAction(LaunchAction.Repair),
                                                            param => this.State == InstallViewModel.InstallState.Present));
            }
        }
        /// <summary>
        /// Defaults to Initializing, the first enum member. Only the State setter should change it,
        /// because that setter also raises the dependent Enabled notifications.
        /// </summary>
        private InstallViewModel.InstallState state;
        public InstallViewModel.UpdateState updatestate;
        private string message;
        private BootstrapperApplicationModel model;
        /// <summary>
        /// A cancel flag separate from InstallState.Cancelled. ApplyProgress reads it to answer the
        /// engine's overall progress callback.
        /// </summary>
        private bool canceled;
        private string username;
        private int progress;
        private int cacheProgress;
        private int executeProgress;
        private int progressPhases = 1;
        // 預設是Installdown狀態
        private string _installText = "Uninstall";
        private bool _lableback = true;
        private string _repairText = "Repair";

        /// <summary>
        /// Written by the State setter as "Status: " plus the state name. Assigning an equal string
        /// raises no notification.
        /// </summary>
        public string Message
        {
            get { return this.message; }
            set
            {
                if (this.message != value)
                {
                    this.message = value;
                    this.OnPropertyChanged("Message");
                }
            }
        }

        /// <summary>
        /// Each real change rewrites Message and raises notifications for every Enabled property
        /// that is computed from State. Assigning the current value does nothing, so bindings are
        /// not refreshed.
        /// </summary>
        public InstallViewModel.InstallState State
        {
            get { return this.state; }
            set
            {
                if (this.state != value)
                {
                    this.state = value;
                    this.Message = "Status: " + this.state.ToString();
                    this.OnPropertyChanged("State");
                    this.OnPropertyChanged("CompleteEnabled");
                    this.OnPropertyChanged("ExitEnabled");
                    this.OnPropertyChanged("CancelEnabled");
                    this.OnPropertyChanged("InstallEnabled");
                    this.OnPropertyChanged("ProgressEnabled");
                    this.OnPropertyChanged("UninstallEnabled");
                }
            }
        }

        /// <summary>
        /// The setter stores "packid:" plus the value, so "Pkg" is read back as "packid:Pkg". Code
        /// that tests raw package ids must use the event arguments, as DetectPackageComplete does,
        /// and not this property.
        /// </summary>
        public string PackageId
        {
            get { return _packageId; }
            set
            {
                if (_packageId != value)
                {
                    _packageId = "packid:" + value;
                    OnPropertyChanged("PackageId");
                }
            }
        }

        /// <summary>
        /// Only a real change raises a notification. Its value is handed to the engine on the next
        /// progress callback.
        /// </summary>
        public Boolean Canceled
        {
            get { return this.canceled; }
            set
            {
                if (this.canceled != value)
                {
                    this.canceled = value;
                    this.OnPropertyChanged("Canceled");
                }
            }
        }

        public Version Version
        {
            get { return _version; }
        }


        /// <summary>
        /// Every assignment is pushed straight into the engine variable "Username" through the
        /// model, even when the value is unchanged. No change notification is raised.
        /// </summary>
        public string Username
        {
            get { return this.username; }

            set
            {
                this.username = value;
                this.model.SetBurnVariable("Username", this.username);
            }
        }

        /// <summary>
        /// Set to true after an uninstall has been planned and reset in ApplyComplete. While true,
        /// the Progress getter doubles the stored value.
        /// </summary>
        private bool isUnstalling = false;
        /// <summary>
        /// The getter scales the stored value during an uninstall. For example, a stored 30 reads
        /// as 60 while isUnstalling is true and as 30 otherwise. The setter stores the raw value
        /// unchanged.
        /// </summary>
        public int Progress
        {
            get
            {
                if (isUnstalling)
                {
                    return progress * 2;
                }

                return progress;
            }
            set
            {
                progress = value;
                this.OnPropertyChanged("Progress");
                this.OnPropertyChanged("Persent");
            }
        }



        /// <summary>
        /// The text is derived from the scaled Progress getter, so 30 during an uninstall shows
        /// "60%". The Progress setter raises this name, because the text has no setter of its own.
        /// </summary>
        public string Persent
        {
            get { return Progress + "%"; }
        }

        public String InstallText
        {
            get { return _installText; }
            set
            {
                _installText = value;
                this.OnPropertyChanged("InstallText");
            }
        }

        public String RepairText
        {
            get { return _repairText; }
            set
            {
                _repairText = value;
                this.OnPropertyChanged("RepairText");
            }
        }

        public Boolean LabelBack
        {
            get { return _lableback; }
            set
            {
                _lableback = value;
                this.OnPropertyChanged("LabelBack");
            }

        }

        // 以下為啟用/不啟用部分
        private String _installFollder = "";

        private string _spaceInfo = "所需空间200M 可用空间30G";

        private bool _isAgree = true;


        private bool _installEnabled;
        /// <summary>
        /// Computed from State on each read. The State setter raises InstallEnabled, so the binding
        /// updates whenever detection or apply changes the state.
        /// </summary>
        public bool InstallEnabled
        {
            get
            {
                return this.State == InstallViewModel.InstallState.NotPresent;
            }
        }

        private bool m_bIsCompleteInstallCheck = true;
        private InstallModeState m_eInstallModeState;
        /// <summary>
        /// The default matches m_nUnstallCheckBox = 2, which the nUnstallCheckBox setter maps to
        /// CompleteUninstall. The two fields start consistent.
        /// </summary>
        private InstallModeState m_eUninstallModeState = InstallModeState.CompleteUninstall;
        /// <summary>
        /// Uninstall option code: 2 means complete, 3 means custom and 4 means app-only. Other
        /// values leave the uninstall mode unchanged.
        /// </summary>
        private int m_nUnstallCheckBox = 2;
        private bool m_bIsVerifyCheck = true;
        private Visibility m_vMainInstallCheck;
        private Visibility m_vStartApVisibility = Visibility.Collapsed;
        private Visibility m_vRestartPcVisibility = Visibility.Collapsed;
        /// <summary>
        /// Default target folder. The space check and the remaining-space text read it through
        /// strInstallPath until the user picks another folder.
        /// </summary>
        private string m_strInstallPath = @"C:\Program Files\DorteRo";
        public long lDriverSize = 10137;
        /// <summary>
        /// Added to lInstallFileSize only while bIsMainAPCheck is true. It is compared directly
        /// with the remaining space that Tool.GetRemainSize reports, so both must use the same
        /// unit, and the display appends " KB".
        /// </summary>
        public long lInstaller = 614400;


        private bool m_bIsNeedShortCut = true;
        private bool m_bIsStartAP = true;
        private bool m_bIsNeedRestart = true;

        private bool bIsEnoughSize = true;

        /// <summary>
        /// Starts white and switches to red in the strRemainSize getter whenever the required size
        /// exceeds the free space.
        /// </summary>
        private Brush _foregroundColor = Tool.ConvertColor("#FFFFFFFF");
        private bool m_bIsComplete = false;
        private string m_strMisMessage = "";
        private int m_nPresent;
        private bool m_bIsGALicenseCheck;

        private bool m_bIsMainAPCheck = true;
        private bool m_bIsDriverCheck = true;
        private bool m_bUnInstallAPOnly = true;
        public Boolean IsAgree
        {
            get { return _isAgree; }
            set
            {
                _isAgree = value;
                this.OnPropertyChanged("IsAgree");
            }
        }
        /// <summary>
        /// Always true. No detection result affects it.
        /// </summary>
        public bool IsUpToDate
        {
            get { return true; }
        }

        /// <summary>
        /// Takes the model that wraps the engine. Every engine event subscription and every command
        /// is tied to this one model instance.
        /// </summary>
        public InstallViewModel(BootstrapperApplicationModel _model)
        {
            this.model = _model;
            // state already defaults to Initializing, so the State setter sees no change here:
            // Message stays unset and no notifications are raised.
            this.State = InstallViewModel.InstallState.Initializing;

            // Detection, plan, apply and error handlers are attached before the commands exist, so
            // engine callbacks can reach this object as soon as construction ends.
            this.WireUpEventHandlers();

            this.InstallCommand = new RelayCommand(param => this.model.PlanAction(LaunchAction.Install),
                                                   param => this.State == InstallViewModel.InstallState.NotPresent);
            // The flag is set after PlanAction returns. Progress doubling therefore applies to the
            // uninstall progress that follows, and ApplyComplete clears it.
            this.UninstallCommand = new RelayCommand(param =>
            {
                this.model.PlanAction(LaunchAction.Uninstall);
                isUnstalling = true;
            },
                                                     param => this.State == InstallViewModel.InstallState.Present);
            // While applying, cancel only marks the state. ExecutePackageBegin and
            // ExecutePackageComplete then return Cancel to the engine. In any other state the UI
            // dispatcher is shut down directly.
            this.CancelCommand = new RelayCommand(param =>
            {
                this.model.LogMessage("Cancelling...");

                if (this.State == InstallViewModel.InstallState.Applying)
                {
                    this.State = InstallViewModel.InstallState.Cancelled;
                }
                else
                {
                    Singleton.Dispatcher.InvokeShutdown();
                }
            },
                                                  param => this.State != InstallViewModel.InstallState.Cancelled);

            // Uses the same Install action as InstallCommand but is enabled only when the package
            // is already Present. Running an install over an existing installation is how this
            // path updates it.
            this.UpdateInstallCommand = new RelayCommand(param => this.model.PlanAction(LaunchAction.Install),
                                                         param => this.State == InstallViewModel.InstallState.Present);

            // These plan and progress handlers are attached here rather than in
            // WireUpEventHandlers. The subscription still completes during construction, before
            // any command can run.
            this.model.BootstrapperApplication.PlanBegin += new EventHandler<PlanBeginEventArgs>(PlanBegin);
            this.model.BootstrapperApplication.PlanPackageComplete += new EventHandler<PlanPackageCompleteEventArgs>(PlanPackageComplete);
            this.model.BootstrapperApplication.Progress += new EventHandler<ProgressEventArgs>(this.ApplyProgress);
            this.model.BootstrapperApplication.CacheComplete += new EventHandler<CacheCompleteEventArgs>(this.CacheComplete);
        }

        /// <summary>
        /// True only during Applying, so the progress view and the cancel button appear and
        /// disappear together with CancelEnabled.
        /// </summary>
        public bool ProgressEnabled
        {
            get { return this.State == InstallViewModel.InstallState.Applying; }
        }

        public bool UninstallEnabled
        {
            get { return this.State == InstallViewModel.InstallState.Present; }
        }

        public bool bIsLatestVersion { get; set; } // 判斷是否為最新版本


        public int nIsLatestVersion { get; set; } // 判斷是否為最新版本 -1 較老版本 0 等於版本 1 為較新版本

        private string _info; // 目前尚無使用


        /// <summary>
        /// bIsReDetectUpdate 為flag 檢查是否肯否detect 有很多就發很多次
        /// </summary>
        public bool bIsReDetectUpdate = false;

        private bool _step1 = false;
        private bool _step2 = false;
        /// <summary>
        /// Set by OnDetectRelatedMsiPackageEvent and read by DetectPackageComplete to choose page
        /// 0. Nothing in this class resets either flag.
        /// </summary>
        public bool UpdateEnabled_Major { get; set; }
        public bool UpdateEnabled_Minor { get; set; }
        /// <summary>
        /// CancelEnabled and ExitEnabled are exact complements. Only one of the two buttons is
        /// enabled at any time.
        /// </summary>
        public bool CancelEnabled
        {
            get { return this.State == InstallViewModel.InstallState.Applying; }
        }
        public bool ExitEnabled
        {
            get { return this.State != InstallViewModel.InstallState.Applying; }
        }

        /// <summary>
        /// Evaluates RepairCommand's CanExecute, so it is true exactly when State is Present.
        /// </summary>
        public bool RepairEnabled
        {
            get { return RepairCommand.CanExecute(this); }
        }

        public bool CompleteEnabled
        {
            get { return this.State == InstallViewModel.InstallState.Applied; }
        }
        /// <summary>
        /// Returns progressPhases, which starts at 1 and is not changed in this class.
        /// </summary>
        public Int32 Phases
        {
            get { return this.progressPhases; }
        }


        /// <summary>
        /// The normal order is Initializing, then Present or NotPresent after detection, then
        /// Applying after planning, then Applied after apply. CancelCommand can insert Cancelled
        /// while applying.
        /// </summary>
        public enum InstallState
        {
            Initializing,
            Present,
            NotPresent,
            Applying,
            Cancelled,
            Applied,
            Failed
        }

        public enum UpdateState
        {
            Unknown,
            Initializing,
            Checking,
            Current,
            Available,
            Failed
        }

        /// <summary>
        /// Wires up the event handlers that object used.
        /// </summary>
        private void WireUpEventHandlers()
        {
            // Each handler is added once per instance. If another InstallViewModel were built on
            // the same model, both instances would receive and act on every callback.
            this.model.BootstrapperApplication.DetectPackageComplete += new EventHandler<DetectPackageCompleteEventArgs>(this.DetectPackageComplete);
            this.model.BootstrapperApplication.PlanComplete += new EventHandler<PlanCompleteEventArgs>(this.PlanComplete);
            this.model.BootstrapperApplication.ApplyComplete += new EventHandler<ApplyCompleteEventArgs>(this.ApplyComplete);
            this.model.BootstrapperApplication.ApplyBegin += new EventHandler<ApplyBeginEventArgs>(this.ApplyBegin);
            this.model.BootstrapperApplication.ExecutePackageBegin += new EventHandler<ExecutePackageBeginEventArgs>(this.ExecutePackageBegin);
            this.model.BootstrapperApplication.ExecutePackageComplete += new EventHandler<ExecutePackageCompleteEventArgs>(this.ExecutePackageComplete);
            this.model.BootstrapperApplication.DetectRelatedMsiPackage += new EventHandler<DetectRelatedMsiPackageEventArgs>(this.OnDetectRelatedMsiPackageEvent);
            this.model.BootstrapperApplication.DetectForwardCompatibleBundle += new EventHandler<DetectForwardCompatibleBundleEventArgs>(this.OnDetectForwardCompatibleBundle);
            this.model.BootstrapperApplication.ExecuteProgress += new EventHandler<ExecuteProgressEventArgs>(this.OnExecuteProgress);
            this.model.BootstrapperApplication.ExecuteMsiMessage += new EventHandler<ExecuteMsiMessageEventArgs>(this.OnExecuteMsiMessage);
            this.model.BootstrapperApplication.CachePackageBegin += new EventHandler<CachePackageBeginEventArgs>(this.OnCachePackageBegin);
            this.model.BootstrapperApplication.DetectUpdate += new EventHandler<DetectUpdateEventArgs>(this.OnDetectUpdate);
            this.model.BootstrapperApplication.DetectRelatedBundle += new EventHandler<DetectRelatedBundleEventArgs>(this.OnDetectRelatedBundle);
            this.model.BootstrapperApplication.DetectMsiFeature += new EventHandler<DetectMsiFeatureEventArgs>(this.OnDetectMsiFeature);
            this.model.BootstrapperApplication.DetectUpdateComplete += new EventHandler<DetectUpdateCompleteEventArgs>(this.OnDetectUpdateComplete);
            this.model.BootstrapperApplication.Error += new EventHandler<ErrorEventArgs>(this.OnError);
        }

        private string GetSystemFolder()
        {
            // Returns only the drive part of the system directory. For example,
            // "C:\Windows\system32" gives "C:".
            return System.Environment.SystemDirectory.Substring(0, 2);
        }

        #region 監聽部分
        #region OnError

        /// <summary>
        /// Called when the bootstrapper application fails during embedded engine operation.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Additional arguments for the event.</param>
        protected void OnError(object sender, ErrorEventArgs args)
        {
            // Any exception raised while logging or showing the dialog is swallowed, so the
            // engine's error callback never throws back into the engine.
            try
            {
                Tool.DebugView("OnError Error occur=========================================+");
                Tool.DebugView("PackageId = " + args.PackageId);
                Tool.DebugView("ErrorType = " + Enum.GetName(typeof(ErrorType), args.ErrorType));
                Tool.DebugView("ErrorMessage = " + args.ErrorMessage);
                Tool.DebugView("ErrorCode = " + args.ErrorCode);
                Tool.DebugView("Error Result = " + Enum.GetName(typeof(Result), args.Result));

                // Extra error strings from the engine are written only to the debug log. They are
                // not shown in the dialog.
                foreach (string str in args.Data)
                {

                    Tool.DebugView("DataString = " + str);
                }


                Tool.DebugView("OnError Error occur=========================================-");
                // The title and the OK text come from the window's resource dictionary. A missing
                // key yields null, and the dialog is built anyway.
                String title = Singleton.View.TryFindResource("LAB_MSG_INSTALL_FAILED") as string;

                String strOK = Singleton.View.TryFindResource("LAB_OK") as string;
                MessageWindow winMsg = new MessageWindow(MessageWindow.MessageType.WARNING);
                winMsg.SetBtn(MessageWindow.ButtonNum.ONE, strOK);
                winMsg.SetTitle(title);
                winMsg.SetMessageContent(Enum.GetName(typeof(ErrorType), args.ErrorType) + " : " + args.ErrorMessage + "\r\nErrorCode :" + args.ErrorCode);

                // The main window becomes the dialog owner only when it exists and is active.
                // Otherwise the dialog opens without an owner.
                if (Singleton.View != null && Singleton.View.IsActive)
                {
                    winMsg.Owner = Singleton.View;
                }

                // Shown modally, so the installer cancel below runs only after the user closes the
                // dialog.
                winMsg.ShowDialogEx();


                // Every reported error ends the install after the message. The engine result in
                // args.Result is logged but not changed here.
                Tool.CancelInstaller();
            }
            catch
            {

            }

        }
        #endregion

        /// <summary>
        /// Only logs the status. Page selection does not wait for update detection.
        /// </summary>
        protected void OnDetectUpdateComplete(object sender, DetectUpdateCompleteEventArgs args)
        {
            Tool.DebugView("OnDetectUpdateComplete Status: " + args.Status.ToString());
        }

        protected void OnDetectMsiFeature(object sender, DetectMsiFeatureEventArgs args)
        {

        }

        protected void OnCachePackageBegin(object sender, CachePackageBeginEventArgs args)
        {

        }

        /// <summary>
        /// Only logs the version found by the update check. No state is changed.
        /// </summary>
        protected void OnDetectUpdate(object sender, DetectUpdateEventArgs args)
        {
            Tool.DebugView("OnDetectUpdate Version: " + args.Version.ToString());

        }


        /// <summary>
        /// 偵測Msi 封包是否已經存在
        /// </summary>
        public string strMisMessage
        {

            // Bound text showing the latest MSI message. OnExecuteMsiMessage writes it during
            // execution, and each write raises a notification.
            get { return m_strMisMessage; }
            set
            {
                m_strMisMessage = value;
                this.OnPropertyChanged("strMisMessage");
            }
        }

        /// <summary>
        /// Called during execute to relay MSI messages to the engine.  The engine will return messages it handles.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Additional arguments for the event.</param>
        protected void OnExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs args)
        {
            // These two exact message texts are replaced by a wait notice. Any other text is shown
            // as-is, so the user sees a neutral message whenever one of those two arrives.
            if (!(args.Message.ToString().Equals("1: 2 2: 0 ")) && !(args.Message.ToString().Equals("1: 2 2: 1 ")))
            {
                strMisMessage = args.Message.ToString();
            }
            else
            {
                strMisMessage = "Please wait a second......";
            }
            Tool.DebugView("OnExecuteMsiMessage Message: " + strMisMessage);
        }



        /// <summary>
        /// Called when download progress is sent from the engine.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="args">Additional arguments for the event.</param>
        protected void OnExecuteProgress(object sender, ExecuteProgressEventArgs args)
        {
            // The displayed percentage depends on the installer mode stored in Singleton. Install
            // and update place the engine's execute progress inside the range starting at 40.
            if (Singleton.eState == RECentralState.Update)
            {
                // In update mode the engine percentage is scaled by 1.2. For example,
                // OverallPercentage 50 gives (int)60.0 + 40 = 100.
                this.nPresent = (int)(args.OverallPercentage * 0.6 * 2) + 40;
            }
            else if (Singleton.eState == RECentralState.Install)
            {
                // In install mode the engine percentage is scaled by 0.6. For example, 50 gives 30
                // + 40 = 70, and 100 gives 60 + 40 = 100.
                this.nPresent = (int)(args.OverallPercentage * 0.6) + 40;
            }
            else
            {
                // In any other mode, such as uninstall, the engine percentage is shown unchanged.
                this.nPresent = args.OverallPercentage;
            }
        }

        // This Msi package return back status
        protected void OnDetectRelatedMsiPackageEvent(object sender, DetectRelatedMsiPackageEventArgs args)
        {
            // Locks on this instance, the same lock ApplyProgress takes, so flag and version
            // updates do not interleave with that handler.
            lock (this)
            {

                // A minor-update or major-upgrade relation sets its flag. Any other relation sets
                // neither flag, but the version fields below are still refreshed.
                if (args.Operation == RelatedOperation.MinorUpdate)
                {
                    UpdateEnabled_Minor = true;
                }
                else if (args.Operation == RelatedOperation.MajorUpgrade)
                {
                    UpdateEnabled_Major = true;
                }
                // Stores the version already installed in the shared Singleton, so other views can
                // read it.
                Singleton.strAlreadyExistInstallVersion = args.Version.ToString();
                // Compares the version being installed with the one found on the machine. The
                // result is stored for later decisions about whether the install may proceed.
                this.nIsLatestVersion = Tool.CompareVersionCanInstall(Singleton.strCurrentInstallVersion, args.Version.ToString());
                Tool.DebugView("OnDetectRelatedMsiPackageEvent UpdateEnabled_Minor: " + UpdateEnabled_Minor);
                Tool.DebugView("OnDetectRelatedMsiPackageEvent UpdateEnabled_Major: " + UpdateEnabled_Major);
            }
        }



        protected void OnDetectForwardCompatibleBundle(object sender, DetectForwardCompatibleBundleEventArgs args)
        {

        }


        #region Event監聽Command
        protected void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            // The setter stores the id with its prefix, so the logged value reads as "packid:"
            // plus the engine id.
            this.PackageId = e.PackageId;
            Tool.DebugView("DetectPackageComplete PackageId: " + this.PackageId);
            // Only the main package decides State. Detection of other packages still runs the page
            // logic below but leaves State as it was.
            if (e.PackageId.Equals("RECentralV4", StringComparison.Ordinal))
            {
                // Any engine state other than Present counts as NotPresent, which enables
                // InstallCommand.
                this.State = e.State == PackageState.Present ? InstallViewModel.InstallState.Present : InstallViewModel.InstallState.NotPresent;
                Tool.DebugView("DetectPackageComplete State: " + (e.State == PackageState.Present ? "Present" : "NotPresent"));
            }

            //判斷是否為 Installer 已經安裝
            Singleton.bIsDetectFinished = true;

            // Detection is marked finished before this check. A re-detect therefore updates State
            // and the shared flag but keeps the current page.
            if (bIsReDetectUpdate) return;

            //判斷是否為 Installer 已經安裝 // 假如是,則bypass InstallMode.xaml.cs 聆聽避免多次呼叫
            // 偵測到有安裝,但是版本大於當前版本者 不可安裝
            if (UpdateEnabled_Major || UpdateEnabled_Minor)
            {
                // A related older or newer install has priority over the Present check, so the
                // flow starts on page 0 even when the package is present.
                this.nCurrentPageNumber = 0;
            }
            else if (UninstallEnabled)
            {
                // An installed package with no related-version flag opens page 6. UninstallEnabled
                // is true only when State is Present.
                this.nCurrentPageNumber = 6;
            }
            else if (InstallEnabled)
            {
                // When State is still Initializing, which happens if this callback is for a
                // different package, none of these branches runs and the page is left unchanged.
                this.nCurrentPageNumber = 0;
            }
            //判斷是否為 Installer 已經安裝 0 代表IsntallMode  // 假如是,則bypass InstallMode.xaml.cs 聆聽避免多次呼叫

            Tool.DebugView("DetectPackageComplete nCurrentPageNumber: " + this.nCurrentPageNumber);

        }

        protected void OnDetectRelatedBundle(object sender, DetectRelatedBundleEventArgs args)
        {
            Tool.DebugView("OnDetectRelatedBundle Version: " + args.ToString());

        }

        private void PlanBegin(object sender, PlanBeginEventArgs e)
        {
            Tool.DebugView("PlanBegin -------------------------------------");
        }
        private void PlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            Tool.DebugView("PlanPackageComplete -------------------------------------");
        }

        /// <summary>
        /// Planning finishes here for every command. A cancel requested during planning shuts the
        /// UI down instead of applying.
        /// </summary>
        protected void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (this.State == InstallViewModel.InstallState.Cancelled)
            {
                Singleton.Dispatcher.InvokeShutdown();
            }
            else
            {
                // State must be Applying before ApplyAction is called, so the cancel checks in the
                // package callbacks and the Enabled bindings already see the apply phase.
                this.State = InstallViewModel.InstallState.Applying;
                this.model.ApplyAction();
                Tool.DebugView("PlanComplete -------------------------------------");
            }
        }

        protected void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            // Sets Applying again, since an apply can start without a PlanComplete from this
            // class. The assignment raises no notifications if the state is unchanged.
            this.State = InstallViewModel.InstallState.Applying;
            Tool.DebugView("ApplyBegin -------------------------------------");
            Tool.DebugView("ApplyBegin Result:" + (e).Result);
        }

        protected void ExecutePackageBegin(object sender, ExecutePackageBeginEventArgs e)
        {
            // Returning Cancel from this callback tells the engine not to run the package. This is
            // how CancelCommand stops an install that is already applying.
            if (this.State == InstallViewModel.InstallState.Cancelled)
            {
                e.Result = Result.Cancel; // stop the installation.
            }

            Tool.DebugView("ExecutePackageBegin -------------------------------------");
            Tool.DebugView("ExecutePackageBegin Result:" + (e).Result);


        }

        private void CacheComplete(object sender, CacheCompleteEventArgs e)
        {
        }

        protected void ExecutePackageComplete(object sender, ExecutePackageCompleteEventArgs e)
        {
            // Also cancels after a package finishes, so a cancel that arrives during a package
            // stops the packages after it.
            if (this.State == InstallViewModel.InstallState.Cancelled)
            {
                e.Result = Result.Cancel; // stop the installation.
            }
            Tool.DebugView("ExecutePackageComplete Result:" + (e).Result);
            Tool.DebugView("ExecutePackageComplete -------------------------------------");


        }

        protected void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            // Stores the engine's final status in the model for later use. State moves to Applied
            // whatever that status is.
            this.model.FinalResult = e.Status;//成功失敗回傳值
            this.State = InstallViewModel.InstallState.Applied;
            // Reset so a later read of Progress is no longer doubled.
            isUnstalling = false;

            Tool.DebugView("ApplyComplete Result:" + (e).Result);
            Tool.DebugView("ApplyComplete -------------------------------------");

        }
        private void ApplyProgress(object sender, ProgressEventArgs e)
        {
            // The answer follows Canceled, not State. Only setting Canceled makes this callback
            // return Cancel.
            lock (this)
            {
                e.Result = this.Canceled ? Result.Cancel : Result.Ok;
            }
        }
        #endregion
        #endregion

        #region 暫時讓PaagControl呼叫用
        /// <summary>
        /// 解除安裝頁
        /// </summary>
        /// <returns></returns>
#pragma warning disable CS0108 // 'InstallViewModel.nCurrentPageNumber' hides inherited member 'ViewModel.nCurrentPageNumber'. Use the new keyword if hiding was intended.
        public int nCurrentPageNumber { get { return Singleton.nCurrentPageNumber; } set { Singleton.nCurrentPageNumber = value; if (value == 4 || value == 7) { bCanClose = false; } else { bCanClose = true; } OnPropertyChanged("nCurrentPageNumber"); } }
#pragma warning restore CS0108 // 'InstallViewModel.nCurrentPageNumber' hides inherited member 'ViewModel.nCurrentPageNumber'. Use the new keyword if hiding was intended.

        #endregion

        #region 列舉型別





        /// <summary>
        /// Written by bIsCompleteInstallCheck. Until that setter first runs, it holds the default
        /// value of InstallModeState.
        /// </summary>
        public InstallModeState eInstallModeState { get { return m_eInstallModeState; } set { m_eInstallModeState = value; OnPropertyChanged("eInstallModeState"); } }

        /// <summary>
        /// The checkbox maps directly to the mode: checked gives CompleteInstall and unchecked
        /// gives CustomInstall. eInstallModeState is raised twice, once by its own setter and once
        /// here.
        /// </summary>
        public bool bIsCompleteInstallCheck
        {
            get { return m_bIsCompleteInstallCheck; }
            set
            {
                m_bIsCompleteInstallCheck = value;
                if (m_bIsCompleteInstallCheck)
                {
                    eInstallModeState = InstallModeState.CompleteInstall;
                }
                else
                {
                    eInstallModeState = InstallModeState.CustomInstall;
                }
                OnPropertyChanged("bIsCompleteInstallCheck");
                OnPropertyChanged("eInstallModeState");
            }
        }

        public InstallModeState eUninstallModeState { get { return m_eUninstallModeState; } set { m_eUninstallModeState = value; OnPropertyChanged("eUninstallModeState"); } }
        /// <summary>
        /// Maps the code to an uninstall mode, for example 3 gives CustomUninstall. Any other value
        /// keeps the previous mode but is still stored and notified.
        /// </summary>
        public int nUnstallCheckBox
        {
            get { return m_nUnstallCheckBox; }
            set
            {
                m_nUnstallCheckBox = value;
                if (m_nUnstallCheckBox == 2)
                {
                    eUninstallModeState = InstallModeState.CompleteUninstall;
                }
                else if (m_nUnstallCheckBox == 3)
                {
                    eUninstallModeState = InstallModeState.CustomUninstall;

                }
                else if (m_nUnstallCheckBox == 4)
                {
                    eUninstallModeState = InstallModeState.ApOnlyUninstall;
                }
                OnPropertyChanged("nUnstallCheckBox");
            }
        }
        public bool bIsVerifyCheck { get { return m_bIsVerifyCheck; } set { m_bIsVerifyCheck = value; OnPropertyChanged("bIsVerifyCheck"); } }



        /// <summary>
        /// Recomputed on every read from the free space and the two selections. For example, with
        /// the main app selected and free space below lInstaller, it returns false. With only the
        /// driver selected, the required size is 0, so only the selection check applies.
        /// </summary>
        public bool bIsNextEnble
        {
            get
            {
                //判斷 RemainSize 是否有足夠的空間
                long RemainSize = Tool.GetRemainSize(strInstallPath);
                if (lInstallFileSize > RemainSize)
                {
                    return false;
                }
                //各兩個選項皆未opt-in,則禁止安裝
                if (!this.bIsMainAPCheck && !this.bIsDriverCheck)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// RECentral 已安裝附加選項核選方框
        /// </summary>
        public Visibility vMainInstallCheck
        {
            get
            {
                return m_vMainInstallCheck;
            }
            set
            {
                m_vMainInstallCheck = value;
                // Hiding the main-app options also hides the auto-start and restart options, which
                // through their setters clears bIsStartAP and bIsNeedRestart, and it turns off
                // shortcut creation. Showing them again restores none of these.
                if (m_vMainInstallCheck != Visibility.Visible)
                {
                    vStartApVisibility = Visibility.Collapsed;
                    vRestartPcVisibility = Visibility.Collapsed;
                    bIsNeedShortCut = false;
                }
                OnPropertyChanged("vMainInstallCheck");
            }
        }

        /// <summary>
        /// 添加自動啟動程式
        /// </summary>
        public Visibility vStartApVisibility
        {
            get
            {
                return this.m_vStartApVisibility;
            }
            set
            {
                this.m_vStartApVisibility = value;
                // Keeps bIsStartAP equal to whether the option is visible. Hiding the option
                // always turns auto-start off, and showing it turns auto-start back on.
                bIsStartAP = this.m_vStartApVisibility == Visibility.Visible ? true : false;
                OnPropertyChanged("vStartApVisibility");
            }
        }

        /// <summary>
        /// 要求重新啟動按鈕
        /// </summary>
        public Visibility vRestartPcVisibility
        {
            get
            {
                return this.m_vRestartPcVisibility;
            }
            set
            {
                this.m_vRestartPcVisibility = value;
                // Keeps bIsNeedRestart equal to the option's visibility, in the same way as the
                // auto-start option.
                bIsNeedRestart = this.m_vRestartPcVisibility == Visibility.Visible ? true : false;
                OnPropertyChanged("vRestartPcVisibility");
            }
        }

        public string strRevLicense
        {
            // Looked up in the window's resources on every read. The result is null if the key is
            // missing.
            get { return Singleton.View.TryFindResource("LAB_REVIEW_LICENSE") as string; }
        }

        public string strInstallWelcome
        {
            get { return Singleton.View.TryFindResource("LAB_MSG_INSTALL_WELCOME") as string; }
        }

        public bool bIsGALicenseCheck { get { return m_bIsGALicenseCheck; } set { m_bIsGALicenseCheck = value; OnPropertyChanged("bIsGALicenseCheck"); } }


        public bool bIsNONCheck { get { return m_bIsNONCheck; } set { m_bIsNONCheck = value; OnPropertyChanged("bIsNONCheck"); } }

        private bool m_bIsNONCheck = false;


        /// <summary>
        /// Changing the path raises strRemainSize so the bound text re-reads free space for the new
        /// location. That getter also refreshes the color and the Next button.
        /// </summary>
        public string strInstallPath
        {
            get
            {
                return m_strInstallPath;
            }
            set
            {
                m_strInstallPath = value;
                OnPropertyChanged("strInstallPath");
                OnPropertyChanged("strRemainSize");
            }
        }

        /// <summary>
        /// 顯示剩餘空白窗格
        /// </summary>
        public string strRemainSize
        {
            get
            {

                // This getter has side effects: each read measures free space, sets
                // ForegroundColor and raises bIsNextEnble. Any refresh of the space text also
                // refreshes the color and the Next state.
                long RemainSize = Tool.GetRemainSize(strInstallPath);
                long _InstallFileSize = lInstallFileSize;

                if (_InstallFileSize > RemainSize)
                {
                    // Red marks the case where the selected components need more space than is
                    // free at strInstallPath.
                    ForegroundColor = Tool.ConvertColor("#FFFF0000");
                }
                else
                {
                    ForegroundColor = Tool.ConvertColor("#FFFFFFFF");
                }

                OnPropertyChanged("bIsNextEnble");

                // 轉換千分位
                return Tool.AddCommas2Integer(RemainSize) + " KB";
            }
        }


        /// <summary>
        /// 執行串流器
        /// </summary>
        ///<param name="strSePath"></param>
        public void RunStreamEngineInstall(string strSePath, bool bSilent = false)
        {
            // A blank path or a missing file skips the run silently. The registry is not touched
            // in that case.
            if (string.IsNullOrWhiteSpace(strSePath)) return;
            if (File.Exists(strSePath))
            {
                // The key is opened writable in both modes but only written in silent mode. It is
                // null if the key does not exist.
                RegistryKey rkHKCU = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\DorteRo\\StreamEngines", true);

                if (bSilent)
                {
                    // Silent mode creates the key when it is missing, so the flag can always be
                    // written before the setup runs.
                    if (rkHKCU == null)
                    {
                        rkHKCU = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE\\DorteRo\\StreamEngines");
                    }

                    if (rkHKCU != null)
                    {
                        rkHKCU.SetValue("silentinstall", "1");
                    }
                }

                // Runs the setup through Tool.ExecuteFile. Its return value only decides whether a
                // log line is written, and the flag cleanup below runs either way.
                if (Tool.ExecuteFile(strSePath, true))
                {
                    Tool.DebugView("RunDriverInstall, driver process finished.");
                }

                //安裝完畢之後立即移除silentinstall值
                try
                {
                    // The flag is removed after the run. Any failure to delete it is ignored, so
                    // it may stay set.
                    if (bSilent && rkHKCU != null)
                    {
                        rkHKCU.DeleteValue("silentinstall");
                    }
                }
                catch
                { }
            }


        }

        /// <summary>
        /// 執行驅動程式
        /// </summary>
        public void RunDriverInstall(string strDriverPath)
        {
            // Does nothing unless the driver option is selected. A blank path or a missing file is
            // also skipped without error.
            if (!this.bIsDriverCheck) return;
            if (string.IsNullOrWhiteSpace(strDriverPath)) return;

            if (File.Exists(strDriverPath))
            {
                if (Tool.ExecuteFile(strDriverPath, true))
                {
                    Tool.DebugView("RunDriverInstall, driver process finished.");
                }
            }


        }


        /// <summary>
        /// 先判斷是否有安裝驅動,再填入安裝檔案大小
        /// </summary>
        public long lInstallFileSize
        {
            get
            {
                // Only the main application counts toward the required size. For example, with
                // bIsMainAPCheck true the result is lInstaller, and with it false the result is 0
                // even if the driver is selected.
                long nSize = 0;

                if (bIsMainAPCheck) nSize += lInstaller;

                return nSize;
            }
        }


        /// <summary>
        /// Formats lInstallFileSize with thousands separators and a " KB" suffix. Setters that
        /// change the selection raise this name.
        /// </summary>
        public string strInstallFileSize
        {
            get
            {
                return Tool.AddCommas2Integer(lInstallFileSize) + " KB";
            }
        }

        /// <summary>
        /// 安裝百分比
        /// </summary>
        public int nPresent
        {
            // Progress value set by OnExecuteProgress. Each write raises a notification, even when
            // the value is unchanged.
            get { return m_nPresent; }
            set
            {
                m_nPresent = value;
                OnPropertyChanged("nPresent");
            }
        }

        /// <summary>
        /// 捷徑建立判斷
        /// </summary>
        public bool bIsNeedShortCut
        {
            get { return m_bIsNeedShortCut; }
            set
            {
                m_bIsNeedShortCut = value;
                OnPropertyChanged("bIsNeedShortCut");
            }
        }

        /// <summary>
        /// 自動啟動判斷
        /// </summary>
        public bool bIsStartAP
        {
            get { return m_bIsStartAP; }
            set
            {
                m_bIsStartAP = value;
                OnPropertyChanged("bIsStartAP");
            }
        }

        /// <summary>
        /// 是否需要重新啟動
        /// </summary>
        public bool bIsNeedRestart
        {
            get { return m_bIsNeedRestart; }
            set
            {
                m_bIsNeedRestart = value;
                OnPropertyChanged("bIsNeedRestart");
            }
        }

        /// <summary>
        /// 磁碟空間顏色 -紅色表示空間不足
        /// </summary>

        public Brush ForegroundColor
        {
            // Written from the strRemainSize getter, so the color updates only when the space text
            // is read.
            get { return _foregroundColor; }
            set
            {
                _foregroundColor = value;
                OnPropertyChanged("ForegroundColor");
            }
        }
        /// <summary>
        /// 安裝/解除安裝完成畫面控制
        /// </summary>
        public bool bIsComplete
        {
            get
            {
                return m_bIsComplete;
            }
            set
            {
                m_bIsComplete = value;
                OnPropertyChanged("bIsComplete");
            }
        }







        /// <summary>
        /// 安裝RECentral4.exe附加選項  一般安裝
        /// </summary>
        public bool bIsMainAPCheck
        {
            get { return m_bIsMainAPCheck; }
            set
            {
                // Unchecking collapses the main-app options, which cascades through
                // vMainInstallCheck. The size, space and Next bindings are then refreshed because
                // the required size depends on this flag.
                this.m_bIsMainAPCheck = value;
                if (!m_bIsMainAPCheck)
                {
                    this.vMainInstallCheck = Visibility.Collapsed;
                }

                OnPropertyChanged("bIsMainAPCheck");
                OnPropertyChanged("bIsNextEnble");
                OnPropertyChanged("strInstallFileSize");
                OnPropertyChanged("strRemainSize");
            }
        }

        /// <summary>
        /// 安裝RECentralDriver.exe附加選項
        /// </summary>
        public bool bIsDriverCheck
        {
            get { return m_bIsDriverCheck; }
            set
            {
                // The driver does not add to lInstallFileSize. The size notifications keep the
                // bindings in step, and bIsNextEnble changes because at least one component must
                // stay selected.
                this.m_bIsDriverCheck = value;
                OnPropertyChanged("bIsDriverCheck");
                OnPropertyChanged("bIsNextEnble");
                OnPropertyChanged("strInstallFileSize");
                OnPropertyChanged("strRemainSize");
            }

        }


        /// <summary>
        /// GC510 選項
        /// </summary>
        private Visibility m_vGC510Visibility = Visibility.Visible;

        public Visibility vGC510Visibility
        {
            get
            {
                return m_vGC510Visibility;
            }
            set
            {
                m_vGC510Visibility = value;
                OnPropertyChanged("vGC510Visibility");

            }
        }
        #endregion


        #region UninstallModeCheckBox 移除模式




        /// <summary>
        /// 是否顯示checkbox 隱藏的條件為正在安裝AP
        /// </summary>
        /// <returns>checkbox 可視狀態</returns>
        private Visibility m_vDriverCheckVisibility = Visibility.Visible;
        public Visibility vDriverCheckVisibility
        {
            get
            {
                return m_vDriverCheckVisibility;
            }
            set
            {
                // Collapsing the driver option also deselects the driver, so a hidden option
                // cannot be installed. Showing it again leaves the selection off.
                m_vDriverCheckVisibility = value;
                if (m_vDriverCheckVisibility == Visibility.Collapsed)
                {
                    bIsDriverCheck = false;
                }
                OnPropertyChanged("vDriverCheckVisibility");
            }
        }


        /// <summary>
        /// 是否是完整移除GC510 AP
        /// </summary>
        /// <returns></returns>
        private bool m_bUnInstallALL;
        public bool bUnInstallALL
        {
            get
            {
                return m_bUnInstallALL;
            }
            set
            {
                // Choosing this option sets the uninstall code to 2, which selects
                // CompleteUninstall. Clearing it leaves the mode as it was.
                m_bUnInstallALL = value;
                if (value)
                {
                    nUnstallCheckBox = 2;
                }
                OnPropertyChanged("bUnInstallALL");
            }
        }

        /// <summary>
        /// 是否是移除僅有AP,不含settings
        /// </summary>
        /// <returns></returns>
        public bool bUnInstallAPOnly
        {
            get
            {
                return m_bUnInstallAPOnly;
            }
            set
            {
                // Choosing this option sets the uninstall code to 4, which selects
                // ApOnlyUninstall. Clearing it changes nothing.
                m_bUnInstallAPOnly = value;
                if (value)
                {
                    nUnstallCheckBox = 4;
                }
                OnPropertyChanged("bUnInstallAPOnly");
            }
        }

        /// <summary>
        /// 是否是移除僅有AP,不含settings
        /// </summary>
        /// <returns></returns>
        private bool m_bUnInstallAPOnlyWithoutSetting;
        public bool bUnInstallAPOnlyWithoutSetting
        {
            get
            {
                return m_bUnInstallAPOnlyWithoutSetting;
            }
            set
            {
                // Maps to the same code 4 as bUnInstallAPOnly, so both options give the
                // ApOnlyUninstall mode.
                m_bUnInstallAPOnlyWithoutSetting = value;
                if (value)
                {
                    nUnstallCheckBox = 4;
                }
                OnPropertyChanged("bUnInstallAPOnlyWithoutSetting");
            }
        }

        /// <summary>
        /// 是否是自訂下列移除
        /// </summary>
        /// <returns></returns>
        private bool m_bUnInstallSelectDriver;
        public bool bUnInstallSelectDriver
        {
            get
            {
                return m_bUnInstallSelectDriver;
            }
            set
            {
                // Choosing this option sets the uninstall code to 3, which selects
                // CustomUninstall.
                m_bUnInstallSelectDriver = value;
                if (value)
                {
                    nUnstallCheckBox = 3;
                }
                OnPropertyChanged("bUnInstallSelectDriver");
            }
        }

        private bool m_bIsSelectDriverEnable = true;
        public bool bIsSelectDriverEnable
        {
            get
            {
                return m_bIsSelectDriverEnable;
            }
            set
            {
                m_bIsSelectDriverEnable = value;
                OnPropertyChanged("bIsSelectDriverEnable");
            }
        }

        private bool m_bCanClose = true;
        public bool bCanClose
        {
            get
            {
                return m_bCanClose;
            }
            set
            {
                // The nCurrentPageNumber setter also writes this flag: pages 4 and 7 set it to
                // false, and any other page sets it to true.
                m_bCanClose = value;
                OnPropertyChanged("bCanClose");
            }
        }
        #endregion

    }

}
