using VIEWMODELS.VMPARAMETER;

namespace RECentral
{
    /// <summary>
    /// What a UVC speed test runs with: the decoder the device prefers (first of its prefer order,
    /// "FirstOne" takes the first decoder the device offers), the minimum height, and what the test
    /// initialisation picks (decoder, bits per pixel, resolution, frame rate).
    /// </summary>
    public class UvcSpeedTestSetting
    {
        public string DecoderName;
        public int nMinHeight;
        public ComboBoxItemData Decoder = null;
        public int nBitSize = 0;
        public int nWidth = 0;
        public int nHeight = 0;
        public int nFps = 0;

        public UvcSpeedTestSetting(string strPreferOrder, int nMinimumHeight = 0)
        {
            DecoderName = (strPreferOrder ?? string.Empty).Split(',')[0].Trim();
            nMinHeight = nMinimumHeight;
        }
    }
}
