using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using RECentral4_Installer;
using RECentral4_Installer.Modal;
using RECentral4_Installer.TOOL;
using Xunit;

namespace Tests
{
    /// <summary>002_RECentral4Installer without WPF: InstallViewModel (Visibility and Brush fields) and the
    /// windows can't load under Mono, so Burn's events are not raised here; the parts below are.</summary>
    public class InstallerTests
    {
        /// <summary>Records what the bootstrapper application asks of Burn's engine.</summary>
        private class RecordingEngine : IBootstrapperEngine
        {
            public List<string> Calls = new List<string>();

            public void Plan(LaunchAction action) => Calls.Add("Plan " + action);
            public void Apply(IntPtr hwndParent) => Calls.Add("Apply");
            public void Log(LogLevel level, string wzMessage) => Calls.Add("Log " + wzMessage);
            public void SetVariableString(string wzVariable, IntPtr wzValue) => Calls.Add(wzVariable + "=" + Marshal.PtrToStringUni(wzValue));
            public void Detect(IntPtr hwndParent) => Calls.Add("Detect");
            public void Quit(int dwExitCode) => Calls.Add("Quit " + dwExitCode);
            public void GetPackageCount(out int pcPackages) => pcPackages = 1;
            public int GetVariableNumeric(string wzVariable, out long pllValue) { pllValue = 0; return 0; }
            public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue) => 0;
            public int GetVariableVersion(string wzVariable, out long pqwValue) { pqwValue = 0; return 0; }
            public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) => 0;
            public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) => 0;
            public void EvaluateCondition(string wzCondition, out bool pf) => pf = false;
            public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) => pnResult = 0;
            public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) => pnResult = 0;
            public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { }
            public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { }
            public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { }
            public void SetVariableNumeric(string wzVariable, long llValue) { }
            public void SetVariableVersion(string wzVariable, long qwValue) { }
            public void CloseSplashScreen() { }
            public int Elevate(IntPtr hwndParent) => 0;
            public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { }
        }

        [Fact]
        public void ModelPlansAppliesAndPassesTheFolderToBurn()
        {
            // as Burn's BootstrapperApplicationFactory does: the application gets an Engine around Burn's IBootstrapperEngine
            var burn = new RecordingEngine();
            var application = new RECentral4BootstrapperApplication();
            var engine = (Engine)Activator.CreateInstance(typeof(Engine), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { burn }, null);
            typeof(BootstrapperApplication).GetProperty("Engine").SetValue(application, engine);

            var model = new BootstrapperApplicationModel(application);
            model.SetTargetFolderPath(@"D:\Apps\DorteRo");
            model.PlanAction(LaunchAction.Install);
            model.ApplyAction();

            // InstallFolder is the bundle variable that Bundle.wxs hands to the MSI as INSTALLFOLDER
            Assert.Equal(new[] { @"InstallFolder=D:\Apps\DorteRo", "Plan Install", "Apply" }, burn.Calls);
        }

        [Fact]
        public void SettingsBackupAndRestoreRoundTrip()
        {
            TestRegistry.Fresh();
            Assert.False(RegistryTool.CopyAllSetting(true, 4)); // no DorteRo key yet

            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\RECentral 4"))
            {
                key.SetValue("Language", "en-US");
                key.SetValue("Volume", 80, RegistryValueKind.DWord);
                key.CreateSubKey(@"Setting\Record").SetValue("Path", @"C:\Videos");
            }
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\RECentral 3\Scene").SetValue("EnableSceneTemplate", 1, RegistryValueKind.DWord);
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\DorteRo\RECentralStream").SetValue("Server", "rtmp://127.0.0.1/live");

            // backup before an update: each key moves to its tmp name
            Assert.True(RegistryTool.CopyAllSetting(true, 3));
            Assert.True(RegistryTool.CopyAllSetting(true, 4));
            Assert.True(RegistryTool.CopyCdnSetting(true));
            RegistryKey root = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo");
            AssertKeys(root, new[] { "RECentral 3tmp", "RECentral 4tmp", "RECentralStreamtmp" }, new[] { "RECentral 3", "RECentral 4", "RECentralStream" });
            Assert.Equal(@"C:\Videos", root.OpenSubKey(@"RECentral 4tmp\Setting\Record").GetValue("Path"));

            // restore after it
            Assert.True(RegistryTool.CopyAllSetting(false, 4));
            Assert.True(RegistryTool.CopyAllSetting(false, 3));
            Assert.True(RegistryTool.CopyCdnSetting(false));
            root = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo");
            AssertKeys(root, new[] { "RECentral 3", "RECentral 4", "RECentralStream" }, new[] { "RECentral 3tmp", "RECentral 4tmp", "RECentralStreamtmp" });
            RegistryKey restored = root.OpenSubKey("RECentral 4");
            Assert.Equal("en-US", restored.GetValue("Language"));
            Assert.Equal(RegistryValueKind.DWord, restored.GetValueKind("Volume"));
            Assert.Equal(80, restored.GetValue("Volume"));
            Assert.Equal(@"C:\Videos", restored.OpenSubKey(@"Setting\Record").GetValue("Path"));
            Assert.Equal(1, root.OpenSubKey(@"RECentral 3\Scene").GetValue("EnableSceneTemplate"));
            Assert.Equal("rtmp://127.0.0.1/live", root.OpenSubKey("RECentralStream").GetValue("Server"));
        }

        [Fact]
        public void DriverListTakesTheMakersOtherUninstallEntries()
        {
            TestRegistry.Fresh();
            AddUninstallEntry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{A1}", "DorteRo GC573 Driver", "MsiExec.exe /X{A1}");
            AddUninstallEntry(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\{B2}", "DorteRo Live Gamer Driver", "MsiExec.exe /X{B2}");
            AddUninstallEntry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{C3}", "DorteRo RECentral 4", "MsiExec.exe /X{C3}");
            AddUninstallEntry(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{D4}", "Other Vendor Tool", "other.exe /uninstall");
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\KB000001");

            var drivers = new List<DriverInfo>();
            Tool.GetAVerDriverInfo(ref drivers);

            Assert.Equal(new[] { "DorteRo GC573 Driver", "DorteRo Live Gamer Driver" }, drivers.ConvertAll(d => d.DisplayName));
            Assert.Equal("MsiExec.exe /X{B2}", drivers[1].UninstallString);
        }

        private static void AddUninstallEntry(string strPath, string strName, string strUninstall)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(strPath))
            {
                key.SetValue("DisplayName", strName);
                key.SetValue("UninstallString", strUninstall);
            }
        }

        private static void AssertKeys(RegistryKey root, string[] present, string[] absent)
        {
            Assert.All(present, name => Assert.NotNull(root.OpenSubKey(name)));
            Assert.All(absent, name => Assert.Null(root.OpenSubKey(name)));
        }
    }
}
