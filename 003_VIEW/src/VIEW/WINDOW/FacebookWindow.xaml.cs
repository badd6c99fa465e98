/*
 * Code-behind for a dialog that shares one photo or video file to Facebook, or logs the Facebook
 * account out. The constructor picks the visible layout, binds one routed command whose parameter
 * text names the pressed button, and loads the saved privacy and description from the registry
 * into a FacebookWindowViewModel. Share builds a parameter dictionary for the control layer
 * singleton and then writes the chosen privacy and description back to the registry. Logout first
 * stops any Facebook uploads still running, then clears the stored OAuth data. Each path records
 * which button closed the window so ShowDialogEx can return it, and typing in the description box
 * is held to a UTF-8 byte limit.
 */
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using UPLOAD.PROFILE.SELFDEFINE.ITEMS;
using VIEWMODELS.VIEWMODEL;
using ComboBoxItem = UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem;

namespace VIEW.WINDOW
{
    /// <summary>
    /// FacebookWindow.xaml 的互動邏輯
    /// </summary>
    public partial class FacebookWindow : Window
    {
        /// <summary>
        /// Rescales the window whenever display settings change, but only while the main window's
        /// zoom is at most 1; the same check guards the rescale on load and after a drag.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        /// <summary>
        /// Path of the file to upload; it is sent as the FileName parameter of the upload command.
        /// </summary>
        private string                  m_strFile = "";
        public  enum GARVIDEX_FACEBOOK_UPLOAD_UI
        {
            VIDEO = 0,
            PHOTO,
        }
        /// <summary>
        /// Fixed at construction; it decides the visible grid, the video and image flags, and which
        /// upload command Share sends.
        /// </summary>
        private GARVIDEX_FACEBOOK_UPLOAD_UI  m_UILayout;

        /// <summary>
        /// Result reported by ShowDialogEx; CANCEL has the same value as CLOSE, so callers cannot
        /// tell them apart.
        /// </summary>
        public enum Button
        {
            NONE = -1,
            CLOSE = 0,
            SHARE,
            LOGOUT,
            CANCEL = CLOSE
        }
        /// <summary>
        /// Stays NONE unless a button handler sets it, so closing the window any other way reports
        /// NONE.
        /// </summary>
        private Button                  m_btnClick = Button.NONE;

        private FacebookWindowViewModel m_FacebookVM = new FacebookWindowViewModel();
        /// <summary>
        /// Used only to list and stop Facebook upload tasks when logging out while uploads are
        /// pending.
        /// </summary>
        private FileUploadManagementWindow UploadWnd = new FileUploadManagementWindow();
        private List<UploadTask> StateList = new List<UploadTask>();
        /// <summary>
        /// UTF-8 byte limit for the description. It starts at 50000, is lowered to the exact byte
        /// count of the truncated text once the limit is hit, and goes back to 50000 when the text
        /// drops below it.
        /// </summary>
        private int m_nByteMaxLength = 50000;
        /// <summary>
        /// Empty means no cut has been made for the current overflow; once set, it holds the
        /// cut-down text, and later over-limit edits reuse it instead of cutting again.
        /// </summary>
        private string m_strBackup = "";// 刪掉超過的部分

