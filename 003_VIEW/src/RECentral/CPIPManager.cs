/*
 * Keeps a WPF list of scene templates and an MDI container of source child windows over the
 * preview in step with each other. Initialize takes the list from one of three hosts, creates a
 * CMDIManager and binds the list to the scene template manager held on
 * CRecMain.Singleton.vmSceneSourceViewModel. It then either rebuilds the children of the current
 * scene or switches to single mode. When scenes are enabled, a selection change posts work to a
 * custom dispatcher; on the UI thread that work rebuilds the scene's MDI children in
 * ChangeSceneTemplate, reloads the audio mixer and refreshes the "n/total" index text. Add,
 * delete, reorder and rename keep template children and MDI children at matching indexes, and
 * UpdateSortListOwnerAndResetOrder renumbers both and sends the order to CRecMain. UnInitialize
 * stops the change thread, unhooks the window and disposes the MDI and scene managers;
 * Dispose(true) runs it once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DorteRo.UTIL;

using Controllayer;
using Controllayer.REGISTRY.CONSTANCES;

using InfoTracker;

using MODEL;
using RECentral.REGISTRY;
using VIEW;
using VIEW.MDI;
using VIEW.PAGE;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;

using static VIEW.USER_CONTROL.ScenesTemplateREC4;
using RECentral.WebSocketManager;
using static RECentral.CListViewSceneTemplateManagerTest;

namespace RECentral
{
	/// <summary>
	/// Holds at most one MDI manager, list view, host and owner window at a time. The scene data
	/// itself lives on the view model singleton, so it outlives this object unless UnInitialize
	/// disposes the scene manager.
	/// </summary>
	class CPIPManager : IDisposableBase
	{
		/// <summary>
		/// Set at the end of Dispose so that a second Dispose, or the finalizer after an explicit
		/// Dispose, does nothing.
		/// </summary>
		private bool m_disposed = false;

		private CMDIManager m_MDIManager = null;
        public CMDIManager MDIManager { get { return this.m_MDIManager; } }

        /// <summary>
        /// Read through the singleton on every access, so it is null before
        /// InitListViewSceneTemplate creates the manager and after UnInitListViewSceneTemplate
        /// clears it.
        /// </summary>
        public CListViewSceneTemplateManagerTest SceneTemplateManager { get { return CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager; } }

        private ListView	m_listView				= null;
        public ListView listView { get { return this.m_listView; } }
        private Window		m_OwnerWindow			= null;
		private FrameworkElement m_fePreview		= null;
		/// <summary>
		/// False in single mode. AddSceneTemplate, SwitchSceneTemplate and the selection handler
		/// all return early while it is false. EnableSceneTemplateList is the only place that
		/// changes it.
		/// </summary>
		private bool m_bEnabledSceneTemplate		= true;
		public bool EnabledSceneTemplate { get { return m_bEnabledSceneTemplate; } }
        /// <summary>
        /// Only the Initialize overload that received this host stores it; the other overloads
        /// leave it at its previous value.
        /// </summary>
        private REC4TestWndow m_oREC4TestWndow = null;
        private Page          m_oListContaner = null;

		/// <summary>
		/// Returns 0 when no scene template manager exists, so the index text reads "0/0" in that
		/// state.
		/// </summary>
		public int SceneTemplateTotalNum
		{
			get
			{
				if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
				{
					return CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SceneTemplateTotalNum;
				}

				return 0;
			}
		}

		/// <summary>
		/// One-based for display: an active index of 2 gives 3, which produces "3/5" when there are
		/// five scenes. Returns 0 when there is no manager.
		/// </summary>
		public int SelectedSceneTemplateIndex
		{
			get
			{
				if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
				{
					return CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.ActiveSceneTemplateIndex + 1;
				}

				return 0;
			}
		}

		/// <summary>
		/// Holds the MDI child index of an ending image, but only one that was added with an
		/// explicit position. It stays -1 until then, and DeleteEndingImage passes it to
		/// DeleteSceneTemplateChild.
		/// </summary>
		private int endingIndex = -1;

        /// <summary>
        /// While true, the next EnableSceneTemplateList(true) does a full ChangeSceneTemplate
        /// whatever SupportPIP is. That call then sets it to false.
        /// </summary>
        public bool m_bFirstTimeEnableScene = true;
        /// <summary>
        /// StopChangeSceneThread uses this lock, thread and event. Scene changes themselves run
        /// through the custom dispatcher in StartChangeSceneThread.
        /// </summary>
        object m_lockChangeSceneThread = new object();
        DorteRo.CThread m_tChangeSceneThread = null;
        Guid m_ChangeSceneGuidKey = Guid.Empty;
        AutoResetEvent m_changeSceneEvent = new AutoResetEvent(false);
        bool m_bCanChangeScene = true;
        /// <summary>
        /// The container size last computed by OnMdiContainerSizeLocation. It starts at 0x0, so the
        /// first successful computation of a non-zero size counts as a change and forces a
        /// container update.
        /// </summary>
        private Size mSizeMdiContainer;

        public CPIPManager()
		{
		}

		/// <summary>
		/// Passes false, so the finalizer thread only marks the object disposed. It does not run
		/// UnInitialize, which touches WPF objects and singletons.
		/// </summary>
		~CPIPManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Only the disposing path releases anything. It calls UnInitialize, which detaches list,
		/// window and MDI state from the shared singletons.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (m_disposed)
				return;

			if (disposing)
			{
				// get rid of managed resources
				UnInitialize();
			}

			m_disposed = true;
		}

		/// <summary>
		/// The order of steps matters. The owner window must be set before RegEvent can hook Loaded
		/// and SizeChanged, and the MDI manager must exist before InitListViewSceneTemplate,
		/// because that method may call ChangeSceneTemplate, which returns at once without a
		/// manager. A null list view leaves m_listView as it was, so scenes are only bound if an
		/// earlier list view is still held.
		/// </summary>
		public void Initialize(	
			ListView				_listView, 
			MdiContainer			_MdiContainer, 
			FrameworkElement		_fePreview			)
		{
			// Window.GetWindow returns null when the container is not yet in a window. RegEvent
			// then hooks nothing, and the container size is updated only by explicit calls.
			m_OwnerWindow = Window.GetWindow(_MdiContainer);
			m_fePreview = _fePreview;

			RegEvent();

			InitMDI(_MdiContainer);
			InitListView(_listView);
			InitListViewDragDropManager();
			InitListViewSceneTemplate();
        }

        /// <summary>
        /// Same sequence as the ListView overload, but the list view is the host window's
        /// ScenesList and the host is kept in m_oREC4TestWndow.
        /// </summary>
        public void Initialize(
            REC4TestWndow _oREC4TestWndow,
            MdiContainer _MdiContainer,
            FrameworkElement _fePreview)
        {
            m_OwnerWindow = Window.GetWindow(_MdiContainer);
            m_fePreview = _fePreview;

            RegEvent();

            InitMDI(_MdiContainer);
            InitListView(_oREC4TestWndow);
            InitListViewDragDropManager();
            InitListViewSceneTemplate();
        }

        /// <summary>
        /// Same sequence, with the list taken from a page. The page must be a CCapturePage, as
        /// InitListView below requires.
        /// </summary>
        public void Initialize(
           Page _oListContaner,
           MdiContainer _MdiContainer,
           FrameworkElement _fePreview)
        {
            m_OwnerWindow = Window.GetWindow(_MdiContainer);
            m_fePreview = _fePreview;

            RegEvent();

            InitMDI(_MdiContainer);
            InitListView(_oListContaner);
            InitListViewDragDropManager();
            InitListViewSceneTemplate();
        }

        /// <summary>
        /// Stops the change thread first, so no queued work runs against a half-torn-down state.
        /// MDI children and their overlays are disposed before the scene manager, and the list is
        /// unbound last. The source list is cleared only if a list view was held.
        /// </summary>
        public void UnInitialize()
		{
            StopChangeSceneThread();

			UnRegEvent();

			UnInitMDI();
			UnInitListViewSceneTemplate();
			UnInitListView();

			m_OwnerWindow = null;
			m_fePreview = null;
		}

		/// <summary>
		/// A null argument returns without touching m_listView, so a previously set list keeps its
		/// handlers and binding.
		/// </summary>
		private void InitListView(ListView _listView)
		{
			if (null == _listView)
				return;

			m_listView = _listView;

			// Marks right-button presses handled during the preview phase, so a right-click cannot
			// select an item and so cannot trigger a scene change.
			m_listView.PreviewMouseRightButtonDown += 
				new MouseButtonEventHandler(OnListViewPreviewMouseRightButtonDown);
			m_listView.SelectionChanged +=
				new SelectionChangedEventHandler(OnListViewSelectionChanged);
        }

        private void InitListView(REC4TestWndow _oREC4TestWndow)
        {
            if (null == _oREC4TestWndow)
                return;

            m_oREC4TestWndow = _oREC4TestWndow;
            m_listView = _oREC4TestWndow.ScenesList;

            m_listView.PreviewMouseRightButtonDown +=
                new MouseButtonEventHandler(OnListViewPreviewMouseRightButtonDown);
            m_listView.SelectionChanged +=
                new SelectionChangedEventHandler(OnListViewSelectionChanged);
        }

        private void InitListView(Page _oListContaner)
        {
            if (null == _oListContaner)
                return;

            m_oListContaner = _oListContaner;
            // The as-cast yields null for any page that is not a CCapturePage, and reading
            // ScenesList then throws a NullReferenceException.
            m_listView = (_oListContaner as CCapturePage).ScenesList;

            m_listView.PreviewMouseRightButtonDown +=
                new MouseButtonEventHandler(OnListViewPreviewMouseRightButtonDown);
            m_listView.SelectionChanged +=
                new SelectionChangedEventHandler(OnListViewSelectionChanged);
        }

        /// <summary>
        /// Does nothing when no list view is held. Otherwise it detaches both handlers, drops the
        /// bindings and clears the shared source list.
        /// </summary>
        private void UnInitListView()
		{
			if (null != m_listView)
			{
				m_listView.SelectionChanged -= OnListViewSelectionChanged;
				m_listView.PreviewMouseRightButtonDown -= OnListViewPreviewMouseRightButtonDown;
				// Clearing DataContext and ItemsSource stops the list from referring to the scene
				// manager's task collection, which UnInitialize has just disposed.
				m_listView.DataContext = null;
				m_listView.ItemsSource = null;
				m_listView = null;

				//Clear all listview items.
				if (CRecMain.Singleton.vmSceneSourceViewModel != null)
				{
					// The source list and drag control live on the view model singleton, so they
					// are reset here even though this object did not create them.
					CRecMain.Singleton.vmSceneSourceViewModel.oSourceList.Clear();
					CRecMain.Singleton.vmSceneSourceViewModel.UnintDragControll();
				}
			}
		}

		private void InitListViewDragDropManager()
		{
			ListView _listView = m_listView;
			if (null == _listView)
				return;
        }

		/// <summary>
		/// Reuses an existing scene template manager across re-initialization and creates one only
		/// when none exists. It then binds the list to the manager's task collection, syncs the
		/// manager's selection from the list, writes the "n/total" text and picks scene mode or
		/// single mode from the manager's EnableSceneTemplate flag.
		/// </summary>
		private void InitListViewSceneTemplate()
		{
			ListView _listView = m_listView;
			if (null == _listView)
				return;

			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager = new CListViewSceneTemplateManagerTest();

			_listView.ItemsSource = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SceneTemplateTask;
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(_listView);

			// With the active index 1 and three scenes, this writes "2/3".
			CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();

			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.EnableSceneTemplate)
			{
				// Enabling goes through EnableSceneTemplateList, which decides whether to rebuild
				// the MDI children through ChangeSceneTemplate or only to re-initialize them.
				EnableSceneTemplateList(true);
				ActivateMdiChildWindow();
			}
			else
			{
				CAVerDebug.Log("[TestFps2] swtich to single mode");
				// The second argument forces audio items to be added when switching to single
				// mode.
				EnableSceneTemplateList(false, true);
			}
		}

		/// <summary>
		/// Disposes and nulls the shared manager, so the next InitListViewSceneTemplate builds a
		/// fresh one instead of reusing it.
		/// </summary>
		private void UnInitListViewSceneTemplate()
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
			{
				CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.Dispose();
				CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager = null;
			}
		}

		/// <summary>
		/// Creates a new manager on every call; any previous manager is released only by UnInitMDI.
		/// </summary>
		private void InitMDI(MdiContainer _MdiContainer)
		{
			m_MDIManager = new CMDIManager();
			m_MDIManager.MDIContainer = _MdiContainer;
		}

		private void UnInitMDI()
		{
			if (m_MDIManager != null)
			{
				// Overlay view models are deleted before the manager is disposed, and the field is
				// nulled so that later null checks skip MDI work.
				m_MDIManager.DeleteAllPipOverlayViewModel();
				m_MDIManager.Dispose();
				m_MDIManager = null;
			}
		}

		/// <summary>
		/// Does nothing in single mode. It adds a scene, scrolls to it, stops marquee text,
		/// rebuilds the MDI children from the scene the manager reports as current, reloads audio
		/// and refreshes the index text.
		/// </summary>
		public void AddSceneTemplate()
		{
			//Stop other operator
			if (!m_bEnabledSceneTemplate)
				return;

			//1. Add Scene Template Child
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.AddSceneTemplate();
			int _nScenes = SceneTemplateTotalNum;
			// The new scene is appended, so the last index is scrolled into view: with three
			// scenes after the add, index 2.
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SetScrollViewer(m_listView, _nScenes - 1);

            // Stops scrolling marquee text in the current children before ChangeSceneTemplate
            // replaces or removes them.
            StopTextChildInAdvance();

            // Rebuilds the container from the scene returned by the manager's GetSceneTemplate.
            ChangeSceneTemplate();

			// The mixer must be reloaded first, because RefreshMDIAudioDataContext binds each
			// child to a mixer item whose display name matches.
			CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems();

			RefreshMDIAudioDataContext();

			//Update current scene index.
			CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
        }

        /// <summary>
        /// Returns -1 in single mode. Otherwise it returns the index of the last scene, total minus
        /// one: with four scenes, 3. The active scene's name is passed to the mixer reload, or null
        /// when no scene is active.
        /// </summary>
        public int AddSceneTemplate(VIEW.USER_CONTROL.SCENE_TYPE SceneType, PIPInputFormat oPIPInput = default(PIPInputFormat))
        {
            //Stop other operator
            if (!m_bEnabledSceneTemplate)
                return -1;

            //1. Add Scene Template Child
            CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.AddDefaultSceneTempate(SceneType, oPIPInput);
            int _nScenes = SceneTemplateTotalNum;
            CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SetScrollViewer(m_listView, _nScenes - 1);

            StopTextChildInAdvance();

            ChangeSceneTemplate();

            string SceneName = null;
            ScenesTemplateREC4 STItem = GetActiveSceneTemplate();
            if (STItem != null)
            {
                SceneName = STItem.STName;
            }

            CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems(SceneName);

            RefreshMDIAudioDataContext();

            //Update current scene index.
            CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();

            return SceneTemplateTotalNum - 1;
        }

		/// <summary>
		/// Adds a source to the current scene and then a matching MDI child. The template child's
		/// index is replaced by the index the MDI manager returns, and that index is used to read
		/// back the size ratio. Nothing is added when no scene is current.
		/// </summary>
		public void AddSceneTemplateChild(
			PIP_TYPE				_ePIPType, 
			string					_strDisplayName, 
			string					_strCustomName, 
			Point?					_pRawPosition	= null,
			string					strDeviceName = "")
		{
			int	nSTChildIndex = -1;

			//1. Add current ScenesTemplateChild
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			// Each video file child gets its display name suffixed with the split marker and a new
			// GUID. Two children from the same file therefore never share a name, which matters
			// because CheckMdiChildIsExist matches by display name.
			if (_ePIPType == PIP_TYPE.MEDIA_VIDEO && null != STItem)
			{
				_strDisplayName = _strDisplayName + ControllayerConstance.VIDEO_FILE_SPLIT + System.Guid.NewGuid().ToString();
				// Saved before the child is added, so the child index equals the current count,
				// which is the slot the new child takes: with three children, slot 3.
				CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(STItem.STIndex, STItem.GetSceneTemplateChildCount(), SCENETEMPLATEATTRIBUTE.DISPLAYNAME, _strDisplayName);
			}
			if (null != STItem)
			{
				CAVerDebug.Log("CreateDeviceSource() => STItem.AddSceneTemplateChild: _ePIPType => {0}  _strDisplayName => {1}  _strCustomName => {2}",
					_ePIPType, _strDisplayName, _strCustomName);

				nSTChildIndex = STItem.AddSceneTemplateChild(
					_ePIPType, 
					_strDisplayName, 
					_strCustomName, 
					strDeviceName);

                CSceneTemplateChild itemChild = STItem.GetSceneTemplateChild(nSTChildIndex);
                if (itemChild != null)
                {
                    // With a raw position, the MDI child is placed there and the position is
                    // stored back into the template child. Without one, the template child's own
                    // stored position is used.
                    if (_pRawPosition.HasValue)
                    {
                        nSTChildIndex = m_MDIManager.AddMDIChild(_ePIPType, _strDisplayName,
                            _pRawPosition.Value, itemChild.WidthHeight, STItem.CanResize, itemChild.KeepPosition, itemChild.KeepRatio,
                            itemChild.Opacity, false, strDeviceName);
                        itemChild.Position = _pRawPosition.Value;
                    }
                    else
                    {
                        nSTChildIndex = m_MDIManager.AddMDIChild(_ePIPType, _strDisplayName,
                            itemChild.Position, itemChild.WidthHeight, STItem.CanResize, itemChild.KeepPosition, itemChild.KeepRatio,
                            itemChild.Opacity, false, strDeviceName);
                    }
                    // Reads the size back from the MDI child as a ratio, so the template stores
                    // what the container actually laid out rather than the requested size.
                    itemChild.WidthHeight = CRecMain.Singleton.ManagerPIP.GetMdiChildWidthHeightRatio(nSTChildIndex);
                }

                // Renumbers MDI and template children and sends the new order list to CRecMain.
                UpdateSortListOwnerAndResetOrder(true);
				// The children are shown and the container is resized only when the capture page's
				// function panel mode is 1.
				if(1 == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
                {
                    ShowMdiChildWindow(true);
                    OnMdiContainerSizeLocation();
                }
                // Lower-cases the name, so the id check below is case-insensitive. Device children
                // whose names contain either id do not trigger the HDR preview update.
                string strDisplayNameToLower = _strDisplayName.ToLower();
                bool bIsPwDisplayName = strDisplayNameToLower.Contains("vid_07ca&pid_313d") || strDisplayNameToLower.Contains("vid_07ca&pid_313e");

                if (_ePIPType == PIP_TYPE.AVER_DEVICE && false == bIsPwDisplayName)
                {
					//Request to update preview
					CRecMain.Singleton.UpdateAllPipChildDeviceSupportHdr();
				}
			}
		}

		/// <summary>
		/// Adds an ending image source. It differs from AddSceneTemplateChild in three ways: it
		/// passes no device name, uses a size of (1,1), and passes true for the ninth argument and
		/// records endingIndex only when a raw position is given.
		/// </summary>
		public void AddSceneTemplateChildEnding(
			PIP_TYPE _ePIPType,
			string _strDisplayName,
			string _strCustomName,
			Point? _pRawPosition = null)
		{
			int nSTChildIndex = -1;

			//1. Add current ScenesTemplateChild
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{

				CAVerDebug.Log("CreateDeviceSource() => STItem.AddSceneTemplateChild: _ePIPType => {0}  _strDisplayName => {1}  _strCustomName => {2}",
					_ePIPType, _strDisplayName, _strCustomName);

				nSTChildIndex = STItem.AddSceneTemplateChild(
					_ePIPType,
					_strDisplayName,
					_strCustomName,
					"");

                CSceneTemplateChild itemChild = STItem.GetSceneTemplateChild(nSTChildIndex);
                if (itemChild != null)
                {
                    if (_pRawPosition.HasValue)
                    {
                        nSTChildIndex = m_MDIManager.AddMDIChild(_ePIPType, _strDisplayName,
                            _pRawPosition.Value, new System.Windows.Point(1, 1), STItem.CanResize, itemChild.KeepPosition, itemChild.KeepRatio,
                            itemChild.Opacity, true, "");
                        itemChild.Position = _pRawPosition.Value;
						endingIndex = nSTChildIndex;
                    }
                    else
                    {
                        nSTChildIndex = m_MDIManager.AddMDIChild(_ePIPType, _strDisplayName,
                            itemChild.Position, new System.Windows.Point(1, 1), STItem.CanResize, itemChild.KeepPosition, itemChild.KeepRatio,
                            itemChild.Opacity, false, "");
                    }
                    itemChild.WidthHeight = CRecMain.Singleton.ManagerPIP.GetMdiChildWidthHeightRatio(nSTChildIndex);
                }

                UpdateSortListOwnerAndResetOrder(true);
                if (1 == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
                {
                    ShowMdiChildWindow(true);
                    OnMdiContainerSizeLocation();
                }
            }
		}

        /// <summary>
        /// Maps a capture display name to its product name. It returns an empty string for an empty
        /// name, when GET_ALL_CARD fails, or when no card has that exact display name. When the
        /// device's DISABLE_IDENTIFY_FROM_HASH feature is set, the raw device name is returned
        /// instead of the product name.
        /// </summary>
        private string GetDeviceName(string strDisplayName)
        {
            if (string.IsNullOrEmpty(strDisplayName))
            {
                return "";
            }

            bool bResult = false;
            // Declared as object because GetCommand takes it by ref. The cast in the loop assumes
            // the command leaves it a List of AVER_DEVICE_INFO.
            object listInfo = new List<Controllayer.AVER_DEVICE_INFO>();
            bResult = Controllayer.CControllayer.Singleton.GetCommand(Controllayer.CTRL_CMD.GET_ALL_CARD, ref listInfo);
            if (bResult)
            {
                foreach (Controllayer.AVER_DEVICE_INFO item in (List<Controllayer.AVER_DEVICE_INFO>)listInfo)
                {
                    if (item.strDisplayName == strDisplayName)
                    {
                        string strProductName = CRecMain.Singleton.GetProductName(item.strDisplayName, item.strDeviceName);
                        string strDeviceName = item.strDeviceName;
                        if (CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(item.strDisplayName, CDeviceFeatureParser.DeviceFeature.DISABLE_IDENTIFY_FROM_HASH))
                        {
                            strProductName = strDeviceName;
                        }
                        return strProductName;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Returns factors that scale child sizes when the scene was last saved at a resolution
        /// whose aspect ratio differs from the device's current one. Scene "1920x1080" against
        /// device "1280x1024" gives X = 1.5 and Y of about 1.0547. Scene "1920x1080" against
        /// "1280x720" has the same aspect ratio and gives (1,1). Without PIP support it returns
        /// (1,1) and leaves STLastResolution unchanged.
        /// </summary>
        private Point resolutionChange(ref ScenesTemplateREC4 STItem)
        {
            Point mulltiple = new Point(1.0, 1.0);

            if (CRecMain.Singleton.SupportPIP == false)
                return mulltiple;

            // check device resolution different
            DeviceInfoViewModel dev = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();

            // A scene with no stored resolution is never scaled; it only gets the device's
            // resolution recorded below.
            if (String.IsNullOrWhiteSpace(STItem.STLastResolution) == false) //if scene has setting last resolution
            {
                // A device value of 0 is compared against its normal last resolution. Any other
                // value uses its Air resolution instead.
                if (dev.nRecAirMultiAir == 0)
                {
                    if (!String.IsNullOrWhiteSpace(STItem.STLastResolution) && STItem.STLastResolution.Contains("x") &&
                        !String.IsNullOrWhiteSpace(dev.strLastResolution) && dev.strLastResolution.Contains("x") &&
                        STItem.STLastResolution != dev.strLastResolution)    // if has different resolution between scene and device
                    {
                        string[] sceneResolution = STItem.STLastResolution.Split('x');
                        string[] deviceResolution = dev.strLastResolution.Split('x');

                        // Needs exactly two parts, so "1920x1080x60" is skipped. A non-numeric
                        // part makes int.Parse throw, and the exception leaves
                        // ChangeSceneTemplate.
                        if (sceneResolution.Count() == 2 && deviceResolution.Count() == 2)
                        {
                            int sceneWidth = int.Parse(sceneResolution[0]);
                            int sceneHeight = int.Parse(sceneResolution[1]);
                            int deviceWidth = int.Parse(deviceResolution[0]);
                            int deviceHeight = int.Parse(deviceResolution[1]);

                            // Ratios within 0.000001 count as equal, so a pure change of size at
                            // the same aspect ratio leaves the factors at 1.
                            if (Math.Abs((double)sceneWidth / sceneHeight - (double)deviceWidth / deviceHeight) > 0.000001)
                            {
                                mulltiple.X = (double)sceneWidth / deviceWidth;
                                mulltiple.Y = (double)sceneHeight / deviceHeight;
                            }
                        }
                    }
                }
                else
                {
                    if (!String.IsNullOrWhiteSpace(STItem.STLastResolution) && STItem.STLastResolution.Contains("x") &&
                        !String.IsNullOrWhiteSpace(dev.strLastAirResolution) && dev.strLastAirResolution.Contains("x") &&
                        STItem.STLastResolution != dev.strLastAirResolution)    // if has different resolution between scene and device
                    {
                        string[] sceneResolution = STItem.STLastResolution.Split('x');
                        string[] deviceResolution = dev.strLastAirResolution.Split('x');

                        if (sceneResolution.Count() == 2 && deviceResolution.Count() == 2)
                        {
                            int sceneWidth = int.Parse(sceneResolution[0]);
                            int sceneHeight = int.Parse(sceneResolution[1]);
                            int deviceWidth = int.Parse(deviceResolution[0]);
                            int deviceHeight = int.Parse(deviceResolution[1]);

                            if (Math.Abs((double)sceneWidth / sceneHeight - (double)deviceWidth / deviceHeight) > 0.000001)
                            {
                                mulltiple.X = (double)sceneWidth / deviceWidth;
                                mulltiple.Y = (double)sceneHeight / deviceHeight;
                            }
                        }
                    }
                }
            }

            // Always records the device's current resolution on the scene. A second call with the
            // same device therefore returns (1,1), and the scaling is applied only once per
            // resolution change.
            if (dev.nRecAirMultiAir == 0)
            {
                STItem.STLastResolution = dev.strLastResolution;
            }
            else
            {
                STItem.STLastResolution = dev.strLastAirResolution;
            }
            

            return mulltiple;
        }

        /// <summary>
        /// Rebuilds the MDI container for the current scene, reusing existing children where it
        /// can. Each template child i claims an unclaimed MDI child with the same display name and
        /// PIP type, which is then replaced in place; otherwise a new child is appended. The child
        /// is then moved to slot i. Unclaimed children left beyond the scene's count are removed
        /// afterwards.
        /// </summary>
        private void ChangeSceneTemplate()
		{
			if (null == m_MDIManager)
                return;

			// One entry per existing container slot, holding the template index that claimed it,
			// or -1 while the slot is free. The list is kept the same length as the container.
			List<int> listOrderIdx = Enumerable.Repeat(-1, m_MDIManager.MDIContainer.Children.Count).ToList();
			CAVerDebug.Log("listOrderIdx.Count: {0}", listOrderIdx.Count);
			
            ScenesTemplateREC4 STItem = null;
            if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
                STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();

            if (null != STItem)
            {
				// May rewrite the scene's stored resolution. The returned factors scale every
				// child's stored width and height before the child is placed.
				Point mulltiple = resolutionChange(ref STItem);
				int nChildCount = STItem.GetSceneTemplateChildCount();
				CAVerDebug.Log("STItem.GetSceneTemplateChildCount(): {0}", nChildCount);
				for (int i = 0; i < nChildCount; i++)
				{ 
					CAVerDebug.Log("Child: {0} =============================================== Start", i);
					CSceneTemplateChild childItem = STItem.GetSceneTemplateChild(i);

                    childItem.WidthHeight = new Point(childItem.WidthHeight.X * mulltiple.X, childItem.WidthHeight.Y * mulltiple.Y);

					CAVerDebug.Log("ChildItem.PIPType: {0}", childItem.PIPType.ToString());
					CAVerDebug.Log("ChildItem.DisplayName(Before): {0}", childItem.DisplayName);
					// A device child with no display name gets the current device. Failing that,
					// it gets the first capture device flagged as an AVer capture device, and
					// failing that the first one that is not audio, not a video file and not the
					// base capture. Any of the returns below leaves the method at once, skipping
					// the remaining children, the cleanup passes and the source-list refresh.
					if (String.IsNullOrWhiteSpace(childItem.DisplayName) && PIP_TYPE.AVER_DEVICE == childItem.PIPType)
					{
                        if (!string.IsNullOrWhiteSpace(CRecMain.Singleton.DeviceManager.CurDevDisplayName))
                        { // return current AVer device template or not.
                            childItem.DisplayName = CRecMain.Singleton.DeviceManager.CurDevDisplayName;
							string strDeviceName = GetDeviceName(childItem.DisplayName);
							if (!string.IsNullOrEmpty(strDeviceName))
							{
								childItem.CustomName = strDeviceName;
							}
						}
						else
						{
                            object oInfo = new List<AVER_DEVICE_INFO>();
							bool bResult = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_ALL_CARD, ref oInfo);
                            if (true == bResult)
                            {
								if (null == oInfo || (oInfo as List<AVER_DEVICE_INFO>).Count <= 0)
								{
									return;
								}

                                List<AVER_DEVICE_INFO> listInfo = oInfo as List<AVER_DEVICE_INFO>;
                                if (null == listInfo || listInfo.Count <= 0)
                                {
                                    return;
                                }

                                // The first filter keeps devices that have a display name, are not
                                // the base capture device, are not audio capture devices, are not
                                // split video files and are flagged as AVer capture devices. The
                                // fallback filter drops the last condition.
                                List<AVER_DEVICE_INFO> listAllDeviceInfo
                                    = listInfo.FindAll(x => (!String.IsNullOrWhiteSpace(x.strDisplayName) && ControllayerConstance.PIP_BASE_CAPTURE != x.strDeviceName && !x.bIsAudioCapDevice && !x.strDisplayName.Contains(ControllayerConstance.VIDEO_FILE_SPLIT) && x.bIsAVerCapDevice));
                                if (null != listAllDeviceInfo && listAllDeviceInfo.Count > 0)
                                {
                                    if (null != listAllDeviceInfo.First())
                                    {
                                        childItem.DisplayName
                                            = listAllDeviceInfo.First().strDisplayName;

                                        if (!String.IsNullOrEmpty(listAllDeviceInfo.First().strDeviceName))
                                        {
											string _DeviceName = listAllDeviceInfo.First().strDeviceName;
											// With the feature flag set, the device name has a
											// fixed word removed and is trimmed. Otherwise it is
											// turned into the product name.
											if (CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(childItem.DisplayName, CDeviceFeatureParser.DeviceFeature.DISABLE_IDENTIFY_FROM_HASH))
											{
												_DeviceName = _DeviceName.Replace("DorteRo", "").Trim();
											}
											else
											{
												_DeviceName = CRecMain.Singleton.GetProductName(childItem.DisplayName, _DeviceName);
											}
											childItem.CustomName = _DeviceName;
                                        }
                                    }
                                }
                                else
                                {
                                    listAllDeviceInfo
                                        = listInfo.FindAll(x => (!String.IsNullOrWhiteSpace(x.strDisplayName) && ControllayerConstance.PIP_BASE_CAPTURE != x.strDeviceName && !x.bIsAudioCapDevice && !x.strDisplayName.Contains(ControllayerConstance.VIDEO_FILE_SPLIT)));
                                    if (null != listAllDeviceInfo && listAllDeviceInfo.Count > 0)
                                    {
                                        if (null != listAllDeviceInfo.First())
                                        {
                                            childItem.DisplayName = listAllDeviceInfo.First().strDisplayName;

                                            if (!String.IsNullOrEmpty(listAllDeviceInfo.First().strDeviceName))
                                                childItem.CustomName = listAllDeviceInfo.First().strDeviceName;
                                        }
                                    }
                                    else
                                    {
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
					else if(PIP_TYPE.AVER_DEVICE == childItem.PIPType && childItem.CustomName == "Device")
					{ // V4.7.53- have no CustomName , need update CustonName.
						string strDeviceName = GetDeviceName(childItem.DisplayName);
						if (!string.IsNullOrEmpty(strDeviceName))
						{
							childItem.CustomName = strDeviceName;
						}
					}
					CAVerDebug.Log("ChildItem.DisplayName(After): {0}", childItem.DisplayName);

					if (null != childItem)
					{
						int nChildIndex = -1;
						// Children whose display name contains either fixed id are never matched
						// to existing MDI children, so they always go down the add path.
						if (!childItem.DisplayName.ToLower().Contains("vid_07ca&pid_313d") && !childItem.DisplayName.ToLower().Contains("vid_07ca&pid_313e"))
						{
							//check exists
							List<int> list = CheckMdiChildIsExist(childItem);
							// Only slots not yet claimed are eligible, so duplicates pair up in
							// order. With a container of [A, B, A] and a scene of [A, A], the
							// first A claims slot 0 and the second claims slot 2.
							IEnumerable<int> idxList = list.Where(idx => -1 == listOrderIdx[idx]);
							CAVerDebug.Log("IEnumerable<int> list.Count: {0}", idxList.Count());
							if(idxList.Count() > 0)
							{
								nChildIndex = idxList.First();
							}
						}

						CAVerDebug.Log("nChildIndex: {0}", nChildIndex);
						if (-1 != nChildIndex)
						{
							m_MDIManager.ReplaceMDIChild(nChildIndex, i, childItem.Position, childItem.WidthHeight, childItem.KeepPosition, childItem.KeepRatio, childItem.Opacity);
							listOrderIdx[nChildIndex] = i;
						}
						else
						{
							// The new child is appended, so its index is the old count. Adding i
							// keeps listOrderIdx the same length as the container.
							nChildIndex = m_MDIManager.MDIContainer.Children.Count;
							m_MDIManager.AddMDIChild(i, childItem.PIPType, childItem.DisplayName,
													 childItem.Position, childItem.WidthHeight, STItem.CanResize, childItem.KeepPosition, childItem.KeepRatio, childItem.Opacity, false, childItem.RealDevName);
							listOrderIdx.Add(i);
						}

						// Mirrors the container move in listOrderIdx. Example: i = 0 matched slot
						// 2, so the list is [-1, -1, 0]. The container moves child 2 to 0,
						// RemoveAt(2) leaves [-1, -1], and Insert(0, 0) gives [0, -1, -1].
						if (nChildIndex != i)
						{
							m_MDIManager.MDIContainer.Children.Move(nChildIndex, i);
							listOrderIdx.RemoveAt(nChildIndex);
							listOrderIdx.Insert(i, i);
						}

						CRecMain.Singleton.ResetDeviceAudioByVideoInput(childItem.DisplayName, GARVIDEX_PROFILE_VIDEO_INPUT.RECorder_Main);
					}

					CAVerDebug.Log("Child: {0} =============================================== End", i);
				}

				// Removes the preview from every child past the scene's count, from the end down.
				// With five children and three template children, indexes 4 and 3 are cleared.
				// Exceptions are swallowed so that one failing child does not stop the rest.
				for (int i = m_MDIManager.MDIContainer.Children.Count; i > 0; i--)
				{
					if (i > nChildCount)
					{
                        try
                        {
							var vmChild = m_MDIManager.MDIContainer.Children[i - 1].ViewModel;
							vmChild.RemovePreviewFromPip();
						}
						catch { }
					}
				}
				// Checks all current children, leftovers included, for two kinds: one whose
				// display name contains a fixed id, and one whose product name contains a fixed
				// product string.
				bool bHasCyberCrop = false;
				bool bHasWebcam = false;
				for (int i = 0; i < m_MDIManager.MDIContainer.Children.Count; i++)
				{
					if (m_MDIManager.GetMdiChild(i).DeviceDisplayName.Contains("vid_07ca&pid_1311"))
					{
						bHasCyberCrop = true;
					}
					else if (GetDeviceName(m_MDIManager.GetMdiChild(i).DeviceDisplayName).Contains("DorteRo StreamEngine - Live Gamer MINI"))
					{
						bHasWebcam = true;
					}
				}


				// Deletes the leftover children from the end down, so the indexes still to be
				// visited stay valid. A leftover's overlay view model is deleted first only when
				// it is one of the two kinds and the other kind is present.
				for (int i = m_MDIManager.MDIContainer.Children.Count; i > 0; i--)
				{
					if (i > nChildCount)
					{
						if ((m_MDIManager.GetMdiChild(i - 1).DeviceDisplayName.Contains("vid_07ca&pid_1311") && bHasWebcam == true)
							|| (GetDeviceName(m_MDIManager.GetMdiChild(i - 1).DeviceDisplayName).Contains("DorteRo StreamEngine - Live Gamer MINI") && bHasCyberCrop == true))
						{//delete unused PIP
							m_MDIManager.DeletePipOverlayViewModel(i - 1);
						}
						m_MDIManager.DeleteMdiChild(i - 1);
					}
				}

				if (CRecMain.Singleton.SupportPIP)
				{
					// Children are initialized only when PIP is supported; otherwise they are left
					// as placed.
					m_MDIManager.InitAllMdiChild(false);
				}

				UpdateSortListOwnerAndResetOrder(true);

				if (1 == CRecMain.Singleton.vmCapturePage.nFuncPanelMode)
				{
					ShowMdiChildWindow(true);
					OnMdiContainerSizeLocation();
				}
                // Tells connected WebSocket clients the name of the scene just built.
                CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.SceneChange, STItem.STName);
            }
            listOrderIdx.Clear();
            listOrderIdx = null;
            // Runs even when no scene was current, so the source list and the HDR preview state
            // are refreshed after every call that reaches this point.
            CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
                CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();

                //Request to update preview
                CRecMain.Singleton.UpdateAllPipChildDeviceSupportHdr();
            }));
        }

		/// <summary>
		/// Returns every container index whose display name and PIP type equal the child's, in
		/// container order. It returns an empty list for a null child or when there is no MDI
		/// manager.
		/// </summary>
		private List<int> CheckMdiChildIsExist(CSceneTemplateChild checkChild)
		{
			List<int> list = new List<int>();
			if (null != checkChild && null != m_MDIManager)
			{
				for (int i = 0; i < m_MDIManager.MDIContainer.Children.Count; i++)
				{
					var child = m_MDIManager.MDIContainer.Children[i];
					if (checkChild.DisplayName.Equals(child.DeviceDisplayName) &&
						checkChild.PIPType.Equals(child.PIPType))
					{
						list.Add(i);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Saves the current scene's info when a scene exists, then refreshes the source list in
		/// every case.
		/// </summary>
		private void SaveSceneTemplateInfo()
		{
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				STItem.SaveSceneTemplateInfo();
			}

			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
			}));
		}

		/// <summary>
		/// Persists one child of the current scene by index. It does nothing when no scene is
		/// current.
		/// </summary>
		private void SaveSceneTemplateChild(int _nSTChildIndex)
		{
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				STItem.SaveSceneTemplateChild(_nSTChildIndex);
			}
		}

		/// <summary>
		/// Stops marquee data or DTV on the MDI child first. The template deletion decides the
		/// result, and the MDI child and its overlay are removed only when that deletion succeeds,
		/// which keeps both index lists aligned. Renumbering runs even if the deletion failed. The
		/// method returns false when no scene is current.
		/// </summary>
		public bool DeleteSceneTemplateChild(int _nSTChildIndex)
		{
			bool bResult = false;

			//STOP TEXT, DTV
			MdiChild child = m_MDIManager.GetMdiChild(_nSTChildIndex);
			if (null != child)
			{
				if (child.PIPType.Equals(PIP_TYPE.TEXT_MARQUEE))
				{
					child.SetMdiChildInfo();// Stop Marquee Data
				}
				else if (child.PIPType == PIP_TYPE.DTV_CAPTURE)
				{
					child.DeleteDTV();
				}
			}

			//1. Delete Scene Template Child
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				bResult = STItem.DeleteSceneTemplateChild(_nSTChildIndex);
				if (bResult)
				{
					m_MDIManager.DeletePipOverlayViewModel(_nSTChildIndex);
					m_MDIManager.DeleteMdiChild(_nSTChildIndex);
				}

				UpdateSortListOwnerAndResetOrder(true);
			}

			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
			}));

			return bResult;
		}

		/// <summary>
		/// Cleans up each marquee, DTV and web browser child, sleeping 500 ms after each on the
		/// calling thread; two marquees and one DTV block for 1.5 s. The scene's audio mixer items
		/// are removed by name before the scene itself is deleted. The list then scrolls to the top
		/// and the container is rebuilt.
		/// </summary>
		public void DeleteSceneTemplate(int _nSTIndex)
		{
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate(_nSTIndex);
			if(null != STItem)
			{
				for (int i = 0; i < STItem.GetSceneTemplateChildCount(); i++)
				{
					CSceneTemplateChild child = STItem.GetSceneTemplateChild(i);
					if (child.PIPType == PIP_TYPE.TEXT_MARQUEE)
					{
						child.DeleteTextMarquee();
						Thread.Sleep(500);
					}
					else if (child.PIPType == PIP_TYPE.DTV_CAPTURE)
					{
						Controllayer.CControllayer.Singleton.DtvControll.AllUserLeaveScreen();
						Thread.Sleep(500);
					}
                    else if (child.PIPType == PIP_TYPE.WEB_BROSWER)
                    {
                        // Web browser children are removed through the PIP manager on CRecMain by
                        // their stored ChildIndex.
                        CRecMain.Singleton.ManagerPIP.DeleteSceneTemplateChild(child.ChildIndex);
                        Thread.Sleep(500);
                    }
                }
				CRecMain.Singleton.vmAudioMixer.DeleteAudioMixerItems(STItem.STName);
			}

			// The scene is deleted even when no template exists at that index.
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.DeleteSceneTemplate(_nSTIndex);
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SetScrollViewer(m_listView, 0);
			ChangeSceneTemplate();

			CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems();

			RefreshMDIAudioDataContext();

			//Update current scene index.
			CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();

			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
			}));
		}

		/// <summary>
		/// Moves one child a step, MDI container first; the template is reordered only when the MDI
		/// move succeeded. Only the two swapped slots are saved: moving index 2 up saves 2 and 1,
		/// moving it down saves 2 and 3.
		/// </summary>
		public void SceneTemplateChildOrder(bool _bOrderUp, int _nSelectedIndex)
		{
			bool bIsResultOk = false;
			bool isMoveUp = false;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (!_bOrderUp)
			{
				bIsResultOk = m_MDIManager.MdiContainerOrderDown(_nSelectedIndex);
				if (null != STItem)
				{
					if (bIsResultOk)
					{
						STItem.SceneTemplateChildOrder(isMoveUp, _nSelectedIndex);
					}
				}
			}
			else if (_bOrderUp == true) 
			{ 
                bIsResultOk = m_MDIManager.MdiContainerOrderUp(_nSelectedIndex);
				if (null != STItem)
				{
					if (bIsResultOk)
					{
						STItem.SceneTemplateChildOrder(true, _nSelectedIndex);
					}
				}
			}

			if (bIsResultOk)
			{
				UpdateSortListOwnerAndResetOrder(true);

				if (!_bOrderUp)
				{
					SaveSceneTemplateChild(_nSelectedIndex);
					SaveSceneTemplateChild(_nSelectedIndex + 1);
				}
				else if (_bOrderUp == true) 
				{ 
					SaveSceneTemplateChild(_nSelectedIndex);
					SaveSceneTemplateChild(_nSelectedIndex - 1);
				}

				UpdateSceneTemplateChildUI(_nSelectedIndex, true);
			}
		}

		/// <summary>
		/// Moves a child from one index to another. After a successful move every child is saved,
		/// because all the children between the two indexes shift: moving 0 to 3 shifts 1 through 3
		/// down by one.
		/// </summary>
		public void SceneTemplateChildOrder(int _nSelectedIndex, int _nTargetIndex)
		{
			bool bIsResultOk = false;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			bIsResultOk = m_MDIManager.MdiContainerOrderInsert(_nSelectedIndex, _nTargetIndex);
			if (null != STItem)
			{
				if (bIsResultOk)
				{
					STItem.SceneTemplateChildOrder(_nSelectedIndex, _nTargetIndex);
				}
			}

			if (bIsResultOk)
			{
				UpdateSortListOwnerAndResetOrder(true);

				for (int i = 0; i < STItem.cvContainer.Children.Count; i++)
				{
					SaveSceneTemplateChild(i);
				}

				UpdateSceneTemplateChildUI();
			}
		}
		/// <summary>
		/// Returns early when there is no manager or PIP is not supported. The manager is read
		/// again inside the action, because it can be replaced or nulled before the action runs.
		/// </summary>
		public void UpdateSceneTemplateChildUI(int _nSTChildIndex, bool bIsNeedRefresh = false)
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return;
			if (!CRecMain.Singleton.SupportPIP)
				return;

			CRecMain.Singleton.InvokeIfNecessary(false, new Action(() =>
			{
				if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
				{
					ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
					if (null != STItem)
					{
						STItem.UpdateChildItemPosWH(_nSTChildIndex);
					}
					if (bIsNeedRefresh)
					{
						CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
					}
				}
			}));
		}

		/// <summary>
		/// Updates every child's position and size synchronously, then refreshes the source list.
		/// </summary>
		public void UpdateSceneTemplateChildUI()
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				for (int i = 0; i < STItem.cvContainer.Children.Count; i++)
				{
					STItem.UpdateChildItemPosWH(i);
				}
			}

			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
			}));
		}

		/// <summary>
		/// Changes only the template child's display name; the MDI child is not renamed here.
		/// </summary>
		public void RenameSceneTemplateChild(int _nSTChildIndex, string _strNewName)
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				CSceneTemplateChild childItem = STItem.GetSceneTemplateChild(_nSTChildIndex);
				if (null != childItem)
					childItem.DisplayName = _strNewName;
			}

			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();
			}));
		}

		/// <summary>
		/// Returns null when there is no manager, no current scene or no child at that index.
		/// </summary>
		public CSceneTemplateChild GetActiveSceneTemplateChild(int _nSTChildIndex)
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return null;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			CSceneTemplateChild childItem = null;
			if (null != STItem)
			{
				childItem = STItem.GetSceneTemplateChild(_nSTChildIndex);
			}

			return childItem;
		}

		/// <summary>
		/// Looks the child up by display name in the current scene, with the same null cases as the
		/// index overload.
		/// </summary>
		public CSceneTemplateChild GetActiveSceneTemplateChild(string strDisplayName)
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return null;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			CSceneTemplateChild childItem = null;
			if (null != STItem)
			{
				childItem = STItem.GetSceneTemplateChild(strDisplayName);
			}

			return childItem;
		}

		public ScenesTemplateREC4 GetActiveSceneTemplate()
		{
			ScenesTemplateREC4 STItem = null;
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
				STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();

			return STItem;
		}

		/// <summary>
		/// Sets the active child index on the current scene without range checking.
		/// </summary>
		public void SetActiveSceneTemplateChildIndex(int nIndex)
		{
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null != STItem)
			{
				STItem.STActiveChild = nIndex;
			}
		}

		/// <summary>
		/// Does nothing in single mode. The manager switches scenes, then its selection is synced
		/// from the list's current index. With _bChangedScene false the MDI rebuild and the audio
		/// reload are skipped, but the index text and the source list are still refreshed.
		/// </summary>
		public void SwitchSceneTemplate(bool _bChangedScene = true)
		{
			if (!m_bEnabledSceneTemplate)
				return;

			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.SwitchSceneTemplate();
			CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(m_listView.SelectedIndex);
			if (_bChangedScene)
			{
				ChangeSceneTemplate();
				CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems();

				RefreshMDIAudioDataContext();
			}

			//Update current scene index.
			CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = SelectedSceneTemplateIndex.ToString() + "/" + SceneTemplateTotalNum.ToString();
			CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
				CRecMain.Singleton.vmSceneSourceViewModel.UpdateSourceList();// Update SourceView when PIP mode click.
			}));
		}

		/// <summary>
		/// Sets the mode flag, the list's IsEnabled, the manager's state and the capture page's
		/// flag. It calls SwitchPIPMode, then either rebuilds the scene or only re-initializes the
		/// children. It also updates the stream profile of the PIP device when enabling or of the
		/// main device when disabling, and schedules a delayed repositioning.
		/// </summary>
		public void EnableSceneTemplateList(bool _bEnable, bool bForceAddAudioItem = false)
		{
			m_bEnabledSceneTemplate = _bEnable;
			if (m_listView != null)
				m_listView.IsEnabled = _bEnable;
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
				CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.EnableSceneTemplateList(_bEnable);

			if (CRecMain.Singleton.vmCapturePage != null)
				CRecMain.Singleton.vmCapturePage.EnableSceneTemplate = _bEnable;

			/*
			 * When CRecMain::RefreshSupportPIP is called and SupportPIP field has also been changed, 
			 * we will start to change scene template.
			 * Otherwise, we will only refresh the mdi children and update MDIManager::OrderList.
			 */
			bool bStartChangeSceneTemplate = false;
			if (_bEnable)
			{
				// SupportPIP is read before SwitchPIPMode runs. Enabling while it is already true,
				// or on the first enable, rebuilds the scene; enabling while it is false only
				// re-initializes and reorders the existing children.
				if (CRecMain.Singleton.SupportPIP == _bEnable || m_bFirstTimeEnableScene == true)
				{
					bStartChangeSceneTemplate = true;
                }
			}
            CAVerDebug.Log("[Test111] EnableSceneTemplateList before SwitchPIPMode");
            CRecMain.Singleton.SwitchPIPMode(_bEnable, bForceAddAudioItem);
            CAVerDebug.Log("[Test111] EnableSceneTemplateList after SwitchPIPMode");
            if (bStartChangeSceneTemplate)
			{
				ChangeSceneTemplate();
			}
			else
			{
				if (_bEnable == true)
				{
					// This branch needs the MDI manager that Initialize creates.
					m_MDIManager.InitAllMdiChild(false);
					UpdateSortListOwnerAndResetOrder(true);
					ShowMdiChildWindow(true);
				}
			}

            if (_bEnable == true)
            {
                m_bFirstTimeEnableScene = false;

                //Update stream profile for PIP port.
                DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                if (devInfo != null)
                {
                    devInfo.UpdateStreamProfileEx();
                }
			}
			else
			{
				DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
				if (devInfo != null)
				{
					devInfo.UpdateStreamProfileEx();
					// After leaving scene mode, the main device's audio is reset as the main video
					// input.
					CRecMain.Singleton.ResetDeviceAudioByVideoInput(devInfo.DeviceDisplayName, GARVIDEX_PROFILE_VIDEO_INPUT.RECorder_Main);
				}
			}

			// Update resolution event handler after enabling/disnabling sceneTemplate list.
			try
            {
				// Sets the main device's flag so that its resolution event handler is refreshed
				// after the mode change. Exceptions are ignored.
				DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
				if (devInfo != null)
					devInfo.bForceRefreshEventHandler = true;
			}
			catch(Exception)
			{
			}

            // A background thread, so it does not keep the process alive. After 3000 ms it
            // repositions and renumbers the children, off the UI thread. It checks the _bEnable
            // value of this call together with the current SupportPIP.
            new Thread(delegate (object o) {
				Thread.Sleep(3000);
				if (_bEnable && CRecMain.Singleton.SupportPIP)
				{
					m_MDIManager.UpdateAllMdiChildPosition();
					UpdateSortListOwnerAndResetOrder(true);
				}
			})
			{ IsBackground = true }.Start();
		}

		/// <summary>
		/// The initial (0,0) is always overwritten by the manager's value.
		/// </summary>
		public Point GetMdiChildPos(int _nOrderIndex)
		{
			Point _ptPosition = new Point(0, 0);

			_ptPosition = m_MDIManager.GetMdiChildPos(_nOrderIndex);

			return _ptPosition;
		}

		public Point GetMdiChildPos(string _strDisplayName)
		{
			Point _ptPosition = new Point(0, 0);

			_ptPosition = m_MDIManager.GetMdiChildPos(_strDisplayName);

			return _ptPosition;
		}

		/// <summary>
		/// Returns null when there is no MDI manager.
		/// </summary>
		public MdiChild GetMdiChild(int _nChildIndex)
		{
			MdiChild child = null;

			if (null != m_MDIManager)
				child = m_MDIManager.GetMdiChild(_nChildIndex);

			return child;
		}

		public MdiChild GetMdiChild(string _strDisplayName)
		{
			MdiChild child = null;

			if (null != m_MDIManager)
				child = m_MDIManager.GetMdiChild(_strDisplayName);

			return child;
		}

		public void RefreshAllMdiChildVideo()
		{
		}

		public void ChangeAllMdiChildAction(bool bAction)
		{
			if (m_MDIManager != null)
			{
				m_MDIManager.ChangeAllMdiChildAction(bAction);
			}
		}
        /// <summary>
        /// Stops every marquee text child in the container. It does nothing when there is no MDI
        /// manager.
        /// </summary>
        public void StopTextChildInAdvance()
        {
            var oContainer = this.GetMdiContainer();
            if (null == oContainer)
                return;

            foreach (var oTemp in oContainer.Children)
            {
                if (PIP_TYPE.TEXT_MARQUEE == oTemp.PIPType)
                {
                    oTemp.ChangeAction(false);
                }
            }
        }
		public Point GetMdiChildWidthHeightRatio(int _nSelectedIndex)
		{
			return m_MDIManager.GetMdiChildWidthHeightRatio(_nSelectedIndex);
		}

		public Point GetMdiChildWidthHeightRatio(string _strDisplayName)
		{
			return m_MDIManager.GetMdiChildWidthHeightRatio(_strDisplayName);
		}

		public MdiContainer GetMdiContainer()
		{
			MdiContainer container = null;

			if (null != m_MDIManager)
				container = m_MDIManager.MDIContainer;

			return container;
		}
		/// <summary>
		/// Returns the size last computed by OnMdiContainerSizeLocation, which is 0x0 until a
		/// computation succeeds.
		/// </summary>
		public Size GetMdiContainerControllerSize()
		{
			return this.mSizeMdiContainer;
		}
		public void ActivateMdiChildWindow()
		{
			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
		}

		/// <summary>
		/// Shows or hides all MDI children; it does nothing without a manager.
		/// </summary>
		public void ShowMdiChildWindow(bool _bShow)
		{
			if (null != m_MDIManager)
			{
				m_MDIManager.ShowAllMdiChildWindow(_bShow);
			}
		}

		/// <summary>
		/// Resets only the first device child in container order. It also writes the new display
		/// name to the template child at the same index, then stops. It does nothing without a
		/// manager, a scene template manager or a current scene.
		/// </summary>
		public void ResetPIPAVerDevice(string _strDisplayName)
		{
			if (null == m_MDIManager || CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return;

			ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
			if (null == STItem)
				return;

            CSceneTemplateChild child = null;
            int nCount = m_MDIManager.GetMdiChildCount();
			for (int i = 0; i < nCount; i++)
            {
                MdiChild _mdiChild = m_MDIManager.GetMdiChild(i);
				if (null == _mdiChild)
					continue;

                if (PIP_TYPE.AVER_DEVICE == _mdiChild.PIPType)
				{
					_mdiChild.ResetPIPDevice(_strDisplayName, true);
					child = STItem.GetSceneTemplateChild(i);
					if (null == child)
						break;
					
                    child.DisplayName = _strDisplayName;
                    break;
                }
            }
            STItem = null;
            child = null;
		}

        /// <summary>
        /// Returns false when there is no MDI manager; otherwise it returns the manager's limit
        /// check.
        /// </summary>
        public bool IsPw313dLimit(string strHostPath, bool bLimit1)
        {
            bool bIsAllow = false;
            if (null != m_MDIManager)
            {
                bIsAllow = m_MDIManager.CheckPw313dLimit(strHostPath, bLimit1);
            }

            return bIsAllow;
        }

        public void ResetPw313dDevice(string strHostPath)
        {
            if (null == m_MDIManager)
                return;

            m_MDIManager.ResetPw313dDevice(strHostPath);
        }

        /// <summary>
        /// Resets and re-enables the overlay only for the child whose display name matches.
        /// bRefresh is passed through to the reset.
        /// </summary>
        public void RebuildAVerDevice(string _strDisplayName, bool bRefresh = true)
		{
			if (null == m_MDIManager || CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager == null)
				return;

			MdiChild _mdiChild = m_MDIManager.GetMdiChild(_strDisplayName);
			if (null != _mdiChild)
			{
				_mdiChild.ResetPIPDevice(_strDisplayName, bRefresh);
                _mdiChild.ForceEnableDevChildOverlay();
            }
		}

		private void OnListViewDragEnter(object sender, DragEventArgs e)
		{
			e.Effects = DragDropEffects.Move;
		}

		/// <summary>
		/// For each child, volume support is first cleared. Video file, device and webcam children
		/// are then bound to the first mixer item with the same display name, and only those get
		/// volume support. With a mixer holding only "Cam1", a webcam child named "Cam1" is bound
		/// and a device child named "Cam2" stays unsupported.
		/// </summary>
		public void RefreshMDIAudioDataContext()
		{
			if (m_MDIManager == null)
				return;
			if (m_MDIManager.MDIContainer == null)
				return;
			if (m_MDIManager.MDIContainer.Children == null)
				return;
			if (CRecMain.Singleton.vmAudioMixer == null)
				return;
			if (CRecMain.Singleton.vmAudioMixer.obcAudioItems == null)
				return;

			for(int i = 0; i < m_MDIManager.MDIContainer.Children.Count; i++)
			{
				m_MDIManager.MDIContainer.Children[i].ViewModel.IsSupportVolume = false;
				for(int j = 0; j < CRecMain.Singleton.vmAudioMixer.obcAudioItems.Count; j++)
				{
					PIP_TYPE eDeviceType = m_MDIManager.MDIContainer.Children[i].PIPType;
					if(eDeviceType == PIP_TYPE.MEDIA_VIDEO || eDeviceType == PIP_TYPE.AVER_DEVICE || eDeviceType == PIP_TYPE.WEBCAM)
					{
						if (m_MDIManager.MDIContainer.Children[i].DeviceDisplayName == CRecMain.Singleton.vmAudioMixer.obcAudioItems[j].ViewModel.strDisplayName)
						{
							m_MDIManager.MDIContainer.Children[i].spMDIAudioCtrlPanel.DataContext = CRecMain.Singleton.vmAudioMixer.obcAudioItems[j].ViewModel;
							m_MDIManager.MDIContainer.Children[i].ViewModel.IsSupportVolume = true;
							break;
						}
					}
				}
			}
		}

		public void ForceStartChangeSceneThread(int nNewSceneIndex)
		{
            // The index must be below the item count. A negative index clears the selection, and
            // the handler then returns without changing the scene.
            if (null != m_listView && m_listView.Items.Count > nNewSceneIndex)
            {
                m_listView.SelectedIndex = nNewSceneIndex;
                // Setting SelectedIndex raises SelectionChanged only when the index differs. The
                // direct call makes a change run even when it does not, so a different index posts
                // two changes.
                OnListViewSelectionChanged(null, null);
            }
        }

		/// <summary>
		/// Creates and starts the shared dispatcher on first use, or when it is not running, and
		/// then posts the change. The posted task selects nForceIndex when it is non-negative,
		/// differs from the current selection and is in range: with four items, 3 is applied and 4
		/// is ignored. The scene rebuild runs through InvokeIfNecessary. Exceptions raised in the
		/// posted task are swallowed.
		/// </summary>
		public void StartChangeSceneThread(int nForceIndex = -1)
		{
            if (CRecMain.Singleton.oCustomDispatcher == null || false == CRecMain.Singleton.oCustomDispatcher.bisRun)
            {
                if (null == CRecMain.Singleton.oCustomDispatcher)
                    CRecMain.Singleton.oCustomDispatcher = new CustomDispatcher();

                CRecMain.Singleton.oCustomDispatcher.nLessNumber = 1;
                CRecMain.Singleton.oCustomDispatcher.nSleepTime = 200;
                CRecMain.Singleton.oCustomDispatcher.strUserName = "Scenes Changing";
                CRecMain.Singleton.oCustomDispatcher.Start();
            }

            CRecMain.Singleton.oCustomDispatcher.PostTask(new Action(() => {
                try
                {
                    if (nForceIndex >= 0 && nForceIndex != m_listView.SelectedIndex && m_listView.Items.Count >= (nForceIndex + 1))
                    {
                        m_listView.SelectedIndex = nForceIndex;
                    }

                    CRecMain.Singleton.InvokeIfNecessary(true, new Action(() => {
                        CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.OnSelectedChangedSceneTemplate(m_listView.SelectedIndex);
                        ChangeSceneTemplate();

                        CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems();
                        RefreshMDIAudioDataContext();

                        //Update current scene index.
                        CRecMain.Singleton.vmCapturePage.CurrentSceneIndex = (SelectedSceneTemplateIndex).ToString() + "/" + (SceneTemplateTotalNum).ToString();
                    }));
                }
                catch (Exception) { }
            }));
        }

        /// <summary>
        /// Under the lock, stops the thread and sets the event so any waiter wakes, then clears the
        /// field. It does nothing when no thread is held.
        /// </summary>
        private void StopChangeSceneThread()
        {
            lock(m_lockChangeSceneThread)
            {
                if(null != m_tChangeSceneThread)
                {
                    m_tChangeSceneThread.Stop(false);
                    m_changeSceneEvent.Set();
                    m_tChangeSceneThread = null;
                }
            }
        }

        public void OnListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selections outside the list's range are ignored before any scene change is posted.
			if (null != m_listView && m_listView.SelectedIndex < 0 || m_listView.SelectedIndex > m_listView.Items.Count)
				return;

			// In single mode, selection changes never change the scene.
			if (m_bEnabledSceneTemplate)
			{
                CAVerDebug.Log("ChangedSceneTemplate +");
				StartChangeSceneThread();
				CAVerDebug.Log("ChangedSceneTemplate -");
			}
        }

		private void OnListViewPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		/// <summary>
		/// Walks from the last MDI child to the first, setting each child's OrderIdx and the
		/// template child at the same index to that position. Template children past the MDI count
		/// are left untouched. It does nothing without a scene template manager, and with _bReset
		/// it also sends the order list to CRecMain.
		/// </summary>
		public void UpdateSortListOwnerAndResetOrder(bool _bReset = false)
		{
			if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
			{
				ScenesTemplateREC4 STItem = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
				int nCount = 0;
				if (null != m_MDIManager)
				{
					nCount = m_MDIManager.GetMdiChildCount();
				}
				for (int i = nCount - 1; i >= 0; i--)
				{
					MdiChild child = GetMdiChild(i);
					if (null != child)
					{
						child.OrderIdx = i;
						if (null != STItem)
						{
							CSceneTemplateChild ChildItem = STItem.GetSceneTemplateChild(i);
							if (null != ChildItem)
							{
								ChildItem.ChildIndex = i;
							}
						}
					}
				}

				if(_bReset)
                {
					ResetPIPOrderList();
				}
			}
		}

		/// <summary>
		/// Builds the order list in reverse container order: with three children it holds the info
		/// of 2, then 1, then 0. An empty list is sent when there is no MDI manager.
		/// </summary>
		public void ResetPIPOrderList()
		{
			List<PIP_SLAVE_INFO> _resetOrderList = new List<PIP_SLAVE_INFO>();
			int nCount = 0;
			if (null != m_MDIManager)
			{
				nCount = m_MDIManager.GetMdiChildCount();
			}
			for (int i = nCount - 1; i >= 0; i--)
			{
				MdiChild child = GetMdiChild(i);
				if (null != child)
				{
					_resetOrderList.Add(child.GetMdiChildInfo());
				}
			}

			CRecMain.Singleton.ResetPIPOrderList(_resetOrderList);
		}

		/// <summary>
		/// Same reverse ordering as ResetPIPOrderList, but the list goes to CRecMain as the merge
		/// list.
		/// </summary>
		public void SetPIPMergeList()
		{
			List<PIP_SLAVE_INFO> _setMergeList = new List<PIP_SLAVE_INFO>();
			int nCount = 0;
			if (null != m_MDIManager)
			{
				nCount = m_MDIManager.GetMdiChildCount();
			}
			for (int i = nCount - 1; i >= 0; i--)
			{
				MdiChild child = GetMdiChild(i);
				if (null != child)
				{
					_setMergeList.Add(child.GetMdiChildInfo());
				}
			}

			CRecMain.Singleton.SetPIPMergeList(_setMergeList);
		}

		/// <summary>
		/// Hooks the owner window only when Initialize found one; both handlers recompute the
		/// container size.
		/// </summary>
		private void RegEvent()
		{
			if (null != m_OwnerWindow)
			{
				m_OwnerWindow.Loaded += OnOwnerWindowLoaded;
				m_OwnerWindow.SizeChanged += OnOwnerWindowSizeChanged;
			}
		}

		/// <summary>
		/// Must run before UnInitialize nulls m_OwnerWindow, or the handlers could not be removed
		/// from that window.
		/// </summary>
		private void UnRegEvent()
		{
			if (null != m_OwnerWindow)
			{
				m_OwnerWindow.Loaded -= OnOwnerWindowLoaded;
				m_OwnerWindow.SizeChanged -= OnOwnerWindowSizeChanged;
			}
		}

		private void OnOwnerWindowLoaded(object sender, RoutedEventArgs e)
		{
			OnMdiContainerSizeLocation();
		}

		private void OnOwnerWindowSizeChanged(object sender, SizeChangedEventArgs e)
		{
			OnMdiContainerSizeLocation();
		}
		public void ForceUpdateContainer()
		{
			// Does nothing when there is no manager or container.
			if (null == m_MDIManager || null == m_MDIManager.MDIContainer)
				return;

			m_MDIManager.MDIContainer.ForceUpdateContainerSize();
		}

		/// <summary>
		/// The folder of the media photos: the save folder, where snapshots are kept.
		/// </summary>
		public string GetMediaPhotoFolder()
		{
			return CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
		}

		/// <summary>
		/// Returns 0x0 when there is no manager or container; otherwise the container's laid-out
		/// size.
		/// </summary>
		public System.Windows.Size getMdiContainerCurrentActualSize()
		{
			if (null == m_MDIManager || null == m_MDIManager.MDIContainer)
				return new System.Windows.Size(0, 0);

			return new System.Windows.Size(m_MDIManager.MDIContainer.ActualWidth, m_MDIManager.MDIContainer.ActualHeight);
		}
		/// <summary>
		/// Asks CRecMain to compute a container size from the preview's actual size, and it does
		/// nothing when that computation fails. If the result differs from the stored size, the
		/// container is force-updated both before and after the UI action. The container itself is
		/// sized to the preview, while mSizeMdiContainer keeps the computed size. Child PIP info is
		/// refreshed when _bUpdate is set or the main device asks for it, but not during an AP mode
		/// change unless PIP is supported.
		/// </summary>
		public void OnMdiContainerSizeLocation(bool _bUpdate = false)
		{
			CAVerDebug.Log("+");
			if ((null == m_fePreview) ||
			    (null == m_MDIManager) ||
			    (null == m_MDIManager.MDIContainer))
			{
				return;
			}
			// The sizes are captured here, so the invoked action uses values from call time rather
			// than from whenever it runs.
			Size sizePreviewScreen = new Size(m_fePreview.ActualWidth, m_fePreview.ActualHeight);
			Size sizeMdiContainer = m_MDIManager.MDIContainer.GetContainerSize();
			Size sizeNewMdiContainer = new Size(sizeMdiContainer.Width, sizeMdiContainer.Height);
			CAVerDebug.Log("CalculatePreviewScreenWidthAndHeight");
			bool bResult = CRecMain.Singleton.CalculatePreviewScreenWidthAndHeight(sizePreviewScreen, ref sizeNewMdiContainer);

			if (bResult)
			{
				bool bIsAnySizeChange = mSizeMdiContainer.Width != sizeNewMdiContainer.Width || mSizeMdiContainer.Height != sizeNewMdiContainer.Height;
				if(bIsAnySizeChange)
				{
					CRecMain.Singleton.ForceUpdateContainer();
				}
				mSizeMdiContainer = sizeNewMdiContainer;
				CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
				{
					if (null != m_MDIManager && null != m_MDIManager.MDIContainer)
					{
						m_MDIManager.MDIContainer.Width = sizePreviewScreen.Width;
						m_MDIManager.MDIContainer.Height = sizePreviewScreen.Height;
						DeviceInfoViewModel devInfoPIP = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
						if (_bUpdate || (devInfoPIP != null && devInfoPIP.bIsNeedRefreshMdiInfo))
						{
							if (!CControllayer.Singleton.ChangeApModeIng || CRecMain.Singleton.SupportPIP)
								m_MDIManager.UpdateAllMdiChildPIPInfo();
							// The device's request flag is cleared only after a refresh was
							// considered, so the request is handled once.
							if (devInfoPIP != null && devInfoPIP.bIsNeedRefreshMdiInfo)
								devInfoPIP.bIsNeedRefreshMdiInfo = false;
						}
					}
					if(bIsAnySizeChange)
					{
						CRecMain.Singleton.ForceUpdateContainer();
					}
				}));
				CAVerDebug.Log("Refresh MdiContainer -");
			}
			CAVerDebug.Log("-");
		}

		/// <summary>
		/// Refreshes every child's PIP info without resizing the container.
		/// </summary>
		public void RefreshMdiLocationInfo()
		{
			if (null != m_MDIManager)
			{
				m_MDIManager.UpdateAllMdiChildPIPInfo();
			}
		}

		public void AddEndingImage(string strPath)
		{
			// Always passes a position of (0,0), so the ending path records endingIndex and passes
			// true for its flag.
			AddSceneTemplateChildEnding(PIP_TYPE.MEDIA_PHOTO, strPath, "Image", new Point(0, 0));
		}

		public void DeleteEndingImage()
		{
			// endingIndex is not reset here, so a second call passes the same index again.
			DeleteSceneTemplateChild(endingIndex);
		}
    }
}
