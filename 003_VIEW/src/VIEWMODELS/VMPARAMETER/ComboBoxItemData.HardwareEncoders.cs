using Controllayer.REGISTRY.CONSTANCES;

namespace VIEWMODELS.VMPARAMETER
{
    public partial class ComboBoxItemData
    {
        /// <summary>
        /// the hardware encoders as the capture layer lists them (SUPPORT_PARAM.dicHwEncodeSupport values)
        /// </summary>
        public static readonly uint HardWareAMD = (uint)GARVIDEX_ENCODE_TYPE.AMD;
        public static readonly uint HardWareNvidia = (uint)GARVIDEX_ENCODE_TYPE.NVENC;
        public static readonly uint HardWareQSV = (uint)GARVIDEX_ENCODE_TYPE.QSV;
    }
}
