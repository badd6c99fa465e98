using System;

namespace RECentral
{
    internal static class CRec
    {
        /// <summary>
        /// Bits per pixel of the high-quality custom profile.
        /// </summary>
        private const double HIGH_QUALITY_BITS_PER_PIXEL = 0.1;

        /// <summary>
        /// Video bitrate in kbps of the high-quality custom profile for a resolution ("1920x1080") and
        /// frame rate; 0 when the resolution can't be read.
        /// </summary>
        public static int GetCustomVideoBitrate(string strResolution, int nFps)
        {
            if (string.IsNullOrWhiteSpace(strResolution) || nFps <= 0)
                return 0;

            string[] parts = strResolution.ToLowerInvariant().Split(new char[] { 'x', '*' }, StringSplitOptions.RemoveEmptyEntries);
            int nWidth, nHeight;
            if (parts.Length != 2 || !int.TryParse(parts[0].Trim(), out nWidth) || !int.TryParse(parts[1].Trim(), out nHeight) ||
                nWidth <= 0 || nHeight <= 0)
                return 0;

            return (int)Math.Round((double)nWidth * nHeight * nFps * HIGH_QUALITY_BITS_PER_PIXEL / 1000.0);
        }
    }
}
