/*
 * Defines a toggle-style button whose look is held entirely in dependency properties: three-slice
 * images (left, center, right) for four visual states, one icon per state for a start mode and a
 * stop mode, a brush per state, and the stretch mode of the two edge slices. The class has no
 * instance logic. Each property only stores a value, and its default is a packaged image or white
 * brush. The static constructor ties the control to a style keyed by its own type, so any
 * rendering of these values happens in that style's template, not here. Deriving from ToggleButton
 * supplies an IsChecked state that flips on each click.
 */
#region NAMESPACE

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#endregion
namespace HCControlLibrary
{
    #region MSTestButton 테스트 버튼 클래스

    /// <summary>
    /// 테스트 버튼 클래스
    /// </summary>
    public class MSTestButton : ToggleButton
    {
        #region DEPENDENCY

        /// <summary>
        /// Each image default is a BitmapImage built once, when the type is initialized, from a
        /// pack URI into this assembly's Res folder. WPF hands that same instance to every button
        /// that leaves the property unset, so assign a new ImageSource rather than altering the
        /// default object. The registered name string must equal the wrapper property name, or XAML
        /// and bindings will not resolve it.
        /// </summary>
        public static readonly DependencyProperty ImageNormalLeftProperty = DependencyProperty.Register("ImageNormalLeft", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_n.png"))));

        public static readonly DependencyProperty ImageNormalCenterProperty = DependencyProperty.Register("ImageNormalCenter", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_n.png"))));

        public static readonly DependencyProperty ImageNormalRightProperty = DependencyProperty.Register("ImageNormalRight", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_n.png"))));

        /// <summary>
        /// Focused entries load the files ending in _m, Pressed the _c files and Disabled the _d
        /// files, while Normal uses _n. The l, m and r in each file name match the Left, Center and
        /// Right properties.
        /// </summary>
        public static readonly DependencyProperty ImageFocusedLeftProperty = DependencyProperty.Register("ImageFocusedLeft", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_m.png"))));

        public static readonly DependencyProperty ImageFocusedCenterProperty = DependencyProperty.Register("ImageFocusedCenter", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_m.png"))));

        public static readonly DependencyProperty ImageFocusedRightProperty = DependencyProperty.Register("ImageFocusedRight", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_m.png"))));

        public static readonly DependencyProperty ImagePressedLeftProperty = DependencyProperty.Register("ImagePressedLeft", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_c.png"))));

        public static readonly DependencyProperty ImagePressedCenterProperty = DependencyProperty.Register("ImagePressedCenter", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_c.png"))));

        public static readonly DependencyProperty ImagePressedRightProperty = DependencyProperty.Register("ImagePressedRight", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_c.png"))));

        /// <summary>
        /// All twelve slice defaults come from the one MSNormalButton resource folder. Replacing
        /// files there changes every state's default for this control at once.
        /// </summary>
        public static readonly DependencyProperty ImageDisabledLeftProperty = DependencyProperty.Register("ImageDisabledLeft", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_l_d.png"))));

        public static readonly DependencyProperty ImageDisabledCenterProperty = DependencyProperty.Register("ImageDisabledCenter", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_m_d.png"))));

        public static readonly DependencyProperty ImageDisabledRightProperty = DependencyProperty.Register("ImageDisabledRight", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSNormalButton/component_btn_r_d.png"))));

        /// <summary>
        /// The start-test images come from a separate MSTestButton folder. Each state has a single
        /// image rather than three slices, with the same _n/_m/_c/_d suffixes as the slice images.
        /// </summary>
        public static readonly DependencyProperty ImageStartTestNormalProperty = DependencyProperty.Register("ImageStartTestNormal", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_start_n.png"))));

        public static readonly DependencyProperty ImageStartTestFocusedProperty = DependencyProperty.Register("ImageStartTestFocused", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_start_m.png"))));

        public static readonly DependencyProperty ImageStartTestPressedProperty = DependencyProperty.Register("ImageStartTestPressed", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_start_c.png"))));

        public static readonly DependencyProperty ImageStartTestDisabledProperty = DependencyProperty.Register("ImageStartTestDisabled", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_start_d.png"))));

        /// <summary>
        /// The stop-test images mirror the start set state for state, with stop in place of start
        /// in each file name. Keep the two groups in step when adding a state, since nothing in
        /// this class pairs them.
        /// </summary>
        public static readonly DependencyProperty ImageStopTestNormalProperty = DependencyProperty.Register("ImageStopTestNormal", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_stop_n.png"))));

        public static readonly DependencyProperty ImageStopTestFocusedProperty = DependencyProperty.Register("ImageStopTestFocused", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_stop_m.png"))));

        public static readonly DependencyProperty ImageStopTestPressedProperty = DependencyProperty.Register("ImageStopTestPressed", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_stop_c.png"))));

        public static readonly DependencyProperty ImageStopTestDisabledProperty = DependencyProperty.Register("ImageStopTestDisabled", typeof(ImageSource), typeof(MSTestButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSTestButton/setting_icon_mictest_stop_d.png"))));

        /// <summary>
        /// All four state brushes default to Brushes.White, a shared frozen brush, so the states
        /// look alike in colour until a caller or style assigns a different Brush to each.
        /// </summary>
        public static readonly DependencyProperty ColorNormalProperty = DependencyProperty.Register("ColorNormal", typeof(Brush), typeof(MSTestButton), new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorFocusedProperty = DependencyProperty.Register("ColorFocused", typeof(Brush), typeof(MSTestButton), new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorPressedProperty = DependencyProperty.Register("ColorPressed", typeof(Brush), typeof(MSTestButton), new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorDisabledProperty = DependencyProperty.Register("ColorDisabled", typeof(Brush), typeof(MSTestButton), new UIPropertyMetadata(Brushes.White));

        /// <summary>
        /// Only the left and right slices have a configurable Stretch, each defaulting to Fill. The
        /// class declares no stretch property for the center slice.
        /// </summary>
        public static readonly DependencyProperty LeftStretchProperty = DependencyProperty.Register("LeftStretch", typeof(Stretch), typeof(MSTestButton), new UIPropertyMetadata(Stretch.Fill));

        public static readonly DependencyProperty RightStretchProperty = DependencyProperty.Register("RightStretch", typeof(Stretch), typeof(MSTestButton), new UIPropertyMetadata(Stretch.Fill));

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. XAML, styles and bindings reach
        /// the dependency property directly, so code added to these accessors would not run for
        /// them. SetValue rejects values that are not an ImageSource, so the as cast yields either
        /// the stored image or null.
        /// </summary>
        public ImageSource ImageNormalLeft{get{return this.GetValue(ImageNormalLeftProperty) as ImageSource;}set{SetValue(ImageNormalLeftProperty, value);}}
        public ImageSource ImageNormalCenter { get { return this.GetValue(ImageNormalCenterProperty) as ImageSource; } set { SetValue(ImageNormalCenterProperty, value); } }
        public ImageSource ImageNormalRight { get { return this.GetValue(ImageNormalRightProperty) as ImageSource; } set { SetValue(ImageNormalRightProperty, value); } }

        public ImageSource ImageFocusedLeft { get { return this.GetValue(ImageFocusedLeftProperty) as ImageSource; } set { SetValue(ImageFocusedLeftProperty, value); } }
        public ImageSource ImageFocusedCenter { get { return this.GetValue(ImageFocusedCenterProperty) as ImageSource; } set { SetValue(ImageFocusedCenterProperty, value); } }
        public ImageSource ImageFocusedRight { get { return this.GetValue(ImageFocusedRightProperty) as ImageSource; } set { SetValue(ImageFocusedRightProperty, value); } }

        public ImageSource ImagePressedLeft { get { return this.GetValue(ImagePressedLeftProperty) as ImageSource; } set { SetValue(ImagePressedLeftProperty, value); } }
        public ImageSource ImagePressedCenter { get { return this.GetValue(ImagePressedCenterProperty) as ImageSource; } set { SetValue(ImagePressedCenterProperty, value); } }
        public ImageSource ImagePressedRight { get { return this.GetValue(ImagePressedRightProperty) as ImageSource; } set { SetValue(ImagePressedRightProperty, value); } }

        public ImageSource ImageDisabledLeft { get { return this.GetValue(ImageDisabledLeftProperty) as ImageSource; } set { SetValue(ImageDisabledLeftProperty, value); } }
        public ImageSource ImageDisabledCenter { get { return this.GetValue(ImageDisabledCenterProperty) as ImageSource; } set { SetValue(ImageDisabledCenterProperty, value); } }
        public ImageSource ImageDisabledRight { get { return this.GetValue(ImageDisabledRightProperty) as ImageSource; } set { SetValue(ImageDisabledRightProperty, value); } }

        public ImageSource ImageStartTestNormal { get { return this.GetValue(ImageStartTestNormalProperty) as ImageSource; } set { SetValue(ImageStartTestNormalProperty, value); } }
        public ImageSource ImageStartTestFocused { get { return this.GetValue(ImageStartTestFocusedProperty) as ImageSource; } set { SetValue(ImageStartTestFocusedProperty, value); } }
        public ImageSource ImageStartTestPressed { get { return this.GetValue(ImageStartTestPressedProperty) as ImageSource; } set { SetValue(ImageStartTestPressedProperty, value); } }
        public ImageSource ImageStartTestDisabled{ get { return this.GetValue(ImageStartTestDisabledProperty) as ImageSource; } set { SetValue(ImageStartTestDisabledProperty, value); } }
        
        public ImageSource ImageStopTestNormal { get { return this.GetValue(ImageStopTestNormalProperty) as ImageSource; } set { SetValue(ImageStopTestNormalProperty, value); } }
        public ImageSource ImageStopTestFocused { get { return this.GetValue(ImageStopTestFocusedProperty) as ImageSource; } set { SetValue(ImageStopTestFocusedProperty, value); } }
        public ImageSource ImageStopTestPressed { get { return this.GetValue(ImageStopTestPressedProperty) as ImageSource; } set { SetValue(ImageStopTestPressedProperty, value); } }
        public ImageSource ImageStopTestDisabled{ get { return this.GetValue(ImageStopTestDisabledProperty) as ImageSource; } set { SetValue(ImageStopTestDisabledProperty, value); } }

        /// <summary>
        /// Unlike the image wrappers, the brush getters use a direct cast. The property system
        /// stores only a Brush or null here, so the cast does not throw.
        /// </summary>
        public Brush ColorNormal
        {
            get { return (Brush)GetValue(ColorNormalProperty); }
            set { SetValue(ColorNormalProperty, value); }
        }

        public Brush ColorFocused
        {
            get { return (Brush)GetValue(ColorFocusedProperty); }
            set { SetValue(ColorFocusedProperty, value); }
        }

        public Brush ColorPressed
        {
            get { return (Brush)GetValue(ColorPressedProperty); }
            set { SetValue(ColorPressedProperty, value); }
        }

        public Brush ColorDisabled
        {
            get { return (Brush)GetValue(ColorDisabledProperty); }
            set { SetValue(ColorDisabledProperty, value); }
        }

        /// <summary>
        /// Stretch is a value type, so this unboxing cast depends on the registered Fill default.
        /// GetValue always returns a Stretch here, never null.
        /// </summary>
        public Stretch LeftStretch
        {
            get { return (Stretch)GetValue(LeftStretchProperty); }
            set { SetValue(LeftStretchProperty, value); }
        }

        public Stretch RightStretch
        {
            get { return (Stretch)GetValue(RightStretchProperty); }
            set { SetValue(RightStretchProperty, value); }
        }
        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// 초기화
        /// </summary>
        static MSTestButton()
        {
            // Overriding DefaultStyleKey makes WPF look up the implicit style keyed by
            // MSTestButton instead of the one for ToggleButton. Without this line the control
            // renders with the ordinary ToggleButton look, and none of the image, brush or stretch
            // properties above are shown.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MSTestButton), new FrameworkPropertyMetadata(typeof(MSTestButton)));
        }
        #endregion
    }
    #endregion
}
