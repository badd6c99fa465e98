/*
 * Turns a double into a square Rect at the origin whose sides are twice that value. A target type
 * other than Rect, or a source that is not exactly a double, yields null, and ConvertBack always
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace HCControlLibrary
{
    [ValueConversion(typeof(double), typeof(Rect))]
    public class ListBoxViewPortConverter : IValueConverter
    {
        #region IValueConverter implementations
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (targetType != typeof(Rect))
            {
                return null;
            }

            if (value == null || value.GetType() != typeof(double))
            {
                return null;
            }

            double _double = (double)value;

            // For 10.0 the result is Rect(0, 0, 20, 20). A negative input gives a negative size,
            // which the Rect constructor rejects with an ArgumentException.
            _double += _double;

            Rect _retRect = new Rect(0.0, 0.0, _double, _double); ;

            return _retRect;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            //Do nothing
            return null;
        }
        #endregion IValueConverter implementations
    }
}
