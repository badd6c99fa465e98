/*
 * A one-way multi-binding converter that returns the first value minus twice the second, floored
 * at zero. It passes NaN through and returns UnsetValue for inputs it cannot convert.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RECentral4_Installer
{
    public class WidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Boxed NaN.Equals(NaN) is true, unlike ==, so an Auto (NaN) width is passed through
            // unchanged.
            if (values[0].Equals(Double.NaN))
            {
                return values[0];
            }
            if (!(values[0] is IConvertible) || !(values[1] is IConvertible))
            {
                // Returning UnsetValue, for example while a source is still unresolved, makes the
                // binding use its fallback value.
                return DependencyProperty.UnsetValue;
            }
            double totalWith = System.Convert.ToDouble(values[0], culture);
            double cutWidth = System.Convert.ToDouble(values[1], culture);
            double width = totalWith - cutWidth*2;
            // With total 200 and cut 30 the result is 140; with total 50 and cut 30 it is -10,
            // clamped to 0.0.
            return width < 0 ? 0 : width;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
