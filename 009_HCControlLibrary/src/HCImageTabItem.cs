using System.Windows;
using System.Windows.Controls;

namespace HCControlLibrary
{
    public class HCImageTabItem : TabItem
    {
        ///<summary>text of the tab header</summary>
        public static readonly DependencyProperty HeaderStringProperty =
            DependencyProperty.Register("HeaderString", typeof(string), typeof(HCImageTabItem), new PropertyMetadata(""));
        public string HeaderString
        {
            get => GetValue(HeaderStringProperty) as string;
            set => SetValue(HeaderStringProperty, value);
        }

        static HCImageTabItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCImageTabItem), new FrameworkPropertyMetadata(typeof(HCImageTabItem)));
        }
    }
}
