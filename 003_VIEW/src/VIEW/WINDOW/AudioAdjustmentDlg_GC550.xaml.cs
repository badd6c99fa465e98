/*
 * Lets the user adjust and store an audio balance for one GC550 capture input mode of a device. A
 * constructor sets the view model's display name, maps the input mode to an input source, an
 * external source and a stored balance, and then binds the view model. Confirm writes the balance
 * to the registry key that matches the external source, while Close puts back the value read at
 * start without saving. Loading marks the main window as modal and scales the layout; unloading
 * clears that flag and detaches the display-settings handler that each constructor attaches.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Controllayer;
using Controllayer.GraphManagerParam;
using RECentral;
using VIEWMODELS.VIEWMODEL;

namespace VIEW.WINDOW
{
    /// <summary>
    /// AudioAdjustmentDlg_GC550.xaml 的交互邏輯
    /// </summary>
    public partial class AudioAdjustmentDlg_GC550 : Window
    {
        // This is the ViewModel for our window
        private AudioAdjustmentViewModel_GC550 m_ViewModel = new AudioAdjustmentViewModel_GC550();
        /// <summary>
        /// Uses the current device's display name, which must be set before Initialize because the
        /// registry lookup there is keyed by it.
        /// </summary>
        public AudioAdjustmentDlg_GC550(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput)
        {
            InitializeComponent();
            this.m_ViewModel.DisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
            this.Initialize(eAudioInput);
            this.DataContext = this.m_ViewModel;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }
        /// <summary>
        /// Rescales the dialog when the screen configuration changes, but only while the main
        /// window's zoom size is at most 1; a larger zoom leaves the layout as it is.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
            }
        }
        public AudioAdjustmentDlg_GC550(string strDisplayName, Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput)
        {
            InitializeComponent();
            this.m_ViewModel.DisplayName = strDisplayName;
            this.Initialize(eAudioInput);
            this.DataContext = this.m_ViewModel;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
        }
        /// <summary>
        /// Each mode pairs an input source with an external source and a registry key. LR_MIX modes
        /// use the NB external source and MIXER_MIC_VOLUME, and LINE1 modes use USB_AUDIOIN and
        /// MIXER_AUX_VOLUME. An unlisted mode leaves both sources unchanged and falls back to a
        /// balance of 50.
        /// </summary>
        private void Initialize(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT eAudioInput)
        {
            object objBalance = null;
            switch (eAudioInput)
            {
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_2C_SF_LR_MIX:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.LINE_IN;
                    m_ViewModel.ExternalSource = AVER_AUDIOMIX_EXTERNAL_SOURCE.NB;
                    objBalance = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    break;
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_2C_SF_LINE1:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.LINE_IN;
                    m_ViewModel.ExternalSource = AVER_AUDIOMIX_EXTERNAL_SOURCE.USB_AUDIOIN;
                    objBalance = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                    break;
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_2C_UB_LR_MIX:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.USB_AUDIOIN;
                    m_ViewModel.ExternalSource = AVER_AUDIOMIX_EXTERNAL_SOURCE.NB;
                    objBalance = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME);
                    break;
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.GC550_2C_UB_LINE1:
                    m_ViewModel.InputSource = AV_AUDIO_SOURCE.USB_AUDIOIN;
                    m_ViewModel.ExternalSource = AVER_AUDIOMIX_EXTERNAL_SOURCE.USB_AUDIOIN;
                    objBalance = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME);
                    break;
            }
            // A missing registry value gives a backup of 50, and a present one must be a boxed
            // uint for the unboxing cast to succeed. Only BackupBalance is set here, not Balance.
            if (objBalance != null)
            {
                m_ViewModel.BackupBalance = (uint)objBalance;
            }
            else
            {
                m_ViewModel.BackupBalance = 50;
            }
        }
        #region Event Process
        private void OnRecoveryBtnClick(object sender, RoutedEventArgs e)
        {
            this.m_ViewModel.Balance = 50;
        }
        private void OnConfirmBtnClick(object sender, RoutedEventArgs e)
        {
            // The key is chosen from ExternalSource, so it matches the key Initialize read: NB
            // saves MIXER_MIC_VOLUME and USB_AUDIOIN saves MIXER_AUX_VOLUME. Any other source
            // saves nothing, and the dialog still closes.
            switch (this.m_ViewModel.ExternalSource)
            {
                case AVER_AUDIOMIX_EXTERNAL_SOURCE.NB:
                    RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_MIC_VOLUME, this.m_ViewModel.Balance);
                    break;
                case AVER_AUDIOMIX_EXTERNAL_SOURCE.USB_AUDIOIN:
                    RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(this.m_ViewModel.DisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.MIXER_AUX_VOLUME, this.m_ViewModel.Balance);
                    break;
            }
            this.Close();
        }
        private void OnCloseBtnClick(object sender, RoutedEventArgs e)
        {
            // Cancel path: restores the value read at start so edits made on the view model are
            // undone, and nothing is written to the registry.
            this.m_ViewModel.Balance = this.m_ViewModel.BackupBalance;
            this.Close();
        }
        private void OnMouseLeftButtonDownEvent(object sender, MouseButtonEventArgs e)
        {
            if (sender != null)
            {
                // DragMove returns once the button is released, so the scaling below runs against
                // the window's final position.
                DragMove();//啟動拖動窗口的方法    
                if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
                {
                    CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
                }
            }
        }
        private void OnLoaded(object sender, EventArgs e)
        {
            // Paired with the false call in OnUnloaded, so the flag stays set for as long as the
            // dialog is loaded.
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, true);
            if (CRecMain.Singleton.vmRecMainWindow.dZoomSize <= 1)
            {
                CRecMain.Singleton.ScaleAccordingScreen(this, this.GridLayOut, true);
            }
        }
        private void OnUnloaded(object sender, EventArgs e)
        {
            CRecMain.Singleton.SetApCommand(AP_CMD.MAINWND_DOMODAL, false);
            // A new delegate for the same instance method compares equal to the one added in the
            // constructor, so this removal detaches it and the static event no longer refers to
            // the dialog.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
        }
        #endregion
    }
}
