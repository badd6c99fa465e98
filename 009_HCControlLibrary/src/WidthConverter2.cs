/*
 * Adds a numeric ConverterParameter to the bound value and clamps negative sums to zero;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace HCControlLibrary
{
    /// <summary>
    /// widthConverter cho image
    /// </summary>
    public class WidthConverter2 : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both inputs are parsed with the binding's culture, and parse errors are not caught.
            // Example: value 100 with parameter "-30" gives 70, while value 20 with "-30" gives
            // -10, returned as 0.0. A missing parameter throws on ToString.
            double valueDouble = double.Parse(System.Convert.ToString(value, culture), culture.NumberFormat);
            double parameterDouble = double.Parse(parameter.ToString(), culture.NumberFormat);
            double result = valueDouble + parameterDouble;
            return result < 0 ? 0.0 : result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
        #endregion
    }
}
