using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class HCButton : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty ImageNormalProperty;
        public static readonly DependencyProperty ImageFocusedProperty;
        public static readonly DependencyProperty ImagePressedProperty;
        public static readonly DependencyProperty ImageDisabledProperty;

        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;

        static HCButton()
        {
            ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Normal.png"))));
            ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Focused.png"))));
            ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Pressed.png"))));
            ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Disabled.png"))));

            ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCButton),
                new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCButton),
                new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCButton),
                new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCButton),
                new UIPropertyMetadata(Brushes.White));
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCButton), new FrameworkPropertyMetadata(typeof(HCButton)));
        }

        public ImageSource ImageNormal { get { return GetValue(ImageNormalProperty) as ImageSource; } set { SetValue(ImageNormalProperty, value); } }
        public ImageSource ImageFocused { get { return GetValue(ImageFocusedProperty) as ImageSource; } set { SetValue(ImageFocusedProperty, value); } }
        public ImageSource ImagePressed { get { return GetValue(ImagePressedProperty) as ImageSource; } set { SetValue(ImagePressedProperty, value); } }
        public ImageSource ImageDisabled { get { return GetValue(ImageDisabledProperty) as ImageSource; } set { SetValue(ImageDisabledProperty, value); } }

        public Brush ColorNormal { get { return (Brush)GetValue(ColorNormalProperty); } set { SetValue(ColorNormalProperty, value); } }
        public Brush ColorFocused { get { return (Brush)GetValue(ColorFocusedProperty); } set { SetValue(ColorFocusedProperty, value); } }
        public Brush ColorPressed { get { return (Brush)GetValue(ColorPressedProperty); } set { SetValue(ColorPressedProperty, value); } }
        public Brush ColorDisabled { get { return (Brush)GetValue(ColorDisabledProperty); } set { SetValue(ColorDisabledProperty, value); } }
    }
}
