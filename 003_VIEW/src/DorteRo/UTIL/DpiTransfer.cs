using System.Windows;
using System.Windows.Media;

namespace DorteRo.UTIL
{
    /// <summary>
    /// Converts between device pixels and WPF units with the DPI scale of a visual's monitor.
    /// ToDpi: WPF units to pixels; RevertTo: pixels to WPF units.
    /// </summary>
    public static class DpiTransfer
    {
        public static double ToDpiX(double dValue, Visual visual)
        {
            return dValue * VisualTreeHelper.GetDpi(visual).DpiScaleX;
        }

        public static double ToDpiY(double dValue, Visual visual)
        {
            return dValue * VisualTreeHelper.GetDpi(visual).DpiScaleY;
        }

        public static double RevertToX(double dValue, Visual visual)
        {
            return dValue / VisualTreeHelper.GetDpi(visual).DpiScaleX;
        }

        public static double RevertToY(double dValue, Visual visual)
        {
            return dValue / VisualTreeHelper.GetDpi(visual).DpiScaleY;
        }
    }
}
