/*
 * Formats a bitrate in Mbps as a two-line WPF display label giving how many minutes of recording
 * fit in one gigabyte.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace VIEW.USER_CONTROL
{
    public class BitrateConverter : IValueConverter
    {
        public const uint GBToMb = 8 * 1024;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int nMbps = System.Convert.ToInt32(value);
            // GBToMb is 8192 megabits per GB, so dividing by Mbps gives seconds and dividing by 60
            // gives minutes; for example, 16 Mbps gives 8192 / 16 = 512 s, which is about 8.5 min.
            double fTime = GBToMb / (double)nMbps / 60.0;

            return string.Format("{0} Mbps:\n{1:0.0} {2} / GB", nMbps, fTime, RECentral.CRecMain.Singleton.GetResource("LAB_UNIT_MINUTE"));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
