using System;
using System.Linq;
using Microsoft.Win32;

namespace PlatformAbility
{
    /// <summary>
    /// The processor, as Windows describes it: one subkey per logical processor under
    /// HKLM\HARDWARE\DESCRIPTION\System\CentralProcessor, each with ProcessorNameString and ~MHz.
    /// </summary>
    public class CpuInfo
    {
        private const string CPU_KEY = @"HARDWARE\DESCRIPTION\System\CentralProcessor";

        public struct Result
        {
            public string strCPUName;

            public double dCPUPoint;
        }

        public Result oResult;

        public void Collect()
        {
            using (RegistryKey oCpuKey = Registry.LocalMachine.OpenSubKey(CPU_KEY))
            {
                if (oCpuKey == null || oCpuKey.SubKeyCount == 0)
                {
                    throw new InvalidOperationException(@"No processor is described under HKLM\" + CPU_KEY);
                }

                string[] aProcessors = oCpuKey.GetSubKeyNames();
                double dTotalMHz = 0;
                foreach (string strProcessor in aProcessors)
                {
                    using (RegistryKey oKey = oCpuKey.OpenSubKey(strProcessor))
                    {
                        oResult.strCPUName = Convert.ToString(oKey.GetValue("ProcessorNameString", "")).Trim();
                        dTotalMHz += Convert.ToDouble(oKey.GetValue("~MHz", 0));
                    }
                }

                //point = the clock of all logical processors together, in MHz
                oResult.dCPUPoint = dTotalMHz;
            }
        }
    }
}
