/*
 * Converts bound values into Visibility or bool for WPF bindings. Each Convert returns null when
 * the binding asks for a target type it does not produce. cbbxQualityVisibilityConverter hides
 * combo box items whose numeric Tag is one of three quality levels. Enum2VisibilityConverter and
 * Enum2BoolConverter test the bound value against a '|'-separated list of integers in the
 * converter parameter.
 */
namespace RECentral
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Data;

    public class cbbxQualityVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only Visibility targets are served; any other target type yields null.
            if (targetType != typeof(System.Windows.Visibility))
            {
                return null;
            }
            // The check compares exact types, so a subclass of ComboBoxItemData or any other kind
            // of item also yields null.
            if (value == null || value.GetType() != typeof(VIEWMODELS.VMPARAMETER.ComboBoxItemData))
            {
                return null;
            }

            VIEWMODELS.VMPARAMETER.ComboBoxItemData vmData = (VIEWMODELS.VMPARAMETER.ComboBoxItemData)value;

            System.Windows.Visibility visibility = System.Windows.Visibility.Visible;

            // Tag is converted to an int and cast to the quality enum. An item tagged with
            // Low_Quality, Medium_Quality or High_Quality is collapsed, and any other tag leaves
            // it Visible.
            switch ((Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY)System.Convert.ToInt32(vmData.Tag))
            {
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY.Low_Quality:
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY.Medium_Quality:
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_DEVICE_QUALITY.High_Quality:
                    visibility = System.Windows.Visibility.Collapsed;
                    break;
            }

            return visibility;
        }

        /// <summary>
        /// Conversion is one-way; converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
    
    public class Enum2VisibilityConverter : IValueConverter
    {
        
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(System.Windows.Visibility))
            {
                return null;
            }

            try
            {
                int condition = 0;
                // A null or empty parameter matches nothing, so the result is Collapsed. Otherwise
                // each '|'-separated entry is parsed in order, and the first one equal to the
                // value's integer form returns Visible. For example, parameter "1|3" with value 3
                // gives Visible, and with value 2 gives Collapsed.
                if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                {
                    string[] paraMaters = parameter.ToString().Split('|');
                    foreach (string strPara in paraMaters)
                    {
                        condition = System.Convert.ToInt32(strPara);
                        if (System.Convert.ToInt32(value) == condition)
                        {
                            return System.Windows.Visibility.Visible;
                        }
                    }
                }
                return System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("Exception: {0}", ex);
                return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    public class Enum2BoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // bool and Boolean are the same type, so only bool and bool? targets are accepted.
            if (targetType != typeof(Boolean) && (targetType != typeof(bool)) && (targetType != typeof(bool?)))
            {
                return null;
            }

            try
            {
                int condition = 0;
                // Same matching rule as Enum2VisibilityConverter: true on the first '|'-separated
                // entry equal to the value, and false when none match or the parameter is null or
                // empty.
                if (parameter != null && !string.IsNullOrEmpty(parameter.ToString()))
                {
                    string[] paraMaters = parameter.ToString().Split('|');
                    foreach (string strPara in paraMaters) {
                        condition = System.Convert.ToInt32(strPara);
                        if (System.Convert.ToInt32(value) == condition)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                InfoTracker.CAVerDebug.Log("Exception: {0}", ex);
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A true value hands back the parameter object itself, so the source receives the
            // parameter exactly as written (for example the whole string "1|3"). A false value
            // yields null.
            if (value == null || parameter == null)
                return null;

            return ((bool)value) ? parameter : null;
        }
    }
}
