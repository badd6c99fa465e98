/*
 * Supplies WPF value converters and a tree-depth helper for bindings. Two converters map a
 * TreeViewItem's nesting level to an indent or to a visibility, and they get that level from
 * GetDepth, which walks the visual tree. Two more compare an enum value against a '|'-separated
 * list of integers in the converter parameter. The last two test a file extension against the
 * video or image set chosen by the parameter. The converters are one-way: ConvertBack either
 * throws or returns null. None keeps state between calls beyond its settable properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;
using System;
using Controllayer;

namespace RECentral
{
    /// <summary>
    /// Turns a TreeViewItem into a left Margin that grows with its depth: 0 for a root item, 24 for
    /// a child and 44 for a grandchild. A value that is not a TreeViewItem, or a depth of 3 or
    /// more, gets a zero Thickness, so deeper items line up with the roots.
    /// </summary>
    public class LeftMarginMultiplierConverter : IValueConverter
    {
        public double Length { get; set; }

        public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            if (item == null)
            {
                return new Thickness(0);
            }

            // Depth is recomputed on every conversion by walking the visual tree, so an item not
            // yet attached to a tree reads as depth 0.
            int depth = item.GetDepth();
            if (depth == 2)
            {
                return new Thickness(44, 0, 0, 0);
            }
            else if (depth == 1)
            {
                return new Thickness(24, 0, 0, 0);
            }
            else if (depth == 0)
            {
                return new Thickness(0, 0, 0, 0);
            }
            return new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Picks its output by TypeConverter, compared exactly with ==. Mode 0 shows content only on
    /// depth-1 items, mode 1 always yields a zero Thickness, and mode 2 shows content only on
    /// depth-0 items. Any other TypeConverter value returns Visible without looking at the value.
    /// </summary>
    public class ExpanderVisiableConverter : IValueConverter
    {
        public double TypeConverter { get; set; } // 0: Visiable, 1:Margin, 2:Title

        public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture)
        {
            if (TypeConverter == 0)
            {
                var item = value as TreeViewItem;
                if (item == null)
                {
                    return Visibility.Collapsed;
                }

                // Only the middle level is visible here: a root (0) and a grandchild (2) both
                // collapse, as does anything at depth 3 or more.
                int depth = item.GetDepth();
                if (depth == 2)
                {
                    return Visibility.Collapsed;
                }
                else if (depth == 1)
                {
                    return Visibility.Visible;
                }
                else if (depth == 0)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Collapsed;
            }
            else if (TypeConverter == 1)
            {
                var item = value as TreeViewItem;
                if (item == null)
                {
                    return new Thickness(0);
                }

                // Every depth maps to the same zero margin, so in this mode the result does not
                // depend on the item.
                int depth = item.GetDepth();
                if (depth == 2)
                {
                    return new Thickness(0, 0, 0, 0);
                }
                else if (depth == 1)
                {
                    return new Thickness(0, 0, 0, 0);
                }
                else if (depth == 0)
                {
                    return new Thickness(0, 0, 0, 0);
                }
                return new Thickness(0);
            }
            else if (TypeConverter == 2)
            {
                var item = value as TreeViewItem;
                if (item == null)
                {
                    return new Thickness(0);
                }

                // The reverse of mode 0 at the top level: only root items (depth 0) are shown.
                int depth = item.GetDepth();
                if (depth == 2)
                {
                    return Visibility.Collapsed;
                }
                else if (depth == 1)
                {
                    return Visibility.Collapsed;
                }
                else if (depth == 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object ConvertBack(object value, Type targetType,
                               object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// Counts TreeViewItem ancestors recursively: each level asks for its parent item's depth
        /// and adds one, so a child of a child of a root returns 2. The while loop runs at most
        /// once because its body returns. A root gets null from the parent search and returns 0.
        /// </summary>
        public static int GetDepth(this TreeViewItem item)
        {
            TreeViewItem parent;
            while ((parent = GetParent(item)) != null)
            {
                return GetDepth(parent) + 1;
            }
            return 0;
        }

        /// <summary>
        /// Climbs the visual tree past template elements such as panels and presenters until it
        /// meets a TreeViewItem or the owning TreeView. Meeting the TreeView ends the climb and
        /// yields null through the as-cast, which is what marks a root item. Reaching the top of
        /// the tree without either also yields null.
        /// </summary>
        private static TreeViewItem GetParent(TreeViewItem item)
        {
            var parent = VisualTreeHelper.GetParent(item);

            while (!(parent is TreeViewItem || parent is TreeView))
            {
                // A null parent fails both type tests, so the loop is entered and returns here
                // before VisualTreeHelper.GetParent is called with null.
                if (parent == null) return null;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }
    }

    /// <summary>
    /// Yields false, disabling the bound control, when the DeviceState value matches one of the
    /// integers listed in the parameter, and true otherwise. For example, with a parameter of
    /// "2|5", a state whose integer value is 5 gives false and one of 3 gives true. A null or empty
    /// parameter always gives true.
    /// </summary>
    public class DeviceStateDisableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType,
                           object parameter, System.Globalization.CultureInfo culture)
        {
            // Works only for bool targets and exact DeviceState values; anything else, including a
            // boxed integer, returns null rather than a default.
            if (targetType != typeof(bool))
            {
                return null;
            }

            if (value == null || value.GetType() != typeof(DeviceState))
            {
                return null;
            }

            DeviceState state = (DeviceState)value;
            int value2Compare = 0;
            bool enabled = true;

            if (parameter != null && !String.IsNullOrEmpty(parameter.ToString()))
            {
                string[] parameterSplit = parameter.ToString().Split(new char[] { '|' });

                foreach (string p in parameterSplit)
                {
                    // Each token goes through Convert.ToInt32, so a token that is not an integer
                    // throws FormatException, while spaces around a number are accepted.
                    value2Compare = System.Convert.ToInt32(p);
                    if (value2Compare == (int)state)
                    {
                        enabled = false;
                        break;
                    }
                }
            }

            return enabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Uses the same parameter format as DeviceStateDisableConverter but with the sense reversed:
    /// the element is Visible only when the GRAPH_INFO_STATE value is in the '|'-separated list.
    /// Otherwise it is Collapsed, including when the parameter is null or empty.
    /// </summary>
    internal class GraphInfoVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != typeof(Visibility))
            {
                return null;
            }

            if (value == null || value.GetType() != typeof(GRAPH_INFO_STATE))
            {
                return null;
            }

            GRAPH_INFO_STATE state = (GRAPH_INFO_STATE)value;
            int value2Compare = 0;
            Visibility visible = Visibility.Collapsed;

            if (parameter != null && !String.IsNullOrEmpty(parameter.ToString()))
            {
                string[] parameterSplit = parameter.ToString().Split(new char[] { '|' });

                foreach (string p in parameterSplit)
                {
                    value2Compare = System.Convert.ToInt32(p);
                    if (value2Compare == (int)state)
                    {
                        visible = Visibility.Visible;
                        break;
                    }
                }
            }

            return visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }


    /// <summary>
    /// Parameter 0 enables every file, 1 enables only .mp4, .ts and .avi, 2 enables only .jpg and
    /// .png, and any other number enables every file again. A null parameter converts to 0 through
    /// Convert.ToInt32. The extension must include the leading dot; matching ignores case, so
    /// ".MP4" passes but "mp4" does not.
    /// </summary>
    public class Extension2Enable : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string extension = value.ToString();
            if(extension != null)
            {
                if(System.Convert.ToInt32(parameter) == 0)
                { return true; }
                else if(1 == System.Convert.ToInt32(parameter)) // Video file
                {
                    if (String.Compare(extension , ".mp4", true) == 0 ) return true;
                    if (String.Compare(extension , ".ts", true) == 0) return true;
                    if (String.Compare(extension , ".avi", true) == 0 ) return true;
                    return false;
                }
                else if(2 == System.Convert.ToInt32(parameter)) // Image file
                {
                    if (String.Compare(extension , ".jpg", true) == 0 ) return true;
                    if (String.Compare(extension , ".png", true) == 0 ) return true;
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter , System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Visibility counterpart of Extension2Enable, with the same parameter codes and extension
    /// lists. True becomes Visible and false becomes Collapsed, so a hidden element also gives up
    /// its layout space.
    /// </summary>
    public class Extension2Visibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string extension = value.ToString();
            if(extension != null)
            {
                if(System.Convert.ToInt32(parameter) == 0)
                { return Visibility.Visible; }
                else if(1 == System.Convert.ToInt32(parameter)) // Video file
                {
                    if (String.Compare(extension , ".mp4", true) == 0 ) return Visibility.Visible;
                    if (String.Compare(extension , ".ts", true) == 0) return Visibility.Visible;
                    if (String.Compare(extension , ".avi", true) == 0 ) return Visibility.Visible;
                    return Visibility.Collapsed;
                }
                else if(2 == System.Convert.ToInt32(parameter)) // Image file
                {
                    if (String.Compare(extension , ".jpg", true) == 0 ) return Visibility.Visible;
                    if (String.Compare(extension , ".png", true) == 0 ) return Visibility.Visible;
                    return Visibility.Collapsed;
                }
                else
                {
                    return Visibility.Visible;
                }
            }

            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter , System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
