/*
 * Holds the settings behind one window's settings dialog: source and display names, window
 * placement and opacity, aspect-ratio and position locks, decoder and keying choice, chroma-key
 * colour and tuning values, smoothing and face-beauty options, mirroring, clip rectangle and
 * browser zoom. Every property simply reads or writes its backing field, with no validation and no
 * notification. The defaults give the starting state of a new dialog. Dispose only suppresses
 * finalization and clears nothing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace MODEL.MDI
{
    /// <summary>
    /// Placement, opacity, mirror status and the keep-position flag have no initializers and start
    /// at zero or false.
    /// </summary>
    public class CMdiSettingDialogModel : IDisposable
    {
        #region Attribute
        private int m_nWinWidth;
        private int m_nWinHeight;
        private int m_nWinTop;
        private int m_nWinLeft;
        private int m_nWinOpacity;

        //keep position check box
        private bool m_bKeepPosition;
        #endregion
        #region Properities
        /// <summary>
        /// Image path and both names start as empty strings rather than null.
        /// </summary>
        public string ImgPath
        {
            get { return m_strImgPath; }
            set { m_strImgPath = value; }
        }
        public string DisplayName
        {
            get { return m_strDisplayName; }
            set { m_strDisplayName = value; }
        }
        public string DeviceName
        {
            get { return m_strDeviceName; }
            set { m_strDeviceName = value; }
        }
        public int WinWidth
        {
            get { return m_nWinWidth; }
            set { m_nWinWidth = value; }
        }
        public int WinHeight 
        {
            get { return m_nWinHeight; }
            set { m_nWinHeight = value; }
        }
        public int WinTop
        {
            get { return m_nWinTop; }
            set { m_nWinTop = value; }
        }
        public int WinLeft
        {
            get { return m_nWinLeft; }
            set { m_nWinLeft = value; }
        }
        public int WinOpacity
        {
            get { return m_nWinOpacity; }
            set { m_nWinOpacity = value; }
        }
        /// <summary>
        /// Starts true, so the aspect ratio is kept unless a caller clears it.
        /// </summary>
        public bool KeepRatio
        {
            get { return m_bKeepRatio; }
            set { m_bKeepRatio = value; }
        }
        public bool KeepPosition
        {
            get { return m_bKeepPosition; }
            set { m_bKeepPosition = value; }
        }
        public uint Decoder
        {
            get { return m_nDecoder; }
            set { m_nDecoder = value; }
        }
        public uint KeyingType
        {
            get { return m_nKeyingType; }
            set { m_nKeyingType = value; }
        }
        public uint CKRed
        {
            get { return m_nCKRed; }
            set { m_nCKRed = value; }
        }
        public uint CKGreen
        {
            get { return m_nCKGreen; }
            set { m_nCKGreen = value; }
        }
        public uint CKBlue
        {
            get { return m_nCKBlue; }
            set { m_nCKBlue = value; }
        }
        public uint CKSmooth
        {
            get { return m_nCKSmooth; }
            set { m_nCKSmooth = value; }
        }
        public uint CKSpill
        {
            get { return m_nCKSpill; }
            set { m_nCKSpill = value; }
        }
        public uint CKOffset
        {
            get { return m_nCKOffset; }
            set { m_nCKOffset = value; }
        }
        public bool SCJustMeMode
        {
            get { return m_bSCJustMeMode; }
            set { m_bSCJustMeMode = value; }
        }
        public uint SCQuality
        {
            get { return m_nSCQuality; }
            set { m_nSCQuality = value; }
        }
        public uint SCSmoothLevel
        {
            get { return m_nSCSmoothLevel; }
            set { m_nSCSmoothLevel = value; }
        }
        public bool EnableFaceBeauty
        {
            get { return m_bEnableFaceBeauty; }
            set { m_bEnableFaceBeauty = value; }
        }
        public int MirrorStatus
        {
            get { return m_nMirrorStatus; }
            set { m_nMirrorStatus = value; }
        }
        public bool IsWebResolutionAuto
        {
            get { return m_bIsWebResolutionAuto; }
            set { m_bIsWebResolutionAuto = value; }
        }
        public double dCurrentZoomLevel
        {
            get { return m_dCurrentZoomLevel; }
            set { m_dCurrentZoomLevel = value; }
        }
        #endregion
        /// <summary>
        /// No fields are released or reset here; the object stays fully usable after Dispose.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        #region Attribute
        private string m_strImgPath = string.Empty;
        private string m_strDisplayName = string.Empty;
        private string m_strDeviceName = string.Empty;
        private bool m_bKeepRatio = true;


        private bool m_bSCJustMeMode = false;


        #endregion

        

        /// <summary>
        /// The key numbers in the trailing comments are not used anywhere in this class; callers
        /// map each property to its key.
        /// </summary>
        private uint m_nDecoder = 0;             // key:1  value:default=0
        private uint m_nKeyingType = 0;          // key:2  value:default=0

        /// <summary>
        /// The three colour channels start at 0, 177 and 64.
        /// </summary>
        private uint m_nCKRed = 0;               // key:3  value:default=0
        private uint m_nCKGreen = 177;            // key:4  value:default=177
        private uint m_nCKBlue = 64;              // key:5  value:default=64
        private uint m_nCKSmooth = 15;            // key:6  value:default=15
        private uint m_nCKSpill = 60;             // key:7  value:default=60
        private uint m_nCKOffset = 50;            // key:8  value:default=50
        /// <summary>
        /// Starts at 1; the trailing comment lists 0, 1 and 2 as the values it takes.
        /// </summary>
        private uint m_nSCQuality = 1;            // key:20 value:((L)0 ,(0)1 ,(R)2)
        private uint m_nSCSmoothLevel = 0;        // key:21 value: default=0

        /// <summary>
        /// Separate from m_FaceBeautyParas: this flag is stored on its own, and nothing here ties
        /// it to the dictionary's contents.
        /// </summary>
        private bool m_bEnableFaceBeauty = false; // control flag

        private int m_nMirrorStatus;


        /// <summary>
        /// A public, mutable field that starts with two entries; callers can change or add entries
        /// directly, and each instance gets its own dictionary.
        /// </summary>
        public Dictionary<uint, uint> m_FaceBeautyParas = new Dictionary<uint, uint>(){ {1,2}, {2,0} };    // key:gui_filter items:  value:stream filter value


        // OSD Clip Rect
        public InfoTracker.RECT m_PreClipRect = new InfoTracker.RECT();

        // Web Brosswe
        private bool m_bIsWebResolutionAuto = true;
        /// <summary>
        /// The zoom level starts at 100, and automatic web resolution starts on.
        /// </summary>
        private double m_dCurrentZoomLevel = 100;
    }
}
