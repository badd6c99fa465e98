/*
 * Holds the settings for a screen pick-up: the chosen capture mode, the left/top origin and
 * width/height of the region, a text form of the size and a preview flag. Each setter returns
 * early when the value is unchanged. The width and height setters also rebuild the resolution text
 * from both current dimensions, so that text follows the last dimension that changed.
 */
using System.Windows;

namespace VIEWMODELS.VIEWMODEL
{
    public class PickUpWindowViewModel : ViewModel
    {
        public enum PickUpModes
        {
            FullScreen,
            WindowsControl,
            ScreenRegion,
            SingleScreen
        };
        private int m_nLeft = 0, m_nTop = 0;
        /// <summary>
        /// Region capture is the mode in effect until PickUpMode is assigned.
        /// </summary>
        private PickUpModes _pickUpMode = PickUpModes.ScreenRegion;
        /// <summary>
        /// Start size is 192 by 108, but strResolution stays empty until nWidth or nHeight is set
        /// to a different value, since only those setters fill it.
        /// </summary>
        private int m_nWidth = 192, m_nHeight = 108;
        private string m_strResolution = string.Empty;

        public PickUpWindowViewModel()
        {
        }
        #region ViewModel Parameters
        public PickUpModes PickUpMode
        {
            get
            {
                return _pickUpMode;
            }
            set
            {
                if (_pickUpMode == value)
                {
                    return;
                }
                _pickUpMode = value;
            }
        }
        public int nWidth
        {
            get
            {
                return m_nWidth;
            }
            set
            {
                if (m_nWidth == value)
                {
                    return;
                }
                m_nWidth = value;
                // Pairs the new width with the stored height, e.g. setting 1920 while the height
                // is 108 gives "1920 x 108".
                strResolution = m_nWidth.ToString() + " x " + m_nHeight.ToString();
            }
        }
        public int nHeight
        {
            get
            {
                return m_nHeight;
            }
            set
            {
                if (m_nHeight == value)
                {
                    return;
                }
                m_nHeight = value;
                strResolution = m_nWidth.ToString() + " x " + m_nHeight.ToString();
            }
        }
        public int nLeft
        {
            get
            {
                return m_nLeft;
            }
            set
            {
                if (m_nLeft == value)
                {
                    return;
                }
                m_nLeft = value;
            }
        }
        public int nTop
        {
            get
            {
                return m_nTop;
            }
            set
            {
                if (m_nTop == value)
                {
                    return;
                }
                m_nTop = value;
            }
        }
        /// <summary>
        /// Also writable directly, but a later change to nWidth or nHeight overwrites any text set
        /// here.
        /// </summary>
        public string strResolution
        {
            get
            {
                return m_strResolution;
            }
            set
            {
                if (m_strResolution == value)
                {
                    return;
                }
                m_strResolution = value;
            }
        }
        public bool DoPreview { get; set; } = false;
        #endregion
    }
}
