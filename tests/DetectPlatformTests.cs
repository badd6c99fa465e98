using System;
using System.Linq;
using Microsoft.Win32;
using PlatformAbility;
using Xunit;

namespace Tests
{
    public class DetectPlatformTests
    {
        const string DISPLAY_CLASS_KEY = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}\";

        static void RunMain()
        {
            typeof(PlatformInfo).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });
        }

        static RegistryKey Written(string strSubKey)
        {
            return Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\CollectInfo" + strSubKey);
        }

        [Fact]
        public void Main_WritesTheDescribedMachine()
        {
            TestRegistry.Fresh();
            for (int i = 0; i < 2; i++)
            {
                using (var key = Registry.LocalMachine.CreateSubKey(@"HARDWARE\DESCRIPTION\System\CentralProcessor\" + i))
                {
                    key.SetValue("ProcessorNameString", "Test CPU @ 3.60GHz  ");
                    key.SetValue("~MHz", 3600, RegistryValueKind.DWord);
                }
            }
            using (var key = Registry.LocalMachine.CreateSubKey(DISPLAY_CLASS_KEY + "0000"))
            {
                key.SetValue("DriverDesc", "Test GeForce");
                key.SetValue("ProviderName", "NVIDIA");
                key.SetValue("HardwareInformation.qwMemorySize", 8L << 30, RegistryValueKind.QWord);
            }
            using (var key = Registry.LocalMachine.CreateSubKey(DISPLAY_CLASS_KEY + "0001"))
            {
                key.SetValue("DriverDesc", "Test Radeon");
                key.SetValue("ProviderName", "Advanced Micro Devices, Inc.");
                key.SetValue("HardwareInformation.MemorySize", BitConverter.GetBytes(512 << 20), RegistryValueKind.Binary);
            }
            Registry.LocalMachine.CreateSubKey(DISPLAY_CLASS_KEY + "Properties").Close();

            RunMain();

            using (var info = Written(""))
            {
                Assert.Equal(0, info.GetValue("IsErrorOccur"));
                Assert.Equal("", info.GetValue("ErrorMessage"));
                Assert.Equal("Test CPU @ 3.60GHz", info.GetValue("CPU Name"));
                Assert.Equal(7200, info.GetValue("CPUPoint"));
                Assert.True((int)info.GetValue("MemorySize") > 0);
            }
            using (var cards = Written(@"\DisplayCardInfo"))
            {
                Assert.Equal(2, cards.ValueCount);
                Assert.Equal(8192, cards.GetValue("Test GeForce"));
                Assert.Equal(512, cards.GetValue("Test Radeon"));
            }
            using (var hw = Written(@"\HwEncodeSupport"))
            {
                Assert.Equal(1, hw.GetValue("NVIDIA"));
                Assert.Equal(1, hw.GetValue("AMD"));
                Assert.Equal(0, hw.GetValue("QSV"));
            }
        }

        [Fact]
        public void Main_WithoutAProcessorDescribed_WritesTheErrorAndEverythingElse()
        {
            TestRegistry.Fresh();

            RunMain();

            using (var info = Written(""))
            {
                Assert.Equal(1, info.GetValue("IsErrorOccur"));
                Assert.Contains("CentralProcessor", (string)info.GetValue("ErrorMessage"));
                Assert.Equal("", info.GetValue("CPU Name"));
                Assert.True((int)info.GetValue("MemorySize") > 0);
            }
            using (var hw = Written(@"\HwEncodeSupport"))
            {
                Assert.Equal(new[] { "AMD", "NVIDIA", "QSV" }, hw.GetValueNames().OrderBy(strName => strName));
            }
        }
    }
}
