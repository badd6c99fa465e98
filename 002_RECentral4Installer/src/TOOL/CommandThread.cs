using System;
using System.Threading;
using System.Windows.Input;
using RECentral4_Installer.View;
using RECentral4_Installer.VIEWMODEL;

namespace RECentral4_Installer.TOOL
{
    /// <summary>
    /// 在背景執行緒上跑安裝步驟, 讓視窗保持回應
    /// </summary>
    public static class CommandThread
    {
        private static void StartThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 執行 Burn 指令 (規劃安裝/更新/移除)
        /// </summary>
        public static void tCommandThread(ICommand command, MainWindow window)
        {
            StartThread(() => command.Execute(window));
        }

        /// <summary>
        /// 依 Singleton.eState 進行更新 (重新偵測後安裝) 或安裝
        /// </summary>
        public static void tUpdateAndInstallThread()
        {
            MainWindow window = Singleton.View;
            if (Singleton.eState == RECentralState.Update)
            {
                StartThread(window.UpdateMode);
            }
            else
            {
                StartThread(window.OnInstallCkick);
            }
        }

        /// <summary>
        /// 等到 Burn 偵測完成
        /// </summary>
        public static void tWaitDetectFinishedThread()
        {
            while (!Singleton.bIsDetectFinished)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// 等 Burn 執行完成後: 移除時清除登錄, 還原備份的設定, 換到完成頁; 取消 (視窗已關) 或失敗時以 Burn 的結果結束
        /// </summary>
        public static void tCheckCompleteThread(MainWindow window, int nVersion)
        {
            StartThread(() =>
            {
                InstallViewModel vm = Singleton.InstallViewModel;
                while (vm.State != InstallViewModel.InstallState.Applied)
                {
                    Thread.Sleep(200);
                }

                bool bIsUninstall = vm.nCurrentPageNumber == (int)PageName.UninstallPage;
                if (bIsUninstall && Singleton.BootModel.FinalResult == 0)
                {
                    RegistryTool.TryToDeleteRegAfterUninstall();
                }
                if (bIsUninstall ? vm.bUnInstallAPOnlyWithoutSetting : Singleton.eState == RECentralState.Update)
                {
                    for (int nRestoreVersion = nVersion; nRestoreVersion >= 3; nRestoreVersion--)
                    {
                        RegistryTool.CopyAllSetting(false, nRestoreVersion);
                    }
                    RegistryTool.CopyCdnSetting(false);
                }

                window.Dispatcher.Invoke(new Action(() =>
                {
                    if (Singleton.BootModel.FinalResult != 0 || !window.IsVisible)
                    {
                        Singleton.Dispatcher.InvokeShutdown();
                        return;
                    }
                    vm.nCurrentPageNumber = (int)(bIsUninstall ? PageName.Uninstall_Complete : PageName.Install_Complete);
                }));
            });
        }
    }
}
