/*
 * Formats a double count of seconds as an hours:minutes:seconds string for one-way bindings. Any
 * other target type or source type yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace HCControlLibrary
{
    [ValueConversion(typeof(double), typeof(string))]
    public class KeyTimeConverter : IValueConverter
    {
        #region IValueConverter implementations
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(string))
            {
                return null;
            }

            // The type must be exactly double, so a boxed int or float is rejected rather than
            // widened.
            if (value == null || value.GetType() != typeof(double))
            {
                return null;
            }

            double _timeInSecond = (double)value;

            // For 3725.5: hours are 1, minutes are 125.5/60 truncated to 2, and seconds are 5.5,
            // giving "1:2:5.5" with no zero padding. A negative input keeps its sign in each part,
            // so -90 gives "0:-1:-30".
            int int_hour = (int)(_timeInSecond / 3600);
            int int_min = (int)((_timeInSecond % 3600) / 60);
            double double_second = ((_timeInSecond % 3600) % 60);

            // The seconds are formatted with the current thread culture, not the culture argument.
            return String.Format("{0}:{1}:{2}", int_hour, int_min, double_second);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Do nothing
            return null;
        }
        #endregion IValueConverter implementations
    }
}
