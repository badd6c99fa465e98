/*
 * Defines a RepeatButton subclass that adds only styling data: an image source and a brush for
 * each of four visual states (normal, focused, pressed, disabled). Each one is a dependency
 * property, so styles, bindings and triggers can set it. The class has no drawing or state logic
 * of its own, so these values change nothing until a style or template reads them. The static
 * constructor makes the default style lookup use this type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class HCRepeatButton : RepeatButton
    {
        ///<summary>图片源依赖属性</summary>
        public static readonly DependencyProperty ImageNormalProperty =
            DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(HCRepeatButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Normal.png"))));
        public ImageSource ImageNormal
        {
            // Because the property is registered with type ImageSource, no other type can be
            // stored, so the as cast returns null only when the value itself is null.
            get => GetValue(ImageNormalProperty) as ImageSource;
            set => SetValue(ImageNormalProperty, value);
        }

        public static readonly DependencyProperty ImageFocusedProperty =
            DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(HCRepeatButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Focused.png"))));
        public ImageSource ImageFocused
        {
            get => GetValue(ImageFocusedProperty) as ImageSource;
            set => SetValue(ImageFocusedProperty, value);
        }

        public static readonly DependencyProperty ImagePressedProperty =
            DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(HCRepeatButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Pressed.png"))));
        public ImageSource ImagePressed
        {
            get => GetValue(ImagePressedProperty) as ImageSource;
            set => SetValue(ImagePressedProperty, value);
        }

        public static readonly DependencyProperty ImageDisabledProperty =
            DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(HCRepeatButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Disabled.png"))));
        public ImageSource ImageDisabled
        {
            get => GetValue(ImageDisabledProperty) as ImageSource;
            set => SetValue(ImageDisabledProperty, value);
        }

        ///<summary>颜色属性</summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCRepeatButton), new UIPropertyMetadata(Brushes.White));
        /// <summary>
        /// All four brushes default to the shared, frozen Brushes.White, so a template that reads
        /// them shows the same color in every state until a style or caller sets different values.
        /// </summary>
        public Brush ColorNormal
        {
            // A null brush passes through as null, and the registered type already keeps out any
            // value that is not a Brush.
            get => (Brush)GetValue(ColorNormalProperty);
            set => SetValue(ColorNormalProperty, value);
        }

        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCRepeatButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorFocused
        {
            get => (Brush)GetValue(ColorFocusedProperty);
            set => SetValue(ColorFocusedProperty, value);
        }

        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCRepeatButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorPressed
        {
            get => (Brush)GetValue(ColorPressedProperty);
            set => SetValue(ColorPressedProperty, value);
        }

        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCRepeatButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorDisabled
        {
            get => (Brush)GetValue(ColorDisabledProperty);
            set => SetValue(ColorDisabledProperty, value);
        }

        static HCRepeatButton()
        {
            // This override makes WPF find the theme style by HCRepeatButton instead of inheriting
            // RepeatButton's key. Without it, the base look would apply and the properties above
            // would go unused unless a Style is set explicitly.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCRepeatButton),
                new FrameworkPropertyMetadata(typeof(HCRepeatButton)));
        }
    }
}
