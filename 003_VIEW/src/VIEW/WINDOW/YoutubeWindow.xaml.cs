/*
 * A modal dialog for uploading one file to YouTube and for logging out of the YouTube account. It
 * fills a YoutubeWindowViewModel from the YouTube profile saved in the registry and from the
 * optional file info. All its buttons run one routed command, and OnButtonClickCommand branches on
 * the command parameter string. Share sends the title, description, tags, category and privacy to
 * the control layer, then saves them back as the profile. Logout stops any unfinished uploads,
 * clears the stored OAuth data, and records which button closed the window so that ShowDialogEx
 * can return it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Microsoft.Win32;
using HCControlLibrary;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using RECentral;

namespace VIEW.WINDOW
{
    public partial class YoutubeWindow : Window
    {
        /// <summary>
        /// Path of the file to upload; it is sent unchanged as the FileName entry of the share
        /// request.
        /// </summary>
        private string m_strFile = "";

        /// <summary>
        /// Maps English category names to the same id strings that are used as nIndex on the
        /// category combo box items.
        /// </summary>
        private Dictionary<string, string> m_dicCategory = new Dictionary<string, string>();

        /// <summary>
        /// Result reported by ShowDialogEx; NONE (-1) means no handled command closed the window.
        /// </summary>
        public enum Button
        {
            NONE = -1,
            CLOSE,
            SHARE,
            LOGOUT
        }

        private Button m_btnClick = Button.NONE;

        private YoutubeWindowViewModel m_YoutubeVM = new YoutubeWindowViewModel();

        /// <summary>
        /// Used only to query and stop this account's upload tasks during logout; it is created
        /// together with this window.
        /// </summary>
        private FileUploadManagementWindow UploadWnd = new FileUploadManagementWindow();

        /// <summary>
        /// Reused buffer that GetUploadTaskStatusBySharedWeb fills by ref; it is cleared before
        /// each use.
        /// </summary>
        private List<UploadTask> StateList = new List<UploadTask>();

        /// <summary>
        /// Current UTF-8 byte limit for the description. It starts at 5000, is lowered to the byte
        /// count of the cut text while over the limit, and is reset to 5000 once the text is back
        /// under it.
        /// </summary>
        private int m_nByteMaxLength = 5000;

        /// <summary>
        /// Description cut to the byte limit; an empty value means the text is under the limit and
        /// no cut has been taken yet.
        /// </summary>
        private string m_strBackup = "";

        public YoutubeWindow(string _strFile, FileInfoViewModel info = null)
        {
            InitializeComponent();
            // An empty path asks the window to close, but the setup below still runs because Close
            // does not return early from the constructor.
            if (string.Compare("", _strFile) == 0)
            {
                this.Close();
            }
            this.m_strFile = _strFile;
            // Binding runs first so the command handler is registered and the DataContext already
            // points at the view model that InitComponentData fills.
            this.InitBinding();
            this.InitComponentData(info);
            // A static event holds a reference to this window until OnWindowUnloadedEvent removes
            // the handler.
            SystemEvents.DisplaySettingsChanged += this.SystemEvents_DisplaySettingsChanged;
        }

        // システムの色や画面サイズ、フォントサイズなどが変更された時
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Rescaling happens only while the main window's zoom is at most 1; larger zooms keep
            // their layout.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1d)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        private void InitComponentData(VIEWMODELS.VIEWMODEL.FileInfoViewModel info)
        {
            // Values saved by the last share are the starting point, and the file info below may
            // then replace the title.
            var Profile = RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.GetYoutubeProfile();
            this.m_YoutubeVM.strTitle = Profile.strTitle;
            this.m_YoutubeVM.strDescription = Profile.strDescription;
            this.m_YoutubeVM.strTags = Profile.strTags;
            var richtxboxTAGS = this.richtxtboxTAGS.FindName("txtboxTags") as RichTextBox;
            // The saved tags go in as plain text at the end of the caret's paragraph, and the
            // caret is then moved to the end of the document.
            richtxboxTAGS.CaretPosition.Paragraph.Inlines.Add(this.m_YoutubeVM.strTags);
            richtxboxTAGS.CaretPosition = richtxboxTAGS.CaretPosition.DocumentEnd;
            int nPrivacy = Profile.nPrivacy;
            int nCategory = Profile.nCategory;
            // The privacy nIndex values 0, 1 and 2 are the numbers that the share branch turns
            // into unlisted, private and public.
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemUnListed = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_UNLISTED") as string, 0);
            this.m_YoutubeVM.obcComboBoxPrivacy.Add(ItemUnListed);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemPrivate = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_PRIVATE") as string, 1);
            this.m_YoutubeVM.obcComboBoxPrivacy.Add(ItemPrivate);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemPublic = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_PUBLIC") as string, 2);
            this.m_YoutubeVM.obcComboBoxPrivacy.Add(ItemPublic);
            // Selects the item whose nIndex equals the stored value; if none matches, the current
            // selection is left as it is.
            foreach (UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem item in this.m_YoutubeVM.obcComboBoxPrivacy)
            {
                if (nPrivacy == item.nIndex)
                {
                    this.m_YoutubeVM.cbbxSelectedPrivacy = item;
                    break;
                }
            }
            this.m_dicCategory.Add("Film & Animation", "1");
            this.m_dicCategory.Add("Autos & Vehicles", "2");
            this.m_dicCategory.Add("Music", "10");
            this.m_dicCategory.Add("Pets & Animals", "15");
            this.m_dicCategory.Add("Sports", "17");
            this.m_dicCategory.Add("Travel & Events", "19");
            this.m_dicCategory.Add("Gaming", "20");
            this.m_dicCategory.Add("People & Blogs", "22");
            this.m_dicCategory.Add("Comedy", "23");
            this.m_dicCategory.Add("Entertainment", "24");
            this.m_dicCategory.Add("News & Politics", "25");
            this.m_dicCategory.Add("Howto & Style", "26");
            this.m_dicCategory.Add("Education", "27");
            this.m_dicCategory.Add("Science & Technology", "28");
            this.m_dicCategory.Add("Nonprofits & Activism", "29");
            // Each category item's nIndex equals the id in m_dicCategory and is sent as CategoryId
            // when sharing.
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemFilmAnimation = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_FILM_ANIMATION") as string, 1);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemFilmAnimation);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemAutoVehicles = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_AUTO_VEHICLES") as string, 2);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemAutoVehicles);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemMusic = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_MUSIC") as string, 10);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemMusic);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemPetsAnimals = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_PETS_ANIMALS") as string, 15);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemPetsAnimals);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemSports = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_SPORTS") as string, 17);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemSports);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemTravelEvents = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_TRAVEL_EVENTS") as string, 19);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemTravelEvents);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemGaming = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_GAMING") as string, 20);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemGaming);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemPeopleBlogs = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_PEOPLE_BLOGS") as string, 22);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemPeopleBlogs);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemComedy = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_COMEDY") as string, 23);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemComedy);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemEntertainment = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_ENTERTAINMENT") as string, 24);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemEntertainment);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemNews = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_NEWS") as string, 25);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemNews);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemDIYHowto = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_DIY_HOWTO") as string, 26);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemDIYHowto);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemEducation = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_EDUCATION") as string, 27);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemEducation);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemScienceTech = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_SCIENCE_TECH") as string, 28);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemScienceTech);
            UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem ItemNonprofitsActivism = new UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem(this.TryFindResource("LAB_NONPROFITS_ACTIVISM") as string, 29);
            this.m_YoutubeVM.obcComboBoxCategory.Add(ItemNonprofitsActivism);
            // Same matching as for privacy: an unknown stored category leaves the selection
            // unchanged.
            foreach (UPLOAD.PROFILE.SELFDEFINE.ITEMS.ComboBoxItem item in this.m_YoutubeVM.obcComboBoxCategory)
            {
                if (nCategory == item.nIndex)
                {
                    this.m_YoutubeVM.cbbxSelectedCategory = item;
                    break;
                }
            }
            this.m_YoutubeVM.strUserScreenName = Profile.strScreenName;
            if (info != null)
            {
                this.m_YoutubeVM.FileInfo = info;

                string[] extensions = { ".jpg", ".mp4", ".ts", ".avi" };
                // The extension is lowercased before the check, so "clip.MP4" matches and the
                // title becomes "clip"; other extensions keep the profile title.
                if (extensions.Contains(System.IO.Path.GetExtension(info.strFileName).ToLower()))
                {
                    this.m_YoutubeVM.strTitle = System.IO.Path.GetFileNameWithoutExtension(info.strFileName);
                }
                // Only Video and Image set bShowDuration; any other file type leaves it at its
                // current value.
                switch (info.Group.TypeofFile)
                {
                    case PAGE.GROUP.GroupDescription.FileType.Video:
                        this.m_YoutubeVM.bShowDuration = true;
                        break;
                    case PAGE.GROUP.GroupDescription.FileType.Image:
                        this.m_YoutubeVM.bShowDuration = false;
                        break;
                }
            }
        }

        private void InitBinding()
        {
            // One RoutedCommand serves every button, and the button identity travels in the
            // command parameter.
            this.m_YoutubeVM.ButtonClickCommand = new RoutedCommand();
            CommandBinding parameter = new CommandBinding(this.m_YoutubeVM.ButtonClickCommand, new ExecutedRoutedEventHandler(this.OnButtonClickCommand));
            this.CommandBindings.Add(parameter);
            this.DataContext = this.m_YoutubeVM;
        }

        private void OnButtonClickCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Commands without a parameter cannot be matched to a button and are ignored.
            if (e == null || e.Parameter == null)
            {
                return;
            }
            string strParam = e.Parameter.ToString();
            if (string.Compare(strParam, "btnCLOSE") == 0)
            {
                this.m_btnClick = Button.CLOSE;
                this.Close();
            }
            else if (string.Compare(strParam, "btnSHARE") == 0)
            {
                // Request sent to the control layer. Empty text fields are sent as a single space,
                // and apostrophes in title and description are escaped with a backslash, so
                // "Tom's" is sent as "Tom\'s"; tags are not escaped.
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                dictionary.Add("FileName", this.m_strFile);
                if (string.Compare("", this.tbxTITLE.Text) == 0)
                {
                    dictionary.Add("Title", " ");
                }
                else
                {
                    dictionary.Add("Title", this.tbxTITLE.Text.Replace("'", "\\'"));
                }
                if (string.Compare("", this.tbxDESCRIPTION.Text) == 0)
                {
                    dictionary.Add("Description", " ");
                }
                else
                {
                    dictionary.Add("Description", this.tbxDESCRIPTION.Text.Replace("'", "\\'"));
                }
                // The tags are stored in the view model so that SaveProfileToReg below saves the
                // same string that is sent.
                this.m_YoutubeVM.strTags = this.GetTagsString();
                if (string.Compare("", this.m_YoutubeVM.strTags) == 0)
                {
                    dictionary.Add("Tags", " ");
                }
                else
                {
                    dictionary.Add("Tags", this.m_YoutubeVM.strTags);
                }
                // A category and a privacy item must be selected here, because both are
                // dereferenced without a null check.
                dictionary.Add("CategoryId", this.m_YoutubeVM.cbbxSelectedCategory.nIndex.ToString());
                string value = "";
                // Any nIndex other than 0, 1 or 2 leaves Privacy as an empty string.
                switch (this.m_YoutubeVM.cbbxSelectedPrivacy.nIndex)
                {
                    case 0:
                        value = "unlisted";
                        break;
                    case 1:
                        value = "private";
                        break;
                    case 2:
                        value = "public";
                        break;
                }
                dictionary.Add("Privacy", value);
                MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.SET_YOUTUBE_UPLOAD_VIDEO, dictionary, new object[0]);
                // The profile is saved only after the upload command is issued, so the next dialog
                // opens with these values.
                this.SaveProfileToReg();
                this.m_btnClick = Button.SHARE;
                this.Close();
            }
            else if (string.Compare(strParam, "btnYOUTUBELOGOUT") == 0)
            {
                object obj = 0;
                // Fills obj with the number of unfinished upload tasks, passing 1 as the argument.
                // The value is compared through dynamic because obj is typed as object.
                MgrControllayer.CMgrControllayer.Singleton.GetCommand(MgrControllayer.MGR_CTRL_CMD.GET_WED_UNFINISHED_UPLOAD_TASKS_NUM, ref obj, new object[]
                {
                        1
                });
                if ((dynamic)obj > 0)
                {
                    MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string messageTitle = string.Format(this.TryFindResource("LAB_UPLOAD_LOGOUT_TITLE") as string, this.TryFindResource("LAB_YOUTUBE") as string);
                    messageWindow.SetTitle(messageTitle);
                    messageWindow.SetMessageContent(this.TryFindResource("LAB_UPLOAD_LOGOUT_MSG") as string, "");
                    messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                    messageWindow.Owner = Application.Current.MainWindow;
                    MessageWindow.Button button = messageWindow.ShowDialogEx();
                    // The CENTER result is taken as confirmation; any other answer leaves the
                    // window open and m_btnClick unchanged.
                    if (button == MessageWindow.Button.CENTER)
                    {
                        // Running uploads are stopped before the OAuth data is cleared in the
                        // control layer and removed from the registry.
                        this.RemoveUploadingFile(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE);
                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.SET_YOUTUBE_OAUTH_CLEAR, null, new object[0]);
                        RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(RECentral.REGISTRY.UPLOADWEB.YOUTUBE);
                        this.m_btnClick = Button.LOGOUT;
                        this.Close();
                    }
                }
                else
                {
                    // With no unfinished uploads, only a plain logout confirmation is shown and no
                    // tasks are stopped.
                    MessageWindow messageWindow = new MessageWindow(MessageWindow.MessageType.WARNING);
                    string messageTitle = string.Format(this.TryFindResource("LAB_LOGOUT_TITLE") as string, this.TryFindResource("LAB_YOUTUBE") as string);
                    messageWindow.SetTitle(messageTitle);
                    messageWindow.SetMessageContent(this.TryFindResource("LAB_LOGOUT_MSG") as string, "");
                    messageWindow.SetBtn(MessageWindow.ButtonNum.TWO, this.TryFindResource("LAB_CANCEL") as string, this.TryFindResource("LAB_OK") as string, "");
                    messageWindow.Owner = Application.Current.MainWindow;
                    MessageWindow.Button button = messageWindow.ShowDialogEx();
                    if (button == MessageWindow.Button.CENTER)
                    {
                        MgrControllayer.CMgrControllayer.Singleton.SetCommand(MgrControllayer.MGR_CTRL_CMD.SET_YOUTUBE_OAUTH_CLEAR, null, new object[0]);
                        RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.RemoveRegUploadOauth(RECentral.REGISTRY.UPLOADWEB.YOUTUBE);
                        this.m_btnClick = Button.LOGOUT;
                        this.Close();
                    }
                }
            }
        }
        /// <summary>
        /// Stops every upload task that GetUploadTaskStatusBySharedWeb reports for the given site.
        /// </summary>
        private void RemoveUploadingFile(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB _SharedWeb)
        {
            this.StateList.Clear();
            this.UploadWnd.GetUploadTaskStatusBySharedWeb(_SharedWeb, ref this.StateList);
            // This list is the same object as StateList, not a copy.
            List<UploadTask> list = this.StateList;
            foreach (UploadTask uploadTask in list)
            {
                // A failure to stop one task is swallowed so the remaining tasks are still
                // stopped.
                try
                {
                    if (uploadTask != null)
                    {
                        this.UploadWnd.StopUploadTask(uploadTask.SharedWeb, uploadTask.FileName);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Builds a comma-joined tag string from the tag elements in the caret's paragraph. For
        /// example, tags "a" and "b" give "a,b,", with a trailing comma, and no tag elements give
        /// "".
        /// </summary>
        private string GetTagsString()
        {
            string text = "";
            RichTextBox richTextBox = this.richtxtboxTAGS.FindName("txtboxTags") as RichTextBox;
            // Only the paragraph that holds the caret is read, and plain text runs are skipped.
            // Each InlineUIContainer must hold a ContentPresenter, or the cast yields null and
            // reading Content throws.
            foreach (Inline inline in richTextBox.CaretPosition.Paragraph.Inlines)
            {
                InlineUIContainer inlineUIContainer = inline as InlineUIContainer;
                if (inlineUIContainer != null)
                {
                    text = text + ((inlineUIContainer.Child as ContentPresenter).Content as string) + ",";
                }
            }
            return text;
        }

        /// <summary>
        /// Shows the window modally and returns the button that closed it, or NONE if it was closed
        /// another way.
        /// </summary>
        public YoutubeWindow.Button ShowDialogEx()
        {
            try
            {
                this.ShowDialog();
                return this.m_btnClick;
            }
            catch (Exception)
            {
            }
            return this.m_btnClick;
        }

        private void SaveProfileToReg()
        {
            // The saved values are the unescaped view-model values, not the escaped strings put
            // into the upload request.
            RECentral.REGISTRY.CREG_YOUTUBE_PROFILE creg_YOUTUBE_PROFILE = new RECentral.REGISTRY.CREG_YOUTUBE_PROFILE();
            creg_YOUTUBE_PROFILE.strTitle = this.m_YoutubeVM.strTitle;
            creg_YOUTUBE_PROFILE.strDescription = this.m_YoutubeVM.strDescription;
            creg_YOUTUBE_PROFILE.strTags = this.m_YoutubeVM.strTags;
            creg_YOUTUBE_PROFILE.nCategory = this.m_YoutubeVM.cbbxSelectedCategory.nIndex;
            creg_YOUTUBE_PROFILE.nPrivacy = this.m_YoutubeVM.cbbxSelectedPrivacy.nIndex;
            RECentral.REGISTRY.CRegistryManager.Singleton.RegUploadFileProfileInfo.SaveUploadProfile(creg_YOUTUBE_PROFILE);
        }

        private void OnWindowUnloadedEvent(object sender, RoutedEventArgs e)
        {
            // Removes the command binding and the static display-settings handler; the handler
            // would otherwise keep this window referenced.
            this.CommandBindings.Clear();
            SystemEvents.DisplaySettingsChanged -= this.SystemEvents_DisplaySettingsChanged;
        }

        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns once the button is released, so the rescale below fits the
                // screen where the window was dropped.
                this.DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1d)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        private void TextBoxTextChangedCommand(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // The description is limited by UTF-8 byte count; the title only shows a warning
            // label.
            if (textBox.Name == "tbxDESCRIPTION")
            {
                byte[] bytes = Encoding.UTF8.GetBytes(this.tbxDESCRIPTION.Text);
                // Under the current limit, the cut is dropped, the warning is cleared, and both
                // limits go back to 5000.
                if (bytes.Length < this.m_nByteMaxLength)
                {
                    this.m_strBackup = string.Empty;
                    this.m_YoutubeVM.strNumberofWord = "";
                    this.tbxDESCRIPTION.MaxLength = (this.m_nByteMaxLength = 5000);
                }
                else
                {
                    // The cut is taken once, on first reaching the limit; later edits at or over
                    // the limit reuse it.
                    if (string.IsNullOrEmpty(this.m_strBackup))
                    {
                        // Decoding exactly m_nByteMaxLength bytes can split a multibyte character.
                        // For example, 4999 ASCII bytes followed by "é" (2 bytes) gives 5001
                        // bytes, and the first 5000 decode to 4999 chars plus a replacement char.
                        // That string is not found in the text, so its last char is dropped.
                        this.m_strBackup = Encoding.UTF8.GetString(bytes, 0, this.m_nByteMaxLength);
                        if (!this.tbxDESCRIPTION.Text.Contains(this.m_strBackup))
                        {
                            this.m_strBackup = this.m_strBackup.Remove(this.m_strBackup.Length - 1);
                        }
                        // After the example cut, the byte limit becomes 4999 and MaxLength becomes
                        // 4999 chars, so both match the kept text.
                        this.m_nByteMaxLength = Encoding.UTF8.GetByteCount(this.m_strBackup);
                        this.tbxDESCRIPTION.MaxLength = this.m_strBackup.Length;
                    }
                    // Places the caret at the end of the kept text, then sets the view model's
                    // description to the cut text and shows the limit label.
                    this.tbxDESCRIPTION.SelectionStart = this.m_strBackup.Length;
                    this.tbxDESCRIPTION.SelectionLength = 0;
                    this.m_YoutubeVM.strDescription = this.m_strBackup;
                    this.m_YoutubeVM.strNumberofWord = (this.TryFindResource("LAB_CHAR_LIMIT") as string);
                }
            }
            else if (textBox.Name == "tbxTITLE")
            {
                // At 100 or more characters the title shows the limit label, but the text is not
                // shortened here.
                if (this.tbxTITLE.Text.Length < 100)
                {
                    this.m_YoutubeVM.strNumberofTitle = "";
                }
                else
                {
                    this.m_YoutubeVM.strNumberofTitle = (this.TryFindResource("LAB_CHAR_LIMIT") as string);
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Applies the same zoom-dependent screen scaling once the window has loaded.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1d)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }
    }
}
