/*
 * Provides a modal dialog that assigns a game tag to one file. The constructor reads the file's
 * current tag name through CMgrControllayer and the known tag names from CDatabaseController. The
 * user then types a name or picks one from a suggestion ListBox. Key handling strips certain
 * characters, ranks suggestions by where the typed text occurs, and lets arrow keys, Enter and
 * clicks copy a suggestion into the text box. Callers use ShowDialogEx, which blocks and returns
 * the button that ended the dialog. On confirm, btnGameRename writes the tag ID, or 0 for
 * uncategorized, back to the file record.
 */
#pragma warning disable CS0618

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using RECentral;
using DorteRo.Database;

using VIEWMODELS.VIEWMODEL;
using System.Windows.Interop;
using MgrControllayer;


namespace VIEW.WINDOW
{
    /// <summary>
    /// GameTagSettingWindow.xaml 的互動邏輯
    /// </summary>
    public partial class GameTagSettingWindow : Window
    {
        private FileInfoViewModel m_vmFileInfo;
        public FileInfoViewModel vmFileInfo { get { return m_vmFileInfo; } }
        /// <summary>
        /// Fills Taglist and the text box before the window is shown. OnTextChanged is attached
        /// only later in ShowDialogEx, so the text assigned here does not trigger the 128-byte
        /// check or the tbDefault toggling. The SelectionMode must stay Single because
        /// ListBox_MouseDown only acts when exactly one item is selected.
        /// </summary>
        public GameTagSettingWindow(FileInfoViewModel _vmFile)
        {
            strtagid = "";
            Taglist = new List<string>();
            InitializeComponent();
            this.HClist.Items.Clear();
            this.HClist.SelectionMode = SelectionMode.Single;
            // Passing true as handledEventsToo makes ListBox_MouseDown run even after the ListBox
            // has marked the mouse-down as handled while selecting an item. Without it, clicking a
            // suggestion would not copy it into the text box.
            this.HClist.AddHandler(ListBox.MouseDownEvent, new MouseButtonEventHandler(ListBox_MouseDown), true);

            if (_vmFile != null)
            {
                m_vmFileInfo = _vmFile;
                this.DataContext = vmFileInfo;
            }
            //Load當下項目之備註
            Taglist = CDatabaseController.Singleton.GetGameTagList();
            // GET_DB_GAMETAG_NAME fills strtagid by reference with the name for the file's
            // GameTagIndex. It goes into the Object field because GetCommand takes a ref Object.
            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_NAME, ref strtagid, vmFileInfo.dbFile.GameTagIndex);
            // A null or empty name leaves the box empty and shows tbDefault. btnGameRename later
            // reads a visible tbDefault as the uncategorized choice.
            if ((dynamic)strtagid != null && (dynamic)strtagid != "")
            {
                tcxNewGameName.Text = (dynamic)strtagid;
            }
            else
            {
                tcxNewGameName.Text = "";
                tbDefault.Visibility = Visibility.Visible;
            }
            ListPanel.Visibility = Visibility.Hidden;
            //註冊雙螢幕調整後對畫面的影響
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            // DisplaySettingsChanged is a static event, so the handler would keep this window
            // referenced after closing. Removing it on Closed ends that reference.
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        /// <summary>
        /// Result of ShowDialogEx. m_btnClick stays NONE if the window closes without going through
        /// the command binding, Escape, or btnGameRename.
        /// </summary>
        public enum Button
        {
            NONE = -1,
            CLOSE = 0,
            OK,
        }
        private Button m_btnClick = Button.NONE;
        /// <summary>
        /// Typed as Object because it is passed by ref to GetCommand. It holds the tag name read in
        /// the constructor.
        /// </summary>
        private Object strtagid;
        /// <summary>
        /// All tag names from the database. It is the only source for the suggestion list, so tags
        /// created while the dialog is open do not appear in it.
        /// </summary>
        List<string> Taglist;
        /// <summary>
        /// Set when a key is pressed while tbDefault is showing. The next OnTextChanged then hides
        /// tbDefault instead of showing it again for the emptied box, and clears the flag.
        /// </summary>
        private bool bisKeyIn;
        #region 多螢幕相關-----------------------------------------------------------
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // Rescaling is skipped when the main window's dZoomSize is above 1. The same check
            // guards Window_Loaded and OnMouseLeftButtonDown.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }
        #endregion-----------------------------------------------------------------
        #region 對textbox設定-----------------------------------------------------------
        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }
        #endregion-----------------------------------------------------------------
        #region 視窗Buttion綁定----------------------------------------------------------
        /// <summary>
        /// Records CLOSE before closing so ShowDialogEx reports a cancel rather than NONE.
        /// </summary>
        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            m_btnClick = Button.CLOSE;
            btnClose(null, null);
        }
        /// <summary>
        /// btnClose按鈕被點下
        /// </summary>
        private void btnClose(object sender, RoutedEventArgs e)
        {

            this.Close();
        }
        private void tbLostFocus(object sender, EventArgs e)
        {
        }
        private void tbxProName_GotFocus(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Trims leading spaces, then saves either the uncategorized tag (index 0) or the ID looked
        /// up for the typed name. If anything here throws, the catch swallows it and the window
        /// stays open with m_btnClick unchanged.
        /// </summary>
        private void btnGameRename(object sender, RoutedEventArgs e)
        {
            try
            {
                // Example: "  abc" finds the first non-space at i=2, and Remove(0,2) gives "abc".
                // "   " reaches the last index still on spaces and becomes "". Trailing spaces are
                // kept.
                for (int i = 0; i < tcxNewGameName.Text.Length; i++)//拿掉最前端空格
                {
                    if (tcxNewGameName.Text[i] != ' ')
                    {
                        tcxNewGameName.Text = tcxNewGameName.Text.Remove(0, i);
                        break;
                    }
                    else
                    {
                        if (i == tcxNewGameName.Text.Length - 1)//傳入全為空白
                        {
                            tcxNewGameName.Text = "";
                        }
                    }
                }
                if (tcxNewGameName.Text == "" || tbDefault.Visibility == Visibility.Visible)//.Net-C# equals if textbox is empty;
                {
                    // GameTagIndex must be set before SET_DB_UPDATE_DBFILE, because that command
                    // saves dbFile as it stands. strTag only refreshes the label shown for the
                    // file.
                    vmFileInfo.dbFile.GameTagIndex = 0;
                    vmFileInfo.strTag = TryFindResource("LAB_FILE_UNCATEGORY") as string;
                    //Database會判斷重複於名稱一致即為同一ID
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, vmFileInfo.dbFile);
                }
                else
                {
                    Object tagid = 0;
                    // GET_DB_GAMETAG_ID maps the typed name to an ID returned by reference. It is
                    // unboxed as int, so the command must put an int into tagid.
                    CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_DB_GAMETAG_ID, ref tagid, new Object[] { tcxNewGameName.Text });
                    vmFileInfo.dbFile.GameTagIndex = (int)tagid;
                    CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_UPDATE_DBFILE, vmFileInfo.dbFile);
                    vmFileInfo.strTag = tcxNewGameName.Text;
                }
                m_btnClick = Button.OK;
                btnClose(null, null);
            }
            catch (Exception ex)
            {
            }
        }
        #endregion---------------------------------------------------------------
        #region KeyEvent---------------------------------------------------------
        /// <summary>
        /// 下拉陣列上下移動
        /// </summary>
        private bool isUPDownbtnClick;
        /// <summary>
        /// Up/Down move through the suggestions. Enter either accepts the highlighted suggestion,
        /// if arrows were used, or confirms through btnGameRename. Escape cancels. On key release,
        /// one kind of forbidden character is stripped and the suggestion list is rebuilt.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Down || e.Key == Key.Up)
            { 
                isUPDownbtnClick = true;
                Selected_UP_or_Down(e.Key);
            }
            else
            {
                // Any other key pressed while tbDefault shows empties the box, so typed input
                // replaces the current text rather than appending to it.
                if (tbDefault.Visibility == Visibility.Visible)
                {
                    tcxNewGameName.Text = "";
                    bisKeyIn = true;
                }
                if (e.IsDown)
                {
                    if (e.Key == Key.Enter || e.Key == Key.Return)
                    {
                        // After arrow navigation the text already holds the chosen suggestion, so
                        // the first Enter only closes the list. A second Enter, with the flag now
                        // false, confirms.
                        if (isUPDownbtnClick)
                        {
                            isUPDownbtnClick = false;
                            ShowTagList("HideList");
                        }
                        else
                        {
                            // Enter confirms only while btnLeft is enabled, so it follows the same
                            // condition as the on-screen button.
                            if (btnLeft.IsEnabled)
                            {
                                btnGameRename(null, null);
                            }
                        }

                    }
                    else if(e.Key == Key.Escape)
                    {
                        this.m_btnClick = Button.CLOSE;
                        btnClose(null, null);
                    }
                }
                else if (e.IsUp)
                {
                    // The else-if chain removes just the first matching character kind per key
                    // release. Example: "a/b:c" loses "/" now, and ":" is removed on a later
                    // release.
                    if (e.Key != Key.Enter && e.Key != Key.Return)
                    {
                        if (tcxNewGameName.Text.Contains("\\"))
                        {
                            IllegalWord("\\");
                        }
                        else if (tcxNewGameName.Text.Contains("/"))
                        {
                            IllegalWord("/");
                        }
                        else if (tcxNewGameName.Text.Contains(":"))
                        {
                            IllegalWord(":");
                        }
                        else if (tcxNewGameName.Text.Contains("*"))
                        {
                            IllegalWord("*");
                        }
                        else if (tcxNewGameName.Text.Contains("\""))
                        {
                            IllegalWord("\"");
                        }
                        else if (tcxNewGameName.Text.Contains("?"))
                        {
                            IllegalWord("?");
                        }
                        else if (tcxNewGameName.Text.Contains("<"))
                        {
                            IllegalWord("<");
                        }
                        else if (tcxNewGameName.Text.Contains(">"))
                        {
                            IllegalWord(">");
                        }
                        else if (tcxNewGameName.Text.Contains("|"))
                        {
                            IllegalWord("|");
                        }
                        string nowText = tcxNewGameName.Text;
                        this.HClist.Items.Clear();
                        tcxNewGameName.Text = nowText;

                        // Non-empty text gets a filtered, ranked list, and empty text lists every
                        // tag. The count check then hides the panel if no entry survived.
                        if (tcxNewGameName.Text != "")
                        {
                            ShowTagList("Relevant text");
                        }
                        else if (tcxNewGameName.Text == "")
                        {
                            ShowTagList("AllList");
                        }
                        if (HClist.Items.Count == 0)
                        {
                            ShowTagList("HideList");
                        }
                        else
                        {
                            ShowTagList("ShowList");
                        }
                    }

                }
            }
        }
        #endregion---------------------------------------------------------------------
        /// <summary>
        /// 輸入下拉陣列操作
        /// </summary>
        /// <param name="K"></param>
        public void Selected_UP_or_Down(Key K)
        {
            if (HClist.Items.Count > 0 && HClist.Visibility == Visibility.Visible)
            {
                if (K == Key.Down)
                {
                    isUPDownbtnClick = true;
                    if (HClist.SelectedIndex == -1)
                    {
                        HClist.SelectedIndex = 0;
                        ListBoxItem Ul = (ListBoxItem)HClist.SelectedItem;
                        tcxNewGameName.Text = Ul.Content.ToString();
                    }
                    else if (HClist.SelectedIndex + 1 < HClist.Items.Count)
                    {
                        HClist.SelectedIndex = HClist.SelectedIndex + 1;
                        ListBoxItem Ul = (ListBoxItem)HClist.SelectedItem;
                        tcxNewGameName.Text = Ul.Content.ToString();
                    }
                }
                else if (K == Key.Up)
                {
                    isUPDownbtnClick = true;
                    if (HClist.SelectedIndex == -1)
                    {
                        HClist.SelectedIndex = 0;
                        ListBoxItem Ul = (ListBoxItem)HClist.SelectedItem;
                        tcxNewGameName.Text = Ul.Content.ToString();
                    }
                    else if (HClist.SelectedIndex - 1 >= 0)
                    {
                        HClist.SelectedIndex = HClist.SelectedIndex - 1;
                        ListBoxItem Ul = (ListBoxItem)HClist.SelectedItem;
                        tcxNewGameName.Text = Ul.Content.ToString();
                    }
                }

                // The caret goes to the end with nothing selected, so further typing appends
                // instead of overwriting the suggestion.
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
                HClist.ScrollIntoView(HClist.SelectedItem);
            }
        }
   
        /// <summary>
        /// Removes every occurrence of the given string and puts the caret at the end, since
        /// replacing Text would otherwise reset the caret position.
        /// </summary>
        public void IllegalWord(string illegal)
        {
            tcxNewGameName.Text =  tcxNewGameName.Text.Replace(illegal, "");
            tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
            tcxNewGameName.SelectionLength = 0;
        }
        /// <summary>
        /// 顯示下拉陣列
        /// </summary>
        /// <param name="mode">
        /// 模式：模糊比對(Relevant text), 全比對(AllList), 直接顯示(ShowList), 隱藏(HideList)
        /// </param>
        ListBoxItem Cb;
        /// <summary>
        /// The modes chain through goto case: both list-building modes finish in ShowList, and a
        /// filter that matches nothing jumps to HideList. HideList also clears the items, which
        /// Selected_UP_or_Down relies on.
        /// </summary>
        public void ShowTagList(string mode)
        {
            switch (mode)
            {
                case "Relevant text":
                    // Wight is sized for every tag, but only the first _Wight slots are filled, in
                    // the same order the matches are appended to str. This keeps Wight[k] aligned
                    // with best[k] after the split.
                    int[] Wight = new int[Taglist.Count];
                    string str = "";
                    int _Wight = 0;
                    foreach (string cb in Taglist)
                    {
                        // The match is an ordinal, case-sensitive substring test. The weight is
                        // the match position, so names that start with the typed text rank first.
                        if (cb.Contains(tcxNewGameName.Text) && cb != "")
                        {
                            Wight[_Wight] = cb.IndexOf(tcxNewGameName.Text);
                            _Wight++;
                            str += cb + "|";
                        }
                    }
                    if (str == "") //完全過濾
                    {
                        goto case "HideList";
                    }
                    else
                    {
                        // Example: tags "Mario Kart", "Kart Racer" and "Tetris" with text "Kart"
                        // give str "Mario Kart|Kart Racer|" and weights 6, 0. Splitting yields
                        // three entries, the last one empty. After SortTag the list shows "Kart
                        // Racer", then "Mario Kart".
                        string[] best = str.Split('|');
                        str = "";
                        best = SortTag(best, Wight);
                        this.HClist.Items.Clear();
                        for (int i = 0; i < best.Length - 1; i++) //因結尾會多"|"，所以此處-1
                        {
                            Cb = new ListBoxItem();
                            Cb.Foreground = Brushes.White;
                            Cb.Content = best[i];
                            Cb.IsEnabled = true;
                            this.HClist.Items.Add(Cb);
                        }
                    }
                    goto case "ShowList";

                case "AllList":
                    this.HClist.Items.Clear();
                    foreach (string cb in Taglist)
                    {
                        if (cb != "")
                        {
                            Cb = new ListBoxItem();
                            Cb.Foreground = Brushes.White;
                            Cb.Content = cb;
                            HClist.Items.Add(Cb);
                        }

                    }
                    goto case "ShowList";
                case "ShowList":
                    this.ListPanel.Visibility = Visibility.Visible;
                    break;
                case "HideList":
                    this.ListPanel.Visibility = Visibility.Hidden;
                    this.HClist.Items.Clear();
                    break;
            }
        }
        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The cast assumes the sender is an HCListBoxEx, which is the type HClist must have.
            // The selected item's text goes into the box, the list closes, and focus returns to
            // the text box with the caret at the end.
            HCControlLibrary.HCListBoxEx _ListBox = sender as HCControlLibrary.HCListBoxEx;
            ListBoxItem Ul = (ListBoxItem)_ListBox.SelectedItem;
            if (HClist.SelectedItems.Count == 1 && Ul != null)
            {
                if (Ul.Content != tcxNewGameName.Text)
                {
                    tcxNewGameName.Text = Ul.Content.ToString();
                }
                isUPDownbtnClick = false;
                ShowTagList("HideList");
                tcxNewGameName.Focus();
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
            }
        }
        /// <summary>
        /// 排序依搜尋字元位置排序(返回值可用於下拉陣列)
        /// </summary>
        /// <param name="_Tag"></param>
        /// <param name="_Wight"></param>
        /// <returns>回傳字串用於下拉陣列</returns>
        public string[] SortTag(string[] _Tag, int[] _Wight)
        {
            string sTmp = "";
            int iTmp = -1;
            int i = 0;
            if (_Tag.Length > 2)
            {
                while (i < _Tag.Length - 2)
                {
                    //假設陣列是a b c ，當a > b(Size) 時 => b a c
                    if (_Wight[i] > (_Wight[i + 1]))
                    {
                        iTmp = _Wight[i];
                        _Wight[i] = _Wight[i + 1];
                        _Wight[i + 1] = iTmp;
                        sTmp = _Tag[i];
                        _Tag[i] = _Tag[i + 1];
                        _Tag[i + 1] = sTmp;
                        // Restarting at 0 after each swap repeats passes until no adjacent pair is
                        // out of order. Example: weights 6, 0, 2 swap to 0, 6, 2, restart, then
                        // swap to 0, 2, 6.
                        i = 0;//換完順序之後必須從0開始，才不會造成類似的上述問題
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return _Tag;
        }
        #region btnEvent---------------------------------------------------------
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking outside the controls drops keyboard focus and closes the suggestion list.
            Keyboard.ClearFocus();
            ShowTagList("HideList");
        }
        /// <summary>
        /// 對話框
        /// </summary>
        /// <returns>按鈕bool切換</returns>
        public Button ShowDialogEx()
        {
            // OnTextChanged is attached only here, so the byte limit and tbDefault handling apply
            // only when the dialog is opened through this method. ShowDialog blocks until Close,
            // after which m_btnClick holds the button that ended it.
            tcxNewGameName.TextChanged += new TextChangedEventHandler(OnTextChanged);
            this.ShowDialog();
            return m_btnClick;
        }
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns once the mouse button is released, so the rescale below uses
                // the window's final position.
                DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }
        /// <summary>
        /// Keeps the name at no more than 128 UTF-8 bytes and shows LAB_CHAR_LIMIT once it reaches
        /// that size. Then it shows tbDefault only for an empty box not just emptied by a keypress.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            System.Text.Encoding Encoder = System.Text.Encoding.UTF8;
            int bytes;
            byte[] Enc = Encoder.GetBytes(tcxNewGameName.Text);
            bytes = Enc.Length;

            if (bytes < 128)
            {
                tbkHowManyWords.Text = "";
                tbkHowManyWords.Visibility = Visibility.Hidden;

            }
            else
            {
                System.Text.Encoding oUtf8 = System.Text.Encoding.UTF8;
                string strGameName = tcxNewGameName.Text;
                byte[] arrUtf8Bytes = oUtf8.GetBytes(strGameName);

                // Characters are removed from the end, with the byte count recomputed each time,
                // until the count is 128 or less. Example: 130 bytes ending in a three-byte
                // character loses that one character, leaving 127.
                for (int i = strGameName.Length; arrUtf8Bytes.Length > 128 || i <= 0; i--)
                {
                    strGameName = strGameName.Remove(strGameName.Length - 1);
                    arrUtf8Bytes = oUtf8.GetBytes(strGameName);
                }

                tcxNewGameName.Text = strGameName;
                // Replacing Text resets the caret, so it is moved back to the end for continued
                // typing.
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
                tbkHowManyWords.Text = TryFindResource("LAB_CHAR_LIMIT") as string;
                tbkHowManyWords.Visibility = Visibility.Visible;
            }

            // bisKeyIn separates a box emptied by OnKeyDown, before the typed character arrives,
            // from one the user cleared. Only the latter shows tbDefault again.
            if (tcxNewGameName.Text == "" && !bisKeyIn)//.Net-C# equals if textbox is empty;
            {
                tbDefault.Visibility = Visibility.Visible;
                tcxNewGameName.UpdateLayout();
            }
            else
            {
                bisKeyIn = false;
                tbDefault.Visibility = Visibility.Hidden;
                tcxNewGameName.UpdateLayout();
            }
        }

        private void tbDefault_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking tbDefault sends focus to the text box so typing can start there.
            tcxNewGameName.Focus();
            tcxNewGameName.Focusable = true;
        }
        #endregion---------------------------------------------------------------
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }
    }
#pragma warning restore CS0618
}
