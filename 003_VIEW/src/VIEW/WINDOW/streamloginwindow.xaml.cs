/*
 * Code-behind for a modal dialog where the user picks a streaming service, logs in, and then
 * saves, leaves or logs out of a stream profile. Nearly all state lives in a StreamLoginViewModel
 * that the constructor builds from the device name, a profile and an add/edit category. On load
 * the window binds a fresh routed command from the view model to OnButtonClickCommand, subscribes
 * to the network-up application event, sets the data context and marks the main window as modal;
 * unload undoes each of these. The leave, save and logout paths set eWindowDialogResult before
 * they close the window, so the caller can read the outcome afterwards. While the main window is
 * not zoomed in, the layout is re-scaled to the screen after load, resize, drag and
 * display-setting changes.
 */
using HCControlLibrary;
using InfoTracker;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using Controllayer.REGISTRY.STRUCTURE;
using VIEW.USER_CONTROL;
using Microsoft.Win32;
using System.Diagnostics;

namespace VIEW.WINDOW
{
    /// <summary>
    /// StreamLoginWindow.xaml 的互動邏輯
    /// </summary>
    public partial class StreamLoginWindow : Window
    {

        #region PrivateMemberVariable
        /// <summary>
        /// Created once in the constructor and never replaced, so every handler and the XAML
        /// bindings share this one instance.
        /// </summary>
        private StreamLoginViewModel m_vmStreamLogin;

        private StreamProfileViewModel m_vmStreamProfile;

        /// <summary>
        /// Read-only access to the view model, which is also used as the DataContext between load
        /// and unload.
        /// </summary>
        public StreamLoginViewModel ViewModel
        {
            get { return m_vmStreamLogin; }
        }
        #endregion

        #region SystemEvents
        /// <summary>
        /// Starts at 1, so the default value 0 of eWindowDialogResult matches no member until one
        /// of the closing paths assigns it.
        /// </summary>
        public enum WindowDialogResult
        {
            DONE = 1,
            CANCEL,
            DELETE
        }

