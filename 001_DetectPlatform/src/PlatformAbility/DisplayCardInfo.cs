using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace PlatformAbility
{
    /// <summary>
    /// The display cards, as Windows keeps them: one numbered subkey per card under the display adapter class key,
    /// with DriverDesc (its name), ProviderName (its vendor) and its video memory size.
    /// </summary>
    public class DisplayCardInfo
    {
        private const string DISPLAY_CLASS_KEY = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e968-e325-11ce-bfc1-08002be10318}";

        public struct Result
        {
            public string strDisplayCardName;

            public double dDisplayCardPoint;

            public string strVendor;
        }

        public List<Result> oResultList = new List<Result>();

        public void Collect()
        {
            using (RegistryKey oClassKey = Registry.LocalMachine.OpenSubKey(DISPLAY_CLASS_KEY))
            {
                if (oClassKey == null)
                {
                    throw new InvalidOperationException(@"No display card is described under HKLM\" + DISPLAY_CLASS_KEY);
                }

                foreach (string strCard in oClassKey.GetSubKeyNames())
                {
                    //only the numbered subkeys are cards ("Properties" is not)
                    if (!int.TryParse(strCard, out int nCard))
                    {
                        continue;
                    }

                    using (RegistryKey oKey = oClassKey.OpenSubKey(strCard))
                    {
                        //video memory in bytes: the 64-bit entry of newer drivers, else the 32-bit one (a DWORD or 4 bytes of binary)
                        object oSize = oKey.GetValue("HardwareInformation.qwMemorySize") ?? oKey.GetValue("HardwareInformation.MemorySize", 0);
                        long lBytes = oSize is byte[] aBytes ? BitConverter.ToUInt32(aBytes, 0) : oSize is int nSize ? (uint)nSize : Convert.ToInt64(oSize);

                        Result oCard = new Result();
                        oCard.strDisplayCardName = Convert.ToString(oKey.GetValue("DriverDesc", strCard));
                        oCard.strVendor = Convert.ToString(oKey.GetValue("ProviderName", ""));
                        //point = the card's video memory in MB
                        oCard.dDisplayCardPoint = lBytes / (1024 * 1024);
                        oResultList.Add(oCard);
                    }
                }
            }
        }
    }
}