        /// <summary>
        /// The layout defaults to PHOTO; info is optional and only supplies the file details and
        /// the duration flag.
        /// </summary>
        public FacebookWindow(string _strFile, GARVIDEX_FACEBOOK_UPLOAD_UI _UILayoout = GARVIDEX_FACEBOOK_UPLOAD_UI.PHOTO, FileInfoViewModel info = null)
        {
            InitializeComponent();
            m_strFile = _strFile;
            m_UILayout = _UILayoout;
            if (_UILayoout == GARVIDEX_FACEBOOK_UPLOAD_UI.VIDEO)
            {
                this.gridVideo.Visibility = Visibility.Visible;
            }
            else
            {
                this.gridPhoto.Visibility = Visibility.Visible;
            }

            if (string.Compare(m_strFile, "") == 0)
            {
                this.Close();
            }

            // InitBinding makes the view model the DataContext; InitComponentData then fills its
            // properties.
            InitBinding();
            InitComponentData(info);

            // Removed again in OnWindowUnloadedEvent, because the static event would otherwise
            // keep referring to this window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void InitComponentData(FileInfoViewModel info)
        {
            // The saved nPrivacy selects the starting privacy entry by index, and the saved
            // description pre-fills the text.
            CREG_FACEBOOK_PROFILE regVideoProfile = CRegistryManager.Singleton.RegUploadFileProfileInfo.GetFacebookProfile();
            m_FacebookVM.strDescription = regVideoProfile.strDescription;
            var nCount = regVideoProfile.nPrivacy;
            // Both layouts add the same four privacy entries with indexes 0 to 3; only the video
            // and image flags differ.
            if (m_UILayout == GARVIDEX_FACEBOOK_UPLOAD_UI.VIDEO)
            {

                ComboBoxItem everyone = new ComboBoxItem(this.TryFindResource("LAB_PUBLIC") as string, 0);
                m_FacebookVM.obcComboBoxPrivacy.Add(everyone);
                ComboBoxItem alloffriends = new ComboBoxItem(this.TryFindResource("LAB_FRIENDS") as string, 1);
                m_FacebookVM.obcComboBoxPrivacy.Add(alloffriends);
                ComboBoxItem friendsoffriends = new ComboBoxItem(this.TryFindResource("LAB_FRIENDS_OF_FRIENDS") as string, 2);
                m_FacebookVM.obcComboBoxPrivacy.Add(friendsoffriends);
                ComboBoxItem onlyme = new ComboBoxItem(this.TryFindResource("LAB_ONLY_ME") as string, 3);
                m_FacebookVM.obcComboBoxPrivacy.Add(onlyme);

                // Picks the entry whose index equals the saved privacy; if the saved value is none
                // of 0 to 3, no entry is selected here.
                foreach (ComboBoxItem item in m_FacebookVM.obcComboBoxPrivacy)
                {
                    if (nCount == item.nIndex)
                    {
                        m_FacebookVM.cbbxSelectedPrivacy = item;
                        break;
                    }
                }

                m_FacebookVM.strUserScreenName = regVideoProfile.strScreenName;
                m_FacebookVM.bIsImageType = false;
                m_FacebookVM.bIsVideoType = true;
            }
            else
            {
                ComboBoxItem everyone = new ComboBoxItem(this.TryFindResource("LAB_PUBLIC") as string, 0);
                m_FacebookVM.obcComboBoxPrivacy.Add(everyone);
                ComboBoxItem alloffriends = new ComboBoxItem(this.TryFindResource("LAB_FRIENDS") as string, 1);
                m_FacebookVM.obcComboBoxPrivacy.Add(alloffriends);
                ComboBoxItem friendsoffriends = new ComboBoxItem(this.TryFindResource("LAB_FRIENDS_OF_FRIENDS") as string, 2);
                m_FacebookVM.obcComboBoxPrivacy.Add(friendsoffriends);
                ComboBoxItem onlyme = new ComboBoxItem(this.TryFindResource("LAB_ONLY_ME") as string, 3);
                m_FacebookVM.obcComboBoxPrivacy.Add(onlyme);

                foreach (ComboBoxItem item in m_FacebookVM.obcComboBoxPrivacy)
                {
                    if (nCount == item.nIndex)
                    {
                        m_FacebookVM.cbbxSelectedPrivacy = item;
                        break;
                    }
                }

                m_FacebookVM.strUserScreenName = regVideoProfile.strScreenName;
                m_FacebookVM.bIsImageType = true;
                m_FacebookVM.bIsVideoType = false;
            }
            // Without info, the duration flag keeps the view model default of true; file types
            // other than video and image also leave it unchanged.
            if (info != null)
            {
                m_FacebookVM.FileInfo = info;
                switch (info.Group.TypeofFile)
                {
                    case PAGE.GROUP.GroupDescription.FileType.Video:
                        m_FacebookVM.bShowDuration = true;
                        break;
                    case PAGE.GROUP.GroupDescription.FileType.Image:
                        m_FacebookVM.bShowDuration = false;
                        break;
                    default:
                        break;
                }                
            }
        }
        private void InitBinding()
        {
            m_FacebookVM.ButtonClickCommand = new RoutedCommand();
            var buttonClickCommand = new CommandBinding(m_FacebookVM.ButtonClickCommand, OnButtonClickCommand);
            this.CommandBindings.Add(buttonClickCommand);
            this.DataContext = m_FacebookVM;
        }
        /// <summary>
        /// Dispatches on the command parameter's text: btnCLOSE, btnSHARE and btnFacebookLOGOUT.
        /// Any other value does nothing.
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Equals(null) && e.Parameter.Equals(null))
            {
                return;
            }

            string strCommand = e.Parameter.ToString();

