/*
 * Describes one overlay window placed over the main preview, and its source can be a capture
 * device, webcam, photo, video file, text marquee, web page, DTV capture or PC source. The
 * constructor records the type and stores the source string in the field that suits that type,
 * looking up device names through the device manager. It also holds placement, PTZ and crop
 * rectangles, native window handles, mix flags and error flags. ResetPIPDevice and ResetPIPImage
 * switch the source of an existing overlay, give it a fresh stream ID, clear the error flags and
 * raise Refresh.
 */
using System;
using System.Linq;
using System.Windows;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using Controllayer;
using RECentral;

namespace MODEL.MDI
{
    /// <summary>
    /// The native handles stored here are only recorded and zeroed, never created or closed by this
    /// class.
    /// </summary>
    public class CPIPOverlayModel : IDisposable
    {
        #region Attributes
        private int m_nOrderIdx;
        private PIP_TYPE m_ePIPType;
        
        //Image
        private Uri m_ImgUri;

        //Browser
        private Uri m_WebUri;
        //cast stream ID

        //common properties
        private uint m_unStreamID;
        private bool m_bMergeVideo;
        private bool m_bImgEnableMix;
        private bool m_bWebEnableMix;
        private bool m_bDtvEnableMix;
        private bool m_bTextEnableMix;
        private bool m_bWinIsVisible;
        private double m_dbWinLeft;
        private double m_dbWinTop;
        private double m_dbWinHeight;
        private double m_dbWinWidth;
        private double m_dPtzHeight;
        private double m_dPtzWidth;
        private double m_dPtzTop;
        private double m_dPtzLeft;

        private double m_dCropHeight;
        private double m_dCropWidth;
        private double m_dCropTop;
        private double m_dCropLeft;

        // window information
        private String m_strDevName = string.Empty;
        private String m_strDevDisplayName = string.Empty;
        private String m_strImgPath = string.Empty;
        private String m_strWebPath = string.Empty;

        private IntPtr m_ipWinHandle = IntPtr.Zero;
        private IntPtr m_ipPreviewHandle = IntPtr.Zero;
        private IntPtr m_ipOwnerHandle = IntPtr.Zero;
        
        // window surface related information
        private Visibility m_eWinVisibility;
        private bool m_bKeepPosition;
        /// <summary>
        /// Keep-ratio, automatic web resolution and all three PTZ flags start true, and the zoom
        /// level starts at 100; the remaining flags and the geometry start at false or zero.
        /// </summary>
        private bool m_bKeepRatio = true;

        private bool m_bIsSetClip;
        private int m_nWinOpacity;

        // Online PIP
        private bool m_bIsNoSource;
        private bool m_bIsDeviceOccupy;
        private UInt64 m_ulErrorCode;
        private bool m_bIsDeviceNotExist;
        /// <summary>
        /// Set true by both reset methods.
        /// </summary>
        private bool m_bRefresh;

        // Web Brosswe
        private bool m_IsWebResolutionAuto = true;
        private double m_dCurrentZoomLevel = 100;

        // PTZ
        private bool m_IsSupportPtz = true;
        private bool m_IsEnablePtz = true;
        private bool m_IsSupportPtzLaunch = true;

        #endregion

