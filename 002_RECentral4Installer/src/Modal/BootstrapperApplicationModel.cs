using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace RECentral4_Installer.Modal
{
    /// <summary>
    /// 包裝 Burn 引擎: 規劃/執行安裝動作, Burn 變數與記錄
    /// </summary>
    public class BootstrapperApplicationModel
    {
        public BootstrapperApplicationModel(BootstrapperApplication bootstrapperApplication)
        {
            this.BootstrapperApplication = bootstrapperApplication;
        }

        public BootstrapperApplication BootstrapperApplication { get; private set; }

        /// <summary>
        /// Burn 回傳的最後結果 (0 成功), 結束時交給 Engine.Quit
        /// </summary>
        public int FinalResult { get; set; }

        public void PlanAction(LaunchAction action)
        {
            this.BootstrapperApplication.Engine.Plan(action);
        }

        public void ApplyAction()
        {
            this.BootstrapperApplication.Engine.Apply(IntPtr.Zero);
        }

        public void LogMessage(string strMessage)
        {
            this.BootstrapperApplication.Engine.Log(LogLevel.Standard, strMessage);
        }

        public void SetBurnVariable(string strName, string strValue)
        {
            this.BootstrapperApplication.Engine.StringVariables[strName] = strValue;
        }

        /// <summary>
        /// 安裝目錄: bundle 的 InstallFolder 變數, 傳給 MSI 的 INSTALLFOLDER
        /// </summary>
        public void SetTargetFolderPath(string strPath)
        {
            this.SetBurnVariable("InstallFolder", strPath);
        }
    }
}