            if (string.Compare(strCommand, "btnCLOSE") == 0)
            {
                m_btnClick = Button.CLOSE;
                this.Close();
            }
            else if (string.Compare(strCommand, "btnSHARE") == 0)
            {
                string sPrivacy = "";
                // Reads nIndex of the selected entry, so an entry must be selected when Share
                // runs. Index 3 and any value outside 0 to 3 both fall through to SELF.
                switch (m_FacebookVM.cbbxSelectedPrivacy.nIndex)
                {
                    case 0:
                        sPrivacy = "EVERYONE";
                        break;
                    case 1:
                        sPrivacy = "ALL_FRIENDS";
                        break;
                    case 2:
                        sPrivacy = "FRIENDS_OF_FRIENDS";
                        break;
                    case 3:
                    default:
                        sPrivacy = "SELF";
                        break;
                }
                // Photo and video send the same four parameters. They differ only in the command
                // and in Title, which is an empty string for photo and a single space for video.
                if (GARVIDEX_FACEBOOK_UPLOAD_UI.PHOTO == m_UILayout)
                {
                    Dictionary<string, string> oParams = new Dictionary<string, string>();
                    oParams.Add("FileName", m_strFile);
                    oParams.Add("Title", "");
                    // The upload reads the description straight from the text box, while
                    // SaveProfileToReg stores the view model's strDescription.
                    if (string.Compare("", tbxDESCRIPTIONPHOTO.Text) == 0)
                    {
                        oParams.Add("Description", " "); // 空字串會造成閃退
                    }
                    else
                    {
                        oParams.Add("Description", tbxDESCRIPTIONPHOTO.Text);
                    }
                    oParams.Add("Privacy", sPrivacy);

                    // The upload request goes to the control layer first, then the profile is
                    // saved, and only then does the window close with SHARE as its result.
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_PHOTO, oParams);
                    SaveProfileToReg();

                    m_btnClick = Button.SHARE;
                    this.Close();
                }
                else
                {
                    Dictionary<string, string> oParams = new Dictionary<string, string>();
                    oParams.Add("FileName", m_strFile);
                    oParams.Add("Title", " ");
                    if (string.Compare("", tbxDESCRIPTIONPHOTO.Text) == 0)
                    {
                        oParams.Add("Description", " "); // 空字串會造成閃退
                    }
                    else
                    {
                        oParams.Add("Description", tbxDESCRIPTIONPHOTO.Text);
                    }
                    oParams.Add("Privacy", sPrivacy);

                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_UPLOAD_VIDEO, oParams);
                    SaveProfileToReg();

