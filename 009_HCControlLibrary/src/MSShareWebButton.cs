/*
 * Defines a Button subclass that shows a single icon chosen by an enum. Setting ShareWebIconType
 * runs OnImgChanged, which loads the matching pack-URI BitmapImage into ImageWebIcon. ImageWebIcon
 * can also be set directly; the two then stay independent until the type changes again. The static
 * constructor registers a default style keyed by this type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HCControlLibrary
{
    public class MSShareWebButton : Button
    {
        /// <summary>
        /// This default matches the default ShareWebIconType (FACEBOOK). The change callback does
        /// not run for a default value, so without this the initial icon would not follow the type.
        /// </summary>
        public static readonly DependencyProperty ImageWebIconProperty =
            DependencyProperty.Register("ImageWebIcon", typeof(ImageSource), typeof(MSShareWebButton),
            new PropertyMetadata(new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_n.png"))));

        /// <summary>
        /// OnImgChanged fires only when the value actually changes. Assigning FACEBOOK to a fresh
        /// button, or assigning the current value again, does not reload the icon.
        /// </summary>
        public static readonly DependencyProperty ShareWebIconTypeProperty =
           DependencyProperty.Register("ShareWebIconType", typeof(SHARE_WEB_ICON_TYPE), typeof(MSShareWebButton),
           new UIPropertyMetadata(SHARE_WEB_ICON_TYPE.FACEBOOK, OnImgChanged));

        /// <summary>
        /// The DIS-prefixed members select the image files ending in _d; the other members select
        /// the files ending in _n.
        /// </summary>
        public enum SHARE_WEB_ICON_TYPE
        {
            TWITTER,
            FACEBOOK,
            YOUTUBE,
            DISTWITTER,
            DISFACEBOOK,
            DISYOUTUBE
        };

        public ImageSource ImageWebIcon
        {
            get { return this.GetValue(ImageWebIconProperty) as ImageSource; }
            set { this.SetValue(ImageWebIconProperty, value); }
        }
        public SHARE_WEB_ICON_TYPE ShareWebIconType
        {
            get { return (SHARE_WEB_ICON_TYPE)this.GetValue(ShareWebIconTypeProperty); }
            set { this.SetValue(ShareWebIconTypeProperty, value); }
        }

        /// <summary>
        /// Writes ImageWebIcon as a local value, replacing anything set directly on it. Each change
        /// creates a new BitmapImage rather than reusing one. A value outside the enum, for example
        /// (SHARE_WEB_ICON_TYPE)10, matches no case and leaves the icon unchanged.
        /// </summary>
        private static void OnImgChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            SHARE_WEB_ICON_TYPE enumvalue = (SHARE_WEB_ICON_TYPE)e.NewValue;

            MSShareWebButton ctr = o as MSShareWebButton;

            switch (enumvalue)
            {

                case SHARE_WEB_ICON_TYPE.TWITTER:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_twitter_n.png"));
                    break;
                case SHARE_WEB_ICON_TYPE.FACEBOOK:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_n.png"));
                    break;
                case SHARE_WEB_ICON_TYPE.YOUTUBE:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_youtube_n.png"));
                    break;
                case SHARE_WEB_ICON_TYPE.DISTWITTER:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_twitter_d.png"));
                    break;
                case SHARE_WEB_ICON_TYPE.DISFACEBOOK:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_d.png"));
                    break;
                case SHARE_WEB_ICON_TYPE.DISYOUTUBE:
                    ctr.ImageWebIcon = new BitmapImage(new Uri("pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_youtube_d.png"));
                    break;
            }
        }

        static MSShareWebButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MSShareWebButton),
                new FrameworkPropertyMetadata(typeof(MSShareWebButton)));
        }
    }
}
