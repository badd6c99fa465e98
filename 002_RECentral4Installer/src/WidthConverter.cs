using System;
using System.Globalization;
using System.Windows.Data;

namespace RECentral4_Installer
{
    public class WidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0].Equals(Double.NaN))
            {
                return values[0];
            }
            double totalWith = double.Parse(values[0].ToString(),culture.NumberFormat);
            double cutWidth = double.Parse(values[1].ToString(), culture.NumberFormat);
            double width = totalWith - cutWidth*2;
            return width < 0 ? 0 : width;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