        #region Properities
        public String DeviceName
        {
            get { return m_strDevName; }
        }
        public String DeviceDisplayName
        {
            get { return m_strDevDisplayName; }
        }
        public DeviceInfoViewModel vmDevInfo
        {
            get
            {
                // Not cached: every read asks the device manager again using the current display
                // name, so the result follows m_strDevDisplayName and may be null when no device
                // matches.
                return CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(m_strDevDisplayName);
            }
        }
        public int OrderIdx
        {
            get { return m_nOrderIdx; }
            set { m_nOrderIdx = value; }
        }
        public PIP_TYPE PIPType 
        { 
            // Read-only; the type is fixed by the constructor and the resets do not change it.
            get { return m_ePIPType; } 
        }
        //Image
        public Uri ImgUri
        {
            get { return m_ImgUri; }
            set { m_ImgUri = value; }
        }
        public String ImgPath
        {
            get { return m_strImgPath; }
            set { m_strImgPath = value; }
        }
        //Web
        public Uri WebUri
        {
            get { return m_WebUri; }
            set { m_WebUri = value; }
        }
        public String WebPath
        {
            get { return m_strWebPath; }
            set { m_strWebPath = value; }
        }
        //stream
        public uint StreamID
        {
            get { return m_unStreamID; }
            set { m_unStreamID = value; }
        }
        public bool MergeVideo
        {
            get { return m_bMergeVideo; }
            set { m_bMergeVideo = value; }
        }
        public bool ImgEnableMix
        {
            get { return m_bImgEnableMix; }
            set { m_bImgEnableMix = value; }
        }
        public bool bWebEnableMix
        {
            get { return m_bWebEnableMix; }
            set { m_bWebEnableMix = value; }
        }
        public bool bDtvEnableMix
        {
            get { return m_bDtvEnableMix; }
            set { m_bDtvEnableMix = value; }
        }
        public bool TextEnableMix
        {
            get { return m_bTextEnableMix; }
            set { m_bTextEnableMix = value; }
        }

