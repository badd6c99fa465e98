/*
 * Defines a ToggleButton subclass that holds the parts of a three-slice image skin. For each of
 * four visual states (normal, focused, pressed, disabled) it exposes a left, center and right
 * image. It also has one brush per state and stretch modes for the two end slices. Every value is
 * a dependency property with a default, so a caller or style can replace any subset. How the
 * slices are laid out, and which state picks which set, is decided wherever a template reads them,
 * not in this class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class HCToggleButton : ToggleButton
    {
        ///<summary>左中右图片源属性</summary>
        public static readonly DependencyProperty ImageNormalLeftProperty =
            DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_l_n.png"))));
        public ImageSource ImageNormalLeft
        {
            // The registered type keeps any value that is not an ImageSource out of the property,
            // so the as cast yields null only when null was stored.
            get => GetValue(ImageNormalLeftProperty) as ImageSource;
            set => SetValue(ImageNormalLeftProperty, value);
        }

        public static readonly DependencyProperty ImageNormalCenterProperty =
            DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_m_n.png"))));
        public ImageSource ImageNormalCenter
        {
            get => GetValue(ImageNormalCenterProperty) as ImageSource;
            set => SetValue(ImageNormalCenterProperty, value);
        }

        public static readonly DependencyProperty ImageNormalRightProperty =
            DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_r_n.png"))));
        public ImageSource ImageNormalRight
        {
            get => GetValue(ImageNormalRightProperty) as ImageSource;
            set => SetValue(ImageNormalRightProperty, value);
        }

        /// <summary>
        /// The focused images form a separate group from the normal ones. If only the normal slices
        /// are replaced, a focused button still shows the library's default images. Changing the
        /// look in every state therefore takes all twelve image properties.
        /// </summary>
        public static readonly DependencyProperty ImageFocusedLeftProperty =
            DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_l_m.png"))));
        public ImageSource ImageFocusedLeft
        {
            get => GetValue(ImageFocusedLeftProperty) as ImageSource;
            set => SetValue(ImageFocusedLeftProperty, value);
        }

        public static readonly DependencyProperty ImageFocusedCenterProperty =
            DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_m_m.png"))));
        public ImageSource ImageFocusedCenter
        {
            get => GetValue(ImageFocusedCenterProperty) as ImageSource;
            set => SetValue(ImageFocusedCenterProperty, value);
        }

        public static readonly DependencyProperty ImageFocusedRightProperty =
            DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_r_m.png"))));
        public ImageSource ImageFocusedRight
        {
            get => GetValue(ImageFocusedRightProperty) as ImageSource;
            set => SetValue(ImageFocusedRightProperty, value);
        }

        /// <summary>
        /// On a ToggleButton, pressed and checked are different states. These properties only name
        /// pressed images, and nothing in this class maps IsChecked to any image set.
        /// </summary>
        public static readonly DependencyProperty ImagePressedLeftProperty =
            DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_l_c.png"))));
        public ImageSource ImagePressedLeft
        {
            get => GetValue(ImagePressedLeftProperty) as ImageSource;
            set => SetValue(ImagePressedLeftProperty, value);
        }

        public static readonly DependencyProperty ImagePressedCenterProperty =
            DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_m_c.png"))));
        public ImageSource ImagePressedCenter
        {
            get => GetValue(ImagePressedCenterProperty) as ImageSource;
            set => SetValue(ImagePressedCenterProperty, value);
        }

        public static readonly DependencyProperty ImagePressedRightProperty =
            DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_r_c.png"))));
        public ImageSource ImagePressedRight
        {
            get => GetValue(ImagePressedRightProperty) as ImageSource;
            set => SetValue(ImagePressedRightProperty, value);
        }

        /// <summary>
        /// The disabled slices default to their own library images, so a disabled instance keeps
        /// that look unless these three are also replaced.
        /// </summary>
        public static readonly DependencyProperty ImageDisabledLeftProperty =
            DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_l_d.png"))));
        public ImageSource ImageDisabledLeft
        {
            get => GetValue(ImageDisabledLeftProperty) as ImageSource;
            set => SetValue(ImageDisabledLeftProperty, value);
        }

        public static readonly DependencyProperty ImageDisabledCenterProperty =
            DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_m_d.png"))));
        public ImageSource ImageDisabledCenter
        {
            get => GetValue(ImageDisabledCenterProperty) as ImageSource;
            set => SetValue(ImageDisabledCenterProperty, value);
        }

        public static readonly DependencyProperty ImageDisabledRightProperty =
            DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(HCToggleButton), new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/HCImageButton/component_btn_r_d.png"))));
        public ImageSource ImageDisabledRight
        {
            get => GetValue(ImageDisabledRightProperty) as ImageSource;
            set => SetValue(ImageDisabledRightProperty, value);
        }

        ///<summary>颜色属性</summary>
        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
        /// <summary>
        /// All four state brushes default to the shared, frozen Brushes.White, so without overrides
        /// every state has the same color.
        /// </summary>
        public Brush ColorNormal
        {
            get => (Brush)GetValue(ColorNormalProperty);
            set => SetValue(ColorNormalProperty, value);
        }

        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorFocused
        {
            get => (Brush)GetValue(ColorFocusedProperty);
            set => SetValue(ColorFocusedProperty, value);
        }

        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorPressed
        {
            get => (Brush)GetValue(ColorPressedProperty);
            set => SetValue(ColorPressedProperty, value);
        }

        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(HCToggleButton), new UIPropertyMetadata(Brushes.White));
        public Brush ColorDisabled
        {
            get => (Brush)GetValue(ColorDisabledProperty);
            set => SetValue(ColorDisabledProperty, value);
        }

        /// <summary>
        /// The stretch for the left end slice defaults to Fill, which scales the image to its slot
        /// and ignores aspect ratio. Uniform or None keeps the end cap's proportions when the
        /// button is resized. There is no matching property for the center slice.
        /// </summary>
        public static readonly DependencyProperty LeftStretchProperty =
            DependencyProperty.Register("LeftStretch", typeof(Stretch), typeof(HCToggleButton), new UIPropertyMetadata(Stretch.Fill));
        public Stretch LeftStretch
        {
            get => (Stretch)GetValue(LeftStretchProperty);
            set => SetValue(LeftStretchProperty, value);
        }

        /// <summary>
        /// This is independent of LeftStretch, so the two ends can be scaled differently. It also
        /// defaults to Fill.
        /// </summary>
        public static readonly DependencyProperty RightStretchProperty =
            DependencyProperty.Register("RightStretch", typeof(Stretch), typeof(HCToggleButton), new UIPropertyMetadata(Stretch.Fill));
        public Stretch RightStretch
        {
            get => (Stretch)GetValue(RightStretchProperty);
            set => SetValue(RightStretchProperty, value);
        }

        static HCToggleButton()
        {
            // WPF then looks up the theme style keyed by HCToggleButton instead of the one
            // inherited from ToggleButton, which is how a template can reach the slice, brush and
            // stretch properties. A Style set explicitly bypasses this default lookup.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HCToggleButton),
                new FrameworkPropertyMetadata(typeof(HCToggleButton)));
        }
    }
}
