/*
 * Defines a Button subclass whose look comes from a default style found by its own type and
 * configured through sixteen dependency properties. Each of the four states (normal, focused,
 * pressed, disabled) has three image slices, left, center and right, plus one brush. All image
 * defaults are BitmapImages loaded from pack URIs inside the HCControlLibrary assembly, and all
 * four brushes default to white. The class has no logic of its own and never switches between
 * these sets when its state changes. Choosing which slices and which brush to show for a state is
 * left to whatever style or template renders the control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    /// <summary>
    /// Inherits all Button behaviour unchanged (click, command, focus, IsEnabled); only its look is
    /// customised, through the properties below.
    /// </summary>
    public class MSNormalButton : Button
    {

        /// <summary>
        /// Normal-state slices. The pack URIs resolve to resources compiled into the
        /// HCControlLibrary assembly, so the image files must stay as resources at these paths for
        /// the defaults to resolve. Each BitmapImage is created once, at type initialisation, and
        /// shared as the default by every instance that leaves the property unset.
        /// </summary>
        public static readonly DependencyProperty ImageNormalLeftProperty =
            DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(MSNormalButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_n.png"))));

        /// <summary>
        /// The center slice is a separate property from the two edge slices, so a caller can
        /// replace just the middle artwork and keep the default edges, or the reverse.
        /// </summary>
        public static readonly DependencyProperty ImageNormalCenterProperty =
             DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_n.png"))));

        public static readonly DependencyProperty ImageNormalRightProperty =
             DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_n.png"))));

        /// <summary>
        /// The focused-state defaults use the files ending in _l_m, _m_m and _r_m. The suffix
        /// differs from the state name, so keep this mapping in mind when swapping artwork.
        /// </summary>
        public static readonly DependencyProperty ImageFocusedLeftProperty =
             DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_m.png"))));
        public static readonly DependencyProperty ImageFocusedCenterProperty =
             DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_m.png"))));
        public static readonly DependencyProperty ImageFocusedRightProperty =
             DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_m.png"))));
        /// <summary>
        /// The pressed-state defaults use the files ending in _c, again a suffix that differs from
        /// the state name.
        /// </summary>
        public static readonly DependencyProperty ImagePressedLeftProperty =
             DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_c.png"))));
        public static readonly DependencyProperty ImagePressedCenterProperty =
             DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_c.png"))));
        public static readonly DependencyProperty ImagePressedRightProperty =
             DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_c.png"))));
        /// <summary>
        /// The disabled-state defaults use the files ending in _d.
        /// </summary>
        public static readonly DependencyProperty ImageDisabledLeftProperty =
             DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_d.png"))));
        public static readonly DependencyProperty ImageDisabledCenterProperty =
             DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_d.png"))));
        public static readonly DependencyProperty ImageDisabledRightProperty =
             DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(MSNormalButton),
             new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_d.png"))));

        /// <summary>
        /// Brushes for the same four states. These use UIPropertyMetadata while the images use
        /// PropertyMetadata. UIPropertyMetadata only adds an option to prohibit animation, which
        /// stays off here, so both kinds behave the same for setting and binding.
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(System.Windows.Media.Brush), typeof(MSNormalButton),
            new UIPropertyMetadata(System.Windows.Media.Brushes.White));

        /// <summary>
        /// All four brushes default to Brushes.White, so out of the box the states do not differ in
        /// colour. Brushes.White is a frozen shared brush and cannot be modified in place; to
        /// change a state's colour, assign a new Brush.
        /// </summary>
        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(System.Windows.Media.Brush), typeof(MSNormalButton),
            new UIPropertyMetadata(System.Windows.Media.Brushes.White));

        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof(System.Windows.Media.Brush), typeof(MSNormalButton),
            new UIPropertyMetadata(System.Windows.Media.Brushes.White));

        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof(System.Windows.Media.Brush), typeof(MSNormalButton),
            new UIPropertyMetadata(System.Windows.Media.Brushes.White));

        /// <summary>
        /// The image wrappers only forward to GetValue/SetValue. The registered type already limits
        /// values to ImageSource, so the as-cast yields null only when null was explicitly stored.
        /// </summary>
        public ImageSource ImageNormalLeft
        {
            get { return this.GetValue(ImageNormalLeftProperty) as ImageSource; }
            set { this.SetValue(ImageNormalLeftProperty, value); }
        }
        public ImageSource ImageNormalCenter
        {
            get { return this.GetValue(ImageNormalCenterProperty) as ImageSource; }
            set { this.SetValue(ImageNormalCenterProperty, value); }
        }
        public ImageSource ImageNormalRight
        {
            get { return this.GetValue(ImageNormalRightProperty) as ImageSource; }
            set { this.SetValue(ImageNormalRightProperty, value); }
        }
        public ImageSource ImageFocusedLeft
        {
            get { return this.GetValue(ImageFocusedLeftProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedLeftProperty, value); }
        }
        public ImageSource ImageFocusedCenter
        {
            get { return this.GetValue(ImageFocusedCenterProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedCenterProperty, value); }
        }
        public ImageSource ImageFocusedRight
        {
            get { return this.GetValue(ImageFocusedRightProperty) as ImageSource; }
            set { this.SetValue(ImageFocusedRightProperty, value); }
        }
        public ImageSource ImagePressedLeft
        {
            get { return this.GetValue(ImagePressedLeftProperty) as ImageSource; }
            set { this.SetValue(ImagePressedLeftProperty, value); }
        }
        public ImageSource ImagePressedCenter
        {
            get { return this.GetValue(ImagePressedCenterProperty) as ImageSource; }
            set { this.SetValue(ImagePressedCenterProperty, value); }
        }
        public ImageSource ImagePressedRight
        {
            get { return this.GetValue(ImagePressedRightProperty) as ImageSource; }
            set { this.SetValue(ImagePressedRightProperty, value); }
        }
        public ImageSource ImageDisabledLeft
        {
            get { return this.GetValue(ImageDisabledLeftProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledLeftProperty, value); }
        }
        public ImageSource ImageDisabledCenter
        {
            get { return this.GetValue(ImageDisabledCenterProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledCenterProperty, value); }
        }
        public ImageSource ImageDisabledRight
        {
            get { return this.GetValue(ImageDisabledRightProperty) as ImageSource; }
            set { this.SetValue(ImageDisabledRightProperty, value); }
        }

        /// <summary>
        /// The brush wrappers use a direct cast instead of as. A stored null still casts to null
        /// without throwing.
        /// </summary>
        public System.Windows.Media.Brush ColorNormal
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorNormalProperty); }
            set { this.SetValue(ColorNormalProperty, value); }
        }

        public System.Windows.Media.Brush ColorFocused
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorFocusedProperty); }
            set { this.SetValue(ColorFocusedProperty, value); }
        }

        public System.Windows.Media.Brush ColorPressed
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorPressedProperty); }
            set { this.SetValue(ColorPressedProperty, value); }
        }

        public System.Windows.Media.Brush ColorDisabled
        {
            get { return (System.Windows.Media.Brush)this.GetValue(ColorDisabledProperty); }
            set { this.SetValue(ColorDisabledProperty, value); }
        }

        /// <summary>
        /// The static constructor overrides DefaultStyleKey so WPF finds this control's theme style
        /// by the MSNormalButton type. Without it the control falls back to Button's style, which
        /// reads none of the slice or brush properties.
        /// </summary>
        static MSNormalButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSNormalButton),
                new FrameworkPropertyMetadata(typeof(MSNormalButton)));
        }
    }
}