                    m_btnClick = Button.SHARE;
                    this.Close();
                }
            }
            else if (string.Compare(strCommand, "btnFacebookLOGOUT") == 0)
            {
                object objStatus = 0;
                // The control layer writes the count of unfinished Facebook uploads into
                // objStatus; the dynamic cast lets that boxed number be compared with 0.
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref objStatus, (int)GARVIDEX_SHARED_WEB.FACEBOOK);
                if ((dynamic)objStatus > 0)
                {
                    // When uploads are still pending, the warning uses the upload-logout texts,
                    // and confirming stops those uploads before the login is cleared.
                    MessageWindow msgError = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string title = string.Format(this.TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, this.TryFindResource("LAB_FACEBOOK") as string);
                    msgError.SetTitle(title);
                    msgError.SetMessageContent(this.TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string, "");
                    msgError.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                    msgError.Owner = Application.Current.MainWindow;
                    MessageWindow.Button eButton = msgError.ShowDialogEx();

                    switch (eButton)
                    {
                        case MessageWindow.Button.CENTER://讚定Button
                        {
                            // On confirm the order is: stop the running Facebook uploads, clear
                            // the OAuth state in the control layer, then delete the stored OAuth
                            // entry from the registry.
                            RemoveUploadingFile(GARVIDEX_SHARED_WEB.FACEBOOK);
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH_CLEAR, null);

                            CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.FACEBOOK);

                            m_btnClick = Button.LOGOUT;
                            this.Close();
                            break;
                        }
                        default:
                            //取消Button
                            break;
                    }
                }
                else
                {
                    // With nothing pending, the same kind of dialog shows the plain logout texts,
                    // and confirming skips stopping uploads.
                    MessageWindow msgError = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string title = string.Format(this.TryFindResource("LAB_LOGOUT_TITLE") as string, this.TryFindResource("LAB_FACEBOOK") as string);
                    msgError.SetTitle(title);
                    msgError.SetMessageContent(this.TryFindResource("LAB_LOGOUT_MSG") as string, "");
                    msgError.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                    msgError.Owner = Application.Current.MainWindow;
                    MessageWindow.Button eButton = msgError.ShowDialogEx();

                    switch (eButton)
                    {
                        case MessageWindow.Button.CENTER://讚定Button
                        {
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_FACEBOOK_OAUTH_CLEAR, null);
                            CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(UPLOADWEB.FACEBOOK);

                            m_btnClick = Button.LOGOUT;
                            this.Close();
                            break;
                        }
                        default:
                            //取消Button
                            break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Asks the upload window for the tasks of the given site, then stops each one by site and
        /// file name. Null entries are skipped, and an exception from one task is swallowed so the
        /// remaining tasks are still stopped.
        /// </summary>
        private void RemoveUploadingFile(GARVIDEX_SHARED_WEB _SharedWeb)
        {
            StateList.Clear();
            UploadWnd.GetUploadTaskStatusBySharedWeb(_SharedWeb, ref StateList);
            var SalveStateList = StateList;
            foreach (var item in SalveStateList)
            {
                try
                {
                    if (item != null)
                    {
                        UploadWnd.StopUploadTask(item.SharedWeb, item.FileName);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Shows the window modally and returns the button recorded by the handlers. If ShowDialog
        /// throws, the value recorded so far is returned, which is NONE when no button was handled.
        /// </summary>
        public Button ShowDialogEx()
        {
            try
            {
                ShowDialog();

                return m_btnClick;
            }
            catch
            {
                return m_btnClick;
            }
        }
        /// <summary>
        /// Builds a fresh profile holding only the privacy index and the description, then passes
        /// it to the registry manager; other fields such as the screen name are not set here.
        /// </summary>
        private void SaveProfileToReg()
        {
            CREG_FACEBOOK_PROFILE Profile = new CREG_FACEBOOK_PROFILE();
            Profile.nPrivacy = m_FacebookVM.cbbxSelectedPrivacy.nIndex;
            Profile.strDescription = m_FacebookVM.strDescription;

            CRegistryManager.Singleton.RegUploadFileProfileInfo.SaveUploadProfile(Profile);
        }
        /// <summary>
        /// Remove Bindings
        /// </summary>
        private void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
        {
            // Pairs with InitBinding and the constructor's subscription, undoing both when the
            // window unloads.
            this.CommandBindings.Clear();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns only when the mouse button is released, so the rescale runs
                // after the move has ended.
                this.DragMove();
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }
        private void TextBoxTextChangedCommand(object sender, TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            // Only the description box is limited; other text boxes routed to this handler are
            // ignored.
            if (textbox.Name == "tbxDESCRIPTIONPHOTO")
            {
                // Because the limit counts UTF-8 bytes, 50000 allows 50000 ASCII characters but
                // only about 16666 characters that take three bytes each.
                byte[] textbyte = System.Text.Encoding.UTF8.GetBytes(this.tbxDESCRIPTIONPHOTO.Text);
                // 小於最大值就 reset m_strBackup
                if (textbyte.Length < m_nByteMaxLength)
                {
                    m_strBackup = string.Empty;
                    // Restores the 50000-byte limit and a 50000-character box limit, and clears
                    // the limit notice.
                    this.tbxDESCRIPTIONPHOTO.MaxLength = m_nByteMaxLength = 50000;
                    m_FacebookVM.strNumberofWord = "";
                    return;
                }
                if (string.IsNullOrEmpty(m_strBackup))
                {
                    // Decodes only the first m_nByteMaxLength bytes. Example: 16667 three-byte
                    // characters make 50001 bytes. The first 50000 bytes hold 16666 whole
                    // characters plus two bytes of a split one, which decode to a replacement
                    // character that the text does not contain, so the next step removes it,
                    // leaving 16666 characters and 49998 bytes.
                    m_strBackup = System.Text.Encoding.UTF8.GetString(textbyte, 0, m_nByteMaxLength);
                    if (!tbxDESCRIPTIONPHOTO.Text.Contains(m_strBackup))
                    {
                        m_strBackup = m_strBackup.Remove(m_strBackup.Length - 1);
                    }
                    // The limit becomes the byte size of the kept text, 49998 in the example, and
                    // the box's character limit becomes its length, 16666. Because the check above
                    // uses strict less-than, text of exactly 49998 bytes stays in this limited
                    // state.
                    m_nByteMaxLength = System.Text.Encoding.UTF8.GetByteCount(m_strBackup);
                    this.tbxDESCRIPTIONPHOTO.MaxLength = m_strBackup.Length;
                            
                }
                // 取回復正的 byte
                this.tbxDESCRIPTIONPHOTO.SelectionStart = this.tbxDESCRIPTIONPHOTO.Text.Length;
                // Moves the caret to the end, puts the kept text into the view model's
                // description, and shows the limit notice through strNumberofWord.
                this.tbxDESCRIPTIONPHOTO.SelectionLength = 0;
                m_FacebookVM.strDescription = m_strBackup;
                m_FacebookVM.strNumberofWord = this.TryFindResource("LAB_CHAR_LIMIT") as string;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the same zoom-dependent rescale once the window has loaded.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

    }
}
