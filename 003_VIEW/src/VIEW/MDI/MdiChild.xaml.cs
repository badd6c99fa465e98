using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;

using RECentral;
using RECentral.REGISTRY;
using InfoTracker;
using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;
using VIEW.WINDOW;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using HCControlLibrary;
using DorteRo.UTIL;
using System.Windows.Markup;
using EMBWEB = Controllayer.EMBWEB;

namespace VIEW.MDI
{
    /// <summary>
    /// Interaction logic for MdiChild.xaml
    /// </summary>
    public partial class MdiChild : UserControl, System.Windows.Markup.IComponentConnector
    {
 
        /// <summary>
        /// Edge or corner of the PTZ selection area under the pointer. OnThumbMouseMove chooses it,
        /// and OnThumbMoveDragDelta turns it into the sign pair passed to ResizePtz; None means a
        /// drag moves the area instead of resizing it.
        /// </summary>
        enum PtzResizeMode
        {
            None,
            CursorsNW,
            CursorsSE,
            CursorsNE,
            CursorsSW,
            CursorsW,
            CursorsE,
            CursorsN,
            CursorsS
        }


        #region MdiChild constants
        /// <summary>
        /// Smallest window size. The constructor applies it as MinWidth and MinHeight,
        /// OnUpdateSlaveInfo ignores signals below it, and the toolbar placement code substitutes
        /// it for smaller sizes. The resize helpers use the literal 24 rather than these constants,
        /// so changing one does not change the other.
        /// </summary>
        public const int MinimizedWidth = 24;
        public const int MinimizedHeight = 24;
        #endregion

        #region MdiChild fields (static for public)
        /// <summary>
        /// DoClipFunction indexes this as [(int)mirror status, (int)dragged edge] to decide whether
        /// the processor-side clip rectangle is re-tuned against the source height or the source
        /// width. With 8 rows and 4 columns, a mirror status or edge whose integer value lies
        /// outside 0..7 or 0..3 throws IndexOutOfRangeException.
        /// </summary>
        public static AVER_TUNE_DIRECTION[,] g_ClipTuneDirectionMap = new AVER_TUNE_DIRECTION[8, 4]{

                    {AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_WIDTH,       AVER_TUNE_DIRECTION.TUNE_WIDTH},
                    {AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT},
                    {AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT},
                    {AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_WIDTH,       AVER_TUNE_DIRECTION.TUNE_WIDTH},
                    {AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_WIDTH,       AVER_TUNE_DIRECTION.TUNE_WIDTH},
                    {AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_WIDTH,       AVER_TUNE_DIRECTION.TUNE_WIDTH},
                    {AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT},
                    {AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_WIDTH,      AVER_TUNE_DIRECTION.TUNE_HEIGHT,AVER_TUNE_DIRECTION.TUNE_HEIGHT}
            };

        /// <summary>
        /// Same indexing as g_ClipTuneDirectionMap. It gives the edge, in video-processor
        /// orientation, that TuneClipForHeight or TuneClipForWidth adjusts after a UI edge has been
        /// dragged under a given mirror status.
        /// </summary>
        public static AVER_CLIP_DIRECTION[,] g_ClipDirectionChnagedMap = new AVER_CLIP_DIRECTION[8, 4]{

            {AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE, AVER_CLIP_DIRECTION.CLIP_BOTTOM,     AVER_CLIP_DIRECTION.CLIP_LEFT,           AVER_CLIP_DIRECTION.CLIP_RIGHT},
            {AVER_CLIP_DIRECTION.CLIP_LEFT,           AVER_CLIP_DIRECTION.CLIP_RIGHT,      AVER_CLIP_DIRECTION.CLIP_BOTTOM,         AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE},
            {AVER_CLIP_DIRECTION.CLIP_RIGHT,          AVER_CLIP_DIRECTION.CLIP_LEFT,       AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE, AVER_CLIP_DIRECTION.CLIP_BOTTOM},
            {AVER_CLIP_DIRECTION.CLIP_BOTTOM,         AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE,AVER_CLIP_DIRECTION.CLIP_LEFT,           AVER_CLIP_DIRECTION.CLIP_RIGHT},
            {AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE, AVER_CLIP_DIRECTION.CLIP_BOTTOM,     AVER_CLIP_DIRECTION.CLIP_RIGHT,          AVER_CLIP_DIRECTION.CLIP_LEFT},
            {AVER_CLIP_DIRECTION.CLIP_BOTTOM,         AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE,AVER_CLIP_DIRECTION.CLIP_RIGHT,          AVER_CLIP_DIRECTION.CLIP_LEFT},
            {AVER_CLIP_DIRECTION.CLIP_RIGHT,          AVER_CLIP_DIRECTION.CLIP_LEFT,       AVER_CLIP_DIRECTION.CLIP_BOTTOM,         AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE},
            {AVER_CLIP_DIRECTION.CLIP_LEFT,           AVER_CLIP_DIRECTION.CLIP_RIGHT,      AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE, AVER_CLIP_DIRECTION.CLIP_BOTTOM}
        };
        #endregion

        #region MdiChild fields (private)
        /// <summary>
        /// Drag cursor read from a .cur file in the constructor. It stays null if loading fails,
        /// which is why every Mouse.SetCursor call checks it first; Dispose releases it.
        /// </summary>
        private System.Windows.Input.Cursor m_customCursor;
        /// <summary>
        /// Cached parent container, filled lazily by the Container getter and overwritten in
        /// MdiChild_Loaded.
        /// </summary>
        private MdiContainer m_Container = null;
        /// <summary>
        /// Setting dialog for this child, replaced by RecoveryClipDefault, IsReadyToInitial,
        /// OnEditBtnClick and workerClip_DoWork. workerClip_DoWork reads and writes the clip values
        /// held by its SettingViewModel, so a dialog must exist before a clip drag is processed.
        /// </summary>
        private MdiSettingDialog m_mdiSettingDialog = null;
        /// <summary>
        /// Border dash pattern used while the no-source icon is shown; the empty collection below
        /// gives a solid border. Dispose freezes and drops both.
        /// </summary>
        private System.Windows.Media.DoubleCollection m_dcStrokeDashArray = new System.Windows.Media.DoubleCollection() { 2 };
        private System.Windows.Media.DoubleCollection m_dcStrokeArray = new System.Windows.Media.DoubleCollection();
        /// <summary>
        /// Set once MdiChild_Loaded has run. Focus handling does nothing before that, and
        /// Initialize uses this flag to choose between starting the preview and only re-applying
        /// mirror and clip.
        /// </summary>
        private bool m_bIsInitialized = false;
        /// <summary>
        /// Fixed at construction. OnThumbResizeDragDelta ignores resize drags while it is false,
        /// but moving still works.
        /// </summary>
        private bool m_bCanResize = true;
        /// <summary>
        /// Makes the next GotFocus show the border and toolbar even when the pointer is not over
        /// the control. ForceToSetFocus sets it, as does IsReadyToInitial from Refresh; GotFocus
        /// clears it once used.
        /// </summary>
        private bool m_bForceFocus = false;
        /// <summary>
        /// Set at every drag start and cleared by the first move delta. If it is still set when a
        /// drag on a web source completes with an unchanged size, the drag is forwarded to the page
        /// as a mouse release.
        /// </summary>
        private bool m_bIsWebClickEvent = false;
        private CPIPOverlayViewModel m_vmPIPOverlay = null;
        /// <summary>
        /// Saved copy of the user's KeepRatio choice. Holding Shift inverts KeepRatio temporarily,
        /// and releasing Shift restores it from here. Initialize and OnEditBtnClick refresh this
        /// value from the view model.
        /// </summary>
        private bool m_bKeepRatioBak = true;
        /// <summary>
        /// Processor clip rectangle passed by reference to SetVideoClipRect from PresetClipRect and
        /// SetClipFunctionByThread. A ref argument needs a field rather than a property.
        /// </summary>
        public InfoTracker.RECT m_recClipForPrcs = new InfoTracker.RECT();
        /// <summary>
        /// While true, SetMdiChildInfo returns without pushing anything, which also silences the
        /// first step of UpdateMdiChild.
        /// </summary>
        private bool m_bAdjustClipValue = false;
        /// <summary>
        /// Backs this control's IsWebResolutionAuto. The auto-resize button toggles the view
        /// model's property of the same name, not this one.
        /// </summary>
        private bool m_bIsWebResolutionAuto = false;
        /// <summary>
        /// Backs this control's dCurrentZoomLevel, with a default of 100. OnWebZoomClick reads and
        /// writes the view model's zoom level instead.
        /// </summary>
        private double m_dCurrentZoomLevel = 100;
        /// <summary>
        /// Device picker shown by OnAddWebcamClick. It is non-null only while that modal dialog is
        /// open, so OnReflashDevice can let a newly plugged device be picked automatically instead
        /// of resetting the source.
        /// </summary>
        private DeviceSelectWindow webcamListWnd = null;
        #endregion

        /// <summary>
        /// Define the Container of MdiChild.
        /// </summary>
        public MdiContainer Container
        {
            get
            {
                // Any exception during the walk is swallowed and leaves the cache null, so the
                // next read searches again. One example is a parent that is not a FrameworkElement
                // failing the cast.
                try
                {
                    if (null == m_Container)
                    {
                        FrameworkElement feParent = this;
                        // Walks Parent upward until it finds an element whose exact runtime type
                        // is MdiContainer; subclasses do not match. Reaching the root yields null.
                        while (null != feParent && feParent.GetType() != typeof(MdiContainer))
                            feParent = (FrameworkElement)feParent.Parent;
                        if (null != feParent)
                            this.m_Container = (MdiContainer)feParent;
                    }
                }
                catch
                {
                }

                // Once found, the container is not searched for again, so only MdiChild_Loaded can
                // replace a stale reference.
                return m_Container;
            }

            // Only MdiChild_Loaded assigns this.
            private set
            {
                m_Container = value;
            }
        }
        public MdiSettingDialog mdiSettingDialog
        {
            get
            {
                return m_mdiSettingDialog;
            }

            set
            {
                m_mdiSettingDialog = value;
            }
        }

        public bool CanResize
        {
            // Fixed by the constructor's _bCanResize argument; nothing changes it afterwards.
            get { return m_bCanResize; }
        }

