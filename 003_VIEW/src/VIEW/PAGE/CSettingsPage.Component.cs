namespace VIEW.PAGE
{
    /// <summary>
    /// The members that the XAML compiler writes for CSettingsPage.xaml beside its Connect: the named elements and
    /// InitializeComponent. The page's Connect is the decompiled one in RECentral/SettingsPage.xaml.cs, so the
    /// compiler's own file for this page is left out of the build (RECentral.csproj).
    /// </summary>
    public partial class CSettingsPage
    {
        internal VIEW.PAGE.CSettingsPage page;
        internal System.Windows.Controls.Grid gridTabBG;
        internal System.Windows.Controls.Grid SettingTabGrid;
        internal System.Windows.Controls.TabControl tcSetting;
        internal System.Windows.Controls.TabItem itemGen;
        internal System.Windows.Controls.StackPanel spGenSetting;
        internal System.Windows.Controls.TextBlock tblockLang;
        internal HCControlLibrary.HCComboBox comboLang;
        internal HCControlLibrary.MSNormalButton btnApply;
        internal System.Windows.Controls.TextBlock tblockSavDataBase;
        internal HCControlLibrary.HCComboBox comboSavDataBase;
        internal HCControlLibrary.MSTextBox tbSavPath;
        internal HCControlLibrary.MSNormalButton btnBrowse;
        internal System.Windows.Controls.TabItem itemAdv;
        internal System.Windows.Controls.StackPanel spAdvSetting;
        internal System.Windows.Controls.TabItem itemMicAdj;
        internal System.Windows.Controls.TabItem itemHotKey;
        internal HCControlLibrary.HCCheckBox cbRecVideo;
        internal System.Windows.Controls.TextBlock tblockRecVideo;
        internal System.Windows.Controls.Grid gridRecVideoTextbox;
        internal HCControlLibrary.MSTextBox tbRecVideo;
        internal System.Windows.Controls.Grid GridRecHotKeyRedo;
        internal HCControlLibrary.HCCheckBox cbRecVoice;
        internal System.Windows.Controls.TextBlock tblockRecVoice;
        internal System.Windows.Controls.Grid gridRecVoiceTextbox;
        internal HCControlLibrary.MSTextBox tbRecVoice;
        internal System.Windows.Controls.Grid GridRecVoiceHotKeyRedo;
        internal HCControlLibrary.HCCheckBox cbSnap;
        internal System.Windows.Controls.TextBlock tblockSnap;
        internal System.Windows.Controls.Grid gridSnapTextbox;
        internal HCControlLibrary.MSTextBox tbSnap;
        internal System.Windows.Controls.Grid GridSnapHotKeyRedo;
        internal HCControlLibrary.HCCheckBox cbEdit;
        internal System.Windows.Controls.TextBlock tblockbEdit;
        internal System.Windows.Controls.Grid gridEditTextbox;
        internal HCControlLibrary.MSTextBox tbEdit;
        internal System.Windows.Controls.Grid GridEditHotKeyRedo;
        internal HCControlLibrary.HCCheckBox cbMicSpeak;
        internal System.Windows.Controls.TextBlock tblockbMicSpeak;
        internal System.Windows.Controls.Grid gridMicSpeakTextbox;
        internal HCControlLibrary.MSTextBox tbMicSpeak;
        internal System.Windows.Controls.Grid GridSpeakHotKeyRedo;
        internal HCControlLibrary.HCCheckBox cbInstanHighLight;
        internal System.Windows.Controls.TextBlock tblockbInstanHighLight;
        internal System.Windows.Controls.Grid gridInstanHighLightTextbox;
        internal HCControlLibrary.MSTextBox tbInstanHighLight;
        internal System.Windows.Controls.Grid GridHLHotKeyRedo;
        internal System.Windows.Controls.TextBlock tblockMicSelect;
        internal HCControlLibrary.HCComboBox cbMicSelect;
        internal HCControlLibrary.MSNormalButton btnRestore;
        internal System.Windows.Controls.TabItem itemProfileMgt;
        internal System.Windows.Controls.StackPanel spProfileMgt;
        internal HCControlLibrary.HCRadioButton rbtnFileDesc;
        internal HCControlLibrary.HCRadioButton rbtnDataLog;
        internal HCControlLibrary.HCCheckBox cbExportMulti;
        internal System.Windows.Controls.TextBlock tblockRecVideo6;
        internal HCControlLibrary.HCCheckBox cbExportSingle;
        internal System.Windows.Controls.TextBlock tblockRecVideo5;
        internal HCControlLibrary.MSNormalButton btnExport;
        internal HCControlLibrary.MSNormalButton btnImport;
        internal System.Windows.Controls.TabControl tcProfile;
        internal System.Windows.Controls.TabItem itemFileDesc;
        internal System.Windows.Controls.TextBlock tblockFileDesc;
        internal HCControlLibrary.HCComboBox comboFileDesc;
        internal HCControlLibrary.HCButton btnEditFD;
        internal HCControlLibrary.HCButton btnDelFD;
        internal System.Windows.Controls.TabItem itemDataLog;
        internal System.Windows.Controls.TextBlock tblockSelDev;
        internal HCControlLibrary.HCComboBox comboSelDev;
        internal System.Windows.Controls.TextBlock tblockProRec;
        internal HCControlLibrary.HCComboBox comboProRec;
        internal HCControlLibrary.HCButton btnEditProRec;
        internal HCControlLibrary.HCButton btnDelProRec;
        internal System.Windows.Controls.TextBlock tblockProStream;
        internal HCControlLibrary.HCComboBox comboProStream;
        internal HCControlLibrary.HCButton btnEditProStream;
        internal HCControlLibrary.HCButton btnDelProStream;
        internal System.Windows.Controls.TabItem itemAbout;
        internal System.Windows.Controls.Grid spAbout;
        internal System.Windows.Controls.StackPanel VersionInfo;
        internal System.Windows.Controls.TextBlock tbVer;
        internal System.Windows.Controls.TextBlock tbVersion;
        internal System.Windows.Controls.TextBlock tbLearnMore;
        internal System.Windows.Controls.TextBlock tbCopyRight;
        internal System.Windows.Controls.TabItem itemAccLogOut;
        internal System.Windows.Controls.StackPanel spAccLogOutSetting;
        internal System.Windows.Controls.TextBlock labFB;
        internal HCControlLibrary.MSTextBox tbFB;
        internal HCControlLibrary.MSNormalButton btnFBLogout;
        internal HCControlLibrary.MSNormalButton btnFBLogin;
        internal System.Windows.Controls.TextBlock labYoutube;
        internal HCControlLibrary.MSTextBox tbYoutube;
        internal HCControlLibrary.MSNormalButton btnYoutubeLogout;
        internal HCControlLibrary.MSNormalButton btnYoutubeLogin;

        private bool _contentLoaded;

        /// <summary>
        /// InitializeComponent
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RECentral;component/src/view/page/csettingspage.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
    }
}
