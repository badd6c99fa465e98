/*
 * Declares plain data classes for scene templates and their picture-in-picture children: root
 * state, per-child layout and display flags, playback settings, web page info, monitor and
 * sample-rect info, mirror and clip state, text marquee styling, and per-template name, hotkey and
 * resolution info. Only the playback, mirror/clip and marquee classes set defaults in
 * constructors. Each child info creates its own mirror/clip object when it is constructed. The
 * other classes rely on C# field defaults: null strings, zero numbers and false flags.
 */
using System;
using Controllayer;

namespace RECentral.REGISTRY
{
    #region

    /// <summary>
    /// Scene-template root state: the active template name and whether templates are enabled.
    /// </summary>
    public class CRegSceneTemplateRootInfo
    {
        public string ActiveSceneTemplate;
        public bool EnableSceneTemplate;
    }

    //固定Child的Index&Name & KeepPos & KeepSize & Opacity 資訊
    public class CRegSceneTemplateChildInfo
    {
        public double RatioWidth;
        public double RatioHeight;
        public double Top;
        public double Left;
        public int Index;
        public PIP_TYPE PIPType;
        public string DisplayName;
        public bool KeepRatio;
        public bool KeepPosition;
        public int Opacity;
        //playback
        public TimeSpan tsCurrentPlaybackTime;
        public bool bIsAutoResize;
        public double dResizeLevel;
        public bool bIsDTAOpen;
        public bool bIsSourceHidden;
        public string CustomName;
        public string RealDeviceName;
        /// <summary>
        /// Created per instance, so a new child info never has a null MirrorClipInfo. It starts
        /// with no mirroring and all four clip edges at zero.
        /// </summary>
        public CPIPMirrorClipInfo MirrorClipInfo = new CPIPMirrorClipInfo();
    }

    public class CPIPPlaybackSetting
    {
        public TimeSpan tsStartTime;
        public TimeSpan tsEndTime;
        public int nPlaybackModeEndStream;

        public bool bAutoPlay;
        public bool bPlayfromStartPoint;
        public bool bPlayWhenStreaming;

        public int nPlaybackVol;
        public bool bIsMute;

        //對於沒有選取ImagePIP設定到此初始化
        public CPIPPlaybackSetting()
        {
            tsStartTime = TimeSpan.FromSeconds(-1);
            tsEndTime = TimeSpan.FromSeconds(-1);
            nPlaybackModeEndStream = 0;

            bAutoPlay = true;
            bPlayfromStartPoint = false;
            bPlayWhenStreaming = false;

            nPlaybackVol = 100;
            bIsMute = false;
        }
    }

    //固定Child的PIP資訊(Web)
    public class CPIPWebInfo
    {
        public string CSS;
        public string WebUrl;
        public bool bIsCustomCSS;
        public double dWebInnerWidth;
        public double dWebInnerHeight;
        public double dAPResolutionWidth;
        public double dAPResolutionHeight;
    }

    /// <summary>
    /// The point fields below are stored separately from nFPS and the monitor strings, and nothing
    /// here ties their values together.
    /// </summary>
    public class CPIPDtvInfo
    {
        public int nFPS;
        public string strMonitorName;
        public int nPixelFormat;
        public string strMonitorFriendlyName;
        //sample rect information    
        public System.Windows.Point ScreenStartPoint;
        public System.Windows.Point StartPointRatio;
        public System.Windows.Point WidthHeightRatio;


        public Controllayer.DTV_LIB.ApplicationInfo ApplicationInfo;

        public int nDtvMode;
    }

    public class CPIPMirrorClipInfo
    {
        public AVER_VIDEO_MIRROR_STATUS eStatus;
        public int nClipTop;
        public int nClipLeft;
        public int nClipBottom;
        public int nClipRight;

        /// <summary>
        /// Defaults to the NONE mirror status with zero clip on every edge.
        /// </summary>
        public CPIPMirrorClipInfo()
        {
            eStatus = AVER_VIDEO_MIRROR_STATUS.MIRROR_STATUS_NONE;
            nClipTop = 0;
            nClipLeft = 0;
            nClipBottom = 0;
            nClipRight = 0;
        }
    }

    public class CPIPTextMarqueeInfo
    {
        public string bstrMarquee;
        public UInt32 dwBKColor;
        public UInt32 dwDirection;
        public UInt32 dwEdgeColor;
        public UInt32 dwEdgeWeight;
        public UInt32 dwFontColor;
        public UInt32 dwSpeedByPixels;
        public UInt32 dwStartTime;
        public UInt32 dwTransparency;
        //font
        public string strFontType;
        public UInt32 dwFontTransparency;
        public UInt32 dwFontWeight;
        public bool bFontItalic;
        public bool bFontUnderline;
        public bool bFontStrikeOut;
        public UInt32 dwHorizontalAlign;
        public UInt32 dwVerticalAlign;
        public UInt32 dwAnimationType;
        //for animation Intensity
        public UInt32 dwMarqueeLine;
        public string strAnimationIntervalSymbol;
        public UInt32 dwAnimationIntervalTime;
        public UInt32 dwAnimationAppearTime;
        public UInt32 dwAnimationExistTime;

        /// <summary>
        /// bstrMarquee starts null, while the font name starts as "Default" and the interval symbol
        /// as "*". Colors, alignment, speed and the three animation times get fixed numeric
        /// defaults. The animation times are 1000, 2000 and 3500, and their units are not given
        /// here.
        /// </summary>
        public CPIPTextMarqueeInfo()
        {
            bstrMarquee = null;
            dwBKColor = 0;
            dwDirection = 1;
            dwEdgeColor = 0;
            dwEdgeWeight = 0;
            dwFontColor = 0xFFFFFF;
            dwSpeedByPixels = 50;
            dwStartTime = 0;
            dwTransparency = 100;
            strFontType = "Default";
            dwFontTransparency = 0;
            dwFontWeight = 400;
            bFontItalic = false;
            bFontUnderline = false;
            bFontStrikeOut = false;
            dwHorizontalAlign = 1;
            dwVerticalAlign = 1;
            dwAnimationType = 1;
            dwMarqueeLine = 1;
            strAnimationIntervalSymbol = "*";
            dwAnimationIntervalTime = 1000;
            dwAnimationAppearTime = 2000;
            dwAnimationExistTime = 3500;
        }
    }

    //固定Child的PIP設定檔-->各Resolution
    public class CRegSceneTemplateInfo
    {
        public int STIndex;
        public string STName;
        public int STActiveChild;
        public string strHotkey;
        public string strHotkeyModifier;
        public string strHotkeyValue;
        public string STLastResolution;
    }
    #endregion
}
