/*
 * Code-behind for a WPF settings page that, when constructed, builds its XAML controls and copies
 * the registry value MicSpeakDisplayName into the application's shared settings view model. Its
 * fields hold page state such as a hotkey, a selected device, an upload window with its task list,
 * and a background worker with a waiting window.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Input;
using RECentral.CONFIG.MANAGER;
using RECentral;
using RECentral.REGISTRY;
using VIEW.WINDOW;
using System.Windows.Forms;
using VIEWMODELS.VIEWMODEL;
using Newtonsoft.Json;
using WindowsHook;

namespace VIEW.PAGE
{
    /// <summary>
    /// Interaction logic for CSettingsPage.xaml
    /// </summary>
    public partial class CSettingsPage : System.Windows.Controls.Page
    {
        #region Public Methods
        public CSettingsPage()
        {
            InitializeComponent();
            // The value is read as a string from the HotKey settings key and written to the
            // singleton view model, so bindings to strMicSpeakDeviceName see it.
            RECentral.CRecMain.Singleton.vmSettingPage.strMicSpeakDeviceName = CRegistryManager.Singleton.RegConfig.Read
                <string>("\\Setting\\HotKey", "MicSpeakDisplayName");
        }
        #endregion

        #region Private Variables
        /// <summary>
        /// Indicates that the instance is initial
        /// </summary>
        bool m_bIsInitial = true;


        System.Windows.Input.Key m_emHotKey;

        private object m_strDefaultDir = "";

        private string m_strDeviceProfilePath = "Software\\DorteRo\\RECentral 3\\Device\\";

        private VIEWMODELS.VIEWMODEL.DeviceInfoViewModel m_vmSelectedDeviceInfo;
        private VIEW.WINDOW.FileUploadManagementWindow m_UploadWnd;
        /// <summary>
        /// A field initializer runs once per page instance, so this keeps the culture active when
        /// the page was created, not any later change.
        /// </summary>
        private string m_strCulture = CConfigManager.Signleton.LanguageResource.CurrentCulture.DisplayName;
        private List<VIEWMODELS.VIEWMODEL.UploadTask> m_listUploadTaskState = new List<VIEWMODELS.VIEWMODEL.UploadTask>();

        bool bIsPressed;
        string strTempHotKey = string.Empty;
        private BackgroundWorker workerUpdate;
        private VIEW.WINDOW.MessageWindow oWaitingWindow;
        #endregion
    }
}
