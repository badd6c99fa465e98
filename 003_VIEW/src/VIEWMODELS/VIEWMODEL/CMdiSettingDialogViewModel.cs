/*
 * Backs the settings dialog of one MDI child window. Most bound properties pass straight through
 * to that child's name and to its DtvInfo, WebInfo and MirrorClipInfo objects. They return fixed
 * defaults while no child is attached and raise a change notification when a new value is stored.
 * DTV and web setters also set UpdateDtv or UpdateWebPage, marking those settings as changed. A
 * rename goes through CheckName, which makes the requested name unique among the siblings in the
 * capture page's MDI container, and then the scene source list is refreshed; UpdateHeightLimit
 * feeds the zoom into nMaxHeight, and the constructor seeds audio and colour info from the main
 * device.
 */
using MODEL.MDI;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VIEW.MDI;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;
using MgrControllayer;
using Controllayer;

namespace VIEWMODELS.VIEWMODEL
{
    public partial class CMdiSettingDialogViewModel : ViewModel, IDisposable
    {
        #region Member Declaration
        private bool bIsTestMode = false;
        /// <summary>
        /// The child window whose settings this dialog edits. Nearly every bound property reads and
        /// writes through it and falls back to a fixed default while it is null, so it must be
        /// assigned before any edit is kept.
        /// </summary>
        private VIEW.MDI.MdiChild m_MdiChildp = null;//each mdichild must have their own viewmodel
        private MODEL.MDI.CMdiSettingDialogModel m_privateModel = null;
        private DeviceInfoViewModel m_vmDevInfo = null;
        private string m_strDisplayNameEx = string.Empty;
        #endregion
        #region Property Declaration
        public VIEW.MDI.MdiChild m_MdiChild
        {
            get
            {
                return m_MdiChildp;
            }
            set
            {
                m_MdiChildp = value;
            } 
        }

        /// <summary>
        /// Created lazily on first read, so the getter returns null only if null was assigned
        /// through the setter and nothing has read it since.
        /// </summary>
        public MODEL.MDI.CMdiSettingDialogModel m_Model//each tab-page must have their object from model
        {
            get
            {
                if (m_privateModel == null)
                {
                    m_privateModel = new CMdiSettingDialogModel();
                }
                return m_privateModel;
            }
            set
            {
                m_privateModel = value;
            }
        }

        /// <summary>
        /// Raises the change notification on every set, even when the height is unchanged.
        /// </summary>
        public double dWindowsHeight { //window height binding
            get
            {
                return m_dWindowsHeight;
            }
            set
            {
                m_dWindowsHeight = value;
                OnPropertyChanged("dWindowsHeight");
            }
        }
        private double m_dWindowsHeight = 760;//760 is minimum size, setting initialized height

        /// <summary>
        /// An unchanged title is ignored. A new one also notifies PositionTitle, so bindings
        /// re-read PositionTitle even though its value is stored separately in an auto-property.
        /// </summary>
        public string Title { get=>m_strTitle; set                             {
                                                    if(value == m_strTitle)
                                                    {
                                                        return;
                                                    }

                                                    m_strTitle = value;
                                                    OnPropertyChanged("Title");
                                                    OnPropertyChanged("PositionTitle");
                                                }
                             } 
        private string m_strTitle = string.Empty;//setting title , use with binding
        public string PositionTitle { get; set; } //position name

        /// <summary>
        /// Reads and writes the child's MdiCustomName; reads as empty while no child is attached.
        /// </summary>
        public string CustomName//custom name binding
        {
            get
            {
                if(m_MdiChild != null)
                {
                    return m_MdiChild.MdiCustomName;
                }
                return string.Empty;
            }
            set
            {
                // With no child, or a value equal to the current name, there is nothing to do.
                // Otherwise the previous name is saved in OldCustomName before CheckName may turn
                // the request into a unique name.
                if(m_MdiChild == null || value == m_MdiChild.MdiCustomName)
                {
                    return;
                }
                //清單所選擇item有變更
                OldCustomName = m_MdiChild.MdiCustomName;
                m_MdiChild.MdiCustomName = CheckName(value);

                // Refreshes the scene source list after the rename so the list shows the new name.
                CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
                OnPropertyChanged("CustomName");
            }
        }

