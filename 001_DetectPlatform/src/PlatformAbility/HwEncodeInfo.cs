using System;
using System.Collections.Generic;
using System.Linq;

namespace PlatformAbility
{
    /// <summary>
    /// Hardware encoders, from the vendors of the display cards: NVIDIA's (NVENC), AMD's (AMF) and Intel's (QSV).
    /// </summary>
    public class HwEncodeInfo
    {
        public bool bIsNvidiaSupport = false;

        public bool bIsAmdSupport = false;

        public bool bIsIntelSupport = false;

        public void Collect(List<DisplayCardInfo.Result> oCards)
        {
            bIsNvidiaSupport = oCards.Any(oCard => IsVendor(oCard, "NVIDIA"));
            bIsAmdSupport = oCards.Any(oCard => IsVendor(oCard, "Advanced Micro Devices", "AMD", "ATI Technologies"));
            bIsIntelSupport = oCards.Any(oCard => IsVendor(oCard, "Intel"));
        }

        private static bool IsVendor(DisplayCardInfo.Result oCard, params string[] aNames)
        {
            return aNames.Any(strName => oCard.strVendor.IndexOf(strName, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
