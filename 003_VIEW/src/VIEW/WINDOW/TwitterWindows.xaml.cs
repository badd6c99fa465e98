/*
 * Shows a modal dialog for sharing one file to Twitter and for logging out of it. The file-path
 * constructor splits the path into folder and name, binds a view model and a routed command, and
 * fills the view model from the saved Twitter profile in the registry. Clicks reach
 * OnButtonClickCommand through the command parameter: share hands name, path and message to the
 * control layer and saves the profile, while logout asks for confirmation, stops pending Twitter
 * uploads if there are any, and clears the stored OAuth data. ShowDialogEx returns the button that
 * closed the window. The layout is rescaled on load, after a drag and on display changes whenever
 * the zoom size is at most 1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using VIEW.WINDOW;
using MgrControllayer;
using System.Runtime.CompilerServices;
namespace VIEW.WINDOW { 
    /// <summary>
    /// TwitterWindow.xaml 的互動邏輯
    /// </summary>
    public partial class TwitterWindow : Window
    {
        /// <summary>
        /// Result codes for ShowDialogEx: NONE is -1, CLOSE 0, SHARE 1, LOGOUT 2. CANCEL shares
        /// CLOSE's value 0, so the two can't be told apart.
        /// </summary>
        public enum Button
        {
            NONE = -1,
            CLOSE,
            SHARE,
            LOGOUT,
            CANCEL = CLOSE,
        }

        // 紀錄共用檔案的檔名與路徑
        private string m_strFileName = "";
        private string m_strFilePath = "";
        /// <summary>
        /// Stays NONE unless a command handler sets it before closing, so a window closed any other
        /// way makes ShowDialogEx return NONE.
        /// </summary>
        Button m_btnClick = Button.NONE;       // 紀錄按下何種按鈕

        TwitterWindowViewModel m_TwitterVM = new TwitterWindowViewModel();

        /// <summary>
        /// Used only by RemoveUploadingFile to list and stop this service's upload tasks; StateList
        /// is the buffer that call fills.
        /// </summary>
        FileUploadManagementWindow UploadWnd = new FileUploadManagementWindow();
        List<VIEWMODELS.VIEWMODEL.UploadTask> StateList = new List<VIEWMODELS.VIEWMODEL.UploadTask>();

        /// <summary>
        /// Builds the window without a file or view model: only the display-change handler is
        /// hooked, with no command binding or DataContext.
        /// </summary>
        public TwitterWindow()
        {
            InitializeComponent();
            // SystemEvents is static, so this subscription keeps a reference to the window until
            // OnUnloaded removes it.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Rescales only while the main window's zoom size is at most 1; a larger zoom leaves
            // the layout as it is.
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }

        public TwitterWindow(string _strFilePath, VIEWMODELS.VIEWMODEL.FileInfoViewModel info = null)
        {
            InitializeComponent();
            if (_strFilePath == "")
                this.Close();

            // 取得檔案路徑與檔名
            m_strFilePath = GetFilePath(_strFilePath);
            // For C:\Videos\clip.mp4 the folder becomes C:\Videos and the name clip.mp4.
            m_strFileName = GetFileName(_strFilePath);

            // 初始化Layout的ViewModel與Binding
            InitBinding();

            // 初始化UserScreenName
            InitComponentData(info);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// 初始化UserScreenName
        /// </summary>
        private void InitComponentData(VIEWMODELS.VIEWMODEL.FileInfoViewModel info)
        {
            // Reads the stored profile so that a message saved by an earlier share shows again,
            // along with the stored screen name.
            RECentral.REGISTRY.CREG_TWITTER_PROFILE profile = RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.GetTwitterProfile();

            m_TwitterVM.strDescription = profile.strDescription;
            m_TwitterVM.strUserScreenName = profile.strScreenName;
            if (info != null)
            {
                m_TwitterVM.FileInfo = info;

                // Video shows the duration and image hides it. Any other type keeps the current
                // value, which is true by default.
                switch (info.Group.TypeofFile)
                {
                    case PAGE.GROUP.GroupDescription.FileType.Video:
                        m_TwitterVM.bShowDuration = true;
                        break;
                    case PAGE.GROUP.GroupDescription.FileType.Image:
                        m_TwitterVM.bShowDuration = false;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 初始化Layout的ViewModel與Binding
        /// </summary>
        private void InitBinding()
        {
            // 啟用command訊息
            m_TwitterVM.ButtonClickCommand = new RoutedCommand();
            // The binding is added to this window, so any element in its tree that invokes
            // ButtonClickCommand is routed to OnButtonClickCommand.
            CommandBinding RoutedEventBinding;
            RoutedEventBinding = new CommandBinding(m_TwitterVM.ButtonClickCommand, OnButtonClickCommand);
            this.CommandBindings.Add(RoutedEventBinding);

            // 設定數據源
            this.DataContext = m_TwitterVM;
        }

        /// <summary>
        /// 設定按鈕事件
        /// </summary>
        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {

            // Buttons are told apart by their CommandParameter; without one there is nothing to
            // act on.
            if (e == null || e.Parameter == null)
            {
                return;
            }

            // 紀錄是何按鈕被按下
            string strParameter = e.Parameter.ToString();
            // Each branch needs an exact, case-sensitive match with btnCLOSE, btnSHARE or
            // btnTWITTERLOGOUT; any other parameter does nothing.
            if (String.Compare(strParameter, "btnCLOSE") == 0)
            {
                m_btnClick = Button.CLOSE;
                Close();
            }
            else if (String.Compare(strParameter, "btnSHARE") == 0)
            {
                // 保存訊息到dictionary
                Dictionary<string, string> Dic = new Dictionary<string, string>();
                // The control layer receives the upload request as these three keys.
                Dic.Add("FileName", m_strFileName);
                Dic.Add("FilePath", m_strFilePath);
                // An empty message is sent as a single space, so the Message entry is never an
                // empty string.
                if (String.Compare("",tbxDESCRIPTIONPHOTO.Text) == 0){
                    Dic.Add("Message", " ");
                }
                else{
                    Dic.Add("Message", tbxDESCRIPTIONPHOTO.Text);
                }

                // 設定要分享的目標並帶入必要資訊
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_UPLOAD_PHOTO, Dic);

                // 將要上傳的檔案紀錄到註冊機碼
                SaveProfileToReg();

                // 關閉視窗
                m_btnClick = Button.SHARE;
                // m_btnClick is set before closing because ShowDialogEx reads it right after
                // ShowDialog returns.
                Close();
            }
            else if (String.Compare(strParameter, "btnTWITTERLOGOUT") == 0)
            {
                // Filled by reference with the number of unfinished Twitter uploads. It starts as
                // a boxed 0 and is compared through dynamic because it is typed as object.
                object bIsUploading = 0;
                CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref bIsUploading, (int)MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                // With uploads pending, the warning also covers stopping them; otherwise a plain
                // logout confirmation is shown.
                if ((dynamic)bIsUploading > 0)
                {
                    MessageWindow Wnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string str = string.Format(TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, TryFindResource("LAB_TWITTER") as string);
                    Wnd.SetTitle(str);
                    Wnd.SetMessageContent(TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string, "");
                    Wnd.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                    // The confirmation is owned by the main window rather than by this dialog.
                    Wnd.Owner = System.Windows.Application.Current.MainWindow;

                    MessageWindow.Button result = Wnd.ShowDialogEx();
                    switch (result)
                    {
                        // Only CENTER goes ahead. Any other result returns, and this window stays
                        // open with m_btnClick unchanged.
                        case MessageWindow.Button.CENTER:
                            // Pending uploads are stopped before the OAuth data is cleared in the
                            // control layer and in the registry.
                            RemoveUploadingFile(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(RECentral.REGISTRY.UPLOADWEB.TWITTER);

                            m_btnClick = Button.LOGOUT;
                            Close();
                            break;
                        default:
                            return;
                    }
                }
                else
                {
                    // Same confirmation without stopping uploads, using the plain logout texts.
                    MessageWindow Wnd = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string str = string.Format(TryFindResource("LAB_LOGOUT_TITLE") as string, TryFindResource("LAB_TWITTER") as string);
                    Wnd.SetTitle(str);
                    Wnd.SetMessageContent(TryFindResource("LAB_LOGOUT_MSG") as string, "");
                    Wnd.SetBtn(MessageWindow.ButtonNum.TWO, TryFindResource("LAB_CANCEL") as string, TryFindResource("LAB_OK") as string, "");
                    Wnd.Owner = System.Windows.Application.Current.MainWindow;

                    MessageWindow.Button result = Wnd.ShowDialogEx();
                    switch (result)
                    {
                        case MessageWindow.Button.CENTER:
                            CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_TWITTER_OAUTH_CLEAR);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(RECentral.REGISTRY.UPLOADWEB.TWITTER);

                            m_btnClick = Button.LOGOUT;
                            Close();
                            break;
                        default:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// Asks UploadWnd for every upload task of the given service and stops each one by service
        /// and file name. Null entries are skipped, and an exception from one stop is printed to
        /// debug output so the remaining tasks are still stopped.
        /// </summary>
        private void RemoveUploadingFile(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB _SharedWeb)
        {
            // Cleared first because the list field is reused between calls.
            StateList.Clear();
            UploadWnd.GetUploadTaskStatusBySharedWeb(_SharedWeb, ref StateList);
            foreach (VIEWMODELS.VIEWMODEL.UploadTask state in StateList)
            {
                try
                {
                    if (state != null)
                    {
                        UploadWnd.StopUploadTask(state.SharedWeb, state.FileName);
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Debug.Print("TwitterWindows\n" + ex.ToString() + "\n");
                }
            }
        }

        /// <summary>
        /// 外掛顯示視窗繪出後用來取得按鈕值
        /// </summary>
        public Button ShowDialogEx()
        {
            // Blocks until the window closes, then returns the button recorded by the command
            // handler.
            ShowDialog();
            return m_btnClick;
        }

        /// <summary>
        /// 儲存上傳設定至註冊機碼
        /// </summary>
        private void SaveProfileToReg()
        {
            // Only the message is set on the new profile before it is saved.
            RECentral.REGISTRY.CREG_TWITTER_PROFILE profile = new RECentral.REGISTRY.CREG_TWITTER_PROFILE();
            profile.strDescription = m_TwitterVM.strDescription;
            RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.SaveUploadProfile(profile);
        }

        /// <summary>
        /// 當Layout結束時清除訊息
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes the command binding and the static display-change subscription added in the
            // constructor.
            this.CommandBindings.Clear();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// 按住此視窗時移動視窗
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns once the left button is released, so the layout is rescaled
                // after the drag ends.
                this.DragMove();
                if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
                }
            }
        }

        /// <summary>
        /// 取得檔案路徑
        /// </summary>
        private string GetFilePath(string _strFilePath)
        {
            // Joins every segment but the last with backslashes; a path with no backslash gives an
            // empty string.
            string strPath = "";
            string[] strSplit = _strFilePath.Split('\\');
            // For a\b\c.png the loop takes a and b, which gives a\b.
            for (int i = 0; i < strSplit.Length - 1; i++)
            {
                if (i == 0)
                {
                    strPath += strSplit[i];
                    continue;
                }

                strPath = strPath + "\\" + strSplit[i];
            }

            return strPath;
        }

        /// <summary>
        /// 取得檔名
        /// </summary>
        private string GetFileName(string _strFilePath)
        {
            // Takes the text after the last backslash, or the whole string if there is none.
            string strPath = "";
            string[] strSplit = _strFilePath.Split('\\');
            strPath = strSplit[strSplit.Length - 1];
            return strPath;
        }

        /// <summary>
        /// Keeps the counter in step with the message box as 23 plus the text length, out of 140;
        /// ten typed characters show (33/140).
        /// </summary>
        private void TextBoxTextChangedCommand(object sender, TextChangedEventArgs e)
        {
            TextBox box = sender as TextBox;
            if (box.Name == "tbxDESCRIPTIONPHOTO")
            {
                m_TwitterVM.strNumberofWord = "(" + (tbxDESCRIPTIONPHOTO.Text.Length + 23) + "/140)";

            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (RECentral.CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                RECentral.CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            }
        }
    }
}