        /// <summary>
        /// Holds the name in effect before the latest rename. It is a public field, not a notifying
        /// property, so bindings are not told when it changes.
        /// </summary>
        public string OldCustomName = "";
        /// <summary>
        /// Returns the requested name, or that name with a " (n)" counter appended, so that no
        /// other child in the MDI container shares it.
        /// </summary>
        public string CheckName(string Name)
        {
            // A blank or whitespace-only request returns the current name, so a blank request
            // cannot clear the name through this path.
            if (string.IsNullOrWhiteSpace(Name))
            {
                return m_MdiChild.MdiCustomName;
            }
            
            // The siblings are the children of the capture page's MDI container, reached through
            // the CRecMain singleton.
            MdiContainer ListContainer = CRecMain.Singleton.vmCapturePage.MDIWindow.MDIContainer;
            int numInt = 0;
            string newName = Name;
            MdiChild temp = m_MdiChild;

            // Finds the first child whose name equals this child's current name; if none matches,
            // temp stays this child. That entry is skipped below, so the name being given up does
            // not count as a clash.
            for (int i = 0; i < ListContainer.Children.Count; i++)
            {
                if (ListContainer.Children[i].MdiCustomName == m_MdiChild.MdiCustomName)
                {
                    temp = ListContainer.Children[i];
                    break;
                }
            }
            // Each clash appends the next counter to the originally requested name, not to the
            // last candidate, and restarts the scan. Example: siblings "Cam" and "Cam (1)" exist.
            // "Cam" clashes and becomes "Cam (1)", the restart finds that clash and makes "Cam
            // (2)", and a full pass with no clash returns "Cam (2)".
            for (int i = 0; i < ListContainer.Children.Count; i++)
            {
                if (ListContainer.Children[i] != temp && ListContainer.Children[i].MdiCustomName == newName)
                {
                    newName = Name + " (" + ++numInt + ")";
                    // Set to -1 because the loop's i++ runs next, so the scan restarts at index 0.
                    i = -1; //重置 i
                }
            }
            return newName;
        }


        private int m_nSelTabIndex = 1;
        public int SelTabIndex//selected tab item changed
        { //we use item1 as defaut setting-tab-item, so value inititalized as 1
            get
            {
                return m_nSelTabIndex;
            }
            set
            {
                if(m_nSelTabIndex == value)
                {
                    return;
                }
                m_nSelTabIndex = value;
                OnPropertyChanged("SelTabIndex");
            }
        }

        /// <summary>
        /// The getter reads the child's type, or UNKNOWN with no child. The setter stores nothing;
        /// it only raises the notification so bindings re-read the child's value.
        /// </summary>
        public PIP_TYPE PIPType//reuse this PIP_TYPE, it no means: Picture-in-Picture
        {
            get
            {
                if(m_MdiChild != null)
                {
                    return m_MdiChild.PIPType;
                }
                return PIP_TYPE.UNKNOWN;
            }
            set
            {
                OnPropertyChanged("PIPType");
            }
        }

        double dZoom = 1;
        private double m_nMaxHeight = 600;//setting window default height, used for binding
        /// <summary>
        /// Below a zoom of 1, the 600 base is scaled by the main window's dZoomSize and by dZoom
        /// and floored at 100; at 1 or above it stays 600. Example: with a dZoomSize of 1, a dZoom
        /// of 0.5 gives 300, and 0.1 gives 60, which is raised to 100.
        /// </summary>
        public double nMaxHeight { get =>(dZoom<1)?(m_nMaxHeight * CRecMain.Singleton.vmRecMainWindow.dZoomSize * dZoom<=100)?100: m_nMaxHeight * CRecMain.Singleton.vmRecMainWindow.dZoomSize * dZoom : m_nMaxHeight; }