        public bool bKeepRatioBak
        {
            get
            {
                return m_bKeepRatioBak;
            }

            set
            {
                m_bKeepRatioBak = value;
            }
        }
        /// <summary>
        /// Define the view model of a MDI (Multiple-Document Interface) child window.
        /// </summary>
        public CPIPOverlayViewModel ViewModel
        {
            get
            {
                return m_vmPIPOverlay;
            }
            // Replacing the view model here does not touch DataContext. The
            // RecoverClipEventHandler subscription made in the constructor also stays on the old
            // instance.
            set
            {
                m_vmPIPOverlay = value;
            }
        }
        /// <summary>
        /// Define the PIP type.
        /// </summary>
        public PIP_TYPE PIPType
        {
            get
            {
                // Reports UNKNOWN when no view model is attached, so type checks elsewhere fall
                // through as they would for an unrecognised source.
                PIP_TYPE value = PIP_TYPE.UNKNOWN;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.PIPType;
                }

                return value;
            }
        }
        /// <summary>
        /// Define the order of internal list.
        /// </summary>
        public int OrderIdx
        {
            get
            {
                // Position of this child in the manager's scene template list. It reads 0 without
                // a view model, which addresses the first template child.
                int value = 0;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.OrderIdx;
                }

                return value;
            }
            set
            {
                // Writes are dropped when there is no view model.
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.OrderIdx = value;
                }
            }
        }
        /// <summary>
        /// Define the title of this PIP.
        /// </summary>
        public string MdiChildName
        {
            get
            {
                // Empty string when no view model is set.
                string value = string.Empty;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.GetMdiChildName();
                }

                return value;
            }
        }


        public string MdiCustomName
        {
            get
            {

                // Looks up the active scene template child at OrderIdx through the PIP manager on
                // every read and dereferences the result directly, so a valid entry must exist for
                // that index. ForceToFocusOrReleaseSourceList matches source-list titles against
                // this value.
                MODEL.CSceneTemplateChild child = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplateChild(this.OrderIdx);

                return child.CustomName;
            }
            set
            {
                // Writes go straight to the same scene template child; nothing here refreshes the
                // UI.
                MODEL.CSceneTemplateChild child = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplateChild(this.OrderIdx);

                child.CustomName = value;
            }
        }
        /// <summary>
        /// Define the device display name of this PIP.
        /// </summary>
        public string DeviceDisplayName
        {
            get
            {
                // Empty string without a view model. Callers use this name as the device key for
                // registry, feature and event lookups.
                string value = string.Empty;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.DeviceDisplayName;
                }
                // Each read also calls RefreshPtz on the view model, so this getter has a side
                // effect. It is read in the constructor, in Dispose, in the FPS and temperature
                // handlers and in many other places.
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.RefreshPtz();
                }
                return value;
            }
            
        }
        /// <summary>
        /// Define the device name of this PIP.
        /// </summary>
        public string DeviceName
        {
            get
            {
                // For media video sources this holds the file path, which ShowNoneIcon checks with
                // File.Exists.
                string value = string.Empty;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.DeviceName;
                }

                return value;
            }
        }
        /// <summary>
        /// Define the path value of an image.
        /// </summary>
        public string ImgPath
        {
            get
            {
                // For photo sources, ShowNoneIcon replaces a path that no longer exists with the
                // manager's photo folder.
                string value = string.Empty;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.ImgPath;
                }

                return value;
            }

            set
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.ImgPath = value;
                }
            }
        }
        /// <summary>
        /// Define the window opacity of this PIP.
        /// </summary>
        public int WinOpacity
        {
            get
            {
                int value = 0;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.WinOpacity;
                }

                return value;
            }

            set
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.WinOpacity = value;
                }
            }
        }
        /// <summary>
        /// Define the window location is fixed or not.
        /// </summary>
        public bool KeepPosition
        {
            get
            {
                // While true, OnThumbMoveDragDelta ignores move drags; arrow keys still move the
                // window.
                bool value = false;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.KeepPosition;
                }

                return value;
            }

            set
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.KeepPosition = value;
                }
            }
        }
        /// <summary>
        /// Define the window/image ratio is fixed or not.
        /// </summary>
        public bool KeepRatio
        {
            get
            {
                // Read on each call by the resize helpers and by worker_RunWorkerCompleted. The
                // Shift key handlers change it temporarily and restore it from m_bKeepRatioBak.
                bool value = false;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.KeepRatio;
                }

                return value;
            }

            set
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.KeepRatio = value;
                }
            }
        }

        /// <summary>
        /// Define the window refresh is treated as this PIP is the top child in MDI.
        /// </summary>
        public bool Refresh
        {
            get
            {
                // Has two roles. IsReadyToInitial copies it into m_bForceFocus, and
                // OnUpdateSlaveInfo fits the window to a new signal's size only while it is true.
                bool value = false;

                if (this.m_vmPIPOverlay != null)
                {
                    value = this.m_vmPIPOverlay.Refresh;
                }

                return value;
            }

            set
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.Refresh = value;
                }
            }
        }
        /// <summary>
        /// Define the window height of this PIP.
        /// </summary>
        public new double Height
        {
            get
            {
                // Hides FrameworkElement.Height with the view model's WinHeight, so code that
                // holds this control as a FrameworkElement sees the layout height instead. Returns
                // 0 without a view model.
                return (this.m_vmPIPOverlay == null) ? 0 : this.m_vmPIPOverlay.WinHeight;
            }

            set
            {
                // Zero or negative values are ignored, as are writes when there is no view model,
                // so the height can never be set to 0 here.
                if (null == this.m_vmPIPOverlay || value <= 0)
                    return;
                this.m_vmPIPOverlay.WinHeight = value;
            }
        }
        /// <summary>
        /// Define the window width of this PIP.
        /// </summary>
        public new double Width
        {
            get
            {
                // Same hiding and fallback rules as Height, backed by WinWidth.
                return (this.m_vmPIPOverlay == null) ? 0 : this.m_vmPIPOverlay.WinWidth;
            }

            set
            {
                if (null == this.m_vmPIPOverlay || value <= 0)
                    return;
                this.m_vmPIPOverlay.WinWidth = value;
            }
        }
        /// <summary>
        /// Define the window location of this PIP.
        /// </summary>
        public Point Position
        {
            get
            {
                // Top-left corner in container coordinates, taken from WinLeft and WinTop; (0,0)
                // without a view model.
                return (null == this.m_vmPIPOverlay) ? new Point(0, 0) : new Point(this.m_vmPIPOverlay.WinLeft, this.m_vmPIPOverlay.WinTop);
            }

            set
            {
                // Both coordinates are written separately, each through the view model's own
                // setter.
                if (null == this.m_vmPIPOverlay)
                    return;
                this.m_vmPIPOverlay.WinLeft = value.X;
                this.m_vmPIPOverlay.WinTop = value.Y;
            }
        }
        /// <summary>
        /// Define the playback setting which refers to CPIPPlaybackSetting.
        /// </summary>
        public CPIPPlaybackSetting PlaybackSetting
        {
            get
            {
                // Null without a view model. IsReadyToInitial and OnAddVideoClick assign a fresh
                // instance.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.PlaybackSetting;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.PlaybackSetting = value;
                }
            }
        }
        /// <summary>
        /// Define the last clock time of playback progress bar.
        /// </summary>
        public string LastPlaybackTime
        {
            get
            {
                // OnAddVideoClick resets this to the text 00:00:00 whenever a new video is chosen.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.LastPlaybackTime;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.LastPlaybackTime = value;
                }
            }
        }
        /// <summary>
        /// Define the a text marquee setting which refers to CPIPTextMarqueeInfo.
        /// </summary>
        public CPIPTextMarqueeInfo TextMarqueeInfo
        {
            get
            {
                // IsReadyToInitial creates a fresh instance before the setting dialog opens for a
                // text marquee, and DeleteTextMarquee assigns the value to itself.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.TextMarqueeInfo;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.TextMarqueeInfo = value;
                }
            }
        }
        /// <summary>
        /// Define the web setting which refer to CPIPWebInfo.
        /// </summary>
        public CPIPWebInfo WebInfo
        {
            get
            {
                // OnUpdaetWebSizeWhenDragCompleted modifies the object and assigns it back, so
                // this setter runs with the new inner size.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.WebInfo;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.WebInfo = value;
                }
            }
        }
        /// <summary>
        /// Define the DTV setting which refer to CPIPDtvInfo.
        /// </summary>
        public CPIPDtvInfo DtvInfo
        {
            get
            {
                // IsReadyToInitial creates a fresh instance for DTV sources before the setting
                // dialog opens.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.DtvInfo;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.DtvInfo = value;
                }
            }
        }
        public bool bAdjustClipValue
        {
            get
            {
                return m_bAdjustClipValue;
            }

            set
            {
                m_bAdjustClipValue = value;
            }
        }
        public CPIPMirrorClipInfo MirrorClipInfo
        {
            get
            {
                // Clip edges and mirror status in video-processor orientation. PresetClipRect
                // writes the fields in place, while SetMirrorClipInfoToProcessorFromClipRect swaps
                // in a new object so this setter runs. It is null without a view model, and the
                // clip helpers dereference it directly.
                return (null == this.m_vmPIPOverlay) ? null : this.m_vmPIPOverlay.MirrorClipInfo;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.MirrorClipInfo = value;
                }
            }
        }

        /// <summary>
        /// Handler for the view model's RecoverClipEventHandler. It builds a new setting dialog for
        /// this child, lets its view model restore the default clip, then recomputes the keep-ratio
        /// state. Any exception is swallowed, so steps after a failing one are skipped.
        /// </summary>
        private void RecoveryClipDefault(object sender, EventArgs e)
        {
            try
            {
                m_mdiSettingDialog = new MdiSettingDialog(this);
                m_mdiSettingDialog.SettingViewModel.RecoveryClipForDefault();

                if (m_mdiSettingDialog != null && m_mdiSettingDialog.SettingViewModel != null)
                {
                    m_mdiSettingDialog.SettingViewModel.UpdateCurrentKeepRatioValue();

                }
            }
            catch (Exception)
            {

            }
        }
        public bool IsSetClip
        {
            get
            {
                // Reports false while clipping is disabled on the view model, whatever the stored
                // flag says, so clip drags need both to be set.
                if (null == this.m_vmPIPOverlay || !this.m_vmPIPOverlay.bIsEnableClip)
                {
                    return false;
                }
                return this.m_vmPIPOverlay.IsSetClip;
            }

            set
            {
                if (null != this.m_vmPIPOverlay)
                {
                    this.m_vmPIPOverlay.IsSetClip = value;
                }
            }

        }

        public AVER_CLIP_DIRECTION IsSetClipDirection
        {
            // Last edge or corner the pointer entered, decoded from the thumb name in
            // OnThumbMouseEnter. ChangeCursor uses it to pick which view model cursor to clear.
            get;
            set;

        }

        public double dCurrentZoomLevel
        {
            get
            {
                return m_dCurrentZoomLevel;
            }

            set
            {
                m_dCurrentZoomLevel = value;
            }
        }

        public bool IsWebResolutionAuto
        {
            get
            {
                return m_bIsWebResolutionAuto;
            }

            set
            {
                m_bIsWebResolutionAuto = value;
            }
        }

        public string strSelectedDeviceName
        {
            get
            {
                // Device name passed to the constructor, stored for callers.
                return m_strSelectedDeviceName;
            }

            set
            {
                m_strSelectedDeviceName = value;
            }
        }
        #region MdiChild constructors
        string m_strSelectedDeviceName = "";
        /// <summary>
        /// The source type and name are used only when a new view model has to be created. When
        /// PipOverlayViewModel is supplied, those two arguments are ignored and the existing model
        /// is reattached to its preview.
        /// </summary>
        public MdiChild(PIP_TYPE _ePIPType, string _strChildName, bool _bCanResize = true, CPIPOverlayViewModel PipOverlayViewModel = null, string strDeviceName = "")
            : base()
        {
            
            try
            {
                // The path is relative, so it resolves against the process working directory. On
                // failure the error is logged and construction continues without the custom
                // cursor.
                using (System.IO.FileStream fs = new System.IO.FileStream(@"RESOURCE/IMAGE/CURSORS/cur_catch.cur", System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    this.m_customCursor = new System.Windows.Input.Cursor(fs);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("Exception : {0}", ex.Message);
            }

            // load MdiChild.xaml
            this.InitializeComponent();
            // InitializeComponent has to run before this point because ShowNoneIcon below touches
            // named XAML elements such as _iconArea and _border.
            this.m_bCanResize = _bCanResize;
            this.strSelectedDeviceName = strDeviceName;
            // prepare binding
            if (null == PipOverlayViewModel)
            {
                // A new source gets its own stream ID from the global generator. Web key and mouse
                // forwarding and DTV cleanup identify the stream by this ID.
                this.m_vmPIPOverlay = new CPIPOverlayViewModel(_ePIPType, _strChildName);
                this.m_vmPIPOverlay.StreamID = CRecMain.Singleton.objCStreamIdManager.GenerateStreamID();
            }
            else
            {
                // An adopted view model keeps its stream ID and is reattached to its existing
                // preview instead of starting a new one.
                this.m_vmPIPOverlay = PipOverlayViewModel;
                this.m_vmPIPOverlay.RecoverPreviewFromPip();
            }

            // All XAML bindings resolve against the view model, not against this control's wrapper
            // properties.
            this.DataContext = this.m_vmPIPOverlay;
            this.MinHeight = MinimizedHeight;
            this.MinWidth = MinimizedWidth;

            // register events
            RegEvent();

            //show none
            ShowNoneIcon();
            CPIPOverlayViewModel vm = this.DataContext as CPIPOverlayViewModel;
            if (vm == null)
            {
                return;
            }
            // Lets the view model ask this control to restore the default clip; only this
            // instance's model is subscribed.
            vm.RecoverClipEventHandler += RecoveryClipDefault;
            // Resets the stored PTZ parameters for this device to zero. Reading DeviceDisplayName
            // here also triggers RefreshPtz.
            CRecMain.Singleton.SetPtzParameter(DeviceDisplayName, 0, 0, 0);
        }

        /// <summary>
        /// Re-applies the stored mirror status and clip rectangle to a device source. Returns true
        /// when either differs from the neutral state, which tells OnUpdateSlaveInfo not to fit the
        /// window to the raw source size.
        /// </summary>
        public bool PresetMirrorClipStatuts()
        {
            bool bNeedRefresh = false;

            // Nothing is applied until the input resolution is known; OnUpdateSlaveInfo sets
            // InputSrcWidth and InputSrcHeight before calling this.
            if (m_vmPIPOverlay.InputSrcWidth == 0 || m_vmPIPOverlay.InputSrcHeight == 0)
            {
                return false;
            }
            // The mirror status comes from the slave info record and is cast through int to the
            // mirror enum.
            AVER_VIDEO_MIRROR_STATUS eMirrorStatus = (AVER_VIDEO_MIRROR_STATUS)(int)GetMdiChildInfo().stVideoMirrorStatus.unMirrorStatus;

            PresetMirrorStatus(eMirrorStatus);

            if (AVER_VIDEO_MIRROR_STATUS.VD_MIRROR_NORMAL != eMirrorStatus)
            {
                bNeedRefresh = true;
            }

            
            // Combined with |= so that a non-normal mirror status keeps the result true even when
            // no clip is set.
            bool bIsSetClip = PresetClipRect(m_vmPIPOverlay.InputSrcWidth, m_vmPIPOverlay.InputSrcHeight);
            bNeedRefresh |= bIsSetClip;
            return bNeedRefresh;
        }

        /// <summary>
        /// Restores the face beauty filter setting of device and webcam sources.
        /// </summary>
        public void PresetFaceBeautyStatus()
        {
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] +");
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] +2");
            // Only device and webcam sources carry face beauty settings; other types return with
            // nothing applied.
            if ((PIP_TYPE.AVER_DEVICE != this.PIPType) && (PIP_TYPE.OTHER_DEVICE != this.PIPType) && (PIP_TYPE.WEBCAM != this.PIPType))
            {
                return;
            }
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] Enter");
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] DisplayName = {0}",this.ViewModel.DeviceDisplayName);
            // The enable flag is stored as an unsigned value in the webcam registry section, where
            // any non-zero value means on.
            bool enable = System.Convert.ToBoolean( CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<uint>((this.ViewModel.DeviceDisplayName),REG_WEBCAMINFO_ATTRIBUTE.FILTER_ENABLE));
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] enalbe = {0}", enable);
            uint unSmoothLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<uint>((this.ViewModel.DeviceDisplayName), REG_WEBCAMINFO_ATTRIBUTE.FILTER_SMOOTH_LEVEL);
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] unSmoothLevel = {0}", unSmoothLevel);
            uint unWhitenLevel = CRegistryManager.Singleton.RegWebcamInfo.GetRegDeviceInfo<uint>((this.ViewModel.DeviceDisplayName), REG_WEBCAMINFO_ATTRIBUTE.FILTER_WHITEN_LEVEL);
            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] unWhitenLevel = {0}", unWhitenLevel);
            // The filter is set twice with the same enable flag: once with index 1 and the
            // smoothing level, once with index 2 and the whitening level.
            CControllayer.Singleton.EnableFaceBeautyFilter(this.ViewModel.DeviceDisplayName, enable, 1, unSmoothLevel);
            CControllayer.Singleton.EnableFaceBeautyFilter(this.ViewModel.DeviceDisplayName, enable, 2, unWhitenLevel);

            InfoTracker.CAVerDebug.Log("[PresetFaceBeautyStatus] Leave");
        }

        /// <summary>
        /// Initialize the window ViewModel.
        /// </summary>
        public void Initialize(bool _bForce = false)
        {
            // The work runs on a separate background thread so that refreshing device parameters
            // and starting the preview do not block the caller. IsBackground keeps that thread
            // from holding the process open.
            ParameterizedThreadStart threadProc = new ParameterizedThreadStart((object o) => {
                // set ViewModel
                if (m_vmPIPOverlay != null)
                {
                    this.m_bKeepRatioBak = m_vmPIPOverlay.KeepRatio;
                    m_vmPIPOverlay.MergeVideo = true;
                    m_vmPIPOverlay.ImgEnableMix = true;
                    m_vmPIPOverlay.TextEnableMix = true;
                    m_vmPIPOverlay.DtvEnableMix = true;
                    m_vmPIPOverlay.WebEnableMix = true;
                    m_vmPIPOverlay.RefreshPtz();
                    m_vmPIPOverlay.IsSupportPtzLaunch = false;
                    
                    // Before MdiChild_Loaded has run, or when forced, the device parameters are
                    // refreshed and the preview graph is started. Otherwise only mirror and clip
                    // are re-applied and the child info pushed.
                    if (!m_bIsInitialized || _bForce)
                    {
                        // videoCaptureSetting
                        m_vmPIPOverlay.RefreshDeviceParameters();

                        // start preview video capture graph
                        m_vmPIPOverlay.StartPreview();
                    }
                    else
                    {
                        this.PresetMirrorClipStatuts();
                        this.UpdateMdiChild();
                    }
                }
                return;
            });
            // Each call starts a new thread and nothing waits for it, so Initialize returns before
            // the preview has started.
            Thread t = new Thread(threadProc) { IsBackground = true, Name = "PIPOverlay.StartPreview" };
            t.Start();
        }

        /// <summary>
        /// Same view model setup as Initialize, but synchronous. It never starts the preview or
        /// re-applies mirror and clip.
        /// </summary>
        public void InitializeForUvcTest()
        {
            // set ViewModel
            if (m_vmPIPOverlay != null)
            {
                this.m_bKeepRatioBak = m_vmPIPOverlay.KeepRatio;
                m_vmPIPOverlay.MergeVideo = true;
                m_vmPIPOverlay.ImgEnableMix = true;
                m_vmPIPOverlay.TextEnableMix = true;
                m_vmPIPOverlay.DtvEnableMix = true;
                m_vmPIPOverlay.WebEnableMix = true;
                m_vmPIPOverlay.RefreshPtz();
                m_vmPIPOverlay.IsSupportPtzLaunch = false;

                if (!m_bIsInitialized)
                {
                    // videoCaptureSetting
                    m_vmPIPOverlay.RefreshDeviceParameters();
                }
            }
        }

        /// <summary>
        /// Returns whether the child can be initialized now. Media video and every type not listed
        /// are ready immediately; text marquee, web and DTV sources first need their setting dialog
        /// confirmed.
        /// </summary>
        public bool IsReadyToInitial()
        {
            bool bReady = false;
            
            // Captured before the dialog can clear Refresh, so the first GotFocus after creation
            // still shows the chrome.
            m_bForceFocus = this.Refresh;
            switch (this.PIPType)
            {
                // Media video needs no dialog; a new playback setting replaces any earlier one.
                case PIP_TYPE.MEDIA_VIDEO:
                {
                    this.PlaybackSetting = new CPIPPlaybackSetting();
                    bReady = true;
                }
                break;
                case PIP_TYPE.TEXT_MARQUEE:
                {
                    this.TextMarqueeInfo = new CPIPTextMarqueeInfo();
                }
                break;
                case PIP_TYPE.WEB_BROSWER:
                {
                    this.WebInfo = new CPIPWebInfo();
                }
                break;
                case PIP_TYPE.DTV_CAPTURE:
                {
                    this.DtvInfo = new CPIPDtvInfo();
                }
                break;
                default:
                {
                    bReady = true;
                }
                break;
            }

            // The dialog is owned by the main window and shown modally, so the code below runs
            // only after the user closes it.
            if (!bReady)
            {
                this.m_mdiSettingDialog = new MdiSettingDialog(this);
                this.m_mdiSettingDialog.Owner = System.Windows.Application.Current.MainWindow;
                this.m_mdiSettingDialog.Focus();

                // show dialog
                
                if (false == this.m_mdiSettingDialog.ShowDialog())
                {
                    // A dialog result of false removes this child's scene template entry, and the
                    // method returns false.
                    CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(this.OrderIdx);
                }
                else
                {
                    // On confirmation Refresh is cleared, and a text marquee window is resized to
                    // fit its text.
                    this.Refresh = false;
                    bReady = true;
                    if (PIP_TYPE.TEXT_MARQUEE == this.PIPType)
                    {
                        this.ViewModel.FitTextMarqueeWidth();
                    }
                }  
            }

            return bReady;
        }
        #endregion

        #region MdiChild Dispose
        /// <summary>
        /// Dispose is required.
        /// </summary>
        public void Dispose()
        {
			// The overlay feature flag decides what happens to the view model. With overlay
			// support it is disposed and dropped; without it, it is only detached from the preview
			// and stays referenced.
			bool _bSupportOverlay = (bool) CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(this.DeviceDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_OVERLAY);
            if (_bSupportOverlay == true)
            {
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.Dispose();
                    this.m_vmPIPOverlay = null;
                }
            }
            else
            {
                
                if (this.m_vmPIPOverlay != null)
                {
                    this.m_vmPIPOverlay.RemovePreviewFromPip();
                }
            }

            // The cursor is released and the two stroke collections are frozen and dropped.
            // Setting the fields to null makes these steps no-ops on a repeated call.
            if (null != m_customCursor)
            {
                m_customCursor.Dispose();
                m_customCursor = null;
            }

            if (null != m_dcStrokeArray)
            {
                m_dcStrokeArray.Freeze();
                m_dcStrokeArray = null;
            }
            if (null != m_dcStrokeDashArray)
            {
                m_dcStrokeDashArray.Freeze();
                m_dcStrokeDashArray = null;
            }

        }
        #endregion        
        #region MdiChild Events
        /// <summary>
        /// Occurs when MdiChild.Loaded routed event.
        /// </summary>
        private void MdiChild_Loaded(object sender, RoutedEventArgs e)
        {
            // During a display change the display-change handling does this work, so Loaded does
            // nothing then.
            if (CRecMain.Singleton.DisplayChangeEvent == true)
            {
                // if display change, don't drag event,display change event do it.
                return;
            }


            // Same upward search as the Container getter, done eagerly so the cache is current
            // even after the control has been re-parented.
            FrameworkElement feParent = this;

            // backward search for the parent node of the type of MdiContainer
            while (null != feParent && feParent.GetType() != typeof(MdiContainer))
                feParent = (FrameworkElement)feParent.Parent;

            // set the parent node as the search result
            if (null != feParent)
                this.Container = (MdiContainer)feParent;

            // flag for it's Loaded event has been called
            m_bIsInitialized = true;

            // if the parent has been assigned and this is the top child, take the focus when forced
            if (null != this.Container)
            {
                if (this.Container.IsTopChild(this) && m_bForceFocus)
                    this.Focus();
            }

            // Subscribes the DoWork and completion handlers of both workers. The drag handlers
            // start these workers, so this must happen before any resize or clip drag is
            // processed.
            worker_Init();
            workerClip_Init();
        }

        /// <summary>
        /// Occurs when MdiChild.Unloaded routed event.
        /// </summary>
        private void MdiChild_Unloaded(object sender, RoutedEventArgs e)
        {
            // Skipped during a display change, like Loaded. Otherwise events are unsubscribed
            // first, then DataContext is cleared, then Dispose runs.
            if (CRecMain.Singleton.DisplayChangeEvent == true)
            {
                // if display change, don't drag event,display change event do it.
                return;
            }

            // unregister events
            UnRegEvent();

            // clear the DataContext
            this.DataContext = null;
            // dispose the view model
            Dispose();
        }
        /// <summary>
        /// Occurs when MdiChild.GotFocus routed event.
        /// </summary>
        private void MdiChild_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus that arrives before Loaded is ignored.
            if (!m_bIsInitialized) return;
            // The chrome is shown only when focus comes with the pointer over the control or one
            // of its toolbars, or when focus was forced. Other focus changes leave the chrome as
            // it was.
            if ((this.IsMouseOver) || (this._toolbar.IsMouseOver) || (this._toolbarAudio.IsMouseOver) || m_bForceFocus)
            {
                ShowBorder(true, true);
                ShowToolBar(true);
                ShowPtzStartBtnToolBar(true);
                // Selects the matching entry in the scene source list and marks this child as the
                // active template child, keeping both views in step.
                this.ForceToFocusOrReleaseSourceList(true);
                if (ViewModel != null)
                {
                    CRecMain.Singleton.ManagerPIP.SetActiveSceneTemplateChildIndex(this.ViewModel.OrderIdx);
                }


                // The force flag applies to a single focus event.
                m_bForceFocus = false;

            }
        }

        /// <summary>
        /// Selects the scene source list entry whose title equals MdiCustomName, or deselects it
        /// when bIsFocus is false. Selection takes the first matching title. Deselection clears the
        /// selection only if it points at this child's title, leaving another child's selection
        /// alone. An empty or missing list does nothing.
        /// </summary>
        private void ForceToFocusOrReleaseSourceList(bool bIsFocus = true)
        {
            if (CRecMain.Singleton.vmSceneSourceViewModel != null && CRecMain.Singleton.vmSceneSourceViewModel.oSourceList != null && CRecMain.Singleton.vmSceneSourceViewModel.oSourceList.Count > 0)
            {
                if (bIsFocus)
                {
                    for (int i = 0; i < CRecMain.Singleton.vmSceneSourceViewModel.oSourceList.Count; i++)
                    {
                        if (CRecMain.Singleton.vmSceneSourceViewModel.oSourceList[i] != null)
                        {
                            if (CRecMain.Singleton.vmSceneSourceViewModel.oSourceList[i].strTitleName.Equals(this.MdiCustomName))
                            {
                                CAVerDebug.Log("Focus :" + this.MdiCustomName);
                                CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected = CRecMain.Singleton.vmSceneSourceViewModel.oSourceList[i];
                                break;
                            }
                        }
                    }
                }
                else
                {
                    if (CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected != null)
                    {
                        if (CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected.strTitleName.Equals(this.MdiCustomName))
                        {
                            CAVerDebug.Log("Release :" + this.MdiCustomName);
                            CRecMain.Singleton.vmSceneSourceViewModel.oSourceListUnitSelected = null;
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Runs the LostFocus handler directly. That handler does not read its arguments, so the
        /// nulls passed are never touched.
        /// </summary>
        public void ForceToLostFocus()
        {
            MdiChild_LostFocus(null, null);
        }
        /// <summary>
        /// Occurs when MdiChild.LostFocus routed event.
        /// </summary>
        private void MdiChild_LostFocus(object sender, RoutedEventArgs e)
        {
            // The chrome stays visible while the pointer is on the audio toolbar, so clicking into
            // that toolbar does not close it.
            if (this._toolbarAudio.IsMouseOver)
            {
                return;
            }
            ShowBorder(false, true);
            ShowToolBar(false);
            ShowPtzStartBtnToolBar(false);
        }
        /// <summary>
        /// Does nothing before Loaded. Otherwise it sets the force flag so the resulting GotFocus
        /// shows the chrome regardless of the pointer position.
        /// </summary>
        public void ForceToSetFocus()
        {
            if (!m_bIsInitialized) return;
            m_bForceFocus = true;
            this.Focus();
        }
        /// <summary>
        /// Occurs when Mouse enter.
        /// </summary>
        private void OnWindowMouseEnter(object sender, MouseEventArgs e)
        {
            // Hover shows the border without the forced active colour; the toolbar itself appears
            // only on focus.
            ShowBorder(true, false);
            // issue fix: pressed mouse left button to drag one PiP then move into another PiP,
            // both 2 PiPs will be revised position.
            try
            {
                // If the pointer enters with the left button already down and no element holds the
                // capture, a synthetic left-button-down is raised on the sender so this child
                // takes over the press. A sender that is not an MdiChild ends in an exception,
                // which is logged.
                if (e.LeftButton == MouseButtonState.Pressed && e.MouseDevice.Captured == null)
                {
                    MouseButtonEventArgs EArg = new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, MouseButton.Left);
                    EArg.RoutedEvent = MouseLeftButtonDownEvent;
                    MdiChild child = sender as MdiChild;
                    child.RaiseEvent(EArg);
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: {0}", ex);
            }
        }
        /// <summary>
        /// Occurs when Mouse leave.
        /// </summary>
        private void OnWindowMouseLeave(object sender, MouseEventArgs e)
        {
            // The border stays visible while the control has focus or either toolbar popup is
            // open.
            if (!this.IsFocused && !this._toolbar.IsOpen && !this._toolbarAudio.IsOpen)
            {
                ShowBorder(false, false);
            }
        }

        /// <summary>
        /// Forwards the raw key or text event object to the web source identified by this child's
        /// stream ID. Only web browser children with a live web object and a non-null argument
        /// forward anything.
        /// </summary>
        private void WebKeyIn(object arg, EMBWEB.WebKeyInType eWebKeyInType)
        {
            if (this.ViewModel != null && this.ViewModel.PIPType == PIP_TYPE.WEB_BROSWER)
            {
                if (CRecMain.Singleton.webObject != null)
                {
                    if (arg != null)
                    {
                        CRecMain.Singleton.webObject.SendKeyBoardEvent(this.ViewModel.StreamID, arg, eWebKeyInType);
                    }
                }                
            }
        }
        /// <summary>
        /// Occurs when preview text input.
        /// </summary>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed characters reach the page as key presses, separately from the key down and key
            // up events.
            if (this.ViewModel != null && this.ViewModel.PIPType == PIP_TYPE.WEB_BROSWER)
            {
                if (CRecMain.Singleton.webObject != null)
                {
                    WebKeyIn(e, EMBWEB.WebKeyInType.WebKeyPress);
                }
            }
        }
        /// <summary>
        /// Occurs when preview key down.
        /// </summary>
        private void OnWindowPreviewKeyDown(object sender, KeyEventArgs e)
        {
            
            
            //If container is null, then don't allow to move this window.
            if (this.Container == null)
                return;

            // Without a container the handler returns before anything is forwarded or moved. Web
            // sources receive every key down, including arrows, before the arrow handling below
            // moves the window.
            if (this.ViewModel != null && this.ViewModel.PIPType == PIP_TYPE.WEB_BROSWER)
            {
                if (CRecMain.Singleton.webObject != null)
                {
                    WebKeyIn(e, EMBWEB.WebKeyInType.WebKeyDown);
                }
            }


            // Only Alt on its own enters clip hotkey mode, because the modifier match is exact.
            // Any other modifier state runs the switch below instead.
            if (e.KeyboardDevice.Modifiers == System.Windows.Input.ModifierKeys.Alt)
            {
                this.ViewModel.UsingSetClipHotkey = true;
                this.IsSetClip = true;
            }
            else
            {
                switch (e.Key)
                {
                    case Key.Up:
                        // Each arrow key moves the window by one unit. Container.InvalidateSize
                        // turns the proposed rectangle into the position actually stored. Handled
                        // stops the arrow from also moving keyboard focus.
                        this.Position = this.Container.InvalidateSize(new Rect(new Point(this.Position.X, this.Position.Y - 1), new Size(this.Width, this.Height)), true);
                        this.UpdateMdiChild();

                        e.Handled = true;
                        break;

                    case Key.Down:
                        this.Position = this.Container.InvalidateSize(new Rect(new Point(this.Position.X, this.Position.Y + 1), new Size(this.Width, this.Height)), true);
                        this.UpdateMdiChild();

                        e.Handled = true;
                        break;

                    case Key.Right:
                        this.Position = this.Container.InvalidateSize(new Rect(new Point(this.Position.X + 1, this.Position.Y), new Size(this.Width, this.Height)), true);
                        this.UpdateMdiChild();

                        e.Handled = true;
                        break;

                    case Key.Left:
                        this.Position = this.Container.InvalidateSize(new Rect(new Point(this.Position.X - 1, this.Position.Y), new Size(this.Width, this.Height)), true);
                        this.UpdateMdiChild();

                        e.Handled = true;
                        break;
                    // While Shift is held, KeepRatio is the inverse of the saved setting, so a
                    // free-ratio window resizes proportionally and a locked one resizes freely.
                    // Key repeat keeps writing the same value.
                    case Key.LeftShift:
                    case Key.RightShift:
                        {
                            this.KeepRatio = (!this.m_bKeepRatioBak);
                        }
                        break;
                    default:
                        break;
                }
            }

            
        }
        /// <summary>
        /// Occurs when preview key up.
        /// </summary>
        private void OnWindowPreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Any key release leaves clip hotkey mode, not only releasing Alt.
            this.ViewModel.UsingSetClipHotkey = false;
            this.IsSetClip = false;
            // SPI_SETCURSORS: reload the system cursors
            Win32Api.SystemParametersInfo(0x0057, 0, IntPtr.Zero, 2);
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                    {
                        // Releasing Shift restores the saved ratio setting.
                        this.KeepRatio = m_bKeepRatioBak;
                    }
                    break;
                default:
                    break;
            }


            if (this.ViewModel != null && this.ViewModel.PIPType == PIP_TYPE.WEB_BROSWER)
            {
                if (CRecMain.Singleton.webObject != null)
                {
                    WebKeyIn(e, EMBWEB.WebKeyInType.WebKeyUp);
                }
            }
        }
        #endregion

        #region MdiChild Events (Register / Unregister)

        /// <summary>
        /// Called once per instance, from the constructor. UnRegEvent removes the same method
        /// groups, and delegates built from the same instance method compare equal, so the removal
        /// matches.
        /// </summary>
        private void RegEvent()
        {
            // reflash the device of pip mode
            CRecMain.Singleton.MgrAPEvent.RegEvent(AP_EVENT_ID.REFLASH_PIPMODE_DEVICE, this.OnReflashDevice);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.SLAVE_INFO_UPDATE, this.OnUpdateSlaveInfo);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.SIGNAL_FPS, this.OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.RegEvent(CTRL_EVENT_ID.TEMPERATURE, this.OnRefreshTemperature);
        }

        private void UnRegEvent()
        {
            CRecMain.Singleton.MgrAPEvent.UnRegEvent(AP_EVENT_ID.REFLASH_PIPMODE_DEVICE, this.OnReflashDevice);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.SLAVE_INFO_UPDATE, this.OnUpdateSlaveInfo);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.SIGNAL_FPS, this.OnRefreshFPS);
            CRecMain.Singleton.MgrGraphEvent.UnRegEvent(CTRL_EVENT_ID.TEMPERATURE, this.OnRefreshTemperature);
        }

        /// <summary>
        /// The payload is a Dictionary&lt;string, uint&gt; mapping display name to plug state. The
        /// loop keeps only the last key, so one entry per event is expected.
        /// </summary>
        private void OnReflashDevice(object sender, EventArgs e)
        {
            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, uint> dicDeviceState = (Dictionary<string, uint>)args.CtrlCode;
            string strDisplayName = string.Empty;
            foreach (string key in dicDeviceState.Keys)
            {
                strDisplayName = key;
            }
            // The handling is passed to InvokeIfNecessary, as in the other event handlers here
            // that touch the view model and UI elements.
            CRecMain.Singleton.InvokeIfNecessary(true, (Action)(() =>
            {
                if (null == this.ViewModel)
                {
                    return;
                }

                // This is a substring test, so an event whose name is contained in this child's
                // display name is treated as concerning this child.
                if (this.ViewModel.DeviceDisplayName.Contains(strDisplayName))
                {
                    PLUG_STATE eState = (PLUG_STATE)dicDeviceState[strDisplayName];
                    switch (eState)
                    {
                        case PLUG_STATE.PLUG_IN:
                            {
                                // While the webcam picker is open, the plug-in is handed to it for
                                // automatic selection and the source is not reset here.
                                if (null != this.webcamListWnd)
                                {
                                    this.webcamListWnd.DetectAndSelectAutomatically();
                                    break;
                                }
                                bool bIsOccupied = false;
                                // The current occupied flag is passed on to the view model's
                                // reset.
                                if (ViewModel.Model.IsDeviceOccupy == true)
                                {
                                    bIsOccupied = true;
                                }
                                CAVerDebug.Log("[Test111] PlugIn ResetPIPDevice");
                                this.ViewModel.ResetPIPDevice(strDisplayName, true, bIsOccupied);
                                ShowNoneIcon(false);
                            }
                            break;
                        case PLUG_STATE.PLUG_OUT:
                            {
                                // On unplug the child shows its no-source state, restarts the
                                // preview pipeline and closes any open setting dialog.
                                this.ViewModel.IsDeviceNotExist = true;
                                ShowNoneIcon(true);
                                this.ViewModel.StartPreview();
                                this.CloseSettingDialog();
                            }
                            break;
                        default:
                            break;
                    }
                }
            }));
        }

        public void PresetMirrorStatus(AVER_VIDEO_MIRROR_STATUS eStatus)
        {
            // Mirroring applies only to device sources; other types return unchanged.
            if ((PIP_TYPE.AVER_DEVICE != this.PIPType) && (PIP_TYPE.OTHER_DEVICE != this.PIPType))
            {
                return;
            }
            CRecMain.Singleton.SetMirrorStatus(this.DeviceDisplayName, eStatus); 
        }

        /// <summary>
        /// Checks each clip edge against the source size minus nLimitSize: top and bottom against
        /// the height, left and right against the width. Each edge is checked on its own, not as a
        /// sum. For example, with a 1920x1080 source and a limit of 100, a left clip of 1000 and a
        /// right clip of 1000 both pass.
        /// </summary>
        private bool CheckClipLegal(int nWidth, int nHeight, InfoTracker.RECT rect)
        {
            bool bIsLegal = true;
            int maxHeigth = nHeight - CRecMain.Singleton.nLimitSize;
            int maxWidth = nWidth - CRecMain.Singleton.nLimitSize;
            if (rect.Top > maxHeigth || rect.Bottom > maxHeigth || rect.Left > maxWidth || rect.Right > maxWidth)
            {
                bIsLegal = false;
            }
            return bIsLegal;

        }

        /// <summary>
        /// Loads the stored clip rectangle for a device source, tunes it to the given source size,
        /// and falls back to no clip when it is out of range. The result goes to both
        /// MirrorClipInfo and the video processor. Returns true only when a non-zero, legal clip
        /// was applied; zero sizes and non-device types return false without writing anything.
        /// </summary>
        public bool PresetClipRect(int nWidth, int nHeight)
        {
            if(nWidth == 0 || nHeight == 0)
            {
                return false;
            }

            if ((PIP_TYPE.AVER_DEVICE != this.PIPType) && (PIP_TYPE.OTHER_DEVICE != this.PIPType))
            {
                return false;
            }
            InfoTracker.RECT stClip = new InfoTracker.RECT();
            bool bSetClip = false;
            // Each edge re-reads the slave info; all four values come from the same stored mirror
            // record.
            stClip.Top = GetMdiChildInfo().stVideoMirrorStatus.nClipTop;
            stClip.Bottom = GetMdiChildInfo().stVideoMirrorStatus.nClipBottom;
            stClip.Left = GetMdiChildInfo().stVideoMirrorStatus.nClipLeft;
            stClip.Right = GetMdiChildInfo().stVideoMirrorStatus.nClipRight;

            // Tuning runs only when at least one edge is non-zero. An all-zero clip is written
            // through unchanged, with bSetClip false.
            if (0 != stClip.Top || 0 != stClip.Bottom || 0 != stClip.Left || 0 != stClip.Right)
            {
                this.m_vmPIPOverlay.TuneClipForWidth(nWidth, AVER_CLIP_DIRECTION.CLIP_RIGHT, ref stClip);
                this.m_vmPIPOverlay.TuneClipForHeight(nHeight, AVER_CLIP_DIRECTION.CLIP_BOTTOM, ref stClip);
                bSetClip = true;
            }
            // An out-of-range edge clears all four edges rather than trimming just that one.
            if (CheckClipLegal(nWidth, nHeight, stClip) == false)
            {
                stClip.Top = 0;
                stClip.Bottom = 0;
                stClip.Left = 0;
                stClip.Right = 0;
                bSetClip = false;
            }
            // MirrorClipInfo is changed field by field, so its setter does not run.
            // SetVideoClipRect then sends the rectangle with the current mirror status.
            this.MirrorClipInfo.nClipTop = stClip.Top;
            this.MirrorClipInfo.nClipBottom = stClip.Bottom;
            this.MirrorClipInfo.nClipLeft = stClip.Left;
            this.MirrorClipInfo.nClipRight = stClip.Right;
            this.m_vmPIPOverlay.SetVideoClipRect(stClip, this.MirrorClipInfo.eStatus, ref this.m_recClipForPrcs);

            return bSetClip;
        }
        /// <summary>
        /// Set slave width and height info from DirectShow Graph. 
        /// </summary>
        /// <param name="sender">UvcRecorder</param>
        /// <param name="e">CTRL_CODE</param>
        private void OnUpdateSlaveInfo(object sender, EventArgs e)
        {
            // Two payload shapes arrive on this event. A Dictionary<string, uint> is a plug or
            // occupancy state and is handed to OnGraphInfo; anything else is treated as a
            // Dictionary<string, VIDEO_INFO> of signal information.
            CtrlArgs args = (CtrlArgs)e;
            /* use to update video during hotplug fast */
            if (args.CtrlCode.GetType().Equals(typeof(Dictionary<string, uint>)))
            {
                /* uint   value : 0 = PIPMode detect unplug ; 1 = PIPMode detect plug */
                OnGraphInfo(sender, e);
                return;
            }

            #region Deal with Device signal information on the thead to avoid to block
            // Only the last key is used, as in OnReflashDevice.
            Dictionary<string, VIDEO_INFO> dicSignalInfo = (Dictionary<string, VIDEO_INFO>)args.CtrlCode;
            string strDisplayName = string.Empty;
            foreach (string key in dicSignalInfo.Keys)
            {
                strDisplayName = key;
            }
            try
            {
                CRecMain.Singleton.InvokeIfNecessary(true, (Action)(() =>
                {
                    try
                    {
                        // The target child is looked up by display name through the manager rather
                        // than taken from this instance. Every live child subscribes, so one event
                        // runs this block once per child, each time on the same target.
                        MdiChild ActiveMdiChild = CRecMain.Singleton.ManagerPIP.GetMdiChild(strDisplayName);
                        if (ActiveMdiChild == null || ActiveMdiChild.ViewModel == null)
                            return;
                        //Retrieve signal information.
                        ActiveMdiChild.ViewModel.IsDeviceOccupy = false;
                        ActiveMdiChild.ShowNoneIcon(false);
                        VIDEO_INFO signalInfo = dicSignalInfo[strDisplayName];
                        // Signals smaller than 24x24 are ignored, leaving the input size and the
                        // window unchanged.
                        if (signalInfo.lWidth >= MdiChild.MinimizedWidth && signalInfo.lHeight >= MdiChild.MinimizedHeight)
                        {
                            ActiveMdiChild.ViewModel.IsUpdateSlaveInfo = true;

                            // For devices with the scaler resolution feature,
                            // GetScalerVideoResoltuion supplies the input size. If that call
                            // fails, the raw signal size is used, as for other devices.
                            bool bSupportScalerResolution = (bool)CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(ActiveMdiChild.DeviceDisplayName, CDeviceFeatureParser.DeviceFeature.SUPPORT_SCALER_RESOLUTION_SETTING);

                            if (bSupportScalerResolution)
                            {
                                int nWidth = 0;
                                int nHeight = 0;

                                bool bSuccess = ActiveMdiChild.ViewModel.GetScalerVideoResoltuion(ActiveMdiChild.DeviceDisplayName, ref nWidth, ref nHeight);
                                if (bSuccess)
                                {
                                    ActiveMdiChild.ViewModel.InputSrcWidth = nWidth;
                                    ActiveMdiChild.ViewModel.InputSrcHeight = nHeight;
                                    InfoTracker.CAVerDebug.Log("[TestClip] GetScalerVideoResoltuion width = {0} height = {1}", nWidth, nHeight);
                                }
                                else
                                {
                                    ActiveMdiChild.ViewModel.InputSrcWidth = signalInfo.lWidth;
                                    ActiveMdiChild.ViewModel.InputSrcHeight = signalInfo.lHeight;
                                    InfoTracker.CAVerDebug.Log("[TestClip] GetScalerVideoResoltuion fail width = {0} height = {1}", signalInfo.lWidth, signalInfo.lHeight);
                                }
                            }
                            else
                            {
                                ActiveMdiChild.ViewModel.InputSrcWidth = signalInfo.lWidth;
                                ActiveMdiChild.ViewModel.InputSrcHeight = signalInfo.lHeight;

                                InfoTracker.CAVerDebug.Log("[TestClip] GetSourceResolution width = {0} height = {1}", signalInfo.lWidth, signalInfo.lHeight);
                            }

                            // Once the input size is set, stored mirror and clip are applied
                            // first. FitForSourceSize runs only when neither is active and Refresh
                            // is set; for example, a 1280x720 signal then calls it with 1280 and
                            // 720.
                            bool bNeedRefresh = ActiveMdiChild.PresetMirrorClipStatuts();
                            if (ActiveMdiChild.Refresh && !bNeedRefresh)
                            {
                                ActiveMdiChild.ViewModel.FitForSourceSize(signalInfo.lWidth, signalInfo.lHeight);
                            }
                            ActiveMdiChild.UpdateMdiChild();

                        }
                    }
                    catch (Exception ex)
                    {
                        CAVerDebug.Log("error: " + ex.Message);
                    }
                }));
            }
            catch (Exception ex)
            {
                CAVerDebug.Log("error: " + ex.Message);
            }
            #endregion
        }

        /// <summary>
        /// Handles the plug and occupancy form of SLAVE_INFO_UPDATE. Bit 0 of the state value means
        /// the device is occupied; other bits are ignored here.
        /// </summary>
        private void OnGraphInfo(object sender, EventArgs e)
        {
            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, uint> dicDeviceState = (Dictionary<string, uint>)args.CtrlCode;
            string strDisplayName = string.Empty;
            foreach (string key in dicDeviceState.Keys)
            {
                strDisplayName = key;
            }
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, (Action)(() =>
            {
                MdiChild ActiveMdiChild = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiChild(strDisplayName);
                // Unlike OnReflashDevice, the display name must match exactly.
                if (ActiveMdiChild == null || ActiveMdiChild.ViewModel == null || ActiveMdiChild.DeviceDisplayName != strDisplayName)
                    return;

                uint unDevEvent = (uint)0;
                if (dicDeviceState.ContainsKey(strDisplayName))
                    unDevEvent = dicDeviceState[strDisplayName];
                //If occupied.
                if (Convert.ToBoolean(unDevEvent & 0x01))
                {
                    // A child that is already occupied returns early, so repeated occupancy events
                    // run the teardown only once.
                    if (ActiveMdiChild.ViewModel.IsDeviceOccupy == true)
                        return;
                    // Teardown order: remove the audio mixer item, mark the device occupied, blank
                    // the video, show the no-source icon, restart the preview and close any
                    // setting dialog.
                    RECentral.CRecMain.Singleton.vmAudioMixer.DeleteItemControl(strDisplayName);
                    ActiveMdiChild.ViewModel.IsDeviceOccupy = true;
                    ActiveMdiChild.ViewModel.StartBlank();
                    ActiveMdiChild.ShowNoneIcon(true);
                    ActiveMdiChild.ViewModel.StartPreview(); //avoid bsodd 

                    ActiveMdiChild.CloseSettingDialog();
                }
            }));
        }

        /// <summary>
        /// Raised with the frame rate reported for this child's device; only this instance's
        /// subscribers are notified.
        /// </summary>
        public event EventHandler<DoubleArgs> OnFPSChanged;
        private void OnRefreshFPS(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, float> dicDeviceState = (Dictionary<string, float>)args.CtrlCode;
            string DisplayName = this.DeviceDisplayName;

            // The payload maps display names to float frame rates, and entries for other devices
            // are ignored. Nothing is raised when this child has no display name or the event has
            // no subscriber.
            if (!string.IsNullOrEmpty(DisplayName) && dicDeviceState.ContainsKey(DisplayName) && this.OnFPSChanged != null)
            {
                this.OnFPSChanged(this, new DoubleArgs(dicDeviceState[DisplayName]));
            }

        }


        /// <summary>
        /// Raised with this device's integer temperature value, under the same matching rules as
        /// the FPS event.
        /// </summary>
        public event EventHandler<int> OnTemperatureChanged;
        private void OnRefreshTemperature(object sender, EventArgs e)
        {
            CAVerDebug.Log("+");
            CtrlArgs args = (CtrlArgs)e;
            Dictionary<string, int> dicSlaveTemperature = (Dictionary<string, int>)args.CtrlCode;
            string DisplayName = this.DeviceDisplayName;

            if (!string.IsNullOrEmpty(DisplayName) && dicSlaveTemperature.ContainsKey(DisplayName) && this.OnTemperatureChanged != null)
            {
                this.OnTemperatureChanged(this, dicSlaveTemperature[DisplayName]);
            }
        }

        private double CurMdiChildRatio
        {
            get 
            {
                // Width over height of the view model window; for example, 640x360 gives about
                // 1.778. Without a view model both are 0, and the division yields NaN, which then
                // spreads through the ratio-keeping resize math.
                return this.Width / this.Height;
            }
        }
        
        /// <summary>
        /// Occurs when MdiChild.DragDelta on Thumb_AllDirection routed event.
        /// </summary>
        private void OnThumbResizeDragDelta(object sender, DragDeltaEventArgs e)
        {
            // Guards, in order: no container or view model, a PTZ drag in progress, a resize still
            // computing, resizing disabled, a clip still computing. A delta that arrives while a
            // worker is busy is dropped, not queued.
            if(Container == null || ViewModel == null)
            {
                return;
            }
            if (bIsPtzAction)
            {
                return;
            }
            if (workerResize.IsBusy)
            {
                return;
            }

            if (!this.CanResize)
            {
                return;
            }

            if (workerClip.IsBusy)
            {
                return;
            }
            // The no-source state is re-evaluated first; a child without a source cannot be
            // resized.
            ShowNoneIcon();
            if (this.ViewModel.IsNoSource)
            {
                return;
            }
            Thumb t = sender as Thumb;

            if (null == t)
                return;

            // This translated point is only logged; p is reassigned from InvalidateSize below.
            Point p = this.TranslatePoint(new Point(0, 0), this.Container);
            CAVerDebug.Log("Original window rect: X={0}, Y={1}, Right={2}, Bottom={3}", p.X, p.Y, ActualWidth, ActualHeight);
            Rect rcChild = new Rect()
            {
                X = ViewModel.WinLeft, 
                Y = ViewModel.WinTop, 
                Width = ViewModel.WinWidth, 
                Height = ViewModel.WinHeight
            };

            CAVerDebug.Log("Original source rect: X={0}, Y={1}, Width={2}, Height={3}", rcChild.X, rcChild.Y, rcChild.Width, rcChild.Height);

            // The container can also switch clip mode on, so the local flag is refreshed from it
            // on each delta.
            if (!IsSetClip)
            {
                IsSetClip = this.Container.GetIsSetClip();
            }



            ChangeCursor();

            // In crop mode only an active crop drag does anything. A delta that arrives with crop
            // enabled but no crop drag started is ignored.
            if (ViewModel.IsEnableCrop)
            {
                if (bIsCropAction == true)
                {
                    this.DragCropAction(e);
                    return;
                }
            }
            else
            {
                
                // Plain resize: the current rectangle is raised to the minimum size, its position
                // is taken from the container's InvalidateSize, and the geometry is handed to
                // workerResize. worker_RunWorkerCompleted applies the result.
                if (!IsSetClip )
                {
                    // Minimum size limitation
                    if (rcChild.Width < MinimizedWidth)
                        rcChild.Width = MinimizedWidth;
                    if (rcChild.Height < MinimizedHeight)
                        rcChild.Height = MinimizedHeight;

                    p = this.Container.InvalidateSize(rcChild, false);
                    rcChild.X = p.X;
                    rcChild.Y = p.Y;

                    CAVerDebug.Log("Adjusted source rect: X={0}, Y={1}, Width={2}, Height={3}", rcChild.X, rcChild.Y, rcChild.Width, rcChild.Height);
                    ResizeArgs args = new ResizeArgs();
                    // Thumb names carry an 11-character prefix followed by a direction suffix (N,
                    // S, W, E, NE, WS, WN or SE), which both workers switch on.
                    args.Direction = t.Name.Substring(11);
                    args.HorizontalChange = e.HorizontalChange;
                    args.VerticalChange = e.VerticalChange;
                    args.WindowRect = rcChild;
                    workerResize.RunWorkerAsync(args);
                }
                else if(PIP_TYPE.AVER_DEVICE == this.PIPType)
                {
                    ResizeArgs args = new ResizeArgs();
                    args.Direction = t.Name.Substring(11);
                    args.HorizontalChange = e.HorizontalChange;
                    args.VerticalChange = e.VerticalChange;
                    args.WindowRect = rcChild;
                    workerClip.RunWorkerAsync(args);
                }
            }
        }
        /// <summary>
        /// Builds the crop rectangle from the drag start (startX, startY) and the change. A
        /// positive change grows right or down from the start. A negative change moves the left or
        /// top edge back, stopping at 0. Example: start X 100 with change -150 gives left 0 and
        /// width 100; start X 500 in a 640-wide window with change +200 gives width 140 after the
        /// clamp.
        /// </summary>
        public void DragCropAction(DragDeltaEventArgs e)
        {            
            ViewModel.nCropWidth = e.HorizontalChange;
            ViewModel.nCropHeight = e.VerticalChange;
            if (e.VerticalChange < 0)
            {
                ViewModel.nCropTop = ((startY + e.VerticalChange) < 0) ? 0 : (startY + e.VerticalChange);
                ViewModel.nCropHeight = Math.Abs(((startY + e.VerticalChange) < 0) ? startY : e.VerticalChange);
            }
            if (e.HorizontalChange < 0)
            {
                ViewModel.nCropLeft = ((startX + e.HorizontalChange) < 0) ? 0 : (startX + e.HorizontalChange);
                ViewModel.nCropWidth = Math.Abs(((startX + e.HorizontalChange) < 0) ? startX : e.HorizontalChange);
            }

            // The rectangle is trimmed to stay inside the window, using the left and top already
            // set.
            if (ViewModel.WinWidth < ViewModel.nCropLeft + ViewModel.nCropWidth)
            {
                ViewModel.nCropWidth = (ViewModel.WinWidth - ViewModel.nCropLeft);
            }

            if (ViewModel.WinHeight < ViewModel.nCropTop + ViewModel.nCropHeight)
            {
                ViewModel.nCropHeight = (ViewModel.WinHeight - ViewModel.nCropTop);
            }
        }
        /// <summary>
        /// Keep-ratio resize from the top-left corner. The new width comes from the horizontal
        /// change, the height follows the current ratio, and the bottom-right corner stays fixed.
        /// Both sides are limited to at least 24 and at most the host size times nMaxZoomSize.
        /// Example: 400x300 dragged by -80 becomes 480x360, with X moving left by 80 and Y up by
        /// 60.
        /// </summary>
        public void ResizeLeftTop(double dbHorizontalChange, ref Rect rcChild)
        {
            double dbValue = rcChild.Width - dbHorizontalChange;
            double dbLeft = rcChild.X;
            double dbRight = rcChild.X + rcChild.Width;
            double dbBottom = rcChild.Y + rcChild.Height;

            // Minimum size limitation
            if (dbValue < 24)
                dbValue = 24;

            double dbCurRatio = CurMdiChildRatio;
            double dbBack = rcChild.Right;
            double dbCalHeight = dbValue / dbCurRatio;

            // Minimum size limitation
            if (dbCalHeight < 24)
                dbCalHeight = 24;

            System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

            if (dbCalHeight > (sizeHost.Height) * CRecMain.Singleton.nMaxZoomSize)
            {
                dbCalHeight = sizeHost.Height * CRecMain.Singleton.nMaxZoomSize;
            }


            if (dbValue > (sizeHost.Width) * CRecMain.Singleton.nMaxZoomSize)
            {
                dbValue = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize;
            }
            // When the height was forced up to the minimum, the width is recomputed from it so the
            // ratio holds.
            if (dbCalHeight == 24)
            {
                dbValue = dbCalHeight * dbCurRatio;
            }

            double dbY = dbBottom - dbCalHeight;
            double dbX = dbRight - dbValue;

            rcChild.Height = dbCalHeight;
            rcChild.Y = dbY;
            rcChild.Width = dbValue;
            rcChild.X = dbX;
            CAVerDebug.Log("Jordan Test Rect: dbCalHeight={0}, dbCalWidth={1}, dbCurRatio={2}", dbCalHeight, dbValue, dbCurRatio);
        }

        /// <summary>
        /// Resize from the left edge, keeping the right edge fixed. With KeepRatio the height
        /// follows the width and the top stays put, unless the bottom would pass the host height
        /// times nMaxZoomSize. In that case, with bLock the height is cut to fit and the width
        /// follows. Without bLock the window is pushed up; if that passes the top, Y becomes 0 and
        /// the height is capped at the limit. Example: 400x300 at X 200 dragged by -40 becomes
        /// 440x330 at X 160.
        /// </summary>
        public void ResizeLeft(double dbHorizontalChange, ref Rect rcChild, bool bLock = false)
        {
            double dbValue = rcChild.Width - dbHorizontalChange;
            double dbLeft = rcChild.X;

            // Minimum size limitation
            if (dbValue < 24)
                dbValue = 24;

            if (KeepRatio)
            {
                double dbCurRatio = CurMdiChildRatio;
                double dbBack = rcChild.Right;
                double dbCalHeight = dbValue / dbCurRatio;
                System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                double dbY = rcChild.Y;

                // Minimum size limitation
                if (dbCalHeight < 24)
                    dbCalHeight = 24;
                if (dbY + dbCalHeight > sizeHost.Height * CRecMain.Singleton.nMaxZoomSize)
                {
                    if (bLock)
                    {
                        dbCalHeight = sizeHost.Height * CRecMain.Singleton.nMaxZoomSize - dbY;
                        dbValue = dbCalHeight * dbCurRatio;
                    }
                    else
                    {
                        dbY = sizeHost.Height * CRecMain.Singleton.nMaxZoomSize - dbCalHeight;
                        if (dbY < 0)
                        {
                            dbY = 0;
                            dbCalHeight = sizeHost.Height * CRecMain.Singleton.nMaxZoomSize;
                            dbValue = dbCalHeight * dbCurRatio;
                        }
                    }
                }
                else
                    if (dbCalHeight == 24)
                {
                    dbValue = dbCalHeight * dbCurRatio;
                }

                rcChild.Height = dbCalHeight;
                rcChild.Y = dbY;
                rcChild.Width = dbValue;
                rcChild.X = dbBack - dbValue;
                CAVerDebug.Log("Jordan Test Rect: dbCalHeight={0}, dbCalWidth={1}, dbCurRatio={2}", dbCalHeight, dbValue, dbCurRatio);
            }
            else
            {
                // Without KeepRatio only the width changes, and the right edge stays fixed either
                // way. The cap compares the current X plus the new width against the host width
                // times nMaxZoomSize.
                double dbBack = rcChild.Right;
                System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (rcChild.X + dbValue > sizeHost.Width * CRecMain.Singleton.nMaxZoomSize)
                {
                    rcChild.Width = (sizeHost.Width * CRecMain.Singleton.nMaxZoomSize) - rcChild.X;
                    rcChild.X = dbBack - rcChild.Width;
                }
                else
                {
                    rcChild.Width = dbValue;
                    rcChild.X = dbBack - rcChild.Width;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart of ResizeLeft: the bottom edge stays fixed, and with KeepRatio the
        /// width follows the height. The same lock or push rules apply when the right side would
        /// pass the host width times nMaxZoomSize. Example: 400x300 at Y 100 dragged by -30 becomes
        /// 440x330 with Y at 70.
        /// </summary>
        public void ResizeTop(double dbVerticalChange, ref Rect rcChild, bool bLock = false)
        {
            double dbValue = rcChild.Height - dbVerticalChange;
            double dbTop = rcChild.Y;

            // Minimum size limitation
            if (dbValue < 24)
                dbValue = 24;

            if (KeepRatio)
            {
                double dbCurRatio = CurMdiChildRatio;
                double dbBack = rcChild.Bottom;
                double dbCalWidth = dbValue * dbCurRatio;

                // Minimum size limitation
                if (dbCalWidth < 24)
                    dbCalWidth = 24;

                double dbX = rcChild.X;
                System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (dbX + dbCalWidth > sizeHost.Width * CRecMain.Singleton.nMaxZoomSize)
                {
                    if (bLock)
                    {
                        dbCalWidth = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize - dbX;
                        dbValue = dbCalWidth / dbCurRatio;
                    }
                    else
                    {
                        dbX = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize - dbCalWidth;
                        if (dbX < 0)
                        {
                            dbX = 0;
                            dbCalWidth = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize;
                            dbValue = dbCalWidth / dbCurRatio;
                        }
                    }
                }
                else
                    if (dbCalWidth == 24)
                {
                    dbValue = dbCalWidth / dbCurRatio;
                }

                rcChild.Width = dbCalWidth;
                rcChild.X = dbX;
                rcChild.Height = dbValue;
                rcChild.Y = dbBack - dbValue;
                CAVerDebug.Log("Jordan Test Rect: dbCalHeight={0}, dbCalWidth={1}, dbCurRatio={2}", dbValue, dbCalWidth, dbCurRatio);
            }
            else
            {
                // Without KeepRatio only the height changes, and the bottom edge stays fixed.
                double dbBack = rcChild.Bottom;
                System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (rcChild.Y + dbValue > sizeHost.Height * CRecMain.Singleton.nMaxZoomSize)
                {
                    rcChild.Height = (sizeHost.Height * CRecMain.Singleton.nMaxZoomSize) - rcChild.Y;
                    rcChild.Y = dbBack - rcChild.Height;
                }
                else
                {
                    rcChild.Height = dbValue;
                    rcChild.Y = dbBack - rcChild.Height;
                }
            }
        }

        /// <summary>
        /// Resize from the right edge, keeping the left edge fixed. With KeepRatio the height
        /// follows the new width, and ResizeLeft's lock or push-up rules apply to the bottom.
        /// Example: 400x300 dragged by +40 becomes 440x330 at the same X and Y.
        /// </summary>
        public void ResizeRight(double dbHorizontalChange, ref Rect rcChild, bool bLock = false)
        {
            double dbValue = rcChild.Width + dbHorizontalChange;

            // Minimum size limitation
            if (dbValue < 24)
                dbValue = 24;

            if (KeepRatio)
            {
                double dbCurRatio = CurMdiChildRatio;
                double dbBack = rcChild.X;
                double dbCalHeight = dbValue / dbCurRatio;

                // Minimum size limitation
                if (dbCalHeight < 24)
                    dbCalHeight = 24;

                double dbY = rcChild.Y;
                System.Windows.Size sizeHost1 = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (dbY + dbCalHeight > sizeHost1.Height * CRecMain.Singleton.nMaxZoomSize)
                {
                    if (bLock)
                    {
                        dbCalHeight = sizeHost1.Height * CRecMain.Singleton.nMaxZoomSize - dbY;
                        dbValue = dbCalHeight * dbCurRatio;
                    }
                    else
                    {
                        dbY = sizeHost1.Height * CRecMain.Singleton.nMaxZoomSize - dbCalHeight;
                        if (dbY < 0)
                        {
                            dbY = 0;
                            dbCalHeight = sizeHost1.Height * CRecMain.Singleton.nMaxZoomSize - dbY;
                            dbValue = dbCalHeight * dbCurRatio;
                        }
                    }
                }
                else
                    if (dbCalHeight == 24)
                {
                    dbValue = dbCalHeight * dbCurRatio;
                }

                rcChild.Height = dbCalHeight;
                rcChild.Y = dbY;
                rcChild.Width = dbValue;
                rcChild.X = dbBack;
                CAVerDebug.Log("Jordan Test Rect: dbCalHeight={0}, dbCalWidth={1}, dbCurRatio={2}", dbCalHeight, dbValue, dbCurRatio);
            }
            else
            {
                // Without KeepRatio the width is capped so the right edge does not pass the host
                // width times nMaxZoomSize.
                System.Windows.Size size = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (rcChild.X + dbValue > size.Width * CRecMain.Singleton.nMaxZoomSize)
                {
                    rcChild.Width = (size.Width * CRecMain.Singleton.nMaxZoomSize) - rcChild.X;
                }
                else
                {

                    rcChild.Width = dbValue;
                }
            }
        }

        /// <summary>
        /// Resize from the bottom edge, keeping the top edge fixed. With KeepRatio the width
        /// follows the height, with ResizeTop's lock or push rules. Example: 400x300 dragged by +30
        /// becomes 440x330 at the same X and Y.
        /// </summary>
        public void ResizeBottom(double dbVerticalChange, ref Rect rcChild, bool bLock = false)
        {
            double dbValue = rcChild.Height + dbVerticalChange;
            double dbBottom = rcChild.Y + rcChild.Height;

            // Minimum size limitation
            if (dbValue < 24)
                dbValue = 24;

            if (KeepRatio)
            {
                double dbCurRatio = CurMdiChildRatio;
                double dbBack = rcChild.Y;
                double dbCalWidth = dbValue * dbCurRatio;

                // Minimum size limitation
                if (dbCalWidth < 24)
                    dbCalWidth = 24;

                double dbX = rcChild.X;
                System.Windows.Size sizeHost = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (dbX + dbCalWidth > sizeHost.Width * CRecMain.Singleton.nMaxZoomSize)
                {
                    if (bLock)
                    {
                        dbCalWidth = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize - dbX;
                        dbValue = dbCalWidth / dbCurRatio;
                    }
                    else
                    {
                        dbX = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize - dbCalWidth;
                        if (dbX < 0)
                        {
                            dbX = 0;
                            dbCalWidth = sizeHost.Width * CRecMain.Singleton.nMaxZoomSize;
                            dbValue = dbCalWidth / dbCurRatio;
                        }
                    }
                }
                else
                    if (dbCalWidth == 24)
                {
                    dbValue = dbCalWidth / dbCurRatio;
                }

                rcChild.Width = dbCalWidth;
                rcChild.X = dbX;
                rcChild.Height = dbValue;
                rcChild.Y = dbBack;
                CAVerDebug.Log("Jordan Test Rect: dbCalHeight={0}, dbCalWidth={1}, dbCurRatio={2}", dbValue, dbCalWidth, dbCurRatio);
            }
            else
            {
                // Without KeepRatio the height is capped so the bottom does not pass the host
                // height times nMaxZoomSize.
                System.Windows.Size size = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                if (rcChild.Y + dbValue > size.Height * CRecMain.Singleton.nMaxZoomSize)
                {
                    rcChild.Height = (size.Height * CRecMain.Singleton.nMaxZoomSize) - rcChild.Y;
                }
                else
                {
                    rcChild.Height = dbValue;
                }
            }
        }
        #endregion
        /// <summary>
        /// Crop drag origin, taken from DragStartedEventArgs; read by DragCropAction and by the
        /// crop completion step.
        /// </summary>
        double startX = 0;
        double startY = 0;
        /// <summary>
        /// True from a crop drag start until its completion.
        /// </summary>
        bool bIsCropAction = false;
        /// <summary>
        /// Last crop drag change, kept so OnThumbDragCompleted can rebuild the final crop
        /// rectangle.
        /// </summary>
        double deltaHorizontalChange = 0;
        double deltaVerticalChange = 0;
        #region
        /// <summary>
        /// True while the current drag acts on the PTZ selection area instead of the window.
        /// </summary>
        bool bIsPtzAction = false;
        /// <summary>
        /// Set by OnThumbMouseMove when the pointer is on an edge or corner of the PTZ area, so a
        /// drag resizes the area rather than moving it.
        /// </summary>
        bool bIsPtzReSizeAction = false;
        /// <summary>
        /// Set on the first PTZ move delta so that later deltas reuse the captured origin.
        /// </summary>
        bool bIsMoving = false;
        /// <summary>
        /// Edge or corner chosen for a PTZ resize; reset to None when a drag completes.
        /// </summary>
        PtzResizeMode CurrentMode = PtzResizeMode.None;

        /// <summary>
        /// True when the device supports PTZ, launching is allowed, PTZ is not already running and
        /// the pointer is inside the PTZ selection area. Any exception counts as false.
        /// </summary>
        private bool CheckIsActionForPtz()
        {
            bool bIsAction = false;
            try
            {
                if (this.ViewModel.IsSupportPtz && ViewModel.IsSupportPtzLaunch && !ViewModel.IsPtzStart)
                {
                    // Bounds use the area's Width and Height properties, and the pointer position
                    // is relative to the area itself.
                    Point pAdj = Mouse.GetPosition(PtzSelectedArea);
                    if (pAdj.X < 0 || pAdj.X > PtzSelectedArea.Width || pAdj.Y < 0 || pAdj.Y > PtzSelectedArea.Height)
                    {
                        bIsAction = false;
                    }
                    else
                    {
                        bIsAction = true;
                    }
                }
            }
            catch (Exception ex)
            {
                CAVerDebug.Log(ex.Message);
            }
            return bIsAction;
        }
        /// <summary>
        /// Top-left corner of the PTZ area inside _border at the start of a move drag.
        /// </summary>
        Point relativePoint = new Point();
        /// <summary>
        /// Moves the PTZ selection area by the drag change, measured from the origin captured on
        /// the first delta, and keeps it inside _border. Example: a 160x90 area at (100,50) in a
        /// 640x360 border, dragged by (600,0), stops at left 480.
        /// </summary>
        private void UpdatePtzLocation(DragDeltaEventArgs e, bool bIsNeedUpdateOrginalPoint = false)
        {
            try
            {
                // The caller passes bIsMoving, so the origin is captured only on the first delta
                // of a drag.
                if (!bIsNeedUpdateOrginalPoint)
                {
                    relativePoint = PtzSelectedArea.TranslatePoint(new Point(0, 0), _border);
                    bIsMoving = true;
                }
                double dNewLeft = relativePoint.X + e.HorizontalChange;
                double dNewtop = relativePoint.Y + e.VerticalChange;

                if (dNewLeft < 0)
                {
                    dNewLeft = 0;
                }
                if (dNewLeft > _border.ActualWidth - PtzSelectedArea.ActualWidth)
                {
                    dNewLeft = _border.ActualWidth - PtzSelectedArea.ActualWidth;
                }

                if (dNewtop < 0)
                {
                    dNewtop = 0;
                }
                if (dNewtop > _border.ActualHeight - PtzSelectedArea.ActualHeight)
                {
                    dNewtop = _border.ActualHeight - PtzSelectedArea.ActualHeight;
                }
                ViewModel.nPtzLeft = dNewLeft;
                ViewModel.nPtzTop = dNewtop;
            }
            catch (Exception ex)
            {
                // A failure abandons the PTZ drag by clearing bIsPtzAction.
                CAVerDebug.Log(ex.Message);
                this.bIsPtzAction = false;
            }
        }

        /// <summary>
        /// Mouse position, relative to the container, when a PTZ resize starts. (0,0) means no
        /// resize is in progress, and OnThumbDragCompleted resets it.
        /// </summary>
        Point m_LastMouseCLick = new Point(0, 0);
        /// <summary>
        /// Scales the PTZ area by the pointer's distance from the resize start point. XPositive and
        /// YPositive (each -1, 0 or 1) flip the axes so that dragging outward from the grabbed edge
        /// grows the area. The scale factor is 1 plus or minus distance/400, applied to the
        /// area-to-window ratio captured at the start.
        /// </summary>
        public void ResizePtz(int XPositive, int YPositive)
        {
            double dDivider = 1;
            // The first call records the start point and the ratio of area height to window
            // height; later calls scale from these.
            if (m_LastMouseCLick.X == 0 && m_LastMouseCLick.Y == 0)
            {
                m_LastMouseCLick = Mouse.GetPosition(Container);
                dRatio = ViewModel.nPtzHeight/ViewModel.WinHeight;
            }
            Point pStartMouse = Mouse.GetPosition(Container);
            double x = (pStartMouse.X - m_LastMouseCLick.X) * XPositive;
            double y = (pStartMouse.Y - m_LastMouseCLick.Y) * YPositive;
            // The dominant signed axis decides between growing and shrinking. Example: CursorsE
            // passes XPositive -1, so moving 30 to the right gives x = -30 and y = 0. Neither x >
            // y nor y > 0 holds, so the factor is 1 - 30/400 = 0.925 and the area shrinks.
            if (x > y)
            {
                if (x > 0)
                {
                    dDivider = 1 + Math.Sqrt(x * x + y * y) / 400;
                    
                }
                else
                {
                    dDivider = 1-Math.Sqrt(x * x + y * y) / 400;
                }
            }
            else if(y > 0)
            {
                dDivider = 1 + Math.Sqrt(x * x + y * y) / 400;
            }
            else
            {
                dDivider = 1 - Math.Sqrt(x * x + y * y) / 400;
            }

            // Example: with a captured ratio of 0.5 and a factor of 1.2, the area becomes 0.6 of
            // the window height and 0.6 of its width.
            double dPtzHeight = ViewModel.WinHeight * dRatio *dDivider;
            double dPtWidth = ViewModel.WinWidth * dRatio * dDivider;

            // A size above 0.9 or below 0.25 of the window height is rejected, and the area stays
            // as it was for this delta.
            if (dPtzHeight / ViewModel.WinHeight > 0.9 || dPtzHeight / ViewModel.WinHeight < 0.25)
            {
                return;
            }
            // When the top or left edge is the one moving, the area is shifted by its growth so
            // the opposite edge stays put.
            if (YPositive <= 0)
            {
                ViewModel.nPtzTop -= (dPtzHeight - ViewModel.nPtzHeight);
            }
        
            if (XPositive <= 0)
            {
                ViewModel.nPtzLeft -= (dPtWidth - ViewModel.nPtzWidth);
            }

            // The area is then pushed back inside the window, right and bottom first, then clamped
            // at 0 on the left and top.
            if (ViewModel.nPtzLeft + dPtWidth > ViewModel.WinWidth)
            {
                ViewModel.nPtzLeft = (ViewModel.nPtzLeft - (ViewModel.nPtzLeft + dPtWidth - ViewModel.WinWidth));
            }

            if (ViewModel.nPtzTop + dPtzHeight > ViewModel.WinHeight)
            {
                ViewModel.nPtzTop = (ViewModel.nPtzTop - (ViewModel.nPtzTop + dPtzHeight - ViewModel.WinHeight));
            }

            if (ViewModel.nPtzLeft < 0)
            {
                ViewModel.nPtzLeft = 0;
            }

            if (ViewModel.nPtzTop < 0)
            {
                ViewModel.nPtzTop = 0;
            }
            ViewModel.nPtzHeight = ViewModel.WinHeight * dRatio * dDivider;
            ViewModel.nPtzWidth = ViewModel.WinWidth * dRatio * dDivider;
        }

        #endregion

        #region MdiChild Thumb drag began/delta/completed and clip functions
        /// <summary>
        /// Occurs when MdiChild.DragStarted on Thumb_AllDirection routed event.
        /// </summary>
        private void OnThumbDragStarted(object sender, DragStartedEventArgs e)
        {            
            // Every drag focuses the child, hides the toolbars and clears the saved deltas, then
            // picks one mode. PTZ applies when the pointer is inside the PTZ area, crop when
            // cropping is enabled, and otherwise a normal move or resize.
            Thumb t = sender as Thumb;

            if (!this.IsFocused)
                this.Focus();
            ShowToolBar(false);
            ShowPtzStartBtnToolBar(false);
            // The drag counts as a click until OnThumbMoveDragDelta moves the window.
            m_bIsWebClickEvent = true;
            deltaHorizontalChange = 0;
            deltaVerticalChange = 0;
            if (CheckIsActionForPtz())
            {                
                // The grab cursor is shown only when the drag started on the move thumb. For PTZ
                // it is also shown only when the drag is a move, not an edge resize.
                if (null != this.m_customCursor && t != null && t.Name.Equals("thumbMove") && !bIsPtzReSizeAction)
                {
                    Mouse.SetCursor(this.m_customCursor);
                }
                bIsPtzAction = true;

            }
            else if (ViewModel.IsEnableCrop)
            {
                
                if (null != this.m_customCursor && t != null && t.Name.Equals("thumbMove"))
                {
                    Mouse.SetCursor(this.m_customCursor);
                }
                // A crop drag starts at the press point, with a crop rectangle of zero size there.
                startX = e.HorizontalOffset;
                startY = e.VerticalOffset;
                ViewModel.nCropLeft = e.HorizontalOffset;
                ViewModel.nCropTop = e.VerticalOffset;
                bIsCropAction = true;

            }
            else
            {                
                if (null != this.m_customCursor && t != null && t.Name.Equals("thumbMove"))
                {
                    Mouse.SetCursor(this.m_customCursor);
                }
                // The size at drag start is kept so completion can tell a click from a resize.
                preHeight = this.ActualHeight;
                preWidth = this.ActualWidth;
            }
        }
        
        /// <summary>
        /// Occurs when MdiChild.MouseMove on Thumb_AllDirection routed event.
        /// </summary>
        private void OnEdgeThumbMouseMove(object sender, MouseEventArgs e)
        {
            // Keeps the clip flag and cursor state current while the pointer moves over an edge
            // thumb.
            if (Container == null)
            {
                return;
            }
            if (!IsSetClip)
            {
                IsSetClip = this.Container.GetIsSetClip();
            }
            
            ChangeCursor();

        }
        /// <summary>
        /// Drag on the move thumb. In crop mode it updates the crop rectangle. During a PTZ drag it
        /// resizes the area by the current edge mode or moves it. Otherwise it moves the window,
        /// unless KeepPosition is set.
        /// </summary>
        private void OnThumbMoveDragDelta(object sender, DragDeltaEventArgs e)
        {
            if (Container == null || ViewModel == null)
            {
                return;
            }
            if (ViewModel.IsEnableCrop == true)
            {
                if (bIsCropAction == true)
                {
                    // The latest change is stored because the completion handler rebuilds the crop
                    // from it.
                    deltaHorizontalChange = e.HorizontalChange;
                    deltaVerticalChange = e.VerticalChange;
                    this.DragCropAction(e);
                    return;
                }
            } else
            {
                if (bIsPtzAction)
                {
                    if (bIsPtzReSizeAction)
                    {
                        // Each mode maps to a sign pair for ResizePtz. For example, CursorsSE
                        // gives (-1,-1), so dragging up and left grows the area while its
                        // bottom-right corner stays fixed.
                        switch (this.CurrentMode)
                        {
                            case PtzResizeMode.CursorsE:
                                ResizePtz(-1, 0);
                                break;
                            case PtzResizeMode.CursorsW:
                                ResizePtz(1, 0);
                                break;
                            case PtzResizeMode.CursorsS:
                                ResizePtz(0, -1);
                                break;
                            case PtzResizeMode.CursorsN:
                                ResizePtz(0, 1);
                                break;
                            case PtzResizeMode.CursorsNE:
                                ResizePtz(1, -1);
                                break;
                            case PtzResizeMode.CursorsNW:
                                ResizePtz(1, 1);
                                break;
                            case PtzResizeMode.CursorsSE:
                                ResizePtz(-1, -1);
                                break;
                            case PtzResizeMode.CursorsSW:
                                ResizePtz(-1, 1);
                                break;
                        }
                    }
                    else
                    {
                        if (null != this.m_customCursor)
                        {
                            Mouse.SetCursor(this.m_customCursor);
                        }
                        UpdatePtzLocation(e, bIsMoving); 
                    }
                }
                else if (!this.ViewModel.KeepPosition)
                {
                    if (null != this.m_customCursor)
                    {
                        Mouse.SetCursor(this.m_customCursor);
                    }
                    // The new position is the current WinLeft and WinTop plus this delta's change.
                    double newXPosition = this.ViewModel.WinLeft + e.HorizontalChange;
                    double newYPosition = this.ViewModel.WinTop + e.VerticalChange;
                    // Once the window moves, the drag no longer counts as a click for web sources.
                    this.m_bIsWebClickEvent = false;
                    // The proposed rectangle goes through the container's InvalidateSize and is
                    // then snapped to the host edges by adjustToBorder before it is stored.
                    this.Position = adjustToBorder(this.Container.InvalidateSize(new Rect(new Point(newXPosition, newYPosition), new Size(this.Width, this.Height)), true));
                    CRecMain.Singleton.webObject.SetDragAndMoveMode(ViewModel.StreamID);
                    this.ShowNoneIcon();
                    this.UpdateMdiChild();

                    CAVerDebug.Log("Test for moving");
                }
            }         
        }
        /// <summary>
        /// Snaps a proposed window position to the edges of the host layer, which sits centred in
        /// the current container area. Positions are measured from the host layer and scaled so its
        /// width maps to 120 and its height to 60. An edge within 6 horizontal or 3 vertical scaled
        /// units of a host edge is snapped onto it; for a 1200-wide host the horizontal threshold
        /// is 60 pixels. Any exception returns the input point.
        /// </summary>
        private Point adjustToBorder(Point point)
        {
            try
            {
                MdiContainer containerLayer = CRecMain.Singleton.ManagerPIP.GetMdiContainer();
                System.Windows.Size hostLayerSize = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

                System.Windows.Size currentHostSize = CRecMain.Singleton.getMdiContainerCurrentActualSize();
                // If the host layer size is not known yet but the container has a real size, the
                // MDI layout is refreshed once (when PIP is supported) and the size read again.
                if (currentHostSize.Width > 0 && currentHostSize.Height > 0)
                {
                    if (hostLayerSize.Width <= 0 || hostLayerSize.Height <= 0)
                    {
                        if (CRecMain.Singleton.SupportPIP)
                        {
                            CRecMain.Singleton.RefreshMDISizeLocation(true);
                            hostLayerSize = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                        }
                    }
                }

                if (containerLayer != null && hostLayerSize.Width > 0 && hostLayerSize.Height > 0)
                {
                    double ratioWidth = 120.0 / hostLayerSize.Width;
                    double ratioHeight = 60.0 / hostLayerSize.Height;

                    Point newPoint = new Point(point.X, point.Y);

                    Point scaledPoint = new Point(0, 0);
                    scaledPoint.X = newPoint.X * ratioWidth;
                    scaledPoint.Y = newPoint.Y * ratioHeight;

                    // firstBorderPos is the window's top-left corner relative to the centred host
                    // layer, in scaled units. Example: a 1200x600 host centred in a 1400x600 area
                    // puts a window at X 140 at scaled X (140 - 100) * 0.1 = 4, which is within 6
                    // of the left edge.
                    Point firstBorderPos = new Point(scaledPoint.X, scaledPoint.Y);
                    {
                        firstBorderPos.X = (firstBorderPos.X / ratioWidth) - (currentHostSize.Width - hostLayerSize.Width) * 0.5;
                        firstBorderPos.Y = (firstBorderPos.Y / ratioHeight) - (currentHostSize.Height - hostLayerSize.Height) * 0.5;
                        firstBorderPos.X = firstBorderPos.X * ratioWidth;
                        firstBorderPos.Y = firstBorderPos.Y * ratioHeight;
                    }

                    //  second offset point
                    Point newPos = GetWidthHeightRatio();


                    // GetWidthHeightRatio's values are scaled by the same 120 and 60. Adding them
                    // to firstBorderPos gives the far edges, which are compared with 120 and 60.
                    Point secondBorderPos = new Point(newPos.X * 120, newPos.Y * 60);


                    double valueOffset = 6;
                    double valueOffsetForMin = 3;


                    // Right and bottom snapping are checked first; the left and top checks below
                    // run afterwards and win when both apply.
                    double diffXValue = Math.Abs((secondBorderPos.X + firstBorderPos.X) - 120);
                    if (diffXValue < valueOffset)
                    {
                        point.X = ((currentHostSize.Width - hostLayerSize.Width) * 0.5) + (hostLayerSize.Width * (1 - newPos.X));
                    }

                    double diffYValue = Math.Abs((secondBorderPos.Y + firstBorderPos.Y) - 60);
                    if (diffYValue < valueOffsetForMin)
                    {
                        point.Y = ((currentHostSize.Height - hostLayerSize.Height) * 0.5) + (hostLayerSize.Height * (1 - newPos.Y));
                    }

                    double diffXMinValue = Math.Abs(firstBorderPos.X);
                    if (diffXMinValue < valueOffset)
                    {
                        point.X = ((currentHostSize.Width - hostLayerSize.Width) * 0.5);
                    }

                    double diffYMinValue = Math.Abs(firstBorderPos.Y);
                    if (diffYMinValue < valueOffsetForMin)
                    {
                        point.Y = ((currentHostSize.Height - hostLayerSize.Height) * 0.5);
                    }
                }
                return point;
            }
            catch
            {
            }

            return point;
        }

        /// <summary>
        /// Converts a window-unit change along one edge into source pixels and asks
        /// ValidateCropArea whether that change is accepted. Bottom and right changes are negated,
        /// as in ClipBottom and ClipRight. Example: 30 units on a 360-high window with a 1080-line
        /// source becomes 90. Directions other than the four edges return false.
        /// </summary>
        private bool IsCropRangeAllowed(AVER_CLIP_DIRECTION direction, double dbHorizontalChange)
        {
            int change = 0;
            bool isAllowed = false;
            if(direction == AVER_CLIP_DIRECTION.CLIP_TOP)
            {
                change = (int)((dbHorizontalChange / ViewModel.WinHeight) * ViewModel.InputSrcHeight);
                isAllowed = ValidateCropArea(AVER_CLIP_DIRECTION.CLIP_TOP, change);
            }
            else if(direction == AVER_CLIP_DIRECTION.CLIP_BOTTOM)
            {
                change = (int)((dbHorizontalChange / ViewModel.WinHeight) * ViewModel.InputSrcHeight);
                change = -change;
                isAllowed = ValidateCropArea(AVER_CLIP_DIRECTION.CLIP_BOTTOM, change);
            }
            else if(direction == AVER_CLIP_DIRECTION.CLIP_LEFT)
            {
                change = (int)((dbHorizontalChange / ViewModel.WinWidth) * ViewModel.InputSrcWidth);
                isAllowed = ValidateCropArea(AVER_CLIP_DIRECTION.CLIP_LEFT, change);
            }
            else if(direction == AVER_CLIP_DIRECTION.CLIP_RIGHT)
            {
                change = (int)((dbHorizontalChange / ViewModel.WinWidth) * ViewModel.InputSrcWidth);
                change = -change;
                isAllowed = ValidateCropArea(AVER_CLIP_DIRECTION.CLIP_RIGHT, change);
            }
            return isAllowed;
        }
        /// <summary>
        /// Occurs when MdiChild.DragCompleted on Thumb_AllDirection routed event.
        /// </summary>
        private void OnThumbDragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Completion always clears the PTZ state, the resize start point and any override
            // cursor before handling a crop or normal drag ending.
            dRatio = 1;
            Mouse.OverrideCursor = null;
            Mouse.SetCursor(Cursors.Arrow);
            bIsPtzAction = false;
            bIsMoving = false;
            bIsPtzReSizeAction = false;
            m_LastMouseCLick = new Point(0, 0);
            CurrentMode = PtzResizeMode.None;
            // A finished crop on an AVER_DEVICE child becomes a device clip; for other types the
            // crop is discarded.
            if (bIsCropAction)
            {
                if(RECentral.PIP_TYPE.AVER_DEVICE == this.PIPType)
                {
                    // The crop rectangle is rebuilt from the last stored change, using the same
                    // rules as DragCropAction.
                    ViewModel.nCropWidth = deltaHorizontalChange;
                    ViewModel.nCropHeight = deltaVerticalChange;
                    if (deltaVerticalChange < 0)
                    {
                        ViewModel.nCropTop = ((startY + deltaVerticalChange) < 0) ? 0 : (startY + deltaVerticalChange);
                        ViewModel.nCropHeight = Math.Abs(((startY + deltaVerticalChange) < 0) ? startY : deltaVerticalChange);
                    }
                    if (deltaHorizontalChange < 0)
                    {
                        ViewModel.nCropLeft = ((startX + deltaHorizontalChange) < 0) ? 0 : (startX + deltaHorizontalChange);
                        ViewModel.nCropWidth = Math.Abs(((startX + deltaHorizontalChange) < 0) ? startX : deltaHorizontalChange);
                    }

                    if (ViewModel.WinWidth < ViewModel.nCropLeft + ViewModel.nCropWidth)
                    {
                        ViewModel.nCropWidth = (ViewModel.WinWidth - ViewModel.nCropLeft);
                    }

                    if (ViewModel.WinHeight < ViewModel.nCropTop + ViewModel.nCropHeight)
                    {
                        ViewModel.nCropHeight = (ViewModel.WinHeight - ViewModel.nCropTop);
                    }


                    Rect act = new Rect()
                    {
                        X = ViewModel.WinLeft,
                        Y = ViewModel.WinTop,
                        Width = ViewModel.WinWidth,
                        Height = ViewModel.WinHeight
                    };

                    // Window size before clipping. Every edge change below is scaled against these
                    // fixed values rather than against the shrinking window.
                    double Temp = ViewModel.WinHeight;
                    double TempWidth = ViewModel.WinWidth;
                    double oldWidth = ViewModel.WinWidth;
                    double oldHeight = ViewModel.WinHeight;



                    // Left and top are clipped by the crop offset. Each DoClipFunction call
                    // updates act, which is written back before the right and bottom passes.
                    ClipLeft(ViewModel.nCropLeft, ref act, true, TempWidth);

                    ClipTop(ViewModel.nCropTop, ref act, true, Temp);
                
                
                
                    ViewModel.WinLeft = act.X;
                    ViewModel.WinTop = act.Y;
                    ViewModel.WinWidth = act.Width;
                    ViewModel.WinHeight = act.Height;
                    UpdateMdiChild();

                    // The crop width and height are raised to at least nLimitSize before the right
                    // and bottom amounts are worked out.
                    ViewModel.nCropWidth = ViewModel.nCropWidth < CRecMain.Singleton.nLimitSize ? CRecMain.Singleton.nLimitSize : ViewModel.nCropWidth;// Limit crop area's width and height
                    ViewModel.nCropHeight = ViewModel.nCropHeight < CRecMain.Singleton.nLimitSize ? CRecMain.Singleton.nLimitSize : ViewModel.nCropHeight;

                    // The right clip is whatever lies to the right of the crop, passed as a
                    // negative value because ClipRight negates it. Example: in a 640-wide window
                    // with crop left 100 and width 300, -240 is passed, and with a 1920-wide
                    // source ClipRight sends 720 pixels.
                    ClipRight(-(TempWidth - ViewModel.nCropWidth - ViewModel.nCropLeft), ref act, true, TempWidth);
                
                
                    ViewModel.WinLeft = act.X;
                    ViewModel.WinTop = act.Y;
                    // The width comes directly from the crop width, not from act.
                    ViewModel.WinWidth = ViewModel.nCropWidth;
                    ViewModel.WinHeight = act.Height;
                    UpdateMdiChild();

                    // Same for the bottom, scaled against the original window height.
                    ClipBottom(-(Temp - ViewModel.nCropHeight - ViewModel.nCropTop), ref act, true, Temp);

                    ViewModel.WinLeft = act.X;
                    ViewModel.WinTop = act.Y;
                    ViewModel.WinWidth = ViewModel.nCropWidth;
                    ViewModel.WinHeight = ViewModel.nCropHeight;
                    UpdateMdiChild();
                }
                // Crop mode always ends here and the crop rectangle is cleared, whatever the
                // source type.
                ViewModel.IsEnableCrop = false;
                bIsCropAction = false;
                ViewModel.nCropWidth = 0;
                ViewModel.nCropHeight = 0;
                ViewModel.nCropLeft = 0;
                ViewModel.nCropTop = 0;
            }
            else
            {
                if (this.IsFocused)
                {
                    ShowToolBar(true);
                    ShowPtzStartBtnToolBar(true);
                }
                if (PIP_TYPE.WEB_BROSWER == this.PIPType)
                {
                    // A web drag that neither moved nor resized the window is forwarded as a mouse
                    // release at the pointer position.
                    if (m_bIsWebClickEvent && (preHeight == this.ActualHeight) && (preWidth == this.ActualWidth))
                    {
                        SendWebControl(e);
                    }
                }
                if (PIP_TYPE.WEB_BROSWER == this.PIPType)
                {
                    // When a web window's size changed, the web source is asked for its new inner
                    // size.
                    if (preHeight != this.ActualHeight || preWidth != this.ActualWidth)
                    {
                        this.OnUpdaetWebSizeWhenDragCompleted();
                    }
                }
                
            }
        }

        /// <summary>
        /// ActualHeight and ActualWidth at the start of a normal drag; -1 until the first such
        /// drag.
        /// </summary>
        double preHeight = -1;
        double preWidth = -1;

        /// <summary>
        /// Ratio of PTZ area height to window height, captured when a PTZ resize starts and reset
        /// to 1 when a drag completes.
        /// </summary>
        double dRatio = 1;
        /// <summary>
        /// Occurs when MdiChild.MouseMove on Thumb_Move routed event.
        /// </summary>
        private void OnThumbMouseMove(object sender, MouseEventArgs e)
        {

            // Hit-tests the pointer against the PTZ selection area to choose a resize mode and
            // cursor. It checks 10-unit corner squares first, then 5-unit strips along the left,
            // right, top and bottom edges. Outside the area, or when PTZ is not available, the
            // mode is cleared.
            if (CheckIsActionForPtz())
            {
                Point pAdj = Mouse.GetPosition(PtzSelectedArea);
                double pWidth = PtzSelectedArea.ActualWidth;
                double pHeight = PtzSelectedArea.ActualHeight;
                // Each stored mode is the value OnThumbMoveDragDelta expects for that zone, so a
                // mode's name describes the resize sign pair rather than the zone; the top-left
                // zone, for instance, stores CursorsSE.
                if (pAdj.X < 10 && pAdj.Y < 10)
                {
                    CurrentMode = PtzResizeMode.CursorsSE;
                    Mouse.OverrideCursor = Cursors.SizeNWSE;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.X > pWidth - 10 && pAdj.Y > pHeight - 10)
                {
                    CurrentMode = PtzResizeMode.CursorsNW;
                    Mouse.OverrideCursor = Cursors.SizeNWSE;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.X < 10 && pAdj.Y > pHeight-10)
                {
                    CurrentMode = PtzResizeMode.CursorsSW;
                    Mouse.OverrideCursor = Cursors.SizeNESW;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.X > pWidth - 10 && pAdj.Y < 10)
                {
                    CurrentMode = PtzResizeMode.CursorsNE;
                    Mouse.OverrideCursor = Cursors.SizeNESW;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.X < 5)
                {
                    CurrentMode = PtzResizeMode.CursorsE;
                    Mouse.OverrideCursor = Cursors.SizeWE;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.X > pWidth - 5)
                {
                    CurrentMode = PtzResizeMode.CursorsW;
                    Mouse.OverrideCursor = Cursors.SizeWE;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.Y < 5)
                {
                    CurrentMode = PtzResizeMode.CursorsS;
                    Mouse.OverrideCursor = Cursors.SizeNS;
                    bIsPtzReSizeAction = true;
                }
                else if (pAdj.Y < 5 || pAdj.Y > pHeight - 5)
                {
                    CurrentMode = PtzResizeMode.CursorsN;
                    Mouse.OverrideCursor = Cursors.SizeNS;
                    bIsPtzReSizeAction = true;
                }
                else
                {
                    CurrentMode = PtzResizeMode.None;
                    Mouse.OverrideCursor = null;
                    bIsPtzReSizeAction = false;
                }
            }
            else
            {
                CurrentMode = PtzResizeMode.None;
                Mouse.OverrideCursor = null;
                bIsPtzReSizeAction = false;
            }

            // Every pointer move over the move thumb is also forwarded to a web source.
            if (PIP_TYPE.WEB_BROSWER == this.PIPType)
            {
                SendWebControl(e);
            }

        }
        private void OnThumbMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel events over the move thumb are forwarded to web sources.
            if (PIP_TYPE.WEB_BROSWER == this.PIPType)
            {
                SendWebControl(e);
            }
        }
        /// <summary>
        /// Clears the view model cursor that matches IsSetClipDirection. Other cursors are
        /// untouched, and any other direction value changes nothing.
        /// </summary>
        private void ChangeCursor()
        {
            if (null == m_vmPIPOverlay)
                return;
            switch (IsSetClipDirection)
            {
                case AVER_CLIP_DIRECTION.CLIP_TOP:
                    m_vmPIPOverlay.CursorN = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_BOTTOM:
                    m_vmPIPOverlay.CursorS = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_LEFT:
                    m_vmPIPOverlay.CursorW = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_RIGHT:
                    m_vmPIPOverlay.CursorE = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_BOTTOMRIGHT:
                    m_vmPIPOverlay.CursorSE = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_LEFTBOTTOM:
                    m_vmPIPOverlay.CursorWS = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_LEFTTOP:
                    m_vmPIPOverlay.CursorWN = null;
                    break;
                case AVER_CLIP_DIRECTION.CLIP_TOPRIGHT:
                    m_vmPIPOverlay.CursorNE = null;
                    break;
            }
            return;
        }
        private void OnCropMouseEnter(object sender, MouseEventArgs e)
        {
            // Tracks in the view model whether the pointer is over the crop area.
            ViewModel.IsCropEnter = true;
        }
        private void OnCropMouseLeave(object sender, MouseEventArgs e)
        {
            ViewModel.IsCropEnter = false;
        }
        /// <summary>
        /// Occurs when MdiChild.MouseEnter on Thumb_AllDirection routed event.
        /// </summary>
        private void OnThumbMouseEnter(object sender, MouseEventArgs e)
        {
            // Records which edge or corner thumb the pointer entered so ChangeCursor can update
            // the matching cursor. The clip flag is refreshed from the container first.
            if (Container == null)
            {
                return;
            }
            Thumb t = sender as Thumb;


            // A name shorter than 12 characters has no direction suffix and is ignored.
            if (null == t || t.Name.Length < 12)
                return;
            if (!IsSetClip)
            {
                IsSetClip = this.Container.GetIsSetClip();
            }
            InfoTracker.CAVerDebug.Log("[TestCursor] direction = {0}", t.Name);
            // An unknown suffix leaves the previous direction in place.
            if (t.Name.Substring(11) == "NE")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_TOPRIGHT;
            }
            else if (t.Name.Substring(11) == "WS")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_LEFTBOTTOM;
            }
            else if (t.Name.Substring(11) == "WN")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_LEFTTOP;
            }
            else if (t.Name.Substring(11) == "SE")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_BOTTOMRIGHT;
            }
            else if (t.Name.Substring(11) == "N")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_TOP;
            }
            else if (t.Name.Substring(11) == "S")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_BOTTOM;
            }
            else if (t.Name.Substring(11) == "W")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_LEFT;
            }
            else if (t.Name.Substring(11) == "E")
            {
                IsSetClipDirection = AVER_CLIP_DIRECTION.CLIP_RIGHT;
            }

            ChangeCursor();
        }

        ///<summary>
        ///Resize mdi window
        ///</summary>
        BackgroundWorker workerResize = new BackgroundWorker();
        ///<summary>
        ///Resize mdi window with clip
        ///</summary>
        BackgroundWorker workerClip = new BackgroundWorker();
        /// <summary>
        /// Forwards mouse input to the web source.
        /// </summary>
        private void SendWebControl(Object args)
        {
            // Forwards pointer input to the web source as coordinates normalised to 0..1 of this
            // control's actual size; for example, (320,180) in a 640x360 control becomes
            // (0.5,0.5). The event type is matched exactly, so derived types such as
            // MouseButtonEventArgs are not forwarded.
            if (null == ViewModel || null == CRecMain.Singleton.webObject || null == args)
                return;
            int nWebSourceWidth = 1;
            int nWebSourceHeight = 1;

            Double x, y, nX, nY;
            x = Mouse.GetPosition(this).X;
            y = Mouse.GetPosition(this).Y;
            nX = nWebSourceWidth * x / this.ActualWidth;
            nY = nWebSourceHeight * y / this.ActualHeight;
            if (args.GetType().Equals(typeof(MouseWheelEventArgs)))
            {
                // mouse wheel
				CRecMain.Singleton.webObject.SendMouseEvent(ViewModel.StreamID, nX, nY, 1, 1, (MouseWheelEventArgs)args);
            }
            else if (args.GetType().Equals(typeof(DragCompletedEventArgs)))
            {
                // mouse up
                CRecMain.Singleton.webObject.SendMouseEvent(ViewModel.StreamID, nX, nY, 1, 0, null);
            }
            else if (args.GetType().Equals(typeof(MouseEventArgs)))
            {
                // mouse move
                CRecMain.Singleton.webObject.SendMouseEvent(ViewModel.StreamID, nX, nY, 1, 3, null);
            }
        }
        /// <summary>
        /// Asks the web source to update its resolution, then copies its current inner size into
        /// WebInfo. The 640x360 values only initialise the ref arguments; WebInfo changes only when
        /// the size query succeeds.
        /// </summary>
        private void OnUpdaetWebSizeWhenDragCompleted()
        {
            if (null == ViewModel || null == CRecMain.Singleton.webObject)
                return;
            CRecMain.Singleton.webObject.UpdateResolution(ViewModel.StreamID);
            Int32 nWidth = 640, nHeight = 360;

            CPIPWebInfo webInfo;
            if (CRecMain.Singleton.webObject.GetCurrentSizeByID(ViewModel.StreamID, ref nWidth, ref nHeight) == true)
            {
                webInfo = this.ViewModel.WebInfo;
                webInfo.dWebInnerHeight = nHeight;
                webInfo.dWebInnerWidth = nWidth;
                this.ViewModel.WebInfo = webInfo;
            }
        }
        #endregion

        #region MdiChild Rename/Change/Order/Delete/Refresh/Setting...and other controls
        /// <summary>
        /// Occurs when MdiChild.Click on Button_Setting routed event.
        /// </summary>                
        private void OnEditBtnClick(object sender, RoutedEventArgs e)
        {
            // Opens, modally, the shared setting dialog held by the scene source view model for
            // this child. Afterwards the child is pushed unless it is a text marquee, the current
            // KeepRatio becomes the saved value, focus is restored, and the shared dialog is
            // replaced with a fresh instance for the next use.
            CRecMain.Singleton.vmSceneSourceViewModel.MdiDialog.StartMdiSettingDialog(this);
            m_mdiSettingDialog = CRecMain.Singleton.vmSceneSourceViewModel.MdiDialog;
            m_mdiSettingDialog.Owner = System.Windows.Application.Current.MainWindow;
            m_mdiSettingDialog.Focus();

            // show dialog
            m_mdiSettingDialog.ShowDialog();
            if (PIP_TYPE.TEXT_MARQUEE != this.PIPType)
            {
                this.UpdateMdiChild();
            }
            m_bKeepRatioBak = KeepRatio;
            if (!this.IsFocused)
            {
                ForceToSetFocus();
            }
            CRecMain.Singleton.vmSceneSourceViewModel.MdiDialog = new MdiSettingDialog();
        }

        /// <summary>
        /// Close the internal MdiSettingDialog
        /// </summary>
        public void CloseSettingDialog()
        {
            // Closes and forgets the dialog this child references, if any.
            if (null != m_mdiSettingDialog)
            {
                m_mdiSettingDialog.Close();
                m_mdiSettingDialog = null;
            }
        }

        /// <summary>
        /// Occurs when MdiChild.Click on Button_OrderUp routed event.
        /// </summary>
        private void OnOrderUpBtnClick(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // Passes false to move the entry up; OnOrderDownBtnClick passes true to move it
                // down.
                CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(false, this.ViewModel.OrderIdx);
            }
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_OrderDown routed event.
        /// </summary>
        private void OnOrderDownBtnClick(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(true, this.ViewModel.OrderIdx);
            }
        }
        
        /// <summary>
        /// Occurs when MdiChild.Click on Button_Refresh routed event.
        /// </summary>
        private void OnRefreshBtnClick(object sender, RoutedEventArgs e)
        {
            // Resets the source to its current display name through ResetPIPDevice below.
            this.ResetPIPDevice(DeviceDisplayName);
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_Delete routed event.
        /// </summary>
        private void OnDeleteBtnClick(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(this.ViewModel.OrderIdx);
            }
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_AddVideo routed event.
        /// </summary>
        private void OnAddVideoClick(object sender, RoutedEventArgs e)
        {
            // open the open-file dialog
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".mp4"; // default file extension
            dlg.Filter = "Files (*.mp4)|*.mp4"; // filter files by extension

            // show dialog
            Nullable<bool> dlgResult = dlg.ShowDialog();

            // ok
            if (dlgResult == true)
            {
                // make internal name
                string strVideoFilePath = dlg.FileName; // filepath
                // The display name combines the file path, the control layer's split constant and
                // a new GUID, so the same file opened twice gets two distinct names.
                string strVideoDisplayName = strVideoFilePath + Controllayer.ControllayerConstance.VIDEO_FILE_SPLIT + System.Guid.NewGuid().ToString(); // displayName
                // set as an media player
                if (false == string.IsNullOrEmpty(strVideoDisplayName))
                {
                    // A fresh playback setting and a zero playback time are set before the source
                    // is switched to the file.
                    this.PlaybackSetting = new CPIPPlaybackSetting();
                    this.LastPlaybackTime = "00:00:00";
                    this.ResetPIPDevice(strVideoDisplayName);
                    ShowNoneIcon(false);
                    this.RenameSceneTemplateChild(strVideoDisplayName);
                }
            }
            if (!this.IsFocused)
                this.Focus();
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_AddPhoto routed event.
        /// </summary>
        private void OnAddPhotoClick(object sender, RoutedEventArgs e)
        {
            // open the open-file dialog
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".jpg | .bmp | .png"; // default file extension
            dlg.Filter = "Files (*.jpg, *.bmp, *.png)|*.jpg; *.bmp; *.png"; // filter files by extension

            // show dialog
            Nullable<bool> dlgResult = dlg.ShowDialog();

            // ok
            if (dlgResult == true)
            {
                // set as an image viewer
                this.ResetPIPImage(dlg.FileName);
                // The no-source icon is hidden, and the template child is renamed to the file
                // path.
                ShowNoneIcon(false);
                this.RenameSceneTemplateChild(dlg.FileName);
            }
            if (!this.IsFocused)
                this.Focus();
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_AddDevice routed event.
        /// </summary>
        private void OnAddDeviceClick(object sender, RoutedEventArgs e)
        {
            // Flow: pick a capture device, then its video input type (asking only when there are
            // several), apply and store that input, reset the device audio for it, and finally
            // switch this child to the device.
            DeviceSelectWindow deviceSelectedWindow = new DeviceSelectWindow(DevSelectionType.CapDevice, CRecMain.Singleton.GetResource("LAB_CAPTURE_DEVICE_SELECTION"));
            deviceSelectedWindow.bIsNeedCheckCurrentScenesDeviceIsExist = true;
            deviceSelectedWindow.Owner = System.Windows.Application.Current.MainWindow;
            deviceSelectedWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            deviceSelectedWindow.Focus();
            deviceSelectedWindow.ShowDialog();
            CAVerDebug.Log("CreateDeviceSource() => deviceSelectedWindow.DisplayName: {0}", deviceSelectedWindow.DisplayName);
            string strDisplayName = deviceSelectedWindow.DisplayName;
#region video input setting
            SUPPORT_PARAM param = new SUPPORT_PARAM();
            param.strDisplayName = strDisplayName;       
            bool bResult =  CControllayer.Singleton.GetVideoInputSupport(ref param);
            if(bResult == true)
            {
                List<DEVICE_INFO> lstVideoDeviceInfo = new List<DEVICE_INFO>();
                foreach (KeyValuePair<string, int> pair in param.dicVideoInputSupport)
                {
                    DEVICE_INFO info = new DEVICE_INFO()
                    {
                        DisplayName = pair.Key,
                        DeviceName = CRecMain.Singleton.GetResource(pair.Key)
                    };
                    lstVideoDeviceInfo.Add(info);
                }
                string selInputType = string.Empty;
                // A single supported input is used without asking; when there are none, no input
                // is set.
                if(lstVideoDeviceInfo.Count == 1)
                {
                    selInputType = lstVideoDeviceInfo[0].DisplayName;
                }
                else if(lstVideoDeviceInfo.Count > 1)
                {
                    DeviceSelectWindow deviceSelectVideoNameWnd = new DeviceSelectWindow(DevSelectionType.None, CRecMain.Singleton.GetResource("LAB_VIDEO_INPUT_SELECTION"));
                    deviceSelectVideoNameWnd.InitDevInfoList(lstVideoDeviceInfo);
                    deviceSelectVideoNameWnd.Owner = System.Windows.Application.Current.MainWindow;
                    deviceSelectVideoNameWnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    deviceSelectVideoNameWnd.Focus();
                    deviceSelectVideoNameWnd.ShowDialog();
                    selInputType = deviceSelectVideoNameWnd.DisplayName;
                    // Cancelling the input choice aborts the whole add, leaving the current source
                    // in place.
                    if (String.IsNullOrEmpty(selInputType))
                    {
                        return;
                    }
                }
                if(!string.IsNullOrEmpty(selInputType))
                {
                    try
                    {
                        // The input ID is sent to the device, saved in the registry for that
                        // device and used to reset its audio. Any exception here is swallowed, and
                        // the device is still switched below.
                        int resID = param.dicVideoInputSupport[selInputType];
                        Dictionary<string, int> paramDic = new Dictionary<string, int> { { strDisplayName, Convert.ToInt32(resID) } };
                        CControllayer.Singleton.SetCommand(CTRL_CMD.SET_VIDEO_INPUT_TYPE, paramDic);
                        RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strDisplayName, RECentral.REGISTRY.REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, resID);
                        
                        
                         RECentral.CRecMain.Singleton.ResetDeviceAudioByVideoInput(param.strDisplayName,(GARVIDEX_PROFILE_VIDEO_INPUT)resID);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
#endregion
            // An empty name, as from a cancelled device choice, leaves the source unchanged.
            if (false == string.IsNullOrEmpty(strDisplayName))
            {
                this.ResetPIPDevice(strDisplayName);
                ShowNoneIcon(false);
                this.RenameSceneTemplateChild(strDisplayName);
            }

            if(!this.IsFocused)
                this.Focus();
        }
        /// <summary>
        /// Occurs when MdiChild.Click on Button_AddWebcam routed event.
        /// </summary>
        private void OnAddWebcamClick(object sender, RoutedEventArgs e)
        {
            // The picker is kept in a field while it is open so OnReflashDevice can drive it when
            // a device is plugged in. It is dropped afterwards, so a new one is built next time.
            if (null == this.webcamListWnd)
            {
                this.webcamListWnd = new DeviceSelectWindow(this.DeviceDisplayName, PIP_TYPE.UNKNOWN);
            }

            this.webcamListWnd.Owner = System.Windows.Application.Current.MainWindow;
            this.webcamListWnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.webcamListWnd.Focus();
            this.webcamListWnd.ShowDialog();
            
            string strDisplayName = this.webcamListWnd.DisplayName;
            
            if (false == string.IsNullOrEmpty(strDisplayName))
            {
                this.ResetPIPDevice(strDisplayName);
                ShowNoneIcon(false);
                this.RenameSceneTemplateChild(strDisplayName);
            }
            this.webcamListWnd = null;
            if (!this.IsFocused)
                this.Focus();
        }
        public void OnAddWeb(string strNewDisplayName)
        {
            this.RenameSceneTemplateChild(strNewDisplayName);
        }
        public void CloseDeviceSelectWindoow()
        {
            // Closes the webcam picker if one is open, which makes the modal ShowDialog in
            // OnAddWebcamClick return.
            if (null != this.webcamListWnd)
            {
                this.webcamListWnd.Close();
            }
        }

        /// <summary>
        /// Set visiable of add-like-buttons by some condition.
        /// </summary>
        private void ShowNoneIcon()
        {
            // Decides from the source type whether the child should show the no-source state,
            // makes that type's add button visible, and passes the decision to ShowNoneIcon(bool).
            // Types not listed end with no icon.
            if (null == ViewModel)
            {
                return;
            }

            bool bShow = false;
            switch (ViewModel.PIPType)
            {
                case PIP_TYPE.MEDIA_PHOTO:
                    { 
                        btnAddPhoto.Visibility = System.Windows.Visibility.Visible;

                        // A missing photo file shows the icon and replaces the path with the
                        // manager's photo folder.
                        if (false == System.IO.File.Exists(ViewModel.ImgPath))
                        {
                            ViewModel.ImgPath = CRecMain.Singleton.ManagerPIP.GetMediaPhotoFolder();
                            bShow = true;
                        }
                    }
                    break;
                case PIP_TYPE.AVER_DEVICE:
                    {
                        this.btnAddDevice.Visibility = System.Windows.Visibility.Visible;

                        // get key set
                        object devList = new List<string>();
                        // The system device list is fetched into devList; a device missing from
                        // that list, or an occupied device, shows the icon.
                        CControllayer.Singleton.GetCommand(CTRL_CMD.GET_SYSTEM_MEM_DEV_LIST, ref devList);
                        bool isVGA = true;
                        CControllayer.Singleton.GetDeviceLinkMode(ViewModel.DeviceDisplayName, ref isVGA);
                        // An occupied device whose display name contains one of two specific IDs
                        // does not show the icon; the second ID counts only in the link mode
                        // reported as VGA. isVGA starts true and is overwritten by
                        // GetDeviceLinkMode.
                        if (ViewModel.IsDeviceOccupy)
                        {
                            if (ViewModel.DeviceDisplayName.ToLower().Contains("vid_07ca&pid_1113") || (ViewModel.DeviceDisplayName.ToLower().Contains("vid_07ca&pid_3551") && isVGA == true))
                            {
                                bShow = false;
                                break;
                            }
                        }
                        
                        if(devList == null || !((List<string>)devList).Contains(ViewModel.DeviceDisplayName) || ViewModel.IsDeviceOccupy )
                        {
                            bShow = true;
                            
                        }
                    }
                    break;
                case PIP_TYPE.WEBCAM:
                    {
                        this.btnAddWebcam.Visibility = System.Windows.Visibility.Visible;
                        // A webcam unknown to the device manager, or an occupied one, shows the
                        // icon.
                        if (null == CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(ViewModel.DeviceDisplayName) || ViewModel.IsDeviceOccupy)
                        {
                            bShow = true;
                        }
                    }
                    break;
                case PIP_TYPE.MEDIA_VIDEO:
                    // only show the icon if file is wrong
                    {
                        this.btnAddVideo.Visibility = System.Windows.Visibility.Visible;
                        // For media video DeviceName is the file path; a missing file or an
                        // occupied source shows the icon.
                        if (false == System.IO.File.Exists(ViewModel.DeviceName) || ViewModel.IsDeviceOccupy)
                        {
                            bShow = true;
                        }
                    }
                        break;
            }

            ShowNoneIcon(bShow);          
        }

        /// <summary>
        /// Set visiable and border color to add-like-button.
        /// </summary>
        public void ShowNoneIcon(bool bShow)
        {
            // Applies the no-source state. When shown, the view model flag is set, the add-icon
            // area is visible and the border is dashed; when hidden, the icon area collapses and
            // the border is solid. The border is then refreshed with the forced flag so its colour
            // matches focus.
            if (null == ViewModel)
            {
                return;
            }

            ViewModel.IsNoSource = bShow;
            if (bShow)
            {
                this._iconArea.Visibility = System.Windows.Visibility.Visible;
                this._border.StrokeDashArray = this.m_dcStrokeDashArray;
            }
            else
            {
                this._iconArea.Visibility = System.Windows.Visibility.Collapsed;
                this._border.StrokeDashArray = this.m_dcStrokeArray;
            }

            if (this.IsFocused)
                ShowBorder(true, true);
            else
                ShowBorder(false, true);
        }
        /// <summary>
        /// Last applied border visibility and focus colour, so unforced repeat calls skip redundant
        /// updates.
        /// </summary>
        private bool m_bShowBorder = true;
        private bool m_bBorderColorFocused = false;
        private void ShowBorder(bool _bShow, bool _bForced = false)
        {
            // The colour is updated before the visibility, and each step follows its own
            // skip-unless-changed rule.
            ChangeBorderBrush(_bShow, _bForced);

            if (m_bShowBorder != _bShow || _bForced)
            {
                if (null == ViewModel)
                {
                    return;
                }
                switch (_bShow)
                {
                    case false:
                        // A forced hide keeps the border visible while the no-source icon is
                        // shown, so an empty child still has an outline.
                        if (_bForced == true && this._iconArea.Visibility == System.Windows.Visibility.Visible)
                        {
                            ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            ViewModel.BorderVisibility = System.Windows.Visibility.Collapsed;
                        }
                        break;
                    case true:
                        ViewModel.BorderVisibility = System.Windows.Visibility.Visible;
                        break;
                }
                m_bShowBorder = _bShow;
            }
        }
        /// <summary>
        /// Unfocused children get a transparent border unless the no-source icon is shown. Focused
        /// children get the active colour when forced and the focus colour otherwise. A missing
        /// resource leaves Stroke null. A call with the same focus state as last time returns early
        /// unless forced.
        /// </summary>
        public void ChangeBorderBrush(bool _bIsFocus, bool _bForced = false)
        {
            SolidColorBrush brush = Brushes.Transparent;
            SolidColorBrush borderColorSelected = Brushes.Transparent;
            if (m_bBorderColorFocused == _bIsFocus && !_bForced)
            {
                return;
            }
            switch (_bIsFocus)
            {
                case false:
                    {
                        if (this._iconArea.Visibility != Visibility.Visible)
                        {
                            brush = Brushes.Transparent;
                        }
                        else
                        {

                            brush = this.TryFindResource("MdiChildBorderColor") as SolidColorBrush;
                        }
                    }
                    break;
                case true:
                    {
                        if (_bForced)
                        {
                            brush = this.TryFindResource("MdiChildBorderActiveColor") as SolidColorBrush;
                        }
                        else
                        {
                            brush = this.TryFindResource("MdiChildBorderFocusColor") as SolidColorBrush;
                        }
                    }
                    break;
                default:
                    break;
            }
            this._border.Stroke = brush;
            m_bBorderColorFocused = _bIsFocus;
        }

        private void ShowToolBar(bool _bShow)
        {
            // Opening the toolbar depends on SetToolBarPosition, which returns false without a
            // container, in which case the toolbar stays closed.
            if (this._toolbar.IsOpen == _bShow)
            {
                return;
            }
            switch (_bShow)
            {
                case false:
                    this._toolbar.IsOpen = false;
                    break;
                case true:
                    this._toolbar.IsOpen = this.SetToolBarPosition();
                    break;
                default:
                    break;
            }
        }
        private void ShowPtzStartBtnToolBar(bool _bShow)
        {
            // The PTZ start button is shown only for devices that support PTZ with launching
            // allowed; hiding always applies.
            if (PtzStartCheckBtn.Visibility == ((_bShow == true) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed))
            {
                return;
            }
            switch (_bShow)
            {
                case false:
                    PtzStartCheckBtn.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case true:
                    {
                        if (ViewModel != null && ViewModel.IsSupportPtz && ViewModel.IsSupportPtzLaunch)
                        {
                            PtzStartCheckBtn.Visibility = (SetPtzToolBarPosition()) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Adjust the position of tool-bar.
        /// </summary>
        public bool SetToolBarPosition()
        {
            // Places the toolbar popup beside the child, inside the host layer. Vertically it
            // prefers below the child, then above, then overlapping the child near its bottom
            // edge. Horizontally the offset keeps the toolbar within the centred host layer, and
            // the audio toolbar is then put on the side that has room. Returns false only when
            // there is no container.
            if (null == Container)
                return false;
            // UpdateLayout runs first so the popup sizes used below are current.
            this.UpdateLayout();
            this._toolbar.Placement = PlacementMode.RelativePoint;
            Point pSizedPos = this.Position;
            // Sizes below the 24-unit minimum are treated as 24.
            double nSizedWidth = (this.Width >= MdiChild.MinimizedWidth) ? this.Width : MdiChild.MinimizedWidth;
            double nSizedHeight = (this.Height >= MdiChild.MinimizedHeight) ? this.Height : MdiChild.MinimizedHeight;
            Rect childLocRc = new Rect(pSizedPos, new System.Windows.Size(nSizedWidth, nSizedHeight));
            Rect containerRelaOffset = new Rect(0, 0, 1, 1);

            System.Windows.Size hostLayerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

            System.Windows.Size currentHostSize = RECentral.CRecMain.Singleton.getMdiContainerCurrentActualSize();
            Double ActualTop = (currentHostSize.Height - hostLayerSize.Height) * 0.5;
            Double ActualBottomy = (currentHostSize.Height - hostLayerSize.Height) * 0.5 + hostLayerSize.Height;
            Double ActualLeft = (currentHostSize.Width - hostLayerSize.Width) * 0.5;
            Double ActualRight = (currentHostSize.Width - hostLayerSize.Width) * 0.5 + hostLayerSize.Width;

            if (childLocRc.Height <= hostLayerSize.Height)
            {
                // Example: host height 720, child at Y 650 and 60 high, toolbar 40 high. 710 + 40
                // passes 720 and 650 - 40 is at least 0, so the toolbar goes above the child.
                if (childLocRc.Bottom + this._toolbar.Height > hostLayerSize.Height)
                {
                    if (childLocRc.Y - this._toolbar.Height >= 0)
                    {
                        this._toolbar.Placement = PlacementMode.Top;
                        containerRelaOffset.Y = 0;
                    }
                    else if (childLocRc.Bottom <= hostLayerSize.Height)
                    {
                        this._toolbar.Placement = PlacementMode.Top;
                        // MinimizedHeight / 6 is integer division giving 4, so the toolbar sits
                        // just above a point 4 units inside the child's bottom edge.
                        containerRelaOffset.Y = childLocRc.Height - MdiChild.MinimizedHeight / 6;
                    }
                    else
                    {
                        this._toolbar.Placement = PlacementMode.Bottom;
                        containerRelaOffset.Y = MdiChild.MinimizedHeight / 6;
                    }
                }
                else
                {
                    this._toolbar.Placement = PlacementMode.Bottom;
                    containerRelaOffset.Y = childLocRc.Height;
                }
            }
            else
            {
                // A child taller than the host tries below, then above, then inside near its
                // bottom, and finally at the visible top when the child starts above the host.
                if (childLocRc.Bottom + this._toolbar.Height <= hostLayerSize.Height)
                {
                    this._toolbar.Placement = PlacementMode.Bottom;
                    containerRelaOffset.Y = childLocRc.Height;
                }
                else if (childLocRc.Y - this._toolbar.Height >= 0)
                {
                    this._toolbar.Placement = PlacementMode.Top;
                    containerRelaOffset.Y = 0;
                }
                else if (childLocRc.Bottom <= hostLayerSize.Height)
                {
                    this._toolbar.Placement = PlacementMode.Top;
                    containerRelaOffset.Y = childLocRc.Height - MdiChild.MinimizedHeight / 6;
                }
                else
                {
                    this._toolbar.Placement = PlacementMode.Bottom;
                    containerRelaOffset.Y = (childLocRc.Y >= 0) ? 0 : -childLocRc.Y;
                }
            }


            // The horizontal offset keeps the toolbar inside the host layer. It is pulled right
            // when the child starts left of the layer and pulled left when the toolbar would pass
            // the layer's right edge.
            if (childLocRc.X < ActualLeft)
            {
                containerRelaOffset.X = ActualLeft - childLocRc.X;
            }
            else if (childLocRc.X + this._toolbar.Width > ActualLeft + hostLayerSize.Width)
            {
                containerRelaOffset.X = ActualLeft + hostLayerSize.Width - this._toolbar.Width - childLocRc.X;
            }
            else
            {
                containerRelaOffset.X = 0;
            }

            // The audio toolbar is offset by the main toolbar's height, less 2, toward whichever
            // side still fits within the host height.
            if (PlacementMode.Bottom == this._toolbar.Placement)
            {

                if (childLocRc.Y + containerRelaOffset.Y + this._toolbar.Height + _toolbarAudio.Height > hostLayerSize.Height)
                {

                    this._toolbarAudio.VerticalOffset = -this._toolbar.Height - 2;
                }
                else
                {
                    this._toolbarAudio.VerticalOffset = this._toolbar.Height - 2;

                }
            }
            else if (PlacementMode.Top == this._toolbar.Placement)
            {
                if (childLocRc.Y + containerRelaOffset.Y - this._toolbar.Height - _toolbarAudio.Height < 0)
                {
                    this._toolbarAudio.VerticalOffset = this._toolbar.Height - 2;

                }
                else
                {
                    this._toolbarAudio.VerticalOffset = -this._toolbar.Height - 2;
                }
            }
            this._toolbarAudio.HorizontalOffset = 22;
            this._toolbarAudio.Placement = PlacementMode.Left;
            
            this._toolbar.PlacementRectangle = containerRelaOffset;
            return true;
        }

        /// <summary>
        /// Anchors the PTZ start button to the child's bottom-right corner with a 10-unit margin.
        /// The right or bottom margin grows by the amount the child sticks out of the host layer;
        /// for example, a child whose right edge is at 1300 in a 1280-wide host gets a right margin
        /// of 30.
        /// </summary>
        public bool SetPtzToolBarPosition()
        {
            if (null == Container)
                return false;
            this.UpdateLayout();
            Point pSizedPos = this.Position;
            double nSizedWidth = (this.Width >= MdiChild.MinimizedWidth) ? this.Width : MdiChild.MinimizedWidth;
            double nSizedHeight = (this.Height >= MdiChild.MinimizedHeight) ? this.Height : MdiChild.MinimizedHeight;
            Rect childLocRc = new Rect(pSizedPos, new System.Windows.Size(nSizedWidth, nSizedHeight));
            PtzStartCheckBtn.Margin = new Thickness(10, 10, 10, 10);
            PtzStartCheckBtn.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            PtzStartCheckBtn.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            System.Windows.Size hostLayerSize = RECentral.CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
            if (childLocRc.Right > hostLayerSize.Width)
            {
                PtzStartCheckBtn.Margin = new Thickness(PtzStartCheckBtn.Margin.Left, PtzStartCheckBtn.Margin.Top, childLocRc.Right - hostLayerSize.Width + 10, PtzStartCheckBtn.Margin.Bottom);
            }
            if(childLocRc.Bottom > hostLayerSize.Height)
            {
                PtzStartCheckBtn.Margin = new Thickness(PtzStartCheckBtn.Margin.Left, PtzStartCheckBtn.Margin.Top, PtzStartCheckBtn.Margin.Right, childLocRc.Bottom - hostLayerSize.Height + 10);
            }
            return true;
        }

        /// <summary>
        /// Resets the destination source by _strDisplayName and keepPosition.
        /// </summary>
        /// <param name="_strDisplayName">destination source name.</param>
        public void ResetPIPDevice(string _strDisplayName, bool bRefresh = true)
        {            
            // Switches this child to another source while keeping the manager's two shared maps,
            // previewing flags and overlay components by display name, consistent. If the new name
            // is marked as previewing, the model registered under it is disposed and both entries
            // removed. This child's current name is then unregistered, its view model reset, and
            // the new name registered with this model. Map upkeep failures are logged and do not
            // stop the reset.
            if(null != m_vmPIPOverlay)
            {
                try
                {
                    if (true == CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.ContainsKey(_strDisplayName))
                    {
                        CPIPOverlayViewModel tmpViewModel = null;
                        lock (CRecMain.Singleton.ManagerPIP.MDIManager.m_objOverlayComponentlocker)
                        {
                            CRecMain.Singleton.ManagerPIP.MDIManager.ExistOverlayComponents.TryGetValue(_strDisplayName, out tmpViewModel);
                            if (null != tmpViewModel)
                            {
                                tmpViewModel.Dispose();
                                tmpViewModel = null;
                            }
                            CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.Remove(_strDisplayName);
                            CRecMain.Singleton.ManagerPIP.MDIManager.ExistOverlayComponents.Remove(_strDisplayName);
                        }
                    }

                    if (true == CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.ContainsKey(this.DeviceDisplayName))
                    {
                        CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.Remove(this.DeviceDisplayName);
                        lock (CRecMain.Singleton.ManagerPIP.MDIManager.m_objOverlayComponentlocker)
                        {
                            CRecMain.Singleton.ManagerPIP.MDIManager.ExistOverlayComponents.Remove(this.DeviceDisplayName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }
                // The third argument is false here. OnReflashDevice calls the view model directly
                // and passes the occupied state instead.
                m_vmPIPOverlay.ResetPIPDevice(_strDisplayName, bRefresh, false);
                try
                {
                    if (false == CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.ContainsKey(_strDisplayName))
                    {
                        CRecMain.Singleton.ManagerPIP.MDIManager.OverlayIsPreviewing.Add(_strDisplayName, true);
                    }
                    lock (CRecMain.Singleton.ManagerPIP.MDIManager.m_objOverlayComponentlocker)
                    {
                        if (false == CRecMain.Singleton.ManagerPIP.MDIManager.ExistOverlayComponents.ContainsKey(_strDisplayName))
                        {
                            CRecMain.Singleton.ManagerPIP.MDIManager.ExistOverlayComponents.Add(_strDisplayName, m_vmPIPOverlay);
                        }
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }
                
            }



            // The child info is pushed even when there is no view model.
            UpdateMdiChild();
        }
        /// <summary>
        /// Resets the image source.
        /// </summary>
        /// <param name="_strImagePath">destination image path.</param>
        public void ResetPIPImage(string _strImagePath)
        {
            if(null != this.m_vmPIPOverlay)
            {
                this.m_vmPIPOverlay.ResetPIPImage(_strImagePath);
            }
            UpdateMdiChild();
        }            
        /// <summary>
        /// Aaccessor method for getting the slave (external device) information.
        /// </summary>
        public Controllayer.PIP_SLAVE_INFO GetMdiChildInfo()
        {
            // Null without a view model. PresetMirrorClipStatuts and PresetClipRect dereference
            // the result directly, so they need a view model.
            Controllayer.PIP_SLAVE_INFO pipInfo = null;
            if(null != this.m_vmPIPOverlay)
            {
                pipInfo = this.m_vmPIPOverlay.GetMdiChildInfo();
            }
            return pipInfo;
        }
        /// <summary>
        /// Set the information of slave (external device).
        /// </summary>
        public void SetMdiChildInfo()
        {
            // Suppressed while bAdjustClipValue is set; otherwise the view model pushes the child
            // info to the device.
            if (bAdjustClipValue == true)
            {
                return;
            }

            if (null != this.m_vmPIPOverlay)
            {
                this.m_vmPIPOverlay.SetDeviceMdichildInfo(true);
            }
        }

        public void ForceEnableDevChildOverlay()
        {
            // Only AVER_DEVICE children re-enable merging and push their info.
            if (null != this.m_vmPIPOverlay && this.PIPType == PIP_TYPE.AVER_DEVICE)
            {
                this.m_vmPIPOverlay.MergeVideo= true;
                this.m_vmPIPOverlay.SetDeviceMdichildInfo(true);
            }
        }

        public void UpdateHiddenValue(PIP_TYPE PipType, bool bIsHidden)
        {
            if(null != this.m_vmPIPOverlay)
            {
                this.m_vmPIPOverlay.UpdateVisibility(PipType, bIsHidden);
            }
        }
        public Point GetWidthHeightRatio()
        {
            // (0,0) without a view model, which adjustToBorder then treats as a zero-size window.
            Point ratio = new Point(0, 0);
            if (null != this.m_vmPIPOverlay)
            {
                ratio = m_vmPIPOverlay.GetWidthHeightRatio();
            }
            return ratio;
        }
        /// <summary>
        ///  Update Dtv Mdi size with resolution ratio because it's decode the same ratio on Graph change.
        /// </summary>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        public void UpdateDtvMdiRectRatio(double dWidth, double dHeight)
        {
            // Sizes a DTV window to the decoded aspect ratio. Landscape, including square, takes
            // 30% of the host height and derives the width; portrait takes 30% of the host width
            // and derives the height. Example: a 1280x720 host and a 1920x1080 stream give a
            // window 384 wide and 216 high.
            if (null != this.m_vmPIPOverlay)
            {
                if (dWidth >= dHeight) // mdiWidth is fit min value of 24 .
                {
                    MdiContainer PipMdiTemplateHost = CRecMain.Singleton.ManagerPIP.GetMdiContainer();
                    System.Windows.Size SizeHost4Pip = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                    if (null == PipMdiTemplateHost)
                        return;
                    double dMdiWidth = m_vmPIPOverlay.WinWidth;
                    double dMdiHeight = m_vmPIPOverlay.WinHeight;

                    dMdiHeight = SizeHost4Pip.Height * 0.3;
                    dMdiWidth = dMdiHeight * dWidth / dHeight;
                    // If the width exceeds the host width minus 16, both sides shrink by the same
                    // factor.
                    if (dMdiWidth > SizeHost4Pip.Width - 16)
                    {
                        double Divider = dMdiWidth / (double)(SizeHost4Pip.Width - 16);
                        dMdiWidth = SizeHost4Pip.Width - 16;
                        dMdiHeight = dMdiHeight / Divider;
                    }

                    // If the height falls below 24, both sides grow by the same factor so the
                    // height becomes 24.
                    if (dMdiHeight < 24)
                    {
                        double dSameWidthDivider = dMdiHeight / 24.0;
                        dMdiHeight = 24;
                        dMdiWidth = dMdiWidth / dSameWidthDivider;
                    }

                    m_vmPIPOverlay.WinWidth = dMdiWidth;
                    m_vmPIPOverlay.WinHeight = dMdiHeight;
                }
                else  // mdiHeight is fit min value of 24 .
                {
                    MdiContainer PipMdiTemplateHost = CRecMain.Singleton.ManagerPIP.GetMdiContainer();
                    System.Windows.Size SizeHost4Pip = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                    if (null == PipMdiTemplateHost)
                        return;
                    double dMdiWidth = m_vmPIPOverlay.WinWidth;
                    double dMdiHeight = m_vmPIPOverlay.WinHeight;

                    dMdiWidth = SizeHost4Pip.Width * 0.3;
                    dMdiHeight = dMdiWidth * dHeight / dWidth;
                    if (dMdiHeight > SizeHost4Pip.Height - 16)
                    {
                        double Divider = dMdiHeight / (double)(SizeHost4Pip.Height - 16);
                        dMdiHeight = SizeHost4Pip.Height - 16;
                        dMdiWidth = dMdiWidth / Divider;
                    }

                    // Same limits in the portrait branch, with the roles of width and height
                    // exchanged.
                    if (dMdiWidth < 24)
                    {
                        double dSameWidthDivider = dMdiWidth / 24.0;
                        dMdiWidth = 24;
                        dMdiHeight = dMdiHeight / dSameWidthDivider;
                    }

                    m_vmPIPOverlay.WinWidth = dMdiWidth;
                    m_vmPIPOverlay.WinHeight = dMdiHeight;
                }
            }
        }
        /// <summary>
        /// Starts the preview or draws the blank background.
        /// </summary>
        /// <param name="_bAction">true for starting preview graph ; false for drawing video background.</param>
        public void ChangeAction(bool _bAction)
        {
            if(null != this.m_vmPIPOverlay)
            {
                // true starts the preview graph; false draws the blank background.
                if (true == _bAction)
                {
                    m_vmPIPOverlay.StartPreview();
                }
                else
                {
                    m_vmPIPOverlay.StartBlank();
                }
            }
        }
        #endregion

        /// <summary>
        /// Change template name.
        /// </summary>
        public void UpdateSceneTemplate()
        {
            if (null != this.ViewModel)
            {
                // The false argument is passed to the manager's UI update for this child's
                // template entry.
                CRecMain.Singleton.ManagerPIP.UpdateSceneTemplateChildUI(this.ViewModel.OrderIdx, false);             
            }
        }

        private void RenameSceneTemplateChild(string strNewName)
        {

            if (null != this.ViewModel)
            {
                CRecMain.Singleton.ManagerPIP.RenameSceneTemplateChild(this.ViewModel.OrderIdx, strNewName);
            }
        }

        /// <summary>
        /// delete current text marquee setting.
        /// </summary>
        /// <returns>action successful or not.</returns>
        public bool DeleteTextMarquee()
        {
            if(null == m_vmPIPOverlay)
            {
                return false;
            }
            // Disables text mixing, then assigns the marquee info to itself so the view model's
            // setter runs again with mixing off. Returns false only when there is no view model.
            m_vmPIPOverlay.TextEnableMix = false;
            m_vmPIPOverlay.TextMarqueeInfo = m_vmPIPOverlay.TextMarqueeInfo;
            return true;
        }
        /// <summary>
        /// delete current DTV setting.
        /// </summary> 
        /// <returns>action successful or not.</returns>
        public bool DeleteDTV()
        {
            if (null == m_vmPIPOverlay)
            {
                return false;
            }
            // Tells the DTV controller that this child's stream has left the screen.
            Controllayer.CControllayer.Singleton.DtvControll.UserLeaveScreen(m_vmPIPOverlay.StreamID);
            return true;
        }
        public void UpdateMdiChild()
        {
            // Runs after any change, in order: device info first, then the scene template UI, then
            // the playback state check for media video, and finally the toolbar position through
            // InvokeIfNecessary.
            SetMdiChildInfo();
            UpdateSceneTemplate();
            if (PIP_TYPE.MEDIA_VIDEO == this.PIPType)
            {
                CControllayer.Singleton.CheckPlaybackState(this.DeviceDisplayName, true, false);
            }
            CRecMain.Singleton.InvokeIfNecessary(false, (Action)(() =>
            {
                SetToolBarPosition();
            }));
        }
        private void MdiChild_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The toolbars show only when the control becomes visible while focused; any other
            // change hides them.
            if ((bool)e.NewValue && this.IsFocused)
            {
                ShowToolBar(true);
                ShowPtzStartBtnToolBar(true);
            }
            else
            {
                ShowToolBar(false);
                ShowPtzStartBtnToolBar(false);
            }
        }

        private void OnAutoReSizebtnClick(object sender, RoutedEventArgs e)
        {
            // Toggles automatic web resolution on the view model; other source types ignore the
            // button.
            if (this.PIPType == PIP_TYPE.WEB_BROSWER)
            {
                if (this.ViewModel.IsWebResolutionAuto == true)
                {
                    this.ViewModel.IsWebResolutionAuto = false;
                }
                else
                {
                    this.ViewModel.IsWebResolutionAuto = true;
                }
            }
        }
        private void OnWebZoomClick(object sender, RoutedEventArgs e)
        {
            if (this.PIPType != PIP_TYPE.WEB_BROSWER)
            {
                return;
            }
            // The sender's name decides the direction, compared case-insensitively; any other name
            // does nothing.
            HCButton btn = sender as HCButton;
            if (null == btn)
            {
                return;
            }
            if (btn.Name.Equals("ZoomInbtn", StringComparison.InvariantCultureIgnoreCase))
            {
                double ZoomLevel = this.ViewModel.dCurrentZoomLevel;
                this.CheckAndTransfer(ref ZoomLevel, true);
                this.ViewModel.dCurrentZoomLevel = ZoomLevel;
            }
            else if (btn.Name.Equals("ZoomOutbtn", StringComparison.InvariantCultureIgnoreCase))
            {
                double ZoomLevel = this.ViewModel.dCurrentZoomLevel;
                this.CheckAndTransfer(ref ZoomLevel, false);
                this.ViewModel.dCurrentZoomLevel = ZoomLevel;

            }
        }
        /// <summary>
        /// Steps the zoom level to the next valid value: multiples of 25 up to 200, then 200 times a power of two up to 1600.
        /// </summary>
        /// <param name="ZoomSize">current zoom level, replaced by the new one.</param> 
        /// <param name="bIsUp">if true, will convert upper value.</param>
        /// <returns>true when the value was converted.</returns>
        private bool CheckAndTransfer(ref double ZoomSize, bool bIsUp)
        {
            try
            {
                // Steps of 25 are used up to 200. Example: 100 up gives 100/25 = 4, plus 1, so
                // 125; 100 down is a multiple of 25, so 25 is taken off first, giving 75. Step 7
                // is bumped to 8 going up and to 6 going down, so 175 is skipped: 150 up gives
                // 200, and 200 down gives 150.
                if (ZoomSize <= 200)
                {
                    
                    if ((ZoomSize % 25 == 0) && (!bIsUp))
                    {
                        ZoomSize = ZoomSize - 25;
                    }
                    double dStep = ZoomSize / 25;
                    // The lowest step is 1, so 25 down stays at 25.
                    if (dStep < 1) dStep = 1;
                    if (bIsUp == false) dStep = (int)(dStep);
                    else dStep = (int)(dStep + 1);

                    if (bIsUp == false && dStep == 7) dStep = 6;
                    else if (bIsUp == true && dStep == 7) dStep = 8;
                    ZoomSize = dStep * 25;
                }
                // Above 200 the level is 200 times a power of two, capped at 1600. Example: 200 up
                // first becomes 225 in the block above, then log2(225/200) rounded up gives 400;
                // 400 down gives 200, and 1600 up stays 1600.
                if (ZoomSize > 200)
                {

                    double dStep = ZoomSize / 200;


                    double powernum = Math.Log(dStep, 2);
                    if (bIsUp == false && ZoomSize % 200 == 0) powernum = (int)(powernum - 1);
                    else if (bIsUp == false && ZoomSize % 200 != 0) powernum = (int)(powernum);
                    else powernum = (int)(powernum + 1);

                    if (powernum < 0) powernum = 0;
                    if (powernum > 3) powernum = 3;

                    ZoomSize = 200 * Math.Pow(2, powernum);
                }
                InfoTracker.CAVerDebug.Log("[ZoomSize] CheckAndTransfer:=" + ZoomSize);
                return true;
            }
            catch
            {
            }
            return false;
        }

        #region test clip

        private void workerClip_Init()
        {
            // Wires the clip worker; called from MdiChild_Loaded.
            workerClip.DoWork += new DoWorkEventHandler(workerClip_DoWork);
            workerClip.RunWorkerCompleted += new RunWorkerCompletedEventHandler(workerClip_RunWorkerCompleted);
        }
        /// <summary>
        /// Runs on a thread-pool thread. It converts the drag change from window units into source
        /// pixels, applies it to the setting dialog's clip edges inside InvokeIfNecessary, then
        /// saves the mirror clip info.
        /// </summary>
        private void workerClip_DoWork(object sender, DoWorkEventArgs e)
        {
            ResizeArgs args = (ResizeArgs)e.Argument;
            Rect rcChild = args.WindowRect;

            Rect tmpRect = args.WindowRect;

            double curHeight = ViewModel.WinHeight;
            double curWidth = ViewModel.WinWidth;
            CRecMain.Singleton.InvokeIfNecessary(true, (Action)(() =>
            {
                // A setting dialog is created when none is available, because its SettingViewModel
                // holds the clip values edited below.
                if (this.m_mdiSettingDialog == null || this.m_mdiSettingDialog.SettingViewModel == null)
                {
                    this.m_mdiSettingDialog = new MdiSettingDialog(this);
                }
            }));
            int nSourceHeight = ViewModel.InputSrcHeight;
            int nSourceWidth = ViewModel.InputSrcWidth;
            // For mirror statuses that are not horizontal, the source width and height are swapped
            // so the math below uses the displayed orientation.
            if (!ViewModel.IsHorizontalDirection(ViewModel.MirrorClipInfo.eStatus))
            {
                nSourceHeight = ViewModel.InputSrcWidth;
                nSourceWidth = ViewModel.InputSrcHeight;
            }
            double oriClipLeft = m_mdiSettingDialog.SettingViewModel.ClipWinLeft;
            double oriClipRight = m_mdiSettingDialog.SettingViewModel.ClipWinRight;
            double oriClipTop = m_mdiSettingDialog.SettingViewModel.ClipWinTop;
            double oriClipBottom = m_mdiSettingDialog.SettingViewModel.ClipWinBottom;
            // DivideDestWidth is the width the whole source would have at the current scale:
            // window width times source width over the unclipped width. Example: a 640-wide window
            // showing 1440 of 1920 source pixels gives 853.3, so a 64-unit drag moves the edge by
            // 1920 * 64 / 853.3 = 144 pixels.
            double DivideDestWidth = curWidth * nSourceWidth / (nSourceWidth - oriClipLeft - oriClipRight);
            double DivideDestHeight = curHeight * ViewModel.InputSrcHeight / (nSourceHeight - oriClipTop - oriClipBottom);
            double dWidthMove = nSourceWidth * (args.HorizontalChange / DivideDestWidth);
            double dHeightMove = nSourceHeight * (args.VerticalChange / DivideDestHeight);
            CRecMain.Singleton.InvokeIfNecessary(true, (Action)(() =>
            {
                try
                {
                    // North and west add the change to top and left; south and east subtract it
                    // from bottom and right. Either way, dragging an edge outward reduces the clip
                    // on that side. Values are truncated to whole pixels.
                    switch (args.Direction)
                    {
                        case "N":
                            m_mdiSettingDialog.SettingViewModel.ClipWinTop += (int)dHeightMove;
                            break;
                        case "S":
                            m_mdiSettingDialog.SettingViewModel.ClipWinBottom -= (int)dHeightMove;
                            break;
                        case "W":
                            m_mdiSettingDialog.SettingViewModel.ClipWinLeft += (int)dWidthMove;
                            break;
                        case "E":
                            m_mdiSettingDialog.SettingViewModel.ClipWinRight -= (int)dWidthMove;
                            break;
                        case "NE":
                            m_mdiSettingDialog.SettingViewModel.ClipWinTop += (int)dHeightMove;
                            m_mdiSettingDialog.SettingViewModel.ClipWinRight -= (int)dWidthMove;
                            break;
                        case "WS":
                            m_mdiSettingDialog.SettingViewModel.ClipWinLeft += (int)dWidthMove;
                            m_mdiSettingDialog.SettingViewModel.ClipWinBottom -= (int)dHeightMove;
                            break;
                        case "WN":
                            m_mdiSettingDialog.SettingViewModel.ClipWinLeft += (int)dWidthMove;
                            m_mdiSettingDialog.SettingViewModel.ClipWinTop += (int)dHeightMove;
                            break;
                        case "SE":
                            m_mdiSettingDialog.SettingViewModel.ClipWinBottom -= (int)dHeightMove;
                            m_mdiSettingDialog.SettingViewModel.ClipWinRight -= (int)dWidthMove;
                            break;
                        default:
                            break;
                    }

                    // The edited clip is saved through the setting dialog's view model; exceptions
                    // in this block are swallowed.
                    m_mdiSettingDialog.SettingViewModel.SaveMirrorClipInfo(true);

                }
                catch
                {
                }
            }));
        }

        
        private void GetClipRectForProcessorFromMirrorClipInfo(ref InfoTracker.RECT rectClip)
        {
            // Copies MirrorClipInfo's four edges, in processor orientation, into rectClip.
            rectClip.Top = MirrorClipInfo.nClipTop;
            rectClip.Bottom = MirrorClipInfo.nClipBottom;
            rectClip.Left = MirrorClipInfo.nClipLeft;
            rectClip.Right = MirrorClipInfo.nClipRight;
        }


        

        public void SetMirrorClipInfoToProcessorFromClipRect(InfoTracker.RECT rectClip)
        {
            // Builds a new clip info with the current mirror status and the given edges, then
            // assigns it so the MirrorClipInfo setter runs, unlike the field-by-field update in
            // PresetClipRect.
            RECentral.REGISTRY.CPIPMirrorClipInfo newMirrorClip = new RECentral.REGISTRY.CPIPMirrorClipInfo();
            newMirrorClip.eStatus = MirrorClipInfo.eStatus;
            newMirrorClip.nClipTop = rectClip.Top;
            newMirrorClip.nClipBottom = rectClip.Bottom;
            newMirrorClip.nClipLeft = rectClip.Left;
            newMirrorClip.nClipRight = rectClip.Right;
            MirrorClipInfo = newMirrorClip;
            
        }

        #region  New way for ACR
        private Point GetCurrentRatioOfPip()
        {
            // Resolution of the main device: the air resolution while recording and previewing,
            // the recording resolution otherwise. Returns (0,0) when there is no main device or
            // the lookup throws.
            Point aRatio = new Point(0,0);
            try
            {
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (null != vmDev)
                {
                    DeviceState states = vmDev.DeviceState;
                    switch (states)
                    {
                        case DeviceState.DEVICE_STATE_RECORDING_PREVIEWING:
                            {
                                aRatio = vmDev.AirResolution;
                            }
                            break;
                        default:
                            {
                                aRatio = vmDev.RecResolution;
                            }
                            break;
                    }
                }
            }
            catch
            {
                
            }
            return aRatio;
        }

        private Point GetResolutionRatio()
        {
            // Device resolution divided by the host layer size on each axis, used by the Clip
            // helpers' non-NewMethod path to turn window units into source pixels. Example: 1920
            // over a 960-wide host gives 2. An axis stays 1 when either size is 0, and both stay 1
            // without a container.
            Point adjustRatio = new Point(1, 1);

            Point ptmpDevAirRes = new Point(0, 0);
            DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (null != vmDev)
            {
                DeviceState states = vmDev.DeviceState;
                switch (states)
                {
                    case DeviceState.DEVICE_STATE_RECORDING_PREVIEWING:
                        {
                            ptmpDevAirRes = vmDev.AirResolution;
                        }
                        break;
                    default:
                        {
                            ptmpDevAirRes = vmDev.RecResolution;
                        }
                        break;
                }
            }


            MdiContainer PipMdiTemplateHost = CRecMain.Singleton.ManagerPIP.GetMdiContainer();

            System.Windows.Size SizeHost4Pip = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();

            if (null == PipMdiTemplateHost)
                return adjustRatio;
            if ((0 != ptmpDevAirRes.X) && (0 != SizeHost4Pip.Width))
            {
                adjustRatio.X = ptmpDevAirRes.X / SizeHost4Pip.Width;
            }
            if ((0 != ptmpDevAirRes.Y) && (0 != SizeHost4Pip.Height))
            {
                adjustRatio.Y = ptmpDevAirRes.Y / SizeHost4Pip.Height;
            }
            return adjustRatio;
        }

        private void SetClipFunctionByThread(InfoTracker.RECT recProcessorClip, AVER_VIDEO_MIRROR_STATUS eStatus)
        {
            // Sends the processor clip rectangle on a new foreground thread, and nothing waits for
            // it, so DoClipFunction continues before the processor has the new clip. The lambda
            // passes m_recClipForPrcs by reference from that thread.
            Thread SetAreaThread = new Thread((o) =>
            {
                ViewModel.SetVideoClipRect(recProcessorClip, eStatus, ref m_recClipForPrcs);
            });
            SetAreaThread.Start();
        }

        /// <summary>
        /// Largest allowed clip on one edge: the relevant source dimension minus nLimitSize.
        /// CLIP_BOTTOM and CLIP_DIRECTION_BASE are measured against the height and other edges
        /// against the width, with the two swapped for mirror statuses that are not horizontal.
        /// Example: a horizontal 1920x1080 source with a limit of 100 gives 980 for the bottom and
        /// 1820 for the left.
        /// </summary>
        private int MaxClipValue(AVER_VIDEO_MIRROR_STATUS eStatus, AVER_CLIP_DIRECTION eDirection, int nWidth, int nHeight)
        {
            // A zero width or height is first replaced with the source size reported by the
            // control layer.
            if(nWidth == 0 || nHeight == 0)
            {
                CControllayer.Singleton.GetVideoSourceInfo(this.DeviceDisplayName, ref nWidth, ref nHeight);
            }
            int nMax = 0;
            if (!ViewModel.IsHorizontalDirection(eStatus))
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM || eDirection == AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE)
                {
                    nMax = nWidth - CRecMain.Singleton.nLimitSize;
                }
                else
                {
                    nMax = nHeight - CRecMain.Singleton.nLimitSize;
                }
            }
            else
            {
                if (eDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM || eDirection == AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE)
                {
                    nMax = nHeight - CRecMain.Singleton.nLimitSize;
                }
                else
                {
                    nMax = nWidth - CRecMain.Singleton.nLimitSize; 
                }   
            }
            return nMax;
        }

        private void GetNewClipBolderValueForUi(AVER_VIDEO_MIRROR_STATUS eStatus, AVER_CLIP_DIRECTION eDirection, int nAddValue, ref int nClipValue)
        {
            // Adds nAddValue to one clip edge and clamps the result to 0..MaxClipValue; for
            // example, an edge at 200 with -300 added becomes 0.
            nClipValue = nClipValue + nAddValue;

            if (nClipValue < 0)
            {
                nClipValue = 0;
            }
            else
            {
                int nMax = MaxClipValue(eStatus, eDirection, ViewModel.InputSrcWidth, ViewModel.InputSrcHeight);
                if (nClipValue > nMax)
                {
                    nClipValue = nMax;
                }
            }
        }
        
        /// <summary>
        /// Applies the change to a UI-oriented copy of the current clip and returns true only if
        /// the resulting edge equals nClipValue. Without clamping, that holds only when the edge
        /// was 0 before. Example: top 0 plus 50 gives 50 and returns true; top 20 plus 50 gives 70
        /// and returns false.
        /// </summary>
        private bool ValidateCropArea(AVER_CLIP_DIRECTION eClipDirection, int nClipValue)
        {
            InfoTracker.RECT rect = new InfoTracker.RECT();
            GetClipRectForProcessorFromMirrorClipInfo(ref rect);
            InfoTracker.RECT rectUIClip = ViewModel.ChangeClipDirectionForUI(MirrorClipInfo.eStatus, rect);
            InfoTracker.RECT tmpUIClip = ViewModel.ChangeClipDirectionForUI(MirrorClipInfo.eStatus, rect);

            switch (eClipDirection)
            {
                case AVER_CLIP_DIRECTION.CLIP_TOP:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Top);
                    return nClipValue == rectUIClip.Top;
                case AVER_CLIP_DIRECTION.CLIP_BOTTOM:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Bottom);
                    return nClipValue == rectUIClip.Bottom;
                case AVER_CLIP_DIRECTION.CLIP_LEFT:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Left);
                    return nClipValue == rectUIClip.Left;
                case AVER_CLIP_DIRECTION.CLIP_RIGHT:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Right);
                    return nClipValue == rectUIClip.Right;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Core clip step for one edge. It reads the processor clip, converts it to UI orientation,
        /// and moves the edge by nClipValue within its limits. It then makes sure opposite edges
        /// leave at least nLimitSize of source, converts back, tunes the result with the direction
        /// tables and sends it to the processor. Finally it resizes rcChild from the old and new UI
        /// clips and stores the result in MirrorClipInfo.
        /// </summary>
        private void DoClipFunction(AVER_CLIP_DIRECTION eClipDirection, int nClipValue, ref Rect rcChild)
        {
            InfoTracker.RECT rect = new InfoTracker.RECT();
            GetClipRectForProcessorFromMirrorClipInfo(ref rect);
            InfoTracker.RECT rectUIClip = ViewModel.ChangeClipDirectionForUI(MirrorClipInfo.eStatus, rect);
            // Untouched copy of the old UI clip, needed to work out how much the window changes.
            InfoTracker.RECT tmpUIClip = ViewModel.ChangeClipDirectionForUI(MirrorClipInfo.eStatus, rect);
            switch (eClipDirection)
            {
                case AVER_CLIP_DIRECTION.CLIP_TOP:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Top);
                    break;
                case AVER_CLIP_DIRECTION.CLIP_BOTTOM:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Bottom);
                    break;
                case AVER_CLIP_DIRECTION.CLIP_LEFT:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Left);
                    break;
                case AVER_CLIP_DIRECTION.CLIP_RIGHT:
                    this.GetNewClipBolderValueForUi(MirrorClipInfo.eStatus, eClipDirection, nClipValue, ref rectUIClip.Right);
                    break;
            }
            

            InfoTracker.CAVerDebug.Log("[DoClipFunction] after clip rectUIClip Top = {0} Bottom = {1} Left = {2} Right = {3}", rectUIClip.Top, rectUIClip.Bottom, rectUIClip.Left, rectUIClip.Right);
            // The available span is measured in UI orientation, so source width and height are
            // swapped for mirror statuses that are not horizontal.
            int nSourceHeight = ViewModel.InputSrcHeight;
            int nSourceWidth = ViewModel.InputSrcWidth;
            if (!ViewModel.IsHorizontalDirection(MirrorClipInfo.eStatus))
            {
                nSourceHeight = ViewModel.InputSrcWidth;
                nSourceWidth = ViewModel.InputSrcHeight;
            }

            // If top and bottom together leave less than nLimitSize, the larger of the two is cut
            // by the excess (subtracting a negative); on a tie the bottom is cut. Example: height
            // 1080, limit 100, top 600 and bottom 500 sum to 1200, so the top drops by 120 to 480.
            if (rectUIClip.Top + rectUIClip.Bottom + CRecMain.Singleton.nLimitSize > nSourceHeight)
            {
                if (rectUIClip.Top > rectUIClip.Bottom)
                {
                    rectUIClip.Top = rectUIClip.Top - -(nSourceHeight - (rectUIClip.Top + rectUIClip.Bottom + CRecMain.Singleton.nLimitSize));
                }
                else
                {
                    rectUIClip.Bottom = rectUIClip.Bottom - -(nSourceHeight - (rectUIClip.Top + rectUIClip.Bottom + CRecMain.Singleton.nLimitSize));
                }
            }

            // Same rule for left and right against the width; on a tie the left edge is cut.
            if (rectUIClip.Right + rectUIClip.Left + CRecMain.Singleton.nLimitSize > nSourceWidth)
            {

                if (rectUIClip.Right > rectUIClip.Left)
                {
                    rectUIClip.Right = rectUIClip.Right - -(nSourceWidth - (rectUIClip.Right + rectUIClip.Left + CRecMain.Singleton.nLimitSize));
                }
                else
                {
                    rectUIClip.Left = rectUIClip.Left - -(nSourceWidth - (rectUIClip.Right + rectUIClip.Left + CRecMain.Singleton.nLimitSize));
                }

            }

            // Back in processor orientation, the tables give the processor-side edge and whether
            // it is tuned against the source height or width.
            rect = ViewModel.ChangClipDirectionForVideoProcessor(MirrorClipInfo.eStatus, rectUIClip);
            AVER_CLIP_DIRECTION exchDirection = g_ClipDirectionChnagedMap[(int)MirrorClipInfo.eStatus, (int)eClipDirection];
            if (g_ClipTuneDirectionMap[(int)MirrorClipInfo.eStatus, (int)eClipDirection] == AVER_TUNE_DIRECTION.TUNE_HEIGHT)
            {
                ViewModel.TuneClipForHeight(ViewModel.InputSrcHeight, exchDirection, ref rect);
            }
            else
            {
                ViewModel.TuneClipForWidth(ViewModel.InputSrcWidth, exchDirection, ref rect);
            }

            // The tuned rectangle goes to the processor asynchronously, while the window size
            // below is computed from the same tuned values.
            SetClipFunctionByThread(rect, MirrorClipInfo.eStatus);
            rectUIClip = ViewModel.ChangeClipDirectionForUI(MirrorClipInfo.eStatus, rect);
            // The new UI clip is derived from the tuned rectangle, so the window follows the
            // values actually sent to the processor.
            CalculateNewWindowSizeForClip(tmpUIClip, rectUIClip, eClipDirection, ref rcChild);
            SetMirrorClipInfoToProcessorFromClipRect(rect);
        }
        

        private void CalculateNewWindowSizeForClip(InfoTracker.RECT rectOldClip, InfoTracker.RECT rectNewClip, AVER_CLIP_DIRECTION eClipDirection, ref Rect rcChild)
        {
            // CLIP_DIRECTION_BASE and CLIP_BOTTOM take the height branch, and only
            // CLIP_DIRECTION_BASE also moves the top edge. All other values take the width branch,
            // where only CLIP_LEFT also moves the left edge.
            if(eClipDirection == AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE || eClipDirection == AVER_CLIP_DIRECTION.CLIP_BOTTOM)
            {
                if (eClipDirection == AVER_CLIP_DIRECTION.CLIP_DIRECTION_BASE)
                {
                    ChangeWindowHeightForClip(rectOldClip, rectNewClip, ref rcChild, true);
                }
                else
                {
                    ChangeWindowHeightForClip(rectOldClip, rectNewClip, ref rcChild, false);
                }
            }
            else
            {
                if (eClipDirection == AVER_CLIP_DIRECTION.CLIP_LEFT)
                {
                    ChangeWindowWidthForClip(rectOldClip, rectNewClip, ref rcChild, true);
                }
                else
                {
                    ChangeWindowWidthForClip(rectOldClip, rectNewClip, ref rcChild, false);
                }
            }
        }

        private void ChangeWindowHeightForClip(InfoTracker.RECT rectOldUIClip, InfoTracker.RECT rectNewUIClip, ref Rect rcChild, bool bClipTop = false)
        {
            // The view model's ChangeUIWindowSizeForClip result, requested for CLIP_TOP, becomes
            // the new height. Results below 24 are ignored and leave rcChild unchanged. When the
            // top is clipped, the new top position also comes from the view model.
            int nHeight = ViewModel.ChangeUIWindowSizeForClip(MirrorClipInfo.eStatus, AVER_CLIP_DIRECTION.CLIP_TOP, ViewModel.WinWidth, ViewModel.WinHeight, rectOldUIClip, rectNewUIClip);
            if (nHeight >= MinimizedWidth)
            {
                if (bClipTop)
                {
                    rcChild.Y = ViewModel.ChangeUIWindowTopForClip(MirrorClipInfo.eStatus, (int)ViewModel.WinTop, ViewModel.WinWidth, ViewModel.WinHeight, rectOldUIClip, rectNewUIClip);
                }
                rcChild.Height = nHeight;
            }
        }

        public void ChangeWindowWidthForClip(InfoTracker.RECT rectOldUIClip, InfoTracker.RECT rectNewUIClip, ref Rect rcChild, bool bClipLeft = false)
        {
            // Width counterpart of ChangeWindowHeightForClip. Results below 24 leave rcChild
            // unchanged, and the left position moves only when the left edge is clipped.
            int nWidth = ViewModel.ChangeUIWindowSizeForClip(MirrorClipInfo.eStatus, AVER_CLIP_DIRECTION.CLIP_LEFT, ViewModel.WinWidth, ViewModel.WinHeight, rectOldUIClip, rectNewUIClip);
            if (nWidth >= MinimizedWidth)
            {
                if (bClipLeft)
                {
                    rcChild.X = ViewModel.ChangeUIWindowLeftForClip(MirrorClipInfo.eStatus, (int)ViewModel.WinLeft, ViewModel.WinWidth, ViewModel.WinHeight, rectOldUIClip, rectNewUIClip);
                }
                rcChild.Width = nWidth;
            }
        }





        /// <summary>
        /// Converts a window-unit change on the top edge into source pixels and runs
        /// DoClipFunction. With NewMethod the change is scaled by the source height over winWidth,
        /// which OnThumbDragCompleted fills with the window height; for mirror statuses that are
        /// not horizontal the source width is used. Example: 36 units over a 360-unit window with a
        /// 1080-line source gives 108. Without NewMethod, GetResolutionRatio().Y is the scale.
        /// </summary>
        private void ClipTop(double dbHorizontalChange, ref Rect rcChild, bool NewMethod = false, double winWidth = 0)
        {
            int nChange;
            if (NewMethod)
            {
                if (null != this.ViewModel && !ViewModel.IsHorizontalDirection(MirrorClipInfo.eStatus))
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcWidth);
                }
                else
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcHeight);
                }
            }
            else
            {
                nChange = (int)(dbHorizontalChange * GetResolutionRatio().Y);
            }
            DoClipFunction(AVER_CLIP_DIRECTION.CLIP_TOP, nChange, ref rcChild);
        }

        private void ClipBottom(double dbHorizontalChange, ref Rect rcChild, bool NewMethod = false, double winWidth = 0)
        {
            int nChange;
            if (NewMethod)
            {
                if (null != this.ViewModel && !ViewModel.IsHorizontalDirection(MirrorClipInfo.eStatus))
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcWidth);
                }
                else
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcHeight);
                }
            }
            else
            {
                nChange = (int)(dbHorizontalChange * GetResolutionRatio().Y);
            }
            // The result is negated, so the negative amounts passed in by OnThumbDragCompleted
            // grow the bottom clip.
            nChange = -nChange;
            DoClipFunction(AVER_CLIP_DIRECTION.CLIP_BOTTOM, nChange, ref rcChild);
        }

        /// <summary>
        /// Left-edge conversion. With NewMethod it scales by the source width over winWidth, or by
        /// the source height for mirror statuses that are not horizontal; without NewMethod,
        /// GetResolutionRatio().X is the scale.
        /// </summary>
        private void ClipLeft(double dbHorizontalChange, ref Rect rcChild, bool NewMethod = false, double winWidth = 0)
        {
            int nChange;
            if (NewMethod)
            {
                if (null != this.ViewModel && !ViewModel.IsHorizontalDirection(MirrorClipInfo.eStatus))
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcHeight);
                }
                else
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcWidth);
                }
            }
            else
            {
                nChange = (int)(dbHorizontalChange * GetResolutionRatio().X);
            }
            DoClipFunction(AVER_CLIP_DIRECTION.CLIP_LEFT, nChange, ref rcChild);
        }

        /// <summary>
        /// Overload that takes a window height. The window width is derived from the main device's
        /// resolution ratio (1920x1080 with a 360-high window gives 640), and the change is scaled
        /// by the source width over that width. The NewMethod and winWidth arguments do not affect
        /// the result.
        /// </summary>
        private void ClipLeft(double dbHorizontalChange, ref Rect rcChild, bool NewMethod = false, double winWidth = 0, double winHeight = 0)
        {
            int nChange;
            nChange = (int)(dbHorizontalChange * GetResolutionRatio().X);
            Point ratio = GetCurrentRatioOfPip();
            winWidth = (ratio.X / ratio.Y) * winHeight;
            nChange = (int)((dbHorizontalChange / winWidth) * ViewModel.InputSrcWidth);
            DoClipFunction(AVER_CLIP_DIRECTION.CLIP_LEFT, nChange, ref rcChild);
        }

        /// <summary>
        /// Right-edge counterpart of ClipLeft, negated like ClipBottom so the negative amount
        /// passed in grows the right clip.
        /// </summary>
        private void ClipRight(double dbHorizontalChange, ref Rect rcChild, bool NewMethod = false, double winWidth = 0)
        {
            int nChange;
            if (NewMethod)
            {
                if (null != this.ViewModel && !ViewModel.IsHorizontalDirection(MirrorClipInfo.eStatus))
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcHeight);
                }
                else
                {
                    nChange = (int)((dbHorizontalChange / winWidth) * this.ViewModel.InputSrcWidth);
                }
            }
            else
            {
                nChange = (int)(dbHorizontalChange * GetResolutionRatio().X);
            }
            nChange = -nChange;
            DoClipFunction(AVER_CLIP_DIRECTION.CLIP_RIGHT, nChange, ref rcChild);
        }

        #endregion New way

        /// <summary>
        /// Nothing to do on completion; workerClip_DoWork already applies its result inside
        /// InvokeIfNecessary.
        /// </summary>
        private void workerClip_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        #endregion

        #region Worker
        private void worker_Init()
        {
            // Wires the resize worker; called from MdiChild_Loaded.
            workerResize.DoWork += new DoWorkEventHandler(worker_DoWork);
            workerResize.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
        }
        /// <summary>
        /// Runs on a thread-pool thread and only computes geometry on a copy of the rectangle;
        /// worker_RunWorkerCompleted applies the result. The helpers read KeepRatio and the window
        /// ratio from the view model on this thread.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            ResizeArgs args = (ResizeArgs)e.Argument;
            
            Rect rcChild = args.WindowRect;
            switch (args.Direction)
            {
                case "N":
                    this.ResizeTop(args.VerticalChange, ref rcChild);
                    break;
                case "S":
                    this.ResizeBottom(args.VerticalChange, ref rcChild);
                    break;
                case "W":
                    this.ResizeLeft(args.HorizontalChange, ref rcChild);
                    break;
                case "E":
                    this.ResizeRight(args.HorizontalChange, ref rcChild);
                    break;
                // With KeepRatio, a corner uses a single call with bLock set, since the other side
                // follows the ratio; without it, the two edges are resized independently.
                case "NE":
                    this.ResizeTop(args.VerticalChange, ref rcChild, KeepRatio);
                    if (!KeepRatio)
                        this.ResizeRight(args.HorizontalChange, ref rcChild);
                    break;
                case "WS":
                    this.ResizeLeft(args.HorizontalChange, ref rcChild, KeepRatio);
                    if (!KeepRatio)
                        this.ResizeBottom(args.VerticalChange, ref rcChild);
                    break;
                // The top-left corner with KeepRatio uses ResizeLeftTop, which keeps the
                // bottom-right corner fixed.
                case "WN":
                    if (KeepRatio == true)
                    {
                        this.ResizeLeftTop(args.HorizontalChange, ref rcChild);
                        break;
                    }
                    this.ResizeLeft(args.HorizontalChange, ref rcChild);
                    this.ResizeTop(args.VerticalChange, ref rcChild);
                    break;
                case "SE":
                    this.ResizeBottom(args.VerticalChange, ref rcChild, KeepRatio);
                    if (!KeepRatio)
                        this.ResizeRight(args.HorizontalChange, ref rcChild);
                    break;
                default:
                    break;
            }
            InfoTracker.CAVerDebug.Log("Resized source rect: X={0}, Y={1}, Width={2}, Height={3}", rcChild.X, rcChild.Y, rcChild.Width, rcChild.Height);
            args.WindowRect = rcChild;
            e.Result = args;
        }

        private void WarningTextBlock_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Refreshes the warning message each time the warning text becomes visible.
            if(WarningTextBlock.IsVisible)
            {
                m_vmPIPOverlay.updateWarningMessage();
            }
        }

        /// <summary>
        /// Applies the worker's rectangle, on the thread that started the worker. With KeepRatio
        /// the shorter side is recomputed from the longer one at the current ratio, and a square
        /// window is left as is. The position is then taken from the container, and the result is
        /// written to the view model and pushed.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (null == ViewModel)
            {
                return;
            }

            ResizeArgs args = (ResizeArgs)e.Result;
            Rect rect = args.WindowRect;


            if (KeepRatio)
            {
                if (ViewModel.WinWidth > ViewModel.WinHeight)
                {
                    rect.Height = rect.Width / (this.CurMdiChildRatio);
                }
                else if (ViewModel.WinWidth < ViewModel.WinHeight)
                {
                    rect.Width = rect.Height * (this.CurMdiChildRatio);
                }
            }

            InfoTracker.CAVerDebug.Log("Output source rect: X={0}, Y={1}, Width={2}, Height={3}", rect.X, rect.Y, rect.Width, rect.Height);

            // Out of container limitation
            Point p = this.Container.InvalidateSizeWithOverflow(rect);
            // Only the corrected position is taken; the size computed by the worker is kept.
            rect.X = p.X;
            rect.Y = p.Y;

            ViewModel.WinLeft = rect.X;
            ViewModel.WinTop = rect.Y;
            ViewModel.WinWidth = rect.Width;
            ViewModel.WinHeight = rect.Height;
            UpdateMdiChild();

            
        }
        #endregion
    }
}
