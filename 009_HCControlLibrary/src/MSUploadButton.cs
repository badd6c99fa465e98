/*
 * Defines a plain Button whose images are held in dependency properties: one whole image for each
 * of four states, plus a fifth, uploaded image. Each defaults to a packaged PNG in the
 * MSUploadButton resource folder. There are no slices or brushes here, and no instance code, so
 * showing the images is left to the style keyed by this type, which the static constructor
 * selects.
 */
#region NAMESPACE

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#endregion
namespace HCControlLibrary
{
    #region MSUploadButton 업로드 버튼 클래스

    /// <summary>
    /// 업로드 버튼 클래스
    /// </summary>
    public class MSUploadButton : Button
    {
        #region DEPENDENCY

        /// <summary>
        /// Defaults are created once at type initialization and shared by every instance that does
        /// not set its own. The _n, _m, _c and _d suffixes match the Normal, Focused, Pressed and
        /// Disabled properties.
        /// </summary>
        public static readonly DependencyProperty ImageNormalProperty = DependencyProperty.Register("ImageNormal", typeof(ImageSource), typeof(MSUploadButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSUploadButton/fm_btn_uploading_n.png"))));
        
        public static readonly DependencyProperty ImageFocusedProperty = DependencyProperty.Register("ImageFocused", typeof(ImageSource), typeof(MSUploadButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSUploadButton/fm_btn_uploading_m.png"))));
        
        public static readonly DependencyProperty ImagePressedProperty = DependencyProperty.Register("ImagePressed", typeof(ImageSource), typeof(MSUploadButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSUploadButton/fm_btn_uploading_c.png"))));
        
        public static readonly DependencyProperty ImageDisabledProperty = DependencyProperty.Register("ImageDisabled", typeof(ImageSource), typeof(MSUploadButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSUploadButton/fm_btn_uploading_d.png"))));

        /// <summary>
        /// ImageUploaded, with file suffix _u, matches no built-in Button state. Nothing in this
        /// class switches to it; the property only stores the image.
        /// </summary>
        public static readonly DependencyProperty ImageUploadedProperty = DependencyProperty.Register("ImageUploaded", typeof(ImageSource), typeof(MSUploadButton), new PropertyMetadata(new BitmapImage(new System.Uri("pack://application:,,,/HCControlLibrary;component/Res/MSUploadButton/fm_btn_uploading_u.png"))));

         public ImageSource ImageNormal { get { return this.GetValue(ImageNormalProperty) as ImageSource; } set { SetValue(ImageNormalProperty, value); } }
         public ImageSource  ImageFocused { get { return this.GetValue(ImageFocusedProperty) as ImageSource; } set { SetValue(ImageFocusedProperty, value); } }
         public ImageSource ImagePressed { get { return this.GetValue(ImagePressedProperty) as ImageSource; } set { SetValue(ImagePressedProperty, value); } }
         public ImageSource ImageDisabled { get { return this.GetValue(ImageDisabledProperty) as ImageSource; } set { SetValue(ImageDisabledProperty, value); } }

         public ImageSource ImageUploaded { get { return this.GetValue(ImageUploadedProperty) as ImageSource; } set { SetValue(ImageUploadedProperty, value); } }

        #endregion

        #region CONSTRUCTOR

        /// <summary>
        /// 초기화
        /// </summary>
        static MSUploadButton()
        {
            // Without this override the control would take the standard Button style and ignore
            // all five image properties.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MSUploadButton), new FrameworkPropertyMetadata(typeof(MSUploadButton)));
        }
        #endregion
    }
    #endregion

}
