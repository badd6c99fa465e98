/*
 * Defines a Button subclass with an icon image for the normal and disabled states and a settable
 * icon size. All of these are dependency properties for a style or template to read, and the class
 * adds no logic beyond Button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class KLImgTextButton : Button
    {
        ///<summary>图片源依赖属性</summary>
        public static readonly DependencyProperty IconNormalProperty =
            DependencyProperty.Register("IconNormal", typeof(ImageSource), typeof(KLImgTextButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Normal.png"))));
        public ImageSource IconNormal
        {
            get => GetValue(IconNormalProperty) as ImageSource;
            set => SetValue(IconNormalProperty, value);
        }

        public static readonly DependencyProperty IconDisabledProperty =
            DependencyProperty.Register("IconDisabled", typeof(ImageSource), typeof(KLImgTextButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/HCImageButton_Basic_Disabled.png"))));
        public ImageSource IconDisabled
        {
            get => GetValue(IconDisabledProperty) as ImageSource;
            set => SetValue(IconDisabledProperty, value);
        }

        ///<summary>图标大小属性</summary>
        public static readonly DependencyProperty IconWidthProperty =
            DependencyProperty.Register("IconWidth", typeof(double), typeof(KLImgTextButton), new UIPropertyMetadata(22.0));
        /// <summary>
        /// Width and height each default to 22 and are independent, so changing one does not
        /// rescale the other. No validation callback is registered, so negative or NaN values are
        /// stored as given.
        /// </summary>
        public double IconWidth
        {
            get => (double)GetValue(IconWidthProperty);
            set => SetValue(IconWidthProperty, value);
        }

        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(KLImgTextButton), new UIPropertyMetadata(22.0));
        public double IconHeight
        {
            get => (double)GetValue(IconHeightProperty);
            set => SetValue(IconHeightProperty, value);
        }

        static KLImgTextButton()
        {
            // Without this override the inherited Button style would apply, and the icon
            // properties would go unused unless a Style is set explicitly.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(KLImgTextButton), new FrameworkPropertyMetadata(typeof(KLImgTextButton)));
        }
    }
}
