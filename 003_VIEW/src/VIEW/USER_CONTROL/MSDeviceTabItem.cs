using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// The tab of one capture device on the settings page: the device's icon and name; its content is the
    /// device's DevInfoTabControl.
    /// </summary>
    public class MSDeviceTabItem : TabItem
    {
        public static readonly DependencyProperty ImageDeviceNormalProperty =
            DependencyProperty.Register("ImageDeviceNormal", typeof(ImageSource), typeof(MSDeviceTabItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ImageDeviceFocusedProperty =
            DependencyProperty.Register("ImageDeviceFocused", typeof(ImageSource), typeof(MSDeviceTabItem), new PropertyMetadata(null));
        public static readonly DependencyProperty TextDeviceNameProperty =
            DependencyProperty.Register("TextDeviceName", typeof(string), typeof(MSDeviceTabItem), new PropertyMetadata(""));

        public ImageSource ImageDeviceNormal
        {
            get { return (ImageSource)GetValue(ImageDeviceNormalProperty); }
            set { SetValue(ImageDeviceNormalProperty, value); }
        }

        public ImageSource ImageDeviceFocused
        {
            get { return (ImageSource)GetValue(ImageDeviceFocusedProperty); }
            set { SetValue(ImageDeviceFocusedProperty, value); }
        }

        public string TextDeviceName
        {
            get { return (string)GetValue(TextDeviceNameProperty); }
            set { SetValue(TextDeviceNameProperty, value); }
        }
    }
}
