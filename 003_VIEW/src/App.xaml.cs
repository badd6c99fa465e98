using System.Net.NetworkInformation;
using System.Windows;
using RECentral.WebSocketManager;
using VIEW.WINDOW;

namespace RECentral
{
    /// <summary>
    /// The program's start: CRecMain (its constructor reads the settings, the language and the save folder), the capture
    /// devices it finds, the main window (it opens on the capture page) and the saved hot keys on it, the remote-control
    /// server, the network's state told to the pages (NETWORKUP) and the first update and driver checks; at the end the
    /// remote-control server stops.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            CRecMain.Singleton.SetApCommand(AP_CMD.ENUMERATOR_DEVICES);
            MainWindow = new CRecMainWindow();
            MainWindow.Show();
            CRecMain.Singleton.SetHotkey(REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetHotKeyInfo());

            CWebSocketManager.Singleton.StartWebSocketServer();
            NetworkChange.NetworkAvailabilityChanged += (sender, args) => CRecMain.Singleton.MgrAPEvent.PostEvent(AP_EVENT_ID.NETWORKUP, args.IsAvailable);
            CRecMain.Singleton.CheckUpdate(true);
            CRecMain.Singleton.CheckDeviceNotInstalledDriver();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            CWebSocketManager.Singleton.StopWebSocketServer();
            base.OnExit(e);
        }
    }
}
