/*
 * Computes values[0] minus twice values[1], clamped at zero, and passes a NaN first value through
 * unchanged; converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace HCControlLibrary
{
    /// <summary>
    /// widthConverter cho image
    /// </summary>
    public class WidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // This fallback width of 120 is returned whenever a step in the try block throws, for
            // example on a null first value or when fewer than two values arrive.
            double ii = 120;

            try
            {

                // A boxed double compares NaN as equal to NaN. An Auto (NaN) width is therefore
                // returned as it is, instead of turning the result into NaN.
                bool itsNAN = values[0].Equals(Double.NaN);

                if (itsNAN)
                {
                    return values[0];
                }

                // Each value is turned into text and parsed back in the current culture, so it
                // must be a number or a string readable in that culture. Example: 300 and 20 give
                // 300 - 2 * 20 = 260.
                double w1 = System.Convert.ToDouble(values[0].ToString(), CultureInfo.CurrentCulture);
                double w2 = System.Convert.ToDouble(values[1].ToString(), CultureInfo.CurrentCulture);
                ii = w1 - w2 * 2;
            }
            catch
            {

            }

            // Negative results clamp to 0.0; for example, 30 and 20 give -10, which returns 0.0.
            return ii < 0 ? 0.0 : ii;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
