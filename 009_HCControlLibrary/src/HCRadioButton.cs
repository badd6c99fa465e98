using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class HCRadioButton : RadioButton
    {
        /// <summary>
        /// 체크상태의 이미지
        /// </summary>
        public static readonly DependencyProperty ImageCheckNormalProperty =
            DependencyProperty.Register("ImageCheckNormal", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_check_n.png"))));

        public static readonly DependencyProperty ImageCheckFocusedProperty =
            DependencyProperty.Register("ImageCheckFocused", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_check_m.png"))));

        public static readonly DependencyProperty ImageCheckPressedProperty =
            DependencyProperty.Register("ImageCheckPressed", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_check_c.png"))));

        public static readonly DependencyProperty ImageCheckDisabledProperty =
            DependencyProperty.Register("ImageCheckDisabled", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_check_d.png"))));

        /// <summary>
        /// 체크 해제 상태의 이미지
        /// </summary>
        public static readonly DependencyProperty ImageUnCheckNormalProperty =
            DependencyProperty.Register("ImageUnCheckNormal", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_n.png"))));

        public static readonly DependencyProperty ImageUnCheckFocusedProperty =
            DependencyProperty.Register("ImageUnCheckFocused", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_m.png"))));

        public static readonly DependencyProperty ImageUnCheckPressedProperty =
            DependencyProperty.Register("ImageUnCheckPressed", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_c.png"))));

        public static readonly DependencyProperty ImageUnCheckDisabledProperty =
            DependencyProperty.Register("ImageUnCheckDisabled", typeof (ImageSource), typeof (HCRadioButton),
                new PropertyMetadata(new BitmapImage(
                    new System.Uri(@"pack://application:,,,/HCControlLibrary;component/Res/HCRadioButton/component_radiobutton_d.png"))));

        public static readonly DependencyProperty ColorNormalProperty =
            DependencyProperty.Register("ColorNormal", typeof (Brush), typeof (HCRadioButton),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorFocusedProperty =
            DependencyProperty.Register("ColorFocused", typeof (Brush), typeof (HCRadioButton),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorPressedProperty =
            DependencyProperty.Register("ColorPressed", typeof (Brush), typeof (HCRadioButton),
                new UIPropertyMetadata(Brushes.White));

        public static readonly DependencyProperty ColorDisabledProperty =
            DependencyProperty.Register("ColorDisabled", typeof (Brush), typeof (HCRadioButton),
                new UIPropertyMetadata(Brushes.White));
        
        public static readonly DependencyProperty ImageWidthProperty =
           DependencyProperty.Register("ImageWidth", typeof(double), typeof(HCRadioButton),
               new UIPropertyMetadata(26.0));

        public static readonly DependencyProperty ImageHeightProperty =
           DependencyProperty.Register("ImageHeight", typeof(double), typeof(HCRadioButton),
               new UIPropertyMetadata(26.0));

        static HCRadioButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (HCRadioButton),
                new FrameworkPropertyMetadata(typeof (HCRadioButton)));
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
