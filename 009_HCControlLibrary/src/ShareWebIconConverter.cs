/*
 * Maps a share-button icon type to the pack URI of its PNG for a WPF binding. Convert unboxes the
 * incoming value, picks a normal (_n) or disabled (_d) file for one of three services, and returns
 * the URI as a string. ConvertBack offers no reverse mapping.
 */
#region NAMESPACE

using System;
using System.Windows.Media;
using System.Globalization;
using System.Windows.Data;

#endregion

namespace HCControlLibrary
{
    #region ShareWebIconConverter 공유 아이콘 변환 클래스

    /// <summary>
    /// 공유 아이콘 변환 클래스
    /// </summary>
    [ValueConversion(typeof(MSShareWebButton.SHARE_WEB_ICON_TYPE), typeof(ImageSource))] 
    public class ShareWebIconConverter : IValueConverter
    {
        /// <summary>
        /// 공유 버튼 형태에 따라서 아이콘 변경
        /// </summary>
        /// <param name="value">공유 버튼 형태</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The direct unboxing requires the bound value to be a boxed SHARE_WEB_ICON_TYPE. A
            // null value throws NullReferenceException here, and most other boxed types throw
            // InvalidCastException.
            MSShareWebButton.SHARE_WEB_ICON_TYPE type = (MSShareWebButton.SHARE_WEB_ICON_TYPE)value;
            string icon = "";

            // Every branch, default included, assigns icon, so its initial value is never
            // returned.
            switch (type)
            {
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.TWITTER:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_twitter_n.png";
                    break;
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.FACEBOOK:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_n.png";
                    break;
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.YOUTUBE:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_youtube_n.png";
                    break;
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.DISTWITTER:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_twitter_d.png";
                    break;
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.DISFACEBOOK:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_d.png";
                    break;
                case MSShareWebButton.SHARE_WEB_ICON_TYPE.DISYOUTUBE:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_youtube_d.png";
                    break;
                // Any other value, such as a number cast to the enum with no named member, falls
                // back to the enabled Facebook icon.
                default:
                    icon = "pack://application:,,,/HCControlLibrary;component/Res/MSShareWebButton/component_btn_facebook_n.png";
                    break;
            }

            // A URI string is returned, not an ImageSource object.
            return icon;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every input maps to null, so the icon cannot be turned back into a type.
            return null;
        }
    }
    #endregion
}