        public IntPtr WinHandle
        {
            get { return m_ipWinHandle; }
            set { m_ipWinHandle = value; }
        }
        public IntPtr PreviewHandle
        {
            get { return m_ipPreviewHandle; }
            set { m_ipPreviewHandle = value; }
        }
        public IntPtr OwnerHandle
        {
            get { return m_ipOwnerHandle; }
            set { m_ipOwnerHandle = value; }
        }
        public bool WinIsVisible
        {
            get { return m_bWinIsVisible; }
            set { m_bWinIsVisible = value; }
        }
        public double WinLeft 
        {
            get { return m_dbWinLeft; }
            set { m_dbWinLeft = value; }
        }
        public double WinTop
        {
            get { return m_dbWinTop; }
            set { m_dbWinTop = value; }
        }
        public double WinHeight
        {
            get { return m_dbWinHeight; }
            set { m_dbWinHeight = value; }
        }
        public double WinWidth
        {
            get { return m_dbWinWidth; }
            set { m_dbWinWidth = value; }
        }
        public double dPtzHeight
        {
            get { return m_dPtzHeight; }
            set { m_dPtzHeight = value; }
        }
        public double dPtzWidth
        {
            get { return m_dPtzWidth; }
            set { m_dPtzWidth = value; }
        }
        public double dPtzTop
        {
            get { return m_dPtzTop; }
            set { m_dPtzTop = value; }
        }
        public double dPtzLeft
        {
            get { return m_dPtzLeft; }
            set { m_dPtzLeft = value; }
        }
        public double dCropHeight
        {
            get { return m_dCropHeight; }
            set { m_dCropHeight = value; }
        }
        public double dCropWidth
        {
            get { return m_dCropWidth; }
            set { m_dCropWidth = value; }
        }
        public double dCropTop
        {
            get { return m_dCropTop; }
            set { m_dCropTop = value; }
        }
        public double dCropLeft
        {
            get { return m_dCropLeft; }
            set { m_dCropLeft = value; }
        }
        public Visibility WinVisibility
        {
            get { return m_eWinVisibility; }
            set 
            {
                // Hidden and Collapsed both count as not visible, and only Visible counts as
                // visible. The sync runs one way: setting WinIsVisible does not change
                // WinVisibility.
                m_eWinVisibility = value;
                switch (value)
                {
                    case Visibility.Hidden:
                    case Visibility.Collapsed:
                        m_bWinIsVisible = false;
                        break;
                    case Visibility.Visible:
                        m_bWinIsVisible = true;
                        break;
                    default:
                        break;
                }
            }    
        }
        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value; }
        }
        public bool KeepRatio
        {
            get { return m_bKeepRatio; }
            set { m_bKeepRatio = value; }
        }
        public bool IsSetClip
        {
            get { return m_bIsSetClip; }
            set { m_bIsSetClip = value; }
        }
        public int WinOpacity
        {
            get { return m_nWinOpacity; }
            set { m_nWinOpacity = value; }
        }
        public bool IsNoSource
        {
            get { return m_bIsNoSource; }
            set { m_bIsNoSource = value; }
        }
        public bool IsDeviceOccupy
        {
            get { return m_bIsDeviceOccupy; }
            set { m_bIsDeviceOccupy = value; }
        }
        public UInt64 ulErrorCode
        {
            get { return m_ulErrorCode; }
            set { m_ulErrorCode = value; }
        }
        public bool IsDeviceNotExist
        {
            get { return m_bIsDeviceNotExist; }
            set { m_bIsDeviceNotExist = value; }
        }
        public bool IsWebResolutionAuto
        {
            get { return m_IsWebResolutionAuto; }
            set { m_IsWebResolutionAuto = value; }
        }
        public double dCurrentZoomLevel
        {
            get { return m_dCurrentZoomLevel; }
            set { m_dCurrentZoomLevel = value; }
        }
        public bool Refresh
        {
            get { return m_bRefresh; }
            set { m_bRefresh = value; }
        }
        public bool IsSupportPtz 
        {
            get { return m_IsSupportPtz; }
            set { m_IsSupportPtz = value; }
        }
        public bool IsEnablePtz 
        {
            get { return m_IsEnablePtz; }
            set { m_IsEnablePtz = value; }
        }
        public bool IsSupportPtzLaunch 
        {
            get { return m_IsSupportPtzLaunch; }
            set { m_IsSupportPtzLaunch = value; }
        }
        #endregion

        /// <summary>
        /// create PIP by pip type
        /// </summary>
        /// <param name="_eType"></param>
        /// <param name="_str"></param>
        public CPIPOverlayModel(PIP_TYPE _eType, String _str)
        {
            // A null or empty source string returns before the type is stored, so PIPType keeps
            // the enum's zero value and no names are set.
            if (String.IsNullOrEmpty(_str))
            {
                return;
            }
            m_ePIPType = _eType;
            switch (_eType)
            {
                case PIP_TYPE.AVER_DEVICE:
                case PIP_TYPE.OTHER_DEVICE:
                    m_strDevDisplayName = _str;
                    // vmDevInfo is read twice here and queries the manager each time; if no device
                    // matches, DeviceName stays empty.
                    if (null != vmDevInfo)
                    {
                        m_strDevName = vmDevInfo.DeviceName;
                    }
                    break;
                case PIP_TYPE.MEDIA_PHOTO:
                    m_strImgPath = _str;
                    // A missing file leaves ImgUri null and sets IsNoSource, while ImgPath still
                    // keeps the given path.
                    if (System.IO.File.Exists(_str))
                    {
                        m_ImgUri = new Uri(_str);
                    }
                    else
                    {
                        m_bIsNoSource = true;
                    }
                    break;
                case PIP_TYPE.TEXT_MARQUEE:
                    m_strDevDisplayName = _str;
                    if (null != vmDevInfo)
                    {
                        m_strDevName = vmDevInfo.DeviceName;
                    }
                    break;
                case PIP_TYPE.WEBCAM:
                    m_strDevDisplayName = _str;
                    if (null != vmDevInfo)
                    {
                        m_strDevName = vmDevInfo.DeviceName;
                    }
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    m_strDevDisplayName = _str;
                    // Video files take their device name from the display string itself rather
                    // than from the device manager.
                    m_strDevName = ExtractVideoDeviceName(_str);
                    break;
                case PIP_TYPE.WEB_BROSWER:
                    // The same string serves as both web path and display name; WebUri is not
                    // built here.
                    m_strWebPath = _str;
                    m_strDevDisplayName = _str;
                    break;
                case PIP_TYPE.DTV_CAPTURE:
                    m_strDevDisplayName = _str;
                    break;
                // For a PC source only the type is recorded, and enum values with no case fall
                // through the switch the same way.
                case PIP_TYPE.AVER_PC:
                    break;
            }
        }

        #region IDisposable

        // Destructor
        ~CPIPOverlayModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// 反分配資源.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(obj: this);
        }

        /// <summary>
        /// 反分配資源.
        /// </summary>
        /// <param name="disposing">是否正在反分配資源.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path clears fields; the finalizer path does nothing.
            if (disposing)
            {
                if (null != m_ImgUri)
                {
                    m_ImgUri = null;
                }
                if (null != m_WebUri)
                {
                    m_WebUri = null;
                }
                // The handles are only zeroed here, not closed, so whoever owns those windows must
                // destroy them.
                m_ipOwnerHandle = IntPtr.Zero;
                m_ipPreviewHandle = IntPtr.Zero;
                m_ipWinHandle = IntPtr.Zero;
            }

        }

        #endregion

        /// <summary>
        /// Reset PIP's device
        /// </summary>
        /// <param name="_strDisplayName"></param>
        public void ResetPIPDevice(string _strDisplayName, bool bRefresh = true)
        {
            // The display name must be stored first because vmDevInfo looks the device up by this
            // field.
            m_strDevDisplayName = _strDisplayName;
            //change attrubute
            if (null != vmDevInfo)
            {
                m_strDevName = vmDevInfo.DeviceName;
            }
            else if (PIP_TYPE.MEDIA_VIDEO == m_ePIPType)
            {
                m_strDevName = ExtractVideoDeviceName(_strDisplayName);
            }
            // Each reset draws a new stream ID, so the old ID is no longer associated with this
            // overlay.
            m_unStreamID = CRecMain.Singleton.objCStreamIdManager.GenerateStreamID();
            m_bMergeVideo = true;
            m_bIsNoSource = false;
            m_bIsDeviceOccupy = false;
            // ulErrorCode is not cleared together with these flags.
            m_bIsDeviceNotExist = false;

            // bRefresh defaults to true, so callers pass false to swap the device without raising
            // Refresh.
            m_bRefresh = bRefresh;
        }
        /// <summary>
        /// Reset PIP's image
        /// </summary>
        /// <param name="_strImagePath"></param>
        public void ResetPIPImage(string _strImagePath)
        {
            // Only the path is updated: ImgUri is not rebuilt and the file is not checked, so
            // IsNoSource is cleared even if the path does not exist.
            m_strImgPath = _strImagePath;
            m_unStreamID = CRecMain.Singleton.objCStreamIdManager.GenerateStreamID();
            m_bImgEnableMix = true;
            m_bIsNoSource = false;

            m_bRefresh = true;
        }

        /// <summary>
        /// Returns the text before the first VIDEO_FILE_SPLIT separator. For example, with
        /// separator S, "camA" + S + "clip" gives "camA", while a string with no separator gives an
        /// empty string.
        /// </summary>
        public static String ExtractVideoDeviceName(String _strDisplayName)
        {
            if (!String.IsNullOrEmpty(_strDisplayName))
            {
                // StringSplitOptions.None keeps empty segments, so a string that starts with the
                // separator yields an empty first segment and returns "".
                String[] splitSts = _strDisplayName.Split(new string[] { ControllayerConstance.VIDEO_FILE_SPLIT }, StringSplitOptions.None);
                // More than one segment means at least one separator was found; a single segment
                // means there was none.
                if (splitSts.Count() > 1)
                {
                    return string.Format("{0}", splitSts[0]);
                }
            }
            // Null, empty and separator-free inputs all return an empty string, never null.
            return string.Empty;
        }
    }
}
