/*
 * Shows a modal dialog for renaming a game tag. The text box starts with the current tag name, and
 * a suggestion list of the existing tags loaded from the database is filtered as the user types.
 * Arrow keys or mouse clicks copy a suggestion into the box, and typed path characters are
 * stripped. A text-change handler holds the name to 128 UTF-8 bytes and toggles a placeholder.
 * Confirming sends a modify command keyed by the original name, and ShowDialogEx returns the new
 * name, or "|None|" when the dialog is closed without renaming.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS;
using MgrControllayer;
using DorteRo.Database;
using HCControlLibrary;
using System.Collections.Generic;
using Microsoft.Win32;
using RECentral;

namespace VIEW.WINDOW
{
    public partial class GameTagSettingAllWindow : Window
    {
        /// <summary>
        /// View model passed to the constructor; it is the DataContext and supplies the starting
        /// name.
        /// </summary>
        private GameTagItem m_vmFileInfo;
        public GameTagItem vmFileInfo { get { return m_vmFileInfo; } }
        /// <summary>
        /// Holds the ListBoxItem most recently built by ShowTagList, reused across loop iterations.
        /// </summary>
        private ListBoxItem Cb;
        /// <summary>
        /// Set when a key press clears the box while the placeholder is showing, so OnTextChanged
        /// does not show the placeholder again for that emptied text; OnTextChanged resets it once
        /// it hides the placeholder.
        /// </summary>
        private bool bisKeyIn = false;
        /// <summary>
        /// True after Up/Down moved through the suggestions, so the next Enter only closes the list
        /// instead of renaming.
        /// </summary>
        private bool isUPDownbtnClick = false;
        /// <summary>
        /// Keeps the tag name as it was when the dialog opened; it is the key of the modify
        /// command, even after the text box has been edited.
        /// </summary>
        private dynamic strtagid = "";
        /// <summary>
        /// Every known tag name, read once in the constructor and used as the source for both the
        /// filtered and the full suggestion list.
        /// </summary>
        List<string> Taglist = new List<string>();
        public enum Button : int
        {
            NONE = -1,
            CLOSE = 0,
            OK = 1
        }

        /// <summary>
        /// Rescales the window after a display change, but only while the main window zoom is 1 or
        /// below.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout, true);
            }
        }
        /// <summary>
        /// Fills the box with the current name and loads the tag list. TextChanged is not hooked
        /// here, so setting the initial text does not run the byte limit or placeholder logic.
        /// </summary>
        public GameTagSettingAllWindow(GameTagItem _vmFile)
        {
            InitializeComponent();
            this.HClist.Items.Clear();
            this.HClist.SelectionMode = SelectionMode.Single;
            // Registered with handledEventsToo set to true so ListBox_MouseDown still runs after
            // the list item has handled the click and updated SelectedItem.
            this.HClist.AddHandler(ListBox.MouseDownEvent, new MouseButtonEventHandler(ListBox_MouseDown), true);
            if (_vmFile != null)
            {
                this.m_vmFileInfo = _vmFile;
                this.DataContext = vmFileInfo;
            }
            Taglist = CDatabaseController.Singleton.GetGameTagList();


            tcxNewGameName.Text = vmFileInfo.Name;
            strtagid = vmFileInfo.Name;
            PreviewKeyDown += new KeyEventHandler(HandleEsc);


            // DisplaySettingsChanged is a static event, so the handler is removed on Closed to
            // stop it reaching a closed window.
            SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (o, s) => SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        /// <summary>
        /// Escape closes the dialog without renaming, leaving the returned value at "|None|".
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                btnClose(null, null);
            }
        }
        void SelectAllText(object sender, RoutedEventArgs e)
        {
            TextBox tmpTxtBox = e.OriginalSource as TextBox;
            if (tmpTxtBox != null)
            {
                tmpTxtBox.Focus();
                tmpTxtBox.SelectAll();
            }
        }
        private void btnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Trims leading spaces, sends the rename and stores the result for ShowDialogEx. For
        /// example "  ab" finds its first non-space at i = 2 and becomes "ab"; an all-space name
        /// becomes empty. Trailing spaces are kept.
        /// </summary>
        private void btnGameRename(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < this.tcxNewGameName.Text.Length; i++)
            {
                if (this.tcxNewGameName.Text[i] != ' ')
                {
                    this.tcxNewGameName.Text = this.tcxNewGameName.Text.Remove(0, i);
                    break;
                }
                else if (i == this.tcxNewGameName.Text.Length - 1)
                {
                    this.tcxNewGameName.Text = "";
                }
            }

            if(this.tcxNewGameName.Text == "")
            {
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_MODIFY_GAMETAG, strtagid, "");
            }
            else
            {
                CMgrControllayer.Singleton.SetCommand(MGR_CTRL_CMD.SET_DB_MODIFY_GAMETAG, strtagid, this.tcxNewGameName.Text);
            }
            // Only this path changes the value ShowDialogEx returns; every other way of closing
            // keeps "|None|".
            m_strAllTag = this.tcxNewGameName.Text;
            btnClose(null, null);
        }
        /// <summary>
        /// Handles both presses and releases, told apart by IsDown and IsUp. Up/Down navigate the
        /// suggestions, Enter and Escape act on press, and every other key is filtered and
        /// refreshes the suggestions on release.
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
                // Typing while the placeholder is visible first empties the box.
                if (this.tbDefault.Visibility == Visibility.Visible)
                {
                    this.tcxNewGameName.Text = "";
                    bisKeyIn = true;
                }
                if (e.IsDown == true)
                {
                    if ((e.Key == Key.Return || e.Key == Key.Enter))
                    {
                        // After arrow navigation the highlighted tag is already in the box, so
                        // Enter accepts it by hiding the list; only a second Enter renames, and
                        // only while btnLeft is enabled.
                        if (isUPDownbtnClick == true)
                        {
                            isUPDownbtnClick = false;
                            ShowTagList("HideList");

                        }
                        else if (this.btnLeft.IsEnabled == true)
                        {
                            btnGameRename(null, null);
                        }

                    }
                    else if (e.Key == Key.Escape)
                    {
                        btnClose(null, null);
                    }
                }
                else if (e.IsUp == true)
                {
                    // Release of any key but Enter: remove a forbidden path character, then
                    // rebuild the suggestions for the current text.
                    if ((e.Key != Key.Return && e.Key != Key.Enter))
                    {
                        
                        // The else-if chain removes only the first listed character found, so each
                        // key release removes at most one kind of character.
                        if (this.tcxNewGameName.Text.Contains("\\"))
                        {
                            IllegalWord("\\");
                        }
                        else if (this.tcxNewGameName.Text.Contains("/"))
                        {
                            IllegalWord("/");
                        }
                        else if (this.tcxNewGameName.Text.Contains(":"))
                        {
                            IllegalWord(":");
                        }
                        else if (this.tcxNewGameName.Text.Contains("*"))
                        {
                            IllegalWord("*");
                        }
                        else if (this.tcxNewGameName.Text.Contains("\""))
                        {
                            IllegalWord("\"");
                        }
                        else if (this.tcxNewGameName.Text.Contains("?"))
                        {
                            IllegalWord("?");
                        }
                        else if (this.tcxNewGameName.Text.Contains("<"))
                        {
                            IllegalWord("<");
                        }
                        else if (this.tcxNewGameName.Text.Contains(">"))
                        {
                            IllegalWord(">");
                        }
                        else if (this.tcxNewGameName.Text.Contains("|"))
                        {
                            IllegalWord("|");
                        }
                        string TT = this.tcxNewGameName.Text;
                        this.HClist.Items.Clear();
                        this.tcxNewGameName.Text = TT;
                        // A non-empty box lists only matching tags; an empty box lists every tag.
                        if (this.tcxNewGameName.Text != "")
                        {
                            ShowTagList("Relevant text");
                        }
                        else if (this.tcxNewGameName.Text == "")
                        {
                            ShowTagList("AllList");
                        }
                        // Hides the panel when nothing matched and shows it otherwise.
                        if (this.HClist.Items.Count == 0)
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
        /// <summary>
        /// Moves the selection through the visible suggestions and copies the selected tag into the
        /// box. With nothing selected both keys select item 0; Down stops at the last item and Up
        /// stops at the first. Nothing happens while the list is hidden, because HideList also
        /// empties it.
        /// </summary>
        public void Selected_UP_or_Down(Key K)
        {
            if (HClist.Items.Count > 0 && this.HClist.Visibility == Visibility.Visible)
            {
              
                if (K == Key.Down)
                {
                    if (HClist.SelectedIndex == -1)
                    {
                        HClist.SelectedIndex = 0;
                        ListBoxItem item = (ListBoxItem)(HClist.SelectedItem);
                        tcxNewGameName.Text = item.Content.ToString();
                    }
                    else if ((HClist.SelectedIndex + 1) < HClist.Items.Count)
                    {
                        HClist.SelectedIndex = (HClist.SelectedIndex + 1); 
                        ListBoxItem item = (ListBoxItem)(HClist.SelectedItem);
                        tcxNewGameName.Text = item.Content.ToString();
                    }
                }
                else if (K == Key.Up)
                {
                    if (HClist.SelectedIndex == -1)
                    {
                       
                        HClist.SelectedIndex = 0; 
                        ListBoxItem item = (ListBoxItem)(HClist.SelectedItem);
                        tcxNewGameName.Text = item.Content.ToString();
                    }
                    else if ((HClist.SelectedIndex - 1) >= 0)
                    {
                        HClist.SelectedIndex = (HClist.SelectedIndex - 1);
                        ListBoxItem item = (ListBoxItem)(HClist.SelectedItem);
                        tcxNewGameName.Text = item.Content.ToString();
                    }
                }
                // Puts the caret after the copied text and keeps the selected item visible.
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
                HClist.ScrollIntoView(HClist.SelectedItem);
            }
        }
        /// <summary>
        /// Removes every occurrence of the given string and moves the caret to the end of the
        /// remaining text.
        /// </summary>
        public void IllegalWord(string illegal)
        {
            this.tcxNewGameName.Text = this.tcxNewGameName.Text.Replace(illegal, "");
            tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
            tcxNewGameName.SelectionLength = 0;
        }
        /// <summary>
        /// Drives the suggestion panel by mode name. "Relevant text" and "AllList" rebuild the
        /// items and then show the panel, "ShowList" only shows it, and "HideList" hides it and
        /// clears the items. Any other string does nothing.
        /// </summary>
        public void ShowTagList(string mode)//mode AllList or Relevant text  HideList  ShowList
        {
            switch (mode)
            {
                case "Relevant text":
                    {
                        // Sized for every tag, but only the first nMatchCount slots are filled.
                        int[] wight = new int[Taglist.Count];
                        string alltag = "";
                        int nMatchCount = 0;
                        foreach (string tag in Taglist)
                        {
                            if (tag.Contains(this.tcxNewGameName.Text))
                            {
                                if (tag != "")
                                {
                                    // The weight is where the typed text first occurs in the tag,
                                    // so tags that start with it get 0 and sort first.
                                    wight[nMatchCount] = tag.IndexOf(this.tcxNewGameName.Text);
                                    nMatchCount++;
                                    alltag = alltag + tag + "|";
                                }
                            }
                        }
                        if (alltag == "")
                        {
                            ShowTagList("HideList");
                        }
                        else
                        {
                            // The joined string ends with "|", so the split has one trailing empty
                            // element; that is why the loop below stops at Length - 1 and SortTag
                            // stops at Length - 2. For example, matches "ab" and "cab" for "ab"
                            // give ["ab", "cab", ""] with weights [0, 1].
                            string[] split = alltag.Split('|');
                            alltag = "";
                            split = SortTag(split, wight);
                            this.HClist.Items.Clear();
                            for (int i = 0; i < split.Length - 1; i++)
                            {
                                Cb = new ListBoxItem();
                                Cb.Foreground = Brushes.White;
                                Cb.Height = 19.5;
                                Cb.Content = split[i];
                                Cb.IsEnabled = true;
                                this.HClist.Items.Add(Cb);
                            }
                            ShowTagList("ShowList");
                        }
                    }
                    break;
                case "AllList":
                    {
                        // Lists every non-empty tag in database order, without filtering or
                        // sorting.
                        this.HClist.Items.Clear();
                        foreach (string tag in Taglist)
                        {
                            if (tag != "")
                            {
                                Cb = new ListBoxItem();
                                Cb.Foreground = Brushes.White;
                                Cb.Content = tag;
                                Cb.Height = 19.5;
                                this.HClist.Items.Add(Cb);
                            }
                        }
                        ShowTagList("ShowList");
                    }
                    break;
                case "ShowList":
                    {
                        this.ListPanel.Visibility = Visibility.Visible;
                    }
                    break;
                case "HideList":
                    {
                        // Clearing the items here is what makes Selected_UP_or_Down do nothing
                        // until a list is rebuilt.
                        this.ListPanel.Visibility = Visibility.Hidden;
                        this.HClist.Items.Clear();
                    }
                    break;
            }
        }
        /// <summary>
        /// Copies the clicked suggestion into the box, closes the list and returns focus with the
        /// caret at the end, which also clears the arrow-navigation state.
        /// </summary>
        private void ListBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var lbxClickedItem = sender as HCListBoxEx;
            ListBoxItem oSelectedItem = (ListBoxItem)(lbxClickedItem.SelectedItem);
            if (this.HClist.SelectedItems.Count == 1 && oSelectedItem != null)
            {
                if (oSelectedItem.Content != this.tcxNewGameName.Text)
                {
                    this.tcxNewGameName.Text = oSelectedItem.Content.ToString();
                }
                isUPDownbtnClick = false;
                ShowTagList("HideList");

                this.tcxNewGameName.Focus();
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
            }
        }
        /// <summary>
        /// Sorts the tags by ascending weight in place, skipping the trailing empty element, and
        /// returns the same array. _Wight must have at least _Tag.Length - 1 entries; a single
        /// match (length 2 or less) is returned as is.
        /// </summary>
        public String[] SortTag(String[] _Tag, int[] _Wight)
        {
            String strBubbleTmp = "";
            int intBubbleTmp = -1;
            int i = 0;
            if (_Tag.Length > 2)
            {
                // Swaps a neighbouring pair that is out of order and restarts from the front, so
                // the loop ends only after a full pass with no swap. Equal weights are never
                // swapped, so their database order is kept.
                while (i < _Tag.Length - 2)
                {
                    // Example: tags ["cab", "ab", ""] with weights [1, 0] swap at i = 0 into
                    // ["ab", "cab"]; the next pass finds 0 <= 1, i reaches 1 and the loop ends.
                    if (_Wight[i] > _Wight[i + 1])//i 權重數值
                    {
                        intBubbleTmp = _Wight[i];
                        _Wight[i] = _Wight[i + 1];
                        _Wight[i + 1] = intBubbleTmp;
                        strBubbleTmp = _Tag[i];
                        _Tag[i] = _Tag[i + 1];
                        _Tag[i + 1] = strBubbleTmp;
                        i = 0;
                    }
                    else
                    {
                        i++;
                    }
                }
            }
            return _Tag;
        }

        /// <summary>
        /// Value returned when the dialog closes without a rename.
        /// </summary>
        private string m_strAllTag = "|None|";
        /// <summary>
        /// TextChanged is hooked only here, just before the modal loop, so this must be the call
        /// that opens the dialog. It blocks until the window closes, then returns the stored name.
        /// </summary>
        public String ShowDialogEx()
        {
            this.tcxNewGameName.TextChanged += OnTextChanged;
            this.ShowDialog();
            return m_strAllTag;
        }

        /// <summary>
        /// A click on the window background drops keyboard focus and closes the suggestion list.
        /// </summary>
        private void Window_MouseDown_1(object sender, MouseButtonEventArgs e)
        {
            Keyboard.ClearFocus();
            ShowTagList("HideList");
        }
        /// <summary>
        /// Lets the window be dragged. DragMove returns when the button is released, so the rescale
        /// runs for the screen the window ends up on.
        /// </summary>
        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.Focus();
                DragMove();

                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout, true);
                }
            }
        }

        // [計算輸入字數]
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // 文字計算並更新訊息
            byte[] length = UTF8Encoding.UTF8.GetBytes(tcxNewGameName.Text);
            // The limit is counted in UTF-8 bytes, not characters. Under 128 bytes the warning is
            // cleared; at exactly 128 nothing is trimmed but the warning still shows.
            if (length.Length < 128)
            {
                // 訊息隱藏
                tbkHowManyWords.Text = "";
                tbkHowManyWords.Visibility = Visibility.Hidden;
            }
            else
            {
                // 多餘字截除
                string strGameName = tcxNewGameName.Text;
                byte[] bytes = UTF8Encoding.UTF8.GetBytes(strGameName);
                // Removes one character from the end until the name fits in 128 bytes. For
                // example, 43 three-byte characters (129 bytes) lose one, leaving 126 bytes; a
                // 130-byte ASCII name loses two characters.
                for (int i = strGameName.Length; bytes.Length > 128 || i <= 0; i--)
                {
                    strGameName = strGameName.Remove(strGameName.Length - 1);     //多餘的字母刪掉
                    bytes = UTF8Encoding.UTF8.GetBytes(strGameName);
                }
                tcxNewGameName.Text = strGameName;
                tcxNewGameName.SelectionStart = tcxNewGameName.Text.Length;
                tcxNewGameName.SelectionLength = 0;
                // 訊息顯示
                tbkHowManyWords.Text = TryFindResource("LAB_CHAR_LIMIT") as string;
                // The warning text is looked up from the resource key and shown beside the box.
                tbkHowManyWords.Visibility = Visibility.Visible;
            }

            // 預設文字訊息
            if (tcxNewGameName.Text == "" && !bisKeyIn)
            {
                // The placeholder appears only for an empty box that was not just cleared by a key
                // press.
                tbDefault.Visibility = Visibility.Visible;
                tcxNewGameName.UpdateLayout();
            }
            else
            {
                tbDefault.Visibility = Visibility.Hidden;
                bisKeyIn = false;
                tcxNewGameName.UpdateLayout();
            }
        }

        /// <summary>
        /// Applies the same screen scaling when the window first loads, under the same zoom
        /// condition.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.Layout, true);
            }
        }
    }
}
