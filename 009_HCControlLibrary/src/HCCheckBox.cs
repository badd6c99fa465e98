using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class HCCheckBox : CheckBox
    {
        /// <summary>
        /// 체크상태의 이미지
        /// </summary>
        public static readonly DependencyProperty ImageCheckNormalProperty =
            DependencyProperty.Register("ImageCheckNormal", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_enable_n.png"))));

        public static readonly DependencyProperty ImageCheckFocusedProperty =
            DependencyProperty.Register("ImageCheckFocused", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_enable_m.png"))));

        public static readonly DependencyProperty ImageCheckPressedProperty =
            DependencyProperty.Register("ImageCheckPressed", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_enable_c.png"))));

        public static readonly DependencyProperty ImageCheckDisabledProperty =
            DependencyProperty.Register("ImageCheckDisabled", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_enable_d.png"))));

        /// <summary>
        /// 체크 해제 상태의 이미지
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckNormalProperty =
            DependencyProperty.Register("ImageUnCheckNormal", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_disable_n.png"))));

        public static readonly DependencyProperty ImageUnCheckFocusedProperty =
            DependencyProperty.Register("ImageUnCheckFocused", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_disable_m.png"))));

        public static readonly DependencyProperty ImageUnCheckPressedProperty =
            DependencyProperty.Register("ImageUnCheckPressed", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_disable_c.png"))));

        public static readonly DependencyProperty ImageUnCheckDisabledProperty =
            DependencyProperty.Register("ImageUnCheckDisabled", typeof (ImageSource), typeof (HCCheckBox),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCCheckBox/installer_icon_checkbox_disable_d.png"))));

        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof (Brush), typeof (HCCheckBox),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof (Brush), typeof (HCCheckBox),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof (Brush), typeof (HCCheckBox),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof (Brush), typeof (HCCheckBox),
                new UIPropertyMetadata(Brushes.White));
        
        public static readonly DependencyProperty ImageWidthProperty =
           DependencyProperty.Register("ImageWidth", typeof(double), typeof(HCCheckBox),
               new UIPropertyMetadata(26.0));

        public static readonly DependencyProperty ImageHeightProperty =
           DependencyProperty.Register("ImageHeight", typeof(double), typeof(HCCheckBox),
               new UIPropertyMetadata(26.0));


        static HCCheckBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (HCCheckBox),
                new FrameworkPropertyMetadata(typeof (HCCheckBox)));
        }

        public double ImageWidth
        {
            get { return (double)GetValue(ImageWidthProperty); }
            set { SetValue(ImageWidthProperty, value); }
        }

        public double ImageHeight
        {
            get { return (double)GetValue(ImageHeightProperty); }
            set { SetValue(ImageHeightProperty, value); }
        }

        #region 체크 상태의 이미지

        public ImageSource ImageCheckNormal
        {
            get { return GetValue(ImageCheckNormalProperty) as ImageSource; }
            set { SetValue(ImageCheckNormalProperty, value); }
        }

        public ImageSource ImageCheckFocused
        {
            get { return GetValue(ImageCheckFocusedProperty) as ImageSource; }
            set { SetValue(ImageCheckFocusedProperty, value); }
        }


        public ImageSource ImageCheckPressed
        {
            get { return GetValue(ImageCheckPressedProperty) as ImageSource; }
            set { SetValue(ImageCheckPressedProperty, value); }
        }

        public ImageSource ImageCheckDisabled
        {
            get { return GetValue(ImageCheckDisabledProperty) as ImageSource; }
            set { SetValue(ImageCheckDisabledProperty, value); }
        }

        #endregion

        #region 체크 해제 상태의 이미지

        public ImageSource ImageUnCheckNormal
        {
            get { return GetValue(ImageUnCheckNormalProperty) as ImageSource; }
            set { SetValue(ImageUnCheckNormalProperty, value); }
        }

        public ImageSource ImageUnCheckFocused
        {
            get { return GetValue(ImageUnCheckFocusedProperty) as ImageSource; }
            set { SetValue(ImageUnCheckFocusedProperty, value); }
        }


        public ImageSource ImageUnCheckPressed
        {
            get { return GetValue(ImageUnCheckPressedProperty) as ImageSource; }
            set { SetValue(ImageUnCheckPressedProperty, value); }
        }

        public ImageSource ImageUnCheckDisabled
        {
            get { return GetValue(ImageUnCheckDisabledProperty) as ImageSource; }
            set { SetValue(ImageUnCheckDisabledProperty, value); }
        }

        #endregion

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
    }
}