        public void UpdateHeightLimit(double _dZoom)
        {
            // A zero or negative zoom is clamped to 0.1, which keeps nMaxHeight on its scaled
            // branch and at no less than 100.
            if (_dZoom <= 0)
                _dZoom = 0.1;

            dZoom = _dZoom;

            // No backing field changes for nMaxHeight. This notification makes bindings recompute
            // it from the new dZoom.
            OnPropertyChanged("nMaxHeight");
        }
        #endregion
        #region General function

        /// <summary>
        /// True when no child or no child view model is attached; otherwise the child's view model
        /// decides.
        /// </summary>
        public bool bIsEnableClip => m_MdiChild == null ||  m_MdiChild.ViewModel == null || m_MdiChild.ViewModel.bIsEnableClip;

        #region DTV
        /// <summary>
        /// With no child, the getter returns a new, unattached object, so changes made to that
        /// object are not kept anywhere.
        /// </summary>
        public Controllayer.DTV_LIB.ApplicationInfo DtvApplicationInfo//DTV app info
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.ApplicationInfo;
                }
                return new Controllayer.DTV_LIB.ApplicationInfo();
            }
            set
            {
                if (m_MdiChild == null)
                {
                    return;
                }
                m_MdiChild.DtvInfo.ApplicationInfo = value;
                // Like every DTV setter that stores a value, this one sets UpdateDtv to mark
                // DtvInfo as changed.
                UpdateDtv = true;
                OnPropertyChanged("DtvApplicationInfo");
            }
        }

        public ScreenCaptureMode DtvMode //DTV capture mode,full screen or what
        {
            get
            {
                if (m_MdiChild != null)
                {
                    // DtvInfo keeps the mode as an int, so it is cast to ScreenCaptureMode here
                    // and back to int in the setter.
                    return (ScreenCaptureMode)m_MdiChild.DtvInfo.nDtvMode;
                }
                return ScreenCaptureMode.FullScreen;
            }
            set
            {
                if (m_MdiChild == null)
                {
                    return;
                }
                m_MdiChild.DtvInfo.nDtvMode = (int)value;
                UpdateDtv = true;
                OnPropertyChanged("DtvMode");
            }
        }

        private string m_strDtvFps = "30";
        /// <summary>
        /// Set true by each DTV setter that stores a new value; nothing in this class sets it back
        /// to false.
        /// </summary>
        public bool UpdateDtv { get; set; }
        public int DtvFPS
        { //fps setting
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.nFPS;
                }
                // With no child this reads 60, while the strDtvFps text starts as "30"; the two
                // values are held independently.
                return 60;
            }
            set
            {
                // Comparing with the getter skips unchanged values, so writing the same rate again
                // does not raise UpdateDtv.
                if (m_MdiChild == null || value == DtvFPS)
                {
                    return;
                }
                m_MdiChild.DtvInfo.nFPS = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvFPS");
            }
        }

        public string DtvMonitorFriendlyName //monitor's name
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.strMonitorFriendlyName;
                }
                return string.Empty;
            }
            set
            {
                // The comparison ignores case, so a change only in letter case counts as no change
                // and is not stored.
                if (m_MdiChild == null || value.Equals(DtvMonitorFriendlyName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                m_MdiChild.DtvInfo.strMonitorFriendlyName = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvMonitorFriendlyName");
            }
        }

        public string DtvMonitorName // monitor's name
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.strMonitorName;
                }
                return string.Empty;
            }
            set
            {
                if (m_MdiChild == null || value.Equals(DtvMonitorName, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                m_MdiChild.DtvInfo.strMonitorName = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvMonitorName");
            }
        }

        public int DtvPixelFormat// dtv pixels format
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.nPixelFormat;
                }
                return 0;
            }
            set
            {
                if (m_MdiChild == null || value == DtvPixelFormat)
                {
                    return;
                }
                m_MdiChild.DtvInfo.nPixelFormat = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvPixelFormat");
            }
        }

        public Point DtvStartPosition //start position ratio
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.StartPointRatio;
                }
                return new Point(0, 0);
            }
            set
            {
                // With no child, both points read (0,0). The setters compare whole Points, so a
                // change to either coordinate is stored.
                if (m_MdiChild == null || value == DtvStartPosition)
                {
                    return;
                }
                m_MdiChild.DtvInfo.StartPointRatio = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvStartPosition");
            }
        }

        public Point DtvRectWHRatio //rectangle size ratio
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.DtvInfo.WidthHeightRatio;
                }
                return new Point(0, 0);
            }
            set
            {
                if (m_MdiChild == null || value == DtvRectWHRatio)
                {
                    return;
                }
                m_MdiChild.DtvInfo.WidthHeightRatio = value;
                UpdateDtv = true;
                OnPropertyChanged("DtvRectWHRatio");
            }
        }

        public string strDtvFps
        {
            get
            {
                return m_strDtvFps;
            }
            set // value chagned func
            {
                float nFps = 30;
                // The text is always stored and notified. Only text that parses as a float also
                // updates DtvFPS, multiplied by 100 and truncated. Example: "29.97" gives 2997 and
                // "30" gives 3000, while "abc" leaves DtvFPS as it was.
                m_strDtvFps = value;
                if (float.TryParse(m_strDtvFps, out nFps))
                {
                    DtvFPS = (int)(nFps * 100);
                }
                OnPropertyChanged("strDtvFps");
            }
        }



        public bool m_bNotSendDtvSelectChangeWhenUpdateCombobox = false;
        private VMPARAMETER.ComboBoxItemData m_cbbxDtvProcessSelection;
        private VMPARAMETER.ComboBoxItemData m_cbbxDtvMode;
        #endregion
        #region WEB
        /// <summary>
        /// Starts true, unlike UpdateDtv, and each web setter that stores a change sets it true
        /// again.
        /// </summary>
        public bool UpdateWebPage { get => m_bUpdateWebPage; set => m_bUpdateWebPage = value; }
        private bool m_bUpdateWebPage = true;

        public string WebPath
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.WebInfo.WebUrl;
                }
                return string.Empty;
            }
            set
            {
                // The URL and CSS comparisons ignore case, so edits that differ only in case are
                // dropped.
                if (m_MdiChild == null || value.Equals(WebPath, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                m_MdiChild.WebInfo.WebUrl = value;
                UpdateWebPage = true;
                OnPropertyChanged("WebPath");
            }
        }

        public string WebCSS
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.WebInfo.CSS;
                }
                return string.Empty;
            }
            set
            {
                if (m_MdiChild == null || value.Equals(WebCSS, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                m_MdiChild.WebInfo.CSS = value;
                UpdateWebPage = true;
                OnPropertyChanged("WebCSS");
            }
        }

        public double WebInnerWidth
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.WebInfo.dWebInnerWidth;
                }
                // With no child, the page size reads 640 by 360.
                return 640;
            }
            set
            {
                // Uses an exact double comparison against the stored width. Any different value,
                // however small the difference, is stored and marks the page for update.
                if (m_MdiChild == null || value == m_MdiChild.WebInfo.dWebInnerWidth)
                {
                    return;
                }
                m_MdiChild.WebInfo.dWebInnerWidth = value;
                UpdateWebPage = true;
                OnPropertyChanged("WebInnerWidth");
            }
        }

        public double WebInnerHeight
        {
            get
            {
                if (m_MdiChild != null)
                {
                    return m_MdiChild.WebInfo.dWebInnerHeight;
                }
                return 360;
            }
            set
            {
                if (m_MdiChild == null || value == m_MdiChild.WebInfo.dWebInnerHeight)
                {
                    return;
                }
                m_MdiChild.WebInfo.dWebInnerHeight = value;
                UpdateWebPage = true;
                OnPropertyChanged("WebInnerHeight");
            }
        }

        public bool bIsCustomCSS
        {
            get
            {
                // Reads true while no child is attached, so custom CSS shows as on in that state.
                return m_MdiChild == null || m_MdiChild.WebInfo.bIsCustomCSS;
            }
            set
            {
                if (m_MdiChild == null || value == bIsCustomCSS)
                {
                    return;
                }
                m_MdiChild.WebInfo.bIsCustomCSS = value;
                UpdateWebPage = true;
                OnPropertyChanged("bIsCustomCSS");
            }
        }
        #endregion


        #region Mirror/Clip

        public AVER_VIDEO_MIRROR_STATUS eMirrorStatus
        {
            get
            {
                // Falls back to MIRROR_STATUS_NONE when there is no child or the child has no
                // MirrorClipInfo.
                if(m_MdiChild!=null && m_MdiChild.MirrorClipInfo != null)
                {
                    return m_MdiChild.MirrorClipInfo.eStatus;
                }
                return AVER_VIDEO_MIRROR_STATUS.MIRROR_STATUS_NONE;
            }
            set
            {
                if(m_MdiChild == null || value == eMirrorStatus)
                {
                    return;
                }
                // Unlike the DTV and web setters, no update flag is raised here; only the
                // notification is sent.
                m_MdiChild.MirrorClipInfo.eStatus = value;
                OnPropertyChanged("eMirrorStatus");
            }
        }

        /// <summary>
        /// Plain flags with no change notification, so bound UI is not told when they change.
        /// </summary>
        public bool SetMirrorStatus { get; set; }
        public bool SetClipTop { get; set; }
        public bool SetClipBottom { get; set; }
        public bool SetClipLeft { get; set; }
        public bool SetClipRight { get; set; }
        public bool ResetClip { get; set; }

        /// <summary>
        /// Returns the largest clip allowed on one side, in source pixels, leaving at least
        /// nLimitSize of the frame.
        /// </summary>
        public int MaxClipValue(AVER_VIDEO_MIRROR_STATUS eStatus, AVER_CLIP_DIRECTION eDirection, int nWidth, int nHeight)
        {
            // A zero width or height is replaced by asking the control layer for the size of the
            // source named DisplayName.
            if (nWidth == 0 || nHeight == 0)
            {
                Controllayer.CControllayer.Singleton.GetVideoSourceInfo(DisplayName, ref nWidth, ref nHeight);
            }
            int nMaxClipValue = 0;
            // When the mirror status is not horizontal, bottom and left clips are limited by width
            // and top and right clips by height; a horizontal status swaps the two. Example: a
            // 1920x1080 source in non-horizontal status lets a bottom clip reach 1920 minus
            // nLimitSize and a top clip 1080 minus nLimitSize.
            if (!m_MdiChild.ViewModel.IsHorizontalDirection(eStatus))
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM || eDirection == AVER_CLIP_DIRECTION.CLIP_LEFT)
                {
                    nMaxClipValue = nWidth - CRecMain.Singleton.nLimitSize;
                }
                else// top, right
                {
                    nMaxClipValue = nHeight - CRecMain.Singleton.nLimitSize;
                }
            }
            else
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM || eDirection == AVER_CLIP_DIRECTION.CLIP_LEFT)
                {
                    nMaxClipValue = nHeight - CRecMain.Singleton.nLimitSize;
                }
                else
                {
                    nMaxClipValue = nWidth - CRecMain.Singleton.nLimitSize;
                }
            }

            // The result is zero or negative when the governing dimension is not larger than
            // nLimitSize.
            return nMaxClipValue;
        }

        /// <summary>
        /// These four maxima raise the notification on every set, even when the value is unchanged.
        /// </summary>
        public int MaxClipWinLeft
        {
            get
            {
                return m_nMaxClipWinLeft;
            }
            set
            {
                m_nMaxClipWinLeft = value;
                OnPropertyChanged("MaxClipWinLeft");
            }
        }

        public int MaxClipWinRight
        {
            get
            {
                return m_nMaxClipWinRight;
            }
            set
            {
                m_nMaxClipWinRight = value;
                OnPropertyChanged("MaxClipWinRight");
            }
        }

        public int MaxClipWinTop
        {
            get
            {
                return m_nMaxClipWinTop;
            }
            set
            {
                m_nMaxClipWinTop = value;
                OnPropertyChanged("MaxClipWinTop");
            }
        }

        public int MaxClipWinBottom
        {
            get
            {
                return m_nMaxClipWinBottom;
            }
            set
            {
                m_nMaxClipWinBottom = value;
                OnPropertyChanged("MaxClipWinBottom");
            }
        }

        public AVER_CLIP_DIRECTION eClipDirection{ get; set; }

        /// <summary>
        /// Static, so both direction maps are shared by every instance of this view model.
        /// </summary>
        public static AVER_TUNE_DIRECTION[,] g_ClipTuneDirectionMap;

        public static AVER_CLIP_DIRECTION[,] g_ClipDirectionChnagedMap;
        private bool m_bEnableClipReset = false;
        private bool m_bEnableMirrorReset = false;
        private int m_nMaxClipWinLeft;
        private int m_nMaxClipWinRight;
        private int m_nMaxClipWinTop;
        private int m_nMaxClipWinBottom;



        #endregion
        #endregion
        #region Video Device
        private VMPARAMETER.ComboBoxItemData m_cbbxDevice;
        /// <summary>
        /// The item lists are ObservableCollections, so bound combo boxes follow adds and removals;
        /// each combo box's selected item is kept in its own field.
        /// </summary>
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcDevice = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private VMPARAMETER.ComboBoxItemData m_cbbxSingleDevice;
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcDtvProcessSelection = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcDtvMode = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcSingleDevice = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        #endregion
        #region video Input & Resolution & frame rate

        public bool bIsNeedUpdateAccordingVideoInput = false;
        private VMPARAMETER.ComboBoxItemData m_cbbxVideoInput;
        private VMPARAMETER.ComboBoxItemData m_cbbxResolution;
        private VMPARAMETER.ComboBoxItemData m_cbbxTestResolution;
        private VMPARAMETER.ComboBoxItemData m_cbbxFrameRate;
        private VMPARAMETER.ComboBoxItemData m_cbbxTestFrameRate;
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcVideoInput = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcResolution = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTestResolution = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcFrameRate = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTestFrameRate = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();
        public bool m_bIsHdr = false;
        private bool bForceOnceUpdate = false;
        #endregion

        #region AV info        
        private string m_strSourceInfo = string.Empty;

        public int m_nAudioChannel = 2;

        /// <summary>
        /// Holds a {0} placeholder, so formatting it with the default channel count of 2 yields "2
        /// ch". m_strColorDepth works the same way, with 8 giving "8 bit".
        /// </summary>
        public string m_strAudioChannel = "{0} ch";

        public uint m_nColorDepth = 8;

        public string m_strColorDepth = "{0} bit";

        private Brush m_oForegroundColor = Brushes.Red;

        private bool m_bNotHdrMode = true;
        #endregion

        #region 解碼裝置
        private VMPARAMETER.ComboBoxItemData m_cbbxDecoder;
        private VMPARAMETER.ComboBoxItemData m_cbbxTestDecoder;
        private VMPARAMETER.ComboBoxItemData m_cbbxSingleDecoder;
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcDecoder = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcSingleDecoder = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();


        private bool bTagForReBuild = false;
        private bool bTagForUpdateUi = false;

        private int nState;


        private object oLock = new object();

        private string OutOfRangeSourceInfo = "";
        #endregion

        #region 調色設定
        private ColorAdjustmentViewModel m_ColorSetting;

        private ColorAdjustmentDialog m_ColorSettingDialog;
        #endregion

        #region 色度鍵控選項
        private VMPARAMETER.ComboBoxItemData m_cbbxKeyingType;

        private VMPARAMETER.ComboBoxItemData m_cbbxChromaKey;

        private uint m_unCKRed;

        private uint m_unCKBlue;

        private bool m_bEnableCKReset = false;

        private bool m_bShowEyedropper = false;

        private bool m_bKeyingEffectReady;
        #endregion

        #region 設定介面啟用美顏濾鏡
        private bool m_bEnableFaceBeauty;

        private bool m_bBeautyFilterReady;
        #endregion

        private string m_strDecoderMsg = string.Empty;
        #region 設定介面位置設定
        private string m_strImgWarning = string.Empty;

        private bool m_bEnablePosReset;

        private bool m_bEnableWebPosReset = false;
        #endregion

        #region 後期設定
        private bool m_bSettingPanelExist = false;

        private int nStableCount = 0;
        private bool bIsRecoverFlagOn = false;

        private bool m_bShowDevLimitMsg = false;
        #endregion

        #region 更新 Decoder
        private bool m_bInitDecoderList = false;

        public bool bIsNeedUpdateAccordingDecoder = false;

        public uint m_unSupportVideoFormat;

        public int nPreHdrLight = 3000;

        private int m_nHdrLight = 3000;
        private bool m_bShowHdrLight = false;
        #endregion

        #region Resolution
        public InfoTracker.RECT TempClipBolderForUI = new InfoTracker.RECT();
        #endregion

        #region Speed Test 相關
        private bool m_bInitSpeedTestDecoderList = false;
        #endregion

        #region UI Zoom

        private TransformCoordinate m_tcUICoordinate;

        private double m_dCurRatio;
        #endregion

        #region 播放模式設定
        public VideoSliderBarViewModel vmVideoSlider;

        private double m_dDuration = -1;

        public bool m_bPauseUpdateMediaPosition;

        private double m_dCurPos;

        /// <summary>
        /// A System.Threading.Timer, so its callbacks run on thread-pool threads rather than on the
        /// UI thread.
        /// </summary>
        private Timer MediaPositionThread;

        private bool m_bAutoPlayMedia;

        private bool m_bPlaybackFromStarting = false;

        private bool m_bPlaybackWhenStreaming = false;

        public bool m_bReloadVideoFile = false;

        private VideoEditorViewModel.PLAYBACK_END_STREAM m_ePlayModeEndStream;

        private int m_nPlaybackVol;

        private int m_bIsPlaybackMute;

        private bool m_bIsEnableReset = true;

        private VMPARAMETER.ComboBoxItemData m_cbbxPlayModeEndStream;

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcPlayModeEndStream = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private double m_dSliderMediaPos;
        #endregion
        #region Text marquee
        // 預先設定
        private CPIPPlaybackSetting m_cPrePlaybackSetting = new CPIPPlaybackSetting();

        private SolidColorBrush m_scbTextBrush = new SolidColorBrush(Colors.Black);

        private SolidColorBrush m_scbTextFrameBrush = new SolidColorBrush();

        private int m_nTextTransparency;

        private int m_nBoldFace;

        private bool m_bIsItalic;

        private bool m_bIsUnderLine;

        private bool m_bIsStrikeOut;

        private int m_nHorizontalAlign;

        private int m_nVerticalAlign;

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTextFont = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private VMPARAMETER.ComboBoxItemData m_cbbxTextFont = new VMPARAMETER.ComboBoxItemData();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTextFontFrame = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private VMPARAMETER.ComboBoxItemData m_cbbxTextFontFrame = new VMPARAMETER.ComboBoxItemData();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTextMarqueeType = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private VMPARAMETER.ComboBoxItemData m_cbbxTextMarqueeType = new VMPARAMETER.ComboBoxItemData();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcTextMarqueeDirection = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private VMPARAMETER.ComboBoxItemData m_cbbxTextMarqueeDirection = new VMPARAMETER.ComboBoxItemData();

        private string m_strTextContent = string.Empty;

        private string m_strIntervalSymbol;

        private bool m_bCanUpdateText;

        private int m_nMarqueeSpeed;

        private int m_nAnimationVisible;

        private int m_nMarqueeLineCount;

        private bool m_bIsShowMarqueeLine;

        private double m_dAnimationIntervalTime;

        private double m_dAnimationExistTime;

        private double m_dAnimationAppearTime;

        public bool m_bCanUpdateAnimationIntervalTime = true;

        public bool m_bCanUpdateTextExistTime = true;

        public bool m_bCanUpdateAppearTime = true;

        public bool bFirstLoadText = true;

        #endregion
        #region Face Beauty Module
        /// <summary>
        /// Starts with two fixed entries: key 1 maps to 4, and key 2 maps to 0.
        /// </summary>
        private Dictionary<uint,uint> m_listFaceBeautyParmaeters = new Dictionary<uint,uint>()
        {
            {1,4},
            {2,0}
        };
        #endregion
        #region Keying Module
        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcWebcam = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcKeyingType = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private ObservableCollection<VMPARAMETER.ComboBoxItemData> m_obcChromaKey = new ObservableCollection<VMPARAMETER.ComboBoxItemData>();

        private VMPARAMETER.ComboBoxItemData m_cbbxWebcam;

        private uint m_unCKGreen = 255;

        /// <summary>
        /// The key colour brush starts as RGB 0,177,64, set independently of the m_unCKGreen value
        /// of 255.
        /// </summary>
        private SolidColorBrush m_cCKBrush = new SolidColorBrush(Color.FromRgb(0, 177, 64));

        private SolidColorBrush m_YUVBrush = new SolidColorBrush();

        private uint m_unCKSpill = 60;

        private uint m_unCKSmooth = 15;

        private uint m_unCKOffset = 50;

        private bool m_bShowEyedropperMsg = true;
        #endregion
        #region System Check
        private int m_nSCErrorCode = 99;

        private string m_strSCWarningMsg = string.Empty;

        private string m_strRealTimeFPS = string.Empty;

        private string m_strRealTimeTemperature = string.Empty;

        private List<double> unLastFps = new List<double>();

        private string strLastResolution = "";

        public string m_strSingleDisplayName = "";

        public List<Controllayer.sResolutionFps> m_ResolutionFpsSupportList = new List<Controllayer.sResolutionFps>();

        public bool bIsResolutionNotInitYet = true;
        #endregion

        #region 根據 User 手動操作 或 碼流格式 更新 Resolution 後 Trigger
        public bool bIsNeedUpdateResolution = true;
        #endregion

        /// <summary>
        /// Created up front, so these snapshot objects are non-null from construction.
        /// </summary>
        private CPIPTextMarqueeInfo m_cPreTextMarqueeInfo = new CPIPTextMarqueeInfo();
        private CPIPDtvInfo m_cPreDtvInfo = new CPIPDtvInfo();
        private CPIPWebInfo m_cPreWebInfo = new CPIPWebInfo();


        public InfoTracker.RECT m_stClipRectForUI = new InfoTracker.RECT();

        #region SYNAPTICS

        private string m_dRealSingleTimeTemperature = string.Empty;

        private string m_dRealSingleTimeFPS = string.Empty;

        private string m_strTitleName = "";

        #endregion
        /// <summary>
        /// Copies the HDR flag, colour depth and audio channel count from the main device's info
        /// view model through their properties. If there is no main device, the defaults remain:
        /// non-HDR, 8 bit and 2 channels.
        /// </summary>
        public CMdiSettingDialogViewModel()
        {
            try
            {
                // Any exception while fetching or copying is swallowed, so a failure here does not
                // abort construction, though only some of the three values may have been copied.
                DeviceInfoViewModel DevInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (DevInfo != null)
                {
                    bIsHdr = DevInfo.bIsHdr;
                    nColorDepth = DevInfo.nColorDepth;
                    nAudioChannel = DevInfo.nAudioChannel;
                }
            }
            catch (Exception)
            {

            }
            return;
        }
    }
}
