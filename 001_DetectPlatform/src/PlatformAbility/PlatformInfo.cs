using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;

namespace PlatformAbility
{
    /// <summary>
    /// The abilities of this machine, collected when it is made: processor, display cards, hardware encoders,
    /// memory and whether it is a notebook. If collecting fails, bIsErrorOccur and strErrorMessage say why and
    /// what was not collected keeps its empty value.
    /// </summary>
    public class PlatformInfo
    {
        //the kernel lists each power supply here, with its kind in the file "type"
        private const string POWER_SUPPLY_PATH = "/sys/class/power_supply";

        public bool bIsErrorOccur = false;

        public string strErrorMessage = "";

        public bool bIsNotBook = false;

        public string CpuName = "";

        //physical memory in MB
        public long MemorySize = 0;

        public CpuInfo CpuInfo = new CpuInfo();

        public DisplayCardInfo DisplayCardInfo = new DisplayCardInfo();

        public HwEncodeInfo HwEncodeInfo = new HwEncodeInfo();

        public PlatformInfo()
        {
            try
            {
                try
                {
                    CpuInfo.Collect();
                    CpuName = CpuInfo.oResult.strCPUName;

                    DisplayCardInfo.Collect();
                    HwEncodeInfo.Collect(DisplayCardInfo.oResultList);
                }
                catch (Exception ex)
                {
                    bIsErrorOccur = true;
                    strErrorMessage = ex.Message;
                }

                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    //Windows: WMI describes the physical memory (bytes) and the batteries
                    using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT TotalPhysicalMemory FROM Win32_ComputerSystem"))
                    {
                        foreach (ManagementBaseObject oSystem in oSearcher.Get())
                            MemorySize = (long)((ulong)oSystem["TotalPhysicalMemory"] / (1024 * 1024));
                    }
                    using (ManagementObjectSearcher oSearcher = new ManagementObjectSearcher("SELECT DeviceID FROM Win32_Battery"))
                    {
                        bIsNotBook = oSearcher.Get().Count > 0;
                    }
                    return;
                }

                //Mono's counter of the machine's physical memory, in bytes
                using (PerformanceCounter oCounter = new PerformanceCounter("Mono Memory", "Total Physical Memory"))
                {
                    MemorySize = oCounter.RawValue / (1024 * 1024);
                }

                //a notebook is a machine that has a battery among its power supplies
                bIsNotBook = Directory.Exists(POWER_SUPPLY_PATH)
                    && Directory.GetDirectories(POWER_SUPPLY_PATH).Any(strSupply =>
                        File.Exists(Path.Combine(strSupply, "type")) && File.ReadAllText(Path.Combine(strSupply, "type")).Trim() == "Battery");
            }
            catch (Exception ex)
            {
                bIsErrorOccur = true;
                strErrorMessage = ex.Message;
            }
        }
    }
}
