using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using RECentral;
using VIEW.WINDOW;

namespace RECentral
{
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    public class OpenFolderDialog : FolderNameEditor, IDisposable
    {
        private FolderBrowser fDialog = new FolderBrowser();
        private string m_strTitle = "";
        public OpenFolderDialog(string strTitle)
        {
            m_strTitle = strTitle;
        }

        public DialogResult ShowDialog()
        {
            return this.ShowDialog(m_strTitle);
        }
        public DialogResult ShowDialog(string description)
        {
            fDialog.StartLocation = FolderNameEditor.FolderBrowserFolder.MyComputer;
            fDialog.Description = description;
            return fDialog.ShowDialog();
        }
        public string Path { get { return fDialog.DirectoryPath; } }

        public void Dispose()
        {
            fDialog.Dispose();
        }
    }
}

namespace VIEW.PAGE
{
    /// <summary>
    /// CSettingsPage.xaml 的互動邏輯
    /// </summary>
    public partial class CSettingsPage : System.Windows.Controls.Page, System.Windows.Markup.IComponentConnector
    {
        private enum GARVIDEX_WEB_ACTION
        {
            FACEBOOKLOGIN,
            YOUTUBELOGOIN,
            TWITTERLOGIN,
            FACEBOOKLOGOUT,
            YOUTUBELOGOUT,
            TWITTERLOGOUT
        }
        private void OnYoutubeLogin(object o)
        {
            try
            {
                bool bRet = LoginSharedWeb(GARVIDEX_WEB_ACTION.YOUTUBELOGOIN);
                if (bRet == true)
                {
                    CRecMain.Singleton.vmSettingPage.bYoutubeLogout = true;
                    CRecMain.Singleton.vmSettingPage.bYoutubeLogin = false;
                }
                else
                {
                    CRecMain.Singleton.vmSettingPage.bYoutubeLogout = false;
                    CRecMain.Singleton.vmSettingPage.bYoutubeLogin = true;
                }
            }
            catch
            {
                
            }
        }

        private void ShowWaitingWindow()
        {
            try
            {
                oWaitingWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
                oWaitingWindow.SetTitle(Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as string);
                oWaitingWindow.SetMessageContent(Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as string, "");
                oWaitingWindow.SetLoadingAnimation(true);
                oWaitingWindow.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as string, "", "");
                oWaitingWindow.Owner = Application.Current.MainWindow;
                oWaitingWindow.Topmost = true;
                oWaitingWindow.Show();
            }
            catch (Exception) { }
        }

        private void CloseWaitingWindow()
        {
            try
            {
                oWaitingWindow.Close();
            }
            catch (Exception) { }
        }
        private struct ParseModifier : IEnumerable
        {
            private List<ModifierKeys> listEnumeration;
            public bool bHasAlt, bHasControl, bHasShift;