        /// <summary>
        /// Raised by Windows when monitors or resolution change; only re-scales while the main
        /// window's zoom factor is 1 or less, the same rule used after load, drag and resize.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            //Only in the unzoom in/out statement, we need to ReScaled the windows
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                // We'll re-scale if its not zoomed
                CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout);
            }
        }
        #endregion


        #region PublicEnumProperty

        /// <summary>
        /// Read by the caller after ShowDialog returns: DONE from Done, CANCEL from
        /// LeaveDialogWarnMsg, DELETE from the logout confirmation or the instance profile removal.
        /// </summary>
        public WindowDialogResult eWindowDialogResult { get; set; }

        /// <summary>
        /// Stored here, but LeaveDialogWarnMsg checks the category through the view model instead.
        /// </summary>
        private StreamLoginViewModel.WindowCategory eWindowCategory { get; set; }

        #endregion

        #region public member function

        /// <summary>
        /// Chooses the profile to edit, then builds the view model; bindings, events and the data
        /// context are wired later in OnLoaded, not here.
        /// </summary>
        public StreamLoginWindow(string _strDeviceDisplayName, CREG_USER_PROFILE _cUserProfile, StreamLoginViewModel.WindowCategory _eWindowCategory, bool _bIsScreenCapture)
        {
            CAVerDebug.Log("+");
            InitializeComponent();
            eWindowCategory = _eWindowCategory;
            CREG_USER_PROFILE userProfile = null;

            // ADD_STATE starts from a blank profile, EDIT_STATE uses the caller's profile, and any
            // other category leaves userProfile null.
            switch (_eWindowCategory)
            {
                case StreamLoginViewModel.WindowCategory.ADD_STATE:
                    userProfile = new CREG_USER_PROFILE(false);
                    // A new profile takes the default quality stored for this device display name,
                    // converted from the registry value to the STREAM_QUALITY enum.
                    userProfile.eStreamQuality = (Controllayer.STREAM_QUALITY)CRegistryManager.Singleton.RegDeviceInfo.GetDefaultQuality(_strDeviceDisplayName);
                    break;
                case StreamLoginViewModel.WindowCategory.EDIT_STATE:
                    userProfile = _cUserProfile;
                    break;
            }

            // Covers both an unrecognized category and EDIT_STATE with a null _cUserProfile, so
            // the view model always receives a profile.
            if (userProfile == null)
            {
                userProfile = new CREG_USER_PROFILE(false);
            }
            m_vmStreamLogin = new StreamLoginViewModel(_strDeviceDisplayName, userProfile, _eWindowCategory, _bIsScreenCapture);

            // Subscribed in the constructor and removed in OnUnloaded; since SystemEvents is
            // static, the window stays referenced until that removal runs.
            SystemEvents.DisplaySettingsChanged += new System.EventHandler(SystemEvents_DisplaySettingsChanged);
            CAVerDebug.Log("-");
        }


        /// <summary>
        /// Runs the setup that OnUnloaded reverses: command binding, the network-up event, the data
        /// context and the modal flag on the main window.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            InitBinding(true);
            RegAPEvent(true);
            // Set after InitBinding so the new ButtonClickCommand already exists when the XAML
            // bindings read it from the view model.
            this.DataContext = ViewModel;
            // The tag editor is filled by hand from the view model rather than bound; Done copies
            // it back before saving.
            richtbxTags.SetTagsString(ViewModel.Tags);
            // Paired with the false call in OnUnloaded, so the main window's modal state covers
            // exactly the lifetime of this dialog.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);

            //Only in the unzoom in/out statement, we need to ReScaled the windows
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                // We'll re-scale if its not zoomed
                CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout);
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Mirrors OnLoaded step for step and also detaches the display-settings handler added in
        /// the constructor.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            CAVerDebug.Log("+");
            InitBinding(false);
            RegAPEvent(false);
            this.DataContext = null;
            // Removing a newly created delegate works because delegates compare equal by target
            // and method, so this detaches the constructor's handler.
            SystemEvents.DisplaySettingsChanged -= new System.EventHandler(SystemEvents_DisplaySettingsChanged);
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// With true, creates a new routed command on the view model and binds it to
        /// OnButtonClickCommand; with false, clears every command binding on the window, not just
        /// this one.
        /// </summary>
        private void InitBinding(bool _bInit)
        {
            CAVerDebug.Log("+");
            if (_bInit)
            {
                // A new command object is made on each load, so any binding made to an earlier
                // instance no longer reaches this window.
                this.ViewModel.ButtonClickCommand = new System.Windows.Input.RoutedCommand();
                CommandBinding CMData = new CommandBinding(this.ViewModel.ButtonClickCommand, new ExecutedRoutedEventHandler(this.OnButtonClickCommand));
                this.CommandBindings.Add(CMData);
            }
            else
            {
                this.CommandBindings.Clear();
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// DragMove returns only after the mouse button is released, so the re-scale below uses the
        /// position where the window was dropped.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            CAVerDebug.Log("+");
            if (null != sender)
            {
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    // We'll re-scale if its not zoomed
                    CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout);
                }
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Dispatches on a long command parameter from 1 to 7: 1 logs in, 2 asks before leaving, 5
        /// saves, 6 confirms logout, 7 calls NextOrBack(false). Values 3 and 4 pass the range check
        /// but match no case and do nothing.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            CAVerDebug.Log("+");


            if (e.Equals(null) && e.Parameter.Equals(null))
            {
                return;
            }

            // Only boxed long values are handled, so a parameter of another type, such as an int
            // or a string, is ignored.
            if (e.Parameter is long && (long)e.Parameter <= 0x07 && (long)e.Parameter >= 0x01)
            {
                switch ((long)e.Parameter)
                {
                    case 0x01:
                        // When the selected service's Tag converts to 1, login starts without the
                        // IsReadyToLogin check that every other service must pass first.
                        if (1 == Convert.ToInt32(ViewModel.cbbxStreamService.Tag))
                        {
                            ViewModel.Login();
                        }
                        else
                        {
                            if (ViewModel.IsReadyToLogin())
                            {                                
                                ViewModel.Login();
                            }
                        }
                        break;
                    case 0x02:
                        LeaveDialogWarnMsg();
                        break;
                    case 0x05:
                        Done();
                        break;
                    case 0x06:
                        {
                            // Shows a two-button warning owned by this window; only a LEFT or
                            // CENTER result closes the dialog with DELETE, and any other result
                            // leaves it open.
                            MessageWindow dialog = new MessageWindow(MessageWindow.MessageType.WARNING);
                            string strTitle = Application.Current.TryFindResource("LAB_STREAM_LOGOUT").ToString();
                            dialog.SetTitle(strTitle);
                            string strContext = Application.Current.TryFindResource("LAB_MSG_STREAM_LOGOUT").ToString();
                            dialog.SetMessageContent(strContext, "");
                            string strOK = Application.Current.TryFindResource("LAB_OK").ToString();
                            string strCancel = Application.Current.TryFindResource("LAB_CANCEL").ToString();
                            dialog.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strOK);
                            dialog.Owner = this;
                            MessageWindow.Button result = dialog.ShowDialogEx();
                            if (MessageWindow.Button.LEFT == result || MessageWindow.Button.CENTER == result)
                            {
                                eWindowDialogResult = WindowDialogResult.DELETE;
                                this.Close();
                            }
                            break;
                        }
                    case 0x07:
                        ViewModel.NextOrBack(false);
                        break;

                }
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Logs in to a given service without the user choosing it, then shows this window modally
        /// only in some cases. Any exception is caught and dropped, so a caller sees neither the
        /// error nor the window.
        /// </summary>
        public void LoginWithoutSelect(Controllayer.STREAM_SERVICE service, Window owner, string strAccount = "asd", string strPassword = "asd")
        {
            try
            {
                // Selects the service whose Tag equals the requested enum value; if none matches,
                // cbbxStreamService becomes null.
                ViewModel.cbbxStreamService = ViewModel.obcStreamService.FirstOrDefault(x => ((Controllayer.STREAM_SERVICE)x.Tag) == service);
                // Only RTMP_CUSTOM takes the account and password arguments; for other services
                // these parameters are ignored.
                if (service == Controllayer.STREAM_SERVICE.RTMP_CUSTOM)
                {
                    ViewModel.strPassword = strPassword;
                    ViewModel.strUserAccount = strAccount;
                }
                // For these two services the window opens straight in the logging layout, centered
                // on the given owner, and no login call is made here.
                if (service == Controllayer.STREAM_SERVICE.STREAM_CHANNEL || service == Controllayer.STREAM_SERVICE.RTMP_NIMODO)
                {
                    ViewModel.eShowLayout = StreamLoginViewModel.LAYOUT.LOGGING_LAYOUT;
                    this.Owner = owner;
                    this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    this.ShowDialog();
                }
                else if (service == Controllayer.STREAM_SERVICE.YOUTUBE || service == Controllayer.STREAM_SERVICE.TWITCH || service == Controllayer.STREAM_SERVICE.STREAM_AFREECATV)
                {
                    // These three services log in directly and the window is not shown.
                    ViewModel.Login();
                }
                else
                {
                    // Every other service logs in via Login(true), and the window is shown only if
                    // that login has finished without failing, as read back from the view model
                    // right after the call.
                    ViewModel.Login(true);
                    if (!ViewModel.bLoginFailed && ViewModel.bLoginFinish)
                    {
                        this.Owner = owner;
                        this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                        this.ShowDialog();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True only when a login has finished and has failed; both flags are read from the view
        /// model.
        /// </summary>
        public bool CheckResult()
        {
            return ViewModel.bLoginFinish && ViewModel.bLoginFailed;
        }
        #endregion


        #region PrivateSubFunction
        /* UI-01-05_6
         * Only if the window is not in edit state
         * and property "bShowLoggedLayout" is true,
         * We'll show message dialog
         * use "FindResource" to get message and show it
         */
        /* UI-01-05_11
         * Show MessageDialog
         */
        private void LeaveDialogWarnMsg()
        {
            // True means the user chose to stay; when it stays false the window closes with
            // CANCEL.
            bool bRetVal = false;

            // The warning appears only when the logged-in layout is showing and the window is not
            // editing an existing profile; in every other case the window closes at once.
            if (ViewModel.bShowLoggedLayout && StreamLoginViewModel.WindowCategory.EDIT_STATE != ViewModel.eWindowCategory)
            {
                MessageWindow dialog = new MessageWindow(MessageWindow.MessageType.WARNING);
                // FindResource throws when the key is missing, unlike the TryFindResource calls
                // used elsewhere in this class.
                string strTitle = Application.Current.FindResource("LAB_MESSAGE_LEAVE_TITLE").ToString();
                dialog.SetTitle(strTitle);
                string strContext = Application.Current.FindResource("LAB_MESSAGE_LEAVE_CONTENT").ToString();
                dialog.SetMessageContent(strContext, "");
                string strOK = Application.Current.FindResource("LAB_QUIT").ToString();
                string strCancel = Application.Current.FindResource("LAB_CANCEL").ToString();
                dialog.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strOK);
                // Owned by the application's main window rather than by this dialog, unlike the
                // logout confirmation in OnButtonClickCommand.
                dialog.Owner = Application.Current.MainWindow;
                MessageWindow.Button eRetVal = dialog.ShowDialogEx();
                // A RIGHT result, or NONE when the dialog is dismissed without a button, keeps the
                // login window open.
                if (MessageWindow.Button.RIGHT == eRetVal || MessageWindow.Button.NONE == eRetVal)
                {
                    bRetVal = true;
                }
            }

            if (!bRetVal)
            {
                eWindowDialogResult = WindowDialogResult.CANCEL;
                this.Close();
            }

        }

        /* UI-01-05_16
         * Save Property status to CregMgr and Quit
         */
        private void Done()
        {

            // Tags are copied from the tag editor only when the selected service's Tag converts to
            // 4; for other services ViewModel.Tags is saved as it is.
            if (4 == Convert.ToInt32(ViewModel.cbbxStreamService.Tag))
            {
                ViewModel.Tags = richtbxTags.GetTagsString();
            }
            // Save runs before the resolution check, so bIsChangeResolution is read after saving.
            ViewModel.Save();

            // After a resolution change the stream preview is restarted and the dashboard window
            // is refreshed.
            if (ViewModel.bIsChangeResolution)
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                CRecMain.Singleton.RefreshDashBoardWindow(true);
            }

            eWindowDialogResult = WindowDialogResult.DONE;
            this.Close();
        }
        #endregion


        #region AP Event Handler
        /// <summary>
        /// Handler for the network-up application event registered in RegAPEvent; it passes the
        /// network state on to the view model.
        /// </summary>
        private void OnNetWorkUp(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            // A direct cast, so event arguments of any type other than NetWorkUpArgs throw here.
            NetWorkUpArgs ap_e = (NetWorkUpArgs)e;
            if (ViewModel != null)
            {
                ViewModel.bNetWorkUp = ap_e.bNetWorkUp;
            }
            CAVerDebug.Log("-");
        }
        #endregion

        #region event handler
        #region AP Event Handler



        /// <summary>
        /// Registers or unregisters OnNetWorkUp with the application event manager; OnLoaded passes
        /// true and OnUnloaded passes false, so the handler is live only while the window is
        /// loaded.
        /// </summary>
        private void RegAPEvent(bool bReg)
        {
            CAVerDebug.Log("+ bReg = {0}", bReg);

            if (bReg)
            {
                CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            }
            else
            {
                CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.NETWORKUP, OnNetWorkUp);
            }
        }


        #endregion

        #endregion

        /// <summary>
        /// Starts the server ping timer when the server drop-down opens and stops it when it
        /// closes.
        /// </summary>
        private void OnServerDropDown(object sender, EventArgs e)
        {
            var combobox = sender as HCComboBox;
            {
                if (ViewModel != null)
                {
                    ViewModel.StartPingTimer(combobox.IsDropDownOpen);
                }
            }
        }

        /// <summary>
        /// Shows the server info popup next to the button, building a context menu when the button
        /// has none.
        /// </summary>
        private void OnServerInfoClick(object sender, RoutedEventArgs e)
        {
            var btn = (HCButton)sender;
            var cm = btn.ContextMenu;
            
            if (null == cm)
            {
                cm = new ContextMenu();
                cm.PlacementTarget = btn;
                cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                // The popup sits 5 pixels past the button's right edge and 70 pixels above its
                // top; for a 30-pixel-wide button, its anchor is at x = 35, y = -70.
                cm.PlacementRectangle = new Rect(btn.Width + 5, -70, 1, 1);
                cm.StaysOpen = false;
                cm.Style = this.TryFindResource("InfoStyle") as Style;
                cm.Template = this.TryFindResource("ServerInfoTemplate") as ControlTemplate;
            }
            // Toggles the menu: it opens when hidden and closes when already visible.
            cm.IsOpen = !cm.IsVisible;
        }

        /// <summary>
        /// Opens a fixed dashboard address with the system's default handler; any failure to start
        /// it is ignored.
        /// </summary>
        private void OnRequestNavigateYoutube(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start("https://www.youtube.com/live_dashboard");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same as OnRequestNavigateYoutube but with a different fixed dashboard address; failures
        /// are ignored.
        /// </summary>
        private void OnRequestNavigateSoop(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                Process.Start("http://dashboard.sooplive.co.kr/index.php");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the sign-up page of the selected service; when nothing is selected or the service
        /// has no page listed, it returns without marking the event handled.
        /// </summary>
        private void OnRequestNavigatePlatformWeb(object sender, RequestNavigateEventArgs e)
        {
            if (ViewModel == null || ViewModel.cbbxStreamService == null)
            {
                return;
            }

            string url = string.Empty;
            // The selected item's Tag is converted to an unsigned integer and cast to
            // STREAM_SERVICE, so its value must match that enum's numbering.
            Controllayer.STREAM_SERVICE serviceModel = (Controllayer.STREAM_SERVICE)Convert.ToUInt32(ViewModel.cbbxStreamService.Tag);
            switch (serviceModel)
            {
                case Controllayer.STREAM_SERVICE.TWITCH:
                    url = "https://www.twitch.tv/signup";
                    break;
                case Controllayer.STREAM_SERVICE.YOUTUBE:
                    url = "https://accounts.google.com/signup/v2/webcreateaccount?service=youtube&continue=https%3A%2F%2Fwww.youtube.com&flowEntry=SignUp&nogm=true&flowName=GlifWebSignIn";
                    break;
                case Controllayer.STREAM_SERVICE.STREAM_AFREECATV:
					url = "https://member.sooplive.co.kr/app/join.php";
                    break;
                case Controllayer.STREAM_SERVICE.RTMP_KUAISHOU:
                    url = "https://live.kuaishou.com/";
                    break;
                case Controllayer.STREAM_SERVICE.RTMP_NIMODO:
                    url = "https://account.nicovideo.jp/login";
                    break;
                case Controllayer.STREAM_SERVICE.RTMP_SMASHCAST:
                    url = "http://www.Smashcast.tv/signup/";
                    break;
                case Controllayer.STREAM_SERVICE.STREAM_FACKBOOK:
                    url = "https://www.facebook.com/r.php";
                    break;
                case Controllayer.STREAM_SERVICE.FLASH_MIXER:
                    url = "https://signup.live.com/signup?lw=1&fl=easi2&cobrandid=90011&prompt=select_account&client_id=00000000401B4D20&response_type=code&contextid=416ADF77955E97E3&bk=1505802218&ru=https%3a%2f%2flogin.live.com%2foauth20_authorize.srf%3flw%3d1%26fl%3deasi2%26cobrandid%3d90011%26prompt%3dselect_account%26client_id%3d00000000401B4D20%26response_type%3dcode%26redirect_uri%3dhttps%253A%252F%252Fmixer.com%252Fapi%252Fv1%252Foauth%252Fmsa%252Fcheck%26state%3dSIlPij-KdSfRafYcDNk5LZ%26scope%3dXboxlive.signin%26contextid%3d416ADF77955E97E3%26mkt%3dZH-TW%26lc%3d1028%26bk%3d1505802218&uiflavor=web&uaid=b0a1f578fada47b8a4d69921720203ca&mkt=en-Us&lc=1028&lic=1";
                    break;
            }

            // Services missing from the switch leave url empty and end here.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url));
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }

            // Marked handled even when starting the process failed, since that exception is only
            // logged.
            e.Handled = true;
        }


        /// <summary>
        /// Works like OnServerInfoClick, but places the menu 3 pixels to the right of the button
        /// and uses the optimize info template.
        /// </summary>
        private void OnOptimizeInfoClick(object sender, RoutedEventArgs e)
        {
            var btn = (HCButton)sender;
            var cm = btn.ContextMenu;

            if (null == cm)
            {
                cm = new ContextMenu();
                cm.PlacementTarget = btn;
                cm.Placement = System.Windows.Controls.Primitives.PlacementMode.Right;
                cm.HorizontalOffset = 3;
                cm.StaysOpen = false;
                cm.Style = this.TryFindResource("InfoStyle") as Style;
                cm.Template = this.TryFindResource("OptimizeInfoTemplate") as ControlTemplate;
            }
            cm.IsOpen = !cm.IsVisible;
        }

        /// <summary>
        /// Asks the user to confirm logout and deletes the named profile from the registry when it
        /// exists. On confirmation it also records DELETE in eWindowDialogResult, which the static
        /// RemoveCurrentStreamPorfile2 does not do.
        /// </summary>
        public WindowDialogResult RemoveCurrentStreamPorfile(ComboBoxItemData cbbxStreamProfile)
        {
            bool bIsExist = false;
            string strProfileName = "";
            // The name is taken only from non-blank content; otherwise strProfileName stays empty,
            // bIsExist stays false and nothing is deleted.
            if (cbbxStreamProfile != null && cbbxStreamProfile.Content != null && !string.IsNullOrWhiteSpace(cbbxStreamProfile.Content.ToString()))
            {                
                strProfileName = cbbxStreamProfile.Content.ToString();
                bIsExist = CRegistryManager.Singleton.RegProfileInfo.IsExistCurDelStreamProfile(strProfileName);
            }

            MessageWindow dialog = new MessageWindow(MessageWindow.MessageType.WARNING);
            string strTitle = Application.Current.TryFindResource("LAB_STREAM_LOGOUT").ToString();
            dialog.SetTitle(strTitle);
            string strContext = "";
            // When the profile exists, the message shows the formatted profile name instead of the
            // localized logout text.
            if (bIsExist)
            {
                strContext = string.Format("Test {0}", strProfileName);
            }
            else
            {
                strContext = Application.Current.TryFindResource("LAB_MSG_STREAM_LOGOUT").ToString();
            }
            dialog.SetMessageContent(strContext, "");
            string strOK = Application.Current.TryFindResource("LAB_OK").ToString();
            string strCancel = Application.Current.TryFindResource("LAB_CANCEL").ToString();
            dialog.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strOK);
            dialog.Owner = Application.Current.MainWindow;
            MessageWindow.Button result = dialog.ShowDialogEx();
            // LEFT or CENTER confirms; any other result returns CANCEL without touching the
            // registry or eWindowDialogResult.
            if (MessageWindow.Button.LEFT == result || MessageWindow.Button.CENTER == result)
            {
                if (bIsExist && !string.IsNullOrWhiteSpace(strProfileName))
                {
                    CRegistryManager.Singleton.RegProfileInfo.DeleteCurStreamProfileInMultiProfile(strProfileName);
                }
                // The profile may be deleted here without this window being closed; the caller
                // decides what to do with the returned DELETE.
                eWindowDialogResult = WindowDialogResult.DELETE;
                return eWindowDialogResult;
            }
            else
            {
                return WindowDialogResult.CANCEL;
            }
        }

        /// <summary>
        /// Static form of RemoveCurrentStreamPorfile for use without a window instance: it always
        /// shows the localized logout text and only returns the result, without storing it.
        /// </summary>
        public static WindowDialogResult RemoveCurrentStreamPorfile2(ComboBoxItemData cbbxStreamProfile)
        {
            bool bIsExist = false;
            string strProfileName = "";
            if (cbbxStreamProfile != null && cbbxStreamProfile.Content != null && !string.IsNullOrWhiteSpace(cbbxStreamProfile.Content.ToString()))
            {
                strProfileName = cbbxStreamProfile.Content.ToString();
                bIsExist = CRegistryManager.Singleton.RegProfileInfo.IsExistCurDelStreamProfile(strProfileName);
            }

            MessageWindow dialog = new MessageWindow(MessageWindow.MessageType.WARNING);
            string strTitle = Application.Current.TryFindResource("LAB_STREAM_LOGOUT").ToString();
            dialog.SetTitle(strTitle);
            string strContext = "";
            // The message does not depend on bIsExist here, unlike in the instance method.
            strContext = Application.Current.TryFindResource("LAB_MSG_STREAM_LOGOUT").ToString();
            dialog.SetMessageContent(strContext, "");
            string strOK = Application.Current.TryFindResource("LAB_OK").ToString();
            string strCancel = Application.Current.TryFindResource("LAB_CANCEL").ToString();
            dialog.SetBtn(MessageWindow.ButtonNum.TWO, strCancel, strOK);
            dialog.Owner = Application.Current.MainWindow;
            MessageWindow.Button result = dialog.ShowDialogEx();
            if (MessageWindow.Button.LEFT == result || MessageWindow.Button.CENTER == result)
            {
                if (bIsExist && !string.IsNullOrWhiteSpace(strProfileName))
                {
                    CRegistryManager.Singleton.RegProfileInfo.DeleteCurStreamProfileInMultiProfile(strProfileName);
                }
                return WindowDialogResult.DELETE;
            }
            else
            {
                return WindowDialogResult.CANCEL;
            }
        }

        /// <summary>
        /// Re-scales after every size change of the Layout element, under the same zoom rule as
        /// load and drag.
        /// </summary>
        private void Layout_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //Only in the unzoom in/out statement, we need to ReScaled the windows
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                // We'll re-scale if its not zoomed
                CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout);
            }
        }

        /// <summary>
        /// Lets the user choose a jpg file and stores its path in the view model, unless the size
        /// check rejects it.
        /// </summary>
        private void OnGetImagePathClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "jpg files (*.jpg)|*.jpg";
            dlg.RestoreDirectory = true;

            if (dlg.ShowDialog() == true)
            {
                FileInfo info = new FileInfo(dlg.FileName);
                // Size in MiB with whole-number division before conversion to double, so 3,145,728
                // bytes give 3 and the file is rejected with no message, while 2,500,000 bytes
                // give 2 and are accepted.
                double maxImageSize = info.Length / 1024 / 1024;
                if (maxImageSize > 2)
                {
                    return;
                }
                // Only the path is stored here; the file itself is not read.
                ViewModel.strImageFilePath = dlg.FileName;
            }
        }
    }
}
