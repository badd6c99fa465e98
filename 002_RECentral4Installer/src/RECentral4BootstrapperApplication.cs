using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using RECentral4_Installer.Modal;
using RECentral4_Installer.View;
using RECentral4_Installer.VIEWMODEL;

namespace RECentral4_Installer
{
    /// <summary>
    /// Burn 載入的安裝介面: 建立 view model 與主視窗, 偵測已安裝狀態, 視窗關閉後結束 Burn
    /// </summary>
    public class RECentral4BootstrapperApplication : BootstrapperApplication
    {
        protected override void Run()
        {
            Singleton.Model = this;
            Singleton.BootModel = new BootstrapperApplicationModel(this);
            Singleton.Dispatcher = Dispatcher.CurrentDispatcher;
            Singleton.strCurrentInstallVersion = this.Engine.VersionVariables["WixBundleVersion"].ToString();

            Singleton.InstallViewModel = new InstallViewModel(Singleton.BootModel);
            Singleton.View = new MainWindow(Singleton.InstallViewModel);

            this.Engine.Detect();
            Singleton.View.Show();
            Dispatcher.Run();

            this.Engine.Quit(Singleton.BootModel.FinalResult);
        }
    }
}
