/*
 * A WPF Button subclass that holds a left, center and right image for each of four states (normal,
 * focused, pressed and disabled) and one brush per state, all as dependency properties that a
 * style or template can bind to. The static constructor registers all sixteen properties before
 * any instance exists. The images default to pack URIs under the assembly's MsNormalButton
 * resource folder, and the brushes default to Brushes.White. It then points the default style key
 * at MSNormalButton, so the control takes its look from a style keyed by this type. The CLR
 * properties only forward to GetValue and SetValue.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RECentral4_Installer
{
    public class MSNormalButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// The image identifiers are assigned only in the static constructor. They are readonly, so
        /// nothing can replace them after registration.
        /// </summary>
        public static readonly DependencyProperty ImageNormalLeftProperty;
        public static readonly DependencyProperty ImageNormalCenterProperty;
        public static readonly DependencyProperty ImageNormalRightProperty;
        public static readonly DependencyProperty ImageFocusedLeftProperty;
        public static readonly DependencyProperty ImageFocusedCenterProperty;
        public static readonly DependencyProperty ImageFocusedRightProperty;
        public static readonly DependencyProperty ImagePressedLeftProperty;
        public static readonly DependencyProperty ImagePressedCenterProperty;
        public static readonly DependencyProperty ImagePressedRightProperty;
        public static readonly DependencyProperty ImageDisabledLeftProperty;
        public static readonly DependencyProperty ImageDisabledCenterProperty;
        public static readonly DependencyProperty ImageDisabledRightProperty;

        /// <summary>
        /// These four brush identifiers are registered against MSNormalButton. They are separate
        /// from the same-named properties on HCButton and HCToggleButton, even though the names
        /// match.
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty;
        public static readonly DependencyProperty ColorFocusedProperty;
        public static readonly DependencyProperty ColorPressedProperty;
        public static readonly DependencyProperty ColorDisabledProperty;

        /// <summary>
        /// Runs once per type, before first use. Each default BitmapImage is created a single time
        /// here and shared by every instance that leaves the property unset. An exception while
        /// loading one, such as from an unresolved pack URI, surfaces as a
        /// TypeInitializationException.
        /// </summary>
        static MSNormalButton()
        {
            // These file names match HCToggleButton's but sit in the MsNormalButton folder, so
            // each control's default images can change without affecting the other's.
            ImageNormalLeftProperty = System.Windows.DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_l_n.png"))));
            ImageNormalCenterProperty = System.Windows.DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_m_n.png"))));
            ImageNormalRightProperty = System.Windows.DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_r_n.png"))));

            ImageFocusedLeftProperty = System.Windows.DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_l_m.png"))));
            ImageFocusedCenterProperty = System.Windows.DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_m_m.png"))));
            ImageFocusedRightProperty = System.Windows.DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_r_m.png"))));

            ImagePressedLeftProperty = System.Windows.DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_l_c.png"))));
            ImagePressedCenterProperty = System.Windows.DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_m_c.png"))));
            ImagePressedRightProperty = System.Windows.DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_r_c.png"))));

            ImageDisabledLeftProperty = System.Windows.DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_l_d.png"))));
            ImageDisabledCenterProperty = System.Windows.DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_m_d.png"))));
            ImageDisabledRightProperty = System.Windows.DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(MSNormalButton),
                new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/RECentral4_Installer;component/Resource/ThemeImage/MsNormalButton/component_btn_r_d.png"))));

            // All four brushes default to white, so without a style setting them the text colour
            // does not change between states. UIPropertyMetadata with no flags set behaves like
            // PropertyMetadata here.
            ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));
            ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(MSNormalButton),
                new UIPropertyMetadata(Brushes.White));

            // Without this override the control would use Button's default style, which does not
            // read any of the image or brush properties declared in this class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSNormalButton), new FrameworkPropertyMetadata(typeof(MSNormalButton)));
        }

        /// <summary>
        /// XAML and bindings call SetValue directly and never go through these wrappers, so any
        /// logic added to a getter or setter would be skipped for them. The as cast only turns a
        /// null value into null, since registration limits stored values to ImageSource.
        /// </summary>
        public ImageSource ImageNormalLeft { get { return GetValue(ImageNormalLeftProperty) as ImageSource; } set { SetValue(ImageNormalLeftProperty, value); } }
        public ImageSource ImageNormalCenter { get { return GetValue(ImageNormalCenterProperty) as ImageSource; } set { SetValue(ImageNormalCenterProperty, value); } }
        public ImageSource ImageNormalRight { get { return GetValue(ImageNormalRightProperty) as ImageSource; } set { SetValue(ImageNormalRightProperty, value); } }
        public ImageSource ImageFocusedLeft { get { return GetValue(ImageFocusedLeftProperty) as ImageSource; } set { SetValue(ImageFocusedLeftProperty, value); } }
        public ImageSource ImageFocusedCenter { get { return GetValue(ImageFocusedCenterProperty) as ImageSource; } set { SetValue(ImageFocusedCenterProperty, value); } }
        public ImageSource ImageFocusedRight { get { return GetValue(ImageFocusedRightProperty) as ImageSource; } set { SetValue(ImageFocusedRightProperty, value); } }
        public ImageSource ImagePressedLeft { get { return GetValue(ImagePressedLeftProperty) as ImageSource; } set { SetValue(ImagePressedLeftProperty, value); } }
        public ImageSource ImagePressedCenter { get { return GetValue(ImagePressedCenterProperty) as ImageSource; } set { SetValue(ImagePressedCenterProperty, value); } }
        public ImageSource ImagePressedRight { get { return GetValue(ImagePressedRightProperty) as ImageSource; } set { SetValue(ImagePressedRightProperty, value); } }
        public ImageSource ImageDisabledLeft { get { return GetValue(ImageDisabledLeftProperty) as ImageSource; } set { SetValue(ImageDisabledLeftProperty, value); } }
        public ImageSource ImageDisabledCenter { get { return GetValue(ImageDisabledCenterProperty) as ImageSource; } set { SetValue(ImageDisabledCenterProperty, value); } }
        public ImageSource ImageDisabledRight { get { return GetValue(ImageDisabledRightProperty) as ImageSource; } set { SetValue(ImageDisabledRightProperty, value); } }

        /// <summary>
        /// The direct cast is used because the brush properties always hold a Brush or null.
        /// </summary>
        public Brush ColorNormal { get { return (Brush)GetValue(ColorNormalProperty); } set { SetValue(ColorNormalProperty, value); } }
        public Brush ColorFocused { get { return (Brush)GetValue(ColorFocusedProperty); } set { SetValue(ColorFocusedProperty, value); } }
        public Brush ColorPressed { get { return (Brush)GetValue(ColorPressedProperty); } set { SetValue(ColorPressedProperty, value); } }
        public Brush ColorDisabled { get { return (Brush)GetValue(ColorDisabledProperty); } set { SetValue(ColorDisabledProperty, value); } }
    }
}
