using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// The picture of one source of a scene template, placed on the template's canvas: a bordered image.
    /// </summary>
    public class SceneTemplateChildImage : Border
    {
        private Image m_Image = new Image();
        private Uri m_ImageSource = null;

        public SceneTemplateChildImage()
        {
            this.Child = m_Image;
        }

        public Uri ImageSource
        {
            get { return m_ImageSource; }
            set
            {
                m_ImageSource = value;
                m_Image.Source = (null == value) ? null : new BitmapImage(value);
            }
        }

        public Stretch ImageStretch
        {
            get { return m_Image.Stretch; }
            set { m_Image.Stretch = value; }
        }
    }
}
