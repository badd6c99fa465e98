using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using RECentral4_Installer.Modal;
using RECentral4_Installer.TOOL;
using RECentral4_Installer.View;
using RECentral4_Installer.VIEWMODEL;

namespace RECentral4_Installer
{
    /// <summary>
    /// 安裝程式共用的物件與狀態 (由 RECentral4BootstrapperApplication.Run 建立)
    /// </summary>
    public static class Singleton
    {
        public static BootstrapperApplication Model;
        public static BootstrapperApplicationModel BootModel;
        public static InstallViewModel InstallViewModel;
        public static MainWindow View;
        public static Dispatcher Dispatcher;

        public static InstallInfo cInstallInfo;
        public static RECentralState eState = RECentralState.None;
        public static int nCurrentPageNumber;
        public static int nCurrentInstallNumber = (int)RECentralVersion.RECentral4;
        public static bool bIsDetectFinished;
        public static string strCurrentInstallVersion = "";        // 本安裝程式的版本
        public static string strAlreadyExistInstallVersion = "";   // 已安裝的版本
    }
}