            public ParseModifier(int nModifier)
            {
                listEnumeration = new List<ModifierKeys>();
                this.bHasAlt = this.bHasShift = this.bHasControl = false;
                switch (nModifier)
                {
                    /*none*/ case 0:
                        listEnumeration.Add(ModifierKeys.None);
                        break;
                    /*alt*/
                    case 1:
                        this.bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    /*control*/
                    case 2:
                        this.bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Control);
                        break;
                    /*alt+control*/
                    case 3:
                        this.bHasAlt = this.bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Control);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    /*shift*/
                    case 4:
                        this.bHasShift = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        break;
                    /*shift+alt*/ case 5:
                        this.bHasShift = this.bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    /*shift+control*/
                    case 6:
                        this.bHasShift = this.bHasControl = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Control);
                        break;
                    /*shift+control+alt*/
                    case 7:
                        this.bHasControl = this.bHasShift = this.bHasAlt = true;
                        listEnumeration.Add(ModifierKeys.Shift);
                        listEnumeration.Add(ModifierKeys.Control);
                        listEnumeration.Add(ModifierKeys.Alt);
                        break;
                    /*exception */
                    default:
                        throw new ArgumentOutOfRangeException("The argument is parsed is more than the expected range", "Modifier");
                }

            }

            public ParseModifier(ModifierKeys emMod) : this((int)emMod) { }
            IEnumerator IEnumerable.GetEnumerator()
            {
                return listEnumeration.GetEnumerator();
            }

        }

        public struct DeviceType
        {
            public bool bIsStreamToken;
            public bool bIsPIP;
            public string strDeviceDisplayName;
        }

        private enum FolderState
        {
            NOTEXIST = 0,
            PROTECT = 1
        }
        #region XAML

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.page = ((VIEW.PAGE.CSettingsPage)(target));
            this.page.Loaded += new System.Windows.RoutedEventHandler(this.OnPageLoaded);
            this.page.Unloaded += new System.Windows.RoutedEventHandler(this.OnPageUnloaded);
            return;
            case 2:
            this.gridTabBG = ((System.Windows.Controls.Grid)(target));
            return;
            case 3:
            this.SettingTabGrid = ((System.Windows.Controls.Grid)(target));
            return;
            case 4:
            this.tcSetting = ((System.Windows.Controls.TabControl)(target));
            this.tcSetting.Loaded += new System.Windows.RoutedEventHandler(this.OnTabLoaded);
            this.tcSetting.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged_tcSetting);
            return;
            case 5:
            this.itemGen = ((System.Windows.Controls.TabItem)(target));
            return;
            case 6:
            this.spGenSetting = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 7:
            this.tblockLang = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.comboLang = ((HCControlLibrary.HCComboBox)(target));
            this.comboLang.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChangedLang);
            return;
            case 9:
            this.btnApply = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 10:
            this.tblockSavDataBase = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 11:
            this.comboSavDataBase = ((HCControlLibrary.HCComboBox)(target));
            this.comboSavDataBase.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged_tcSetting);
            return;
            case 12:
            this.tbSavPath = ((HCControlLibrary.MSTextBox)(target));
            return;
            case 13:
            this.btnBrowse = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 14:
            this.itemAdv = ((System.Windows.Controls.TabItem)(target));
            return;
            case 15:
            this.spAdvSetting = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 16:
            this.itemMicAdj = ((System.Windows.Controls.TabItem)(target));
            return;
            case 17:
            this.itemHotKey = ((System.Windows.Controls.TabItem)(target));
            return;
            case 18:
            this.cbRecVideo = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 19:
            this.tblockRecVideo = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 20:
            this.gridRecVideoTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridRecVideoTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 21:
            this.tbRecVideo = ((HCControlLibrary.MSTextBox)(target));
            this.tbRecVideo.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbRecVideo.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbRecVideo.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbRecVideo.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbRecVideo);
            return;
            case 22:
            this.GridRecHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 23:
            this.cbRecVoice = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 24:
            this.tblockRecVoice = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 25:
            this.gridRecVoiceTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridRecVoiceTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 26:
            this.tbRecVoice = ((HCControlLibrary.MSTextBox)(target));
            this.tbRecVoice.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbRecVoice.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbRecVoice.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbRecVoice.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbRecVoice);
            return;
            case 27:
            this.GridRecVoiceHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 28:
            this.cbSnap = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 29:
            this.tblockSnap = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 30:
            this.gridSnapTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridSnapTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 31:
            this.tbSnap = ((HCControlLibrary.MSTextBox)(target));
            this.tbSnap.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbSnap.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbSnap.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbSnap.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbSnap);
            return;
            case 32:
            this.GridSnapHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 33:
            this.cbEdit = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 34:
            this.tblockbEdit = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 35:
            this.gridEditTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridEditTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 36:
            this.tbEdit = ((HCControlLibrary.MSTextBox)(target));
            this.tbEdit.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbEdit.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbEdit.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbEdit.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbEdit);
            return;
            case 37:
            this.GridEditHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 38:
            this.cbMicSpeak = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 39:
            this.tblockbMicSpeak = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 40:
            this.gridMicSpeakTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridMicSpeakTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 41:
            this.tbMicSpeak = ((HCControlLibrary.MSTextBox)(target));
            this.tbMicSpeak.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbMicSpeak.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbMicSpeak.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbMicSpeak.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbMicSpeak);
            return;
            case 42:
            this.GridSpeakHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 43:
            this.cbInstanHighLight = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 44:
            this.tblockbInstanHighLight = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 45:
            this.gridInstanHighLightTextbox = ((System.Windows.Controls.Grid)(target));
            this.gridInstanHighLightTextbox.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(this.HotkeyTextboxClicked);
            return;
            case 46:
            this.tbInstanHighLight = ((HCControlLibrary.MSTextBox)(target));
            this.tbInstanHighLight.KeyUp += new System.Windows.Input.KeyEventHandler(this.OnKeyUpHotkeyTextbox);
            this.tbInstanHighLight.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.OnPreKeyDownHotkeyTextbox);
            this.tbInstanHighLight.LostFocus += new System.Windows.RoutedEventHandler(this.OnLostFocusHotkeyTextbox);
            this.tbInstanHighLight.MouseDoubleClick += new System.Windows.Input.MouseButtonEventHandler(this.OnMouseDoubleClick_tbInstanHighLight);
            return;
            case 47:
            this.GridHLHotKeyRedo = ((System.Windows.Controls.Grid)(target));
            return;
            case 48:
            this.tblockMicSelect = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 49:
            this.cbMicSelect = ((HCControlLibrary.HCComboBox)(target));
            return;
            case 50:
            this.btnRestore = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 51:
            this.itemProfileMgt = ((System.Windows.Controls.TabItem)(target));
            return;
            case 52:
            this.spProfileMgt = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 53:
            this.rbtnFileDesc = ((HCControlLibrary.HCRadioButton)(target));
            return;
            case 54:
            this.rbtnDataLog = ((HCControlLibrary.HCRadioButton)(target));
            return;
            case 55:
            this.cbExportMulti = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 56:
            this.tblockRecVideo6 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 57:
            this.cbExportSingle = ((HCControlLibrary.HCCheckBox)(target));
            return;
            case 58:
            this.tblockRecVideo5 = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 59:
            this.btnExport = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 60:
            this.btnImport = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 61:
            this.tcProfile = ((System.Windows.Controls.TabControl)(target));
            return;
            case 62:
            this.itemFileDesc = ((System.Windows.Controls.TabItem)(target));
            return;
            case 63:
            this.tblockFileDesc = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 64:
            this.comboFileDesc = ((HCControlLibrary.HCComboBox)(target));
            return;
            case 65:
            this.btnEditFD = ((HCControlLibrary.HCButton)(target));
            return;
            case 66:
            this.btnDelFD = ((HCControlLibrary.HCButton)(target));
            return;
            case 67:
            this.itemDataLog = ((System.Windows.Controls.TabItem)(target));
            return;
            case 68:
            this.tblockSelDev = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 69:
            this.comboSelDev = ((HCControlLibrary.HCComboBox)(target));
            this.comboSelDev.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged_comboSelDev);
            return;
            case 70:
            this.tblockProRec = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 71:
            this.comboProRec = ((HCControlLibrary.HCComboBox)(target));
            this.comboProRec.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged_comboProRec);
            return;
            case 72:
            this.btnEditProRec = ((HCControlLibrary.HCButton)(target));
            return;
            case 73:
            this.btnDelProRec = ((HCControlLibrary.HCButton)(target));
            return;
            case 74:
            this.tblockProStream = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 75:
            this.comboProStream = ((HCControlLibrary.HCComboBox)(target));
            this.comboProStream.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnSelectionChanged_comboProStream);
            return;
            case 76:
            this.btnEditProStream = ((HCControlLibrary.HCButton)(target));
            return;
            case 77:
            this.btnDelProStream = ((HCControlLibrary.HCButton)(target));
            return;
            case 78:
            this.itemAbout = ((System.Windows.Controls.TabItem)(target));
            return;
            case 79:
            this.spAbout = ((System.Windows.Controls.Grid)(target));
            return;
            case 80:
            this.VersionInfo = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 81:
            this.tbVer = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 82:
            this.tbVersion = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 83:
            ((HCControlLibrary.MSNormalButton)(target)).Click += new System.Windows.RoutedEventHandler(this.OnClick_btnAPUpdate);
            return;
            case 84:
            ((HCControlLibrary.MSNormalButton)(target)).Click += new System.Windows.RoutedEventHandler(this.OnFaqButtonClick);
            return;
            case 85:
            ((HCControlLibrary.MSNormalButton)(target)).Click += new System.Windows.RoutedEventHandler(this.OnSuggestionButtonClick);
            return;
            case 86:
            this.tbLearnMore = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 87:
            ((System.Windows.Documents.Hyperlink)(target)).Click += new System.Windows.RoutedEventHandler(this.OntbLearnMoreClick);
            return;
            case 88:
            this.tbCopyRight = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 89:
            this.itemAccLogOut = ((System.Windows.Controls.TabItem)(target));
            return;
            case 90:
            this.spAccLogOutSetting = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 91:
            this.labFB = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 92:
            this.tbFB = ((HCControlLibrary.MSTextBox)(target));
            return;
            case 93:
            this.btnFBLogout = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 94:
            this.btnFBLogin = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 95:
            this.labYoutube = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 96:
            this.tbYoutube = ((HCControlLibrary.MSTextBox)(target));
            return;
            case 97:
            this.btnYoutubeLogout = ((HCControlLibrary.MSNormalButton)(target));
            return;
            case 98:
            this.btnYoutubeLogin = ((HCControlLibrary.MSNormalButton)(target));
            return;
            }
            this._contentLoaded = true;
        }
        #endregion
    }
}
