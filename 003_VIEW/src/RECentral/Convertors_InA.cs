/*
 * Two one-way WPF binding converters, whose ConvertBack methods return null.
 * Int2VisibilityConverter shows an element when a bound int matches one value in a pipe-separated
 * parameter; SourceListHeightConverter subtracts an integer parameter from a bound double, with a
 * floor of 10.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RECentral
{
    internal class Int2VisibilityConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any target other than Visibility, or a value that is not exactly a boxed int, yields
            // null rather than a Visibility.
            if (targetType != typeof(Visibility))
                return null;
            if (value == null || value.GetType() != typeof(int))
                return null;
            int vl = (int)value;
            int rn = 0;
            System.Windows.Visibility v = Visibility.Collapsed;
            // Collapsed is the default, so a missing or empty parameter hides the element. For
            // example, value 3 with "1|3|5" returns Visible, and value 4 stays Collapsed; a
            // non-numeric token makes Convert.ToInt32 throw here.
            if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
            {
                string[] ss = parameter.ToString().Split(new char[] { '|' });
                foreach (string s in ss)
                {
                    rn = System.Convert.ToInt32(s);
                    if (rn == vl)
                    {
                        v = Visibility.Visible;
                        break;
                    }
                }
            }
            return v;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    public class SourceListHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            
            try
            {
                if (targetType != typeof(Double))
                    return 0;
                int nTemp = 0;
                // Example: 350.0 with "120" gives 230.0, and 100.0 with "95" gives 5, which is
                // raised to 10. A non-integer parameter passes the value through unchanged.
                if (int.TryParse(parameter.ToString(), out nTemp))
                {
                    int result = (int)((Double)value - nTemp);
                    if (result < 10)
                        result = 10;
                    InfoTracker.CAVerDebug.Log("nResult {0} = value {1} + nTemp {2}", new object[] { result, value, nTemp });
                    return (Double)result;
                }
                else
                {
                    return (Double)value;
                }
            }
            catch (Exception)
            {
                return 200.0;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

  
}
