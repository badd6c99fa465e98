/*
 * Provides a modal dialog that asks for a new name, either for a file or export file given by its
 * full path or for a scene template given by a plain name. The constructor splits a path into
 * folder, extension and stem and sets a byte limit for the name. On each key release, OnKeyDown
 * strips characters not allowed in file names. OnTextChanged keeps the UTF-8 byte count under the
 * limit. The rename button trims leading spaces and, for file types, refuses a name that already
 * exists in the folder. ShowDialogEx blocks until the window closes and returns the accepted name
 * plus, optionally, whether it was cancelled.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HCControlLibrary;
using RECentral;

namespace VIEW.WINDOW
{
    /// <summary>
    /// RenameSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class RenameSettingWindow : Window
    {
        #region Variable

        #endregion

        #region .Ctor

        /// <summary>
        /// File and export types treat the old name as a full path, while the scene template types
        /// treat it as a bare name with a caller-supplied length limit.
        /// </summary>
        public enum RenameType
        { 
            RENAME_FILE_NAME,
            RENAME_SCENE_TEMPLATE,
            NEWNAME_SCENE_TEMPLATE,
            RENAME_EXPORT_FILE_NAME //导出文件（视频）名字（路径）
        };

        /// <summary>
        /// Character length of the folder part; the byte limit for the stem is 254 minus this.
        /// </summary>
        int m_nPathLength;
        RenameType m_emType = RenameType.RENAME_FILE_NAME;

        /// <summary>
        /// Stays empty unless a rename is accepted; ShowDialogEx returns it, so an empty result
        /// means no new name.
        /// </summary>
        string m_strNewName = "";
        string m_strFilePath = "";
        string m_strFileExtension = "";
        /// <summary>
        /// nMaxLength is used only by the two scene template types; file types compute their own
        /// limit from the path.
        /// </summary>
        public RenameSettingWindow(RenameType _emType = RenameType.RENAME_FILE_NAME, string _strOldName = "", int nMaxLength = 128)
        {
            InitializeComponent();
            m_emType = _emType;
            switch (_emType)
            {
                case RenameType.RENAME_EXPORT_FILE_NAME:
                    if (!string.IsNullOrEmpty(_strOldName))
                    {
                        // Example: "C:\Videos\clip.mp4" splits into C:, Videos and clip.mp4. The
                        // loop joins all but the last part, giving "C:\Videos" of length 9,
                        // extension ".mp4", limit 245 and the text "clip". A name with no
                        // backslash leaves the folder empty and the limit at 254.
                        string[] pathParts = _strOldName.Split('\\');
                        for (int i = 0; i < pathParts.Length - 1; i++)
                        {
                            if (i == 0)
                            {
                                m_strFilePath += pathParts[i];
                            }
                            else
                            {
                                m_strFilePath = m_strFilePath + "\\" + pathParts[i];
                            }
                        }
                        m_nPathLength = m_strFilePath.Length;
                        m_strFileExtension = System.IO.Path.GetExtension(_strOldName);
                        m_nDefaultMaxLength = m_nByteMaxLength = 254 - m_nPathLength;  //路径不包括后缀名，只有文件名，所以是 254 - 路径长度
                        tbxNewName.Text = System.IO.Path.GetFileNameWithoutExtension(pathParts[pathParts.Length - 1]);
                    }
                    //导出文件（视频）时，不存在直接保存，必须重命名
                    btnRight.IsEnabled = false;
                    btnRight.Visibility = Visibility.Collapsed;
                    btnLeft.IsEnabled = true;
                    break;
                case RenameType.RENAME_FILE_NAME:
                    if (!string.IsNullOrEmpty(_strOldName))
                    {
                        string[] pathParts = _strOldName.Split('\\');
                        for (int i = 0; i < pathParts.Length - 1; i++)
                        {
                            if (i == 0)
                            {
                                m_strFilePath += pathParts[i];
                            }
                            else
                            {
                                m_strFilePath = m_strFilePath + "\\" + pathParts[i];
                            }
                        }
                        m_nPathLength = m_strFilePath.Length;
                        m_strFileExtension = System.IO.Path.GetExtension(_strOldName);
                        m_nDefaultMaxLength = m_nByteMaxLength = 254 - m_nPathLength;  //路径不包括后缀名，只有文件名，所以是 254 - 路径长度
                        tbxNewName.Text = System.IO.Path.GetFileNameWithoutExtension(pathParts[pathParts.Length - 1]);
                    }
                    // Rename starts disabled and is enabled by OnKeyDown once the text contains a
                    // non-space character.
                    btnLeft.IsEnabled = false;
                    break;
                case RenameType.RENAME_SCENE_TEMPLATE:
                    m_nDefaultMaxLength = m_nByteMaxLength = nMaxLength;
                    tbxNewName.Text = _strOldName;
                    btnLeft.IsEnabled = false;
                    break;
                case RenameType.NEWNAME_SCENE_TEMPLATE:
                    m_nDefaultMaxLength = m_nByteMaxLength = nMaxLength;
                    tbxNewName.Text = _strOldName;
                    // The title is replaced with the LAB_THEME_NAME resource; TryFindResource
                    // yields null if it is missing.
                    tbTitle.Text = TryFindResource("LAB_THEME_NAME") as string;
                    btnLeft.IsEnabled = true;

                    //只需要重命名(左)
                    btnRight.Visibility = Visibility.Collapsed;
                    break;
            }

            // The static SystemEvents event would otherwise keep the window reachable, so the
            // handler is removed when the window closes.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
        #endregion

        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            // The window is rescaled only when the main window's zoom size is 1 or less.
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)  //4K DPI缩放根据情况可能会出问题，旧版工程也是一样
            {
                //修正窗体初始化远离显示器，导致大小没有随着电脑缩放设置而改变
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }

        #region Method

        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            TextBox tb = e.OriginalSource as TextBox;
            if (tb != null)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }

        /// <summary>
        /// For a new scene template, cancelling discards any name; m_bCancel is what
        /// ShowDialogEx(ref bool) reports.
        /// </summary>
        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            //强制NEWNAME_SCENE_TEMPLATE时，不需要保存名字。
            if (RenameType.NEWNAME_SCENE_TEMPLATE == m_emType)
            {
                m_strNewName = string.Empty;
            }
            m_bCancel = true;
            this.Close();
        }

        void OnGotFocus(object sender, RoutedEventArgs e)
        {
        }
        private void OnRenameBtnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removes leading spaces by finding the first non-space index i and deleting the i
                // characters before it, so "  ab" becomes "ab". All-space text is cleared.
                for (int i = 0; i < tbxNewName.Text.Length; i++)
                {
                    if (tbxNewName.Text[i] != ' ')
                    {
                        tbxNewName.Text = tbxNewName.Text.Remove(0, i);
                        break;
                    }
                    else if (i == tbxNewName.Text.Length - 1)
                    {
                        tbxNewName.Clear();
                    }
                }
                tbxNewName.SelectionStart = tbxNewName.Text.Length;
                tbxNewName.SelectionLength = 0;
                // Nothing left after trimming keeps the window open with rename disabled.
                if (tbxNewName.Text == "" || tbxNewName.Text == null)
                {
                    btnLeft.IsEnabled = false;
                    tbxNewName.Clear();
                    return;
                }
                switch (m_emType)
                {
                    case RenameType.RENAME_FILE_NAME:
                    case RenameType.RENAME_EXPORT_FILE_NAME:
                        // The full target is folder + "\" + name + original extension. If that
                        // file exists, the name is rejected, a warning is shown and the box is
                        // emptied.
                        bool fileFlag = System.IO.File.Exists(m_strFilePath + "\\" + tbxNewName.Text + m_strFileExtension);
                        if (!fileFlag)
                        {
                            m_strNewName = tbxNewName.Text;
                            WaringMessage.Visibility = System.Windows.Visibility.Collapsed;
                            this.Close();
                        }
                        else
                        {
                            WaringMessage.Text = TryFindResource("LAB_NAME_REDEFINED") as string;
                            WaringMessage.Visibility = System.Windows.Visibility.Visible;
                            tbxNewName.Clear();
                            btnLeft.IsEnabled = false;
                        }

                        break;
                    case RenameType.RENAME_SCENE_TEMPLATE:
                    case RenameType.NEWNAME_SCENE_TEMPLATE:
                        m_strNewName = tbxNewName.Text;
                        this.Close();
                        break;
                }
            }
            catch (Exception) { }
        }


        private void OnKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.IsDown)
            {
                // Enter acts only while rename is enabled, and both shortcuts call the click
                // handlers with null arguments.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    if (btnLeft.IsEnabled)
                    {
                        this.OnRenameBtnClick(null, null);
                    }
                }

                if (e.Key == Key.Escape)
                {
                    this.OnCloseBtnClick(null, null);
                }
            }
            else if (e.IsUp)
            {
                if (tbxNewName.Text.Contains(@"\"))
                {
                    IllegalWord(@"\");
                }
                else if (tbxNewName.Text.Contains("/"))
                {
                    IllegalWord(@"/");
                }
                else if (tbxNewName.Text.Contains(":"))
                {
                    IllegalWord(@":");
                }
                else if (tbxNewName.Text.Contains("*"))
                {
                    IllegalWord(@"*");
                }
                else if (tbxNewName.Text.Contains(@""""))
                {
                    IllegalWord(@"""");
                }
                else if (tbxNewName.Text.Contains("?"))
                {
                    IllegalWord(@"?");
                }
                else if (tbxNewName.Text.Contains("<"))
                {
                    IllegalWord(@"<");
                }
                else if (tbxNewName.Text.Contains(">"))
                {
                    IllegalWord(@">");
                }
                else if (tbxNewName.Text.Contains("|"))
                {
                    IllegalWord(@"|");
                }
                // Rename is enabled only when the text contains at least one non-space character.
                if (tbxNewName.Text == "" || tbxNewName.Text == null)
                {
                    btnLeft.IsEnabled = false;
                    WaringMessage.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (tbxNewName.Text.Replace(" ", "") != "")
                    {
                        btnLeft.IsEnabled = true;
                        WaringMessage.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        btnLeft.IsEnabled = false;
                        WaringMessage.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every occurrence of the given character and moves the caret to the end.
        /// </summary>
        public void IllegalWord(string illegal)
        {
            tbxNewName.Text = tbxNewName.Text.Replace(illegal, "");
            tbxNewName.SelectionStart = tbxNewName.Text.Length;
            tbxNewName.SelectionLength = 0;
        }

        private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                this.Focus();
                this.DragMove();

                // After dragging, the window is rescaled in case it moved to a display with
                // different scaling.
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)  //4K DPI缩放根据情况可能会出问题，旧版工程也是一样
                {
                    //位移窗体后，跑到显示器外，导致大小没有随着电脑缩放设置而改变
                    CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
                }
            }
        }

        /// <summary>
        /// Returns an empty string if the window closed without an accepted rename.
        /// </summary>
        public string ShowDialogEx()
        {
            try
            {
                this.ShowDialog();
                return m_strNewName;
            }
            catch (System.Exception) { return m_strNewName; }
        }

        bool m_bCancel = false;
        /// <summary>
        /// bCancel is set only after a normal close and is true only after OnCloseBtnClick; if
        /// ShowDialog throws, the caller's value is left as it was.
        /// </summary>
        public string ShowDialogEx(ref bool bCancel)
        {
            try
            {
                this.ShowDialog();
                bCancel = m_bCancel;
                return m_strNewName;
            }
            catch (System.Exception) { return m_strNewName; }
        }

        /// <summary>
        /// Current byte limit. It can shrink below the default while the text is at the limit, and
        /// it is restored once the text is shorter.
        /// </summary>
        int m_nByteMaxLength = 0;//保存'可输入的最大长度'
        int m_nDefaultMaxLength = 0;//保存默认长度
        /// <summary>
        /// The longest accepted prefix. While it is non-empty, any text at or over the limit is
        /// replaced by it.
        /// </summary>
        string m_strBackup = "";//保存符合'可输入的最大长度'的语句
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Text under the limit resets the limit, the MaxLength and the notice. A byte count
            // equal to the limit already counts as too long, so with limit 5 both "abcde" and
            // "abcdef" end as "abcde" with the notice shown.
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(tbxNewName.Text);

            //判断当前输入的数量是否小于'可输入的最大长度'
            if (bytes.Length < m_nByteMaxLength)
            {
                m_strBackup = string.Empty;
                tbxNewName.MaxLength = m_nByteMaxLength = m_nDefaultMaxLength;
                tbkHowManyWords.Text = "";
                tbkHowManyWords.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            //根据'输入前'的数量第一次保存'可输入的最大长度' #非完美解,扣字数时会因为多个byte而短缺
            if (string.IsNullOrEmpty(m_strBackup))
            {
                // Decodes the first limit-many bytes. If this cuts a multi-byte character, the
                // decoded string no longer matches the text, so its last character is dropped. The
                // limit is then reset to the byte count that remains.
                m_strBackup = Encoding.UTF8.GetString(bytes, 0, m_nByteMaxLength);
                if (!tbxNewName.Text.Contains(m_strBackup))
                    m_strBackup = m_strBackup.Remove(m_strBackup.Length - 1);
                m_nByteMaxLength = System.Text.Encoding.UTF8.GetByteCount(m_strBackup);
                // MaxLength counts characters, so it is set to the prefix's character length
                // rather than its byte count.
                tbxNewName.MaxLength = m_strBackup.Length;
            }

            //输出
            tbxNewName.Text = m_strBackup;
            tbxNewName.SelectionStart = tbxNewName.Text.Length;
            tbxNewName.SelectionLength = 0;

            tbkHowManyWords.Text = TryFindResource("LAB_CHAR_LIMIT") as string;
            tbkHowManyWords.Visibility = System.Windows.Visibility.Visible;
        }


        /// <summary>
        /// Applies the same screen scaling once when the window first loads.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)  //4K DPI缩放根据情况可能会出问题，旧版工程也是一样
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, Layout, true);
            }
        }
        #endregion

    }
}
