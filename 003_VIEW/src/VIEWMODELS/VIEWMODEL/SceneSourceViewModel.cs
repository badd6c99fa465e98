using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RECentral;
using VIEW.MDI;
using VIEW.USER_CONTROL;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// The capture page's scene and source lists (CRecMain.vmSceneSourceViewModel): the scene template manager,
    /// the sources of the current scene (oSourceList), the devices of single mode (oSourceSingleList), what is selected
    /// in each, and which list was clicked last (LastTimeSelectScenes: true scenes, false sources).
    /// The Set...ToDragControll calls hand it the page's list views: it fills them, follows their selection and lets
    /// a source be dragged to another place in the scene.
    /// </summary>
    public class SceneSourceViewModel : ViewModel
    {
        private CListViewSceneTemplateManagerTest m_ListViewSceneTemplateManager;
        public CListViewSceneTemplateManagerTest ListViewSceneTemplateManager
        {
            get { return m_ListViewSceneTemplateManager; }
            set { m_ListViewSceneTemplateManager = value; OnPropertyChanged("ListViewSceneTemplateManager"); }
        }

        private MdiSettingDialog m_MdiDialog;
        public MdiSettingDialog MdiDialog
        {
            get { return m_MdiDialog; }
            set { m_MdiDialog = value; OnPropertyChanged("MdiDialog"); }
        }

        private bool? m_LastTimeSelectScenes;
        public bool? LastTimeSelectScenes
        {
            get { return m_LastTimeSelectScenes; }
            set { m_LastTimeSelectScenes = value; OnPropertyChanged("LastTimeSelectScenes"); }
        }

        private bool m_bSingleListHitTestVisible = true;
        public bool bSingleListHitTestVisible
        {
            get { return m_bSingleListHitTestVisible; }
            set { m_bSingleListHitTestVisible = value; OnPropertyChanged("bSingleListHitTestVisible"); }
        }

        private ObservableCollection<SourceListUnit> m_oSourceList = new ObservableCollection<SourceListUnit>();
        public ObservableCollection<SourceListUnit> oSourceList
        {
            get { return m_oSourceList; }
            set { m_oSourceList = value; OnPropertyChanged("oSourceList"); }
        }

        private ObservableCollection<SingleListUnit> m_oSourceSingleList = new ObservableCollection<SingleListUnit>();
        public ObservableCollection<SingleListUnit> oSourceSingleList
        {
            get { return m_oSourceSingleList; }
            set { m_oSourceSingleList = value; OnPropertyChanged("oSourceSingleList"); }
        }

        private ScenesTemplateREC4 m_oScenesListUnitSelected;
        public ScenesTemplateREC4 oScenesListUnitSelected
        {
            get { return m_oScenesListUnitSelected; }
            set { m_oScenesListUnitSelected = value; OnPropertyChanged("oScenesListUnitSelected"); }
        }

        private SingleListUnit m_oSourceListSingleUnitSelected;
        public SingleListUnit oSourceListSingleUnitSelected
        {
            get { return m_oSourceListSingleUnitSelected; }
            set { m_oSourceListSingleUnitSelected = value; OnPropertyChanged("oSourceListSingleUnitSelected"); }
        }

        private SourceListUnit m_oSourceListUnitSelected;
        public SourceListUnit oSourceListUnitSelected
        {
            get { return m_oSourceListUnitSelected; }
            set
            {
                m_oSourceListUnitSelected = value;
                OnPropertyChanged("oSourceListUnitSelected");
                OnPropertyChanged("bIsSourceListSelected");
            }
        }

        public bool bIsSourceListSelected
        {
            get { return oSourceListUnitSelected != null; }
        }

        private ListView m_lvScenes;
        private ListView m_lvSource;
        private ListView m_lvSourceSingle;
        private int m_nDragIndex = -1;

        public SceneSourceViewModel()
        {
            MdiDialog = new MdiSettingDialog();
        }

        /// <summary>
        /// reads the sources of the current scene and the devices again
        /// </summary>
        public void UpdateSourceList()
        {
            string strSelected = oSourceListUnitSelected != null ? oSourceListUnitSelected.strTitleName : null;
            oSourceList.Clear();
            ScenesTemplateREC4 oScene = CRecMain.Singleton.ManagerPIP.GetActiveSceneTemplate();
            if (oScene != null)
            {
                for (int i = 0; i < oScene.GetSceneTemplateChildCount(); i++)
                {
                    MODEL.CSceneTemplateChild oChild = oScene.GetSceneTemplateChild(i);
                    if (oChild != null)
                    {
                        oSourceList.Add(new SourceListUnit() { nChildIndex = i, strTitleName = oChild.CustomName });
                    }
                }
            }
            SourceListUnit oUnit = null;
            foreach (SourceListUnit item in oSourceList)
            {
                if (item.strTitleName == strSelected)
                {
                    oUnit = item;
                }
            }
            oSourceListUnitSelected = oUnit;
            if (m_lvSource != null)
            {
                m_lvSource.SelectedItem = oUnit;
            }

            string strSingle = oSourceListSingleUnitSelected != null ? oSourceListSingleUnitSelected.strDisplayName : CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
            oSourceSingleList.Clear();
            SingleListUnit oSingle = null;
            foreach (string strDisplayName in CRecMain.Singleton.DeviceManager.GetListDevInfo())
            {
                SingleListUnit item = new SingleListUnit() { strDisplayName = strDisplayName };
                oSourceSingleList.Add(item);
                if (strDisplayName == strSingle)
                {
                    oSingle = item;
                }
            }
            oSourceListSingleUnitSelected = oSingle;
            if (m_lvSourceSingle != null)
            {
                m_lvSourceSingle.SelectedItem = oSingle;
            }
        }

        public void SetScenesListToDragControll(ListView listView)
        {
            m_lvScenes = listView;
            m_lvScenes.SelectionChanged += OnScenesSelectionChanged;
        }

        public void SetSourceListToDragControll(ListView listView)
        {
            m_lvSource = listView;
            m_lvSource.ItemsSource = oSourceList;
            m_lvSource.AllowDrop = true;
            m_lvSource.SelectionChanged += OnSourceSelectionChanged;
            m_lvSource.PreviewMouseLeftButtonDown += OnSourcePreviewMouseLeftButtonDown;
            m_lvSource.PreviewMouseMove += OnSourcePreviewMouseMove;
            m_lvSource.Drop += OnSourceDrop;
            UpdateSourceList();
        }

        public void SetSourceSingleListToDragControll(ListView listView)
        {
            m_lvSourceSingle = listView;
            m_lvSourceSingle.ItemsSource = oSourceSingleList;
            m_lvSourceSingle.SelectionChanged += OnSourceSingleSelectionChanged;
        }

        public void UnintDragControll()
        {
            if (m_lvScenes != null)
            {
                m_lvScenes.SelectionChanged -= OnScenesSelectionChanged;
                m_lvScenes = null;
            }
            if (m_lvSource != null)
            {
                m_lvSource.SelectionChanged -= OnSourceSelectionChanged;
                m_lvSource.PreviewMouseLeftButtonDown -= OnSourcePreviewMouseLeftButtonDown;
                m_lvSource.PreviewMouseMove -= OnSourcePreviewMouseMove;
                m_lvSource.Drop -= OnSourceDrop;
                m_lvSource = null;
            }
            if (m_lvSourceSingle != null)
            {
                m_lvSourceSingle.SelectionChanged -= OnSourceSingleSelectionChanged;
                m_lvSourceSingle = null;
            }
        }

        /// <summary>
        /// the face (device) setting of the selected source: its setting dialog
        /// </summary>
        public void OpenAVerPropertyPageForCommonDev()
        {
            if (oSourceListUnitSelected != null)
            {
                oSourceListUnitSelected.EditMdiChild();
            }
        }

        private void OnScenesSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            oScenesListUnitSelected = m_lvScenes.SelectedItem as ScenesTemplateREC4;
        }

        private void OnSourceSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            oSourceListUnitSelected = m_lvSource.SelectedItem as SourceListUnit;
        }

        private void OnSourceSingleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SingleListUnit oUnit = m_lvSourceSingle.SelectedItem as SingleListUnit;
            if (oUnit == null || oUnit == oSourceListSingleUnitSelected)
            {
                return;
            }
            oSourceListSingleUnitSelected = oUnit;
            if (oUnit.strDisplayName != CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName())
            {
                CRecMain.Singleton.DeviceManager.ChangeActiveDevice(oUnit.strDisplayName, true);
            }
        }

        private static int IndexAt(ListView listView, DependencyObject element)
        {
            while (element != null && !(element is ListViewItem))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            return element == null ? -1 : listView.ItemContainerGenerator.IndexFromContainer(element);
        }

        private void OnSourcePreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_nDragIndex = IndexAt(m_lvSource, e.OriginalSource as DependencyObject);
        }

        private void OnSourcePreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && m_nDragIndex >= 0 && m_lvSource != null)
            {
                DragDrop.DoDragDrop(m_lvSource, m_nDragIndex, DragDropEffects.Move);
                m_nDragIndex = -1;
            }
        }

        private void OnSourceDrop(object sender, DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(typeof(int)))
            {
                return;
            }
            int nFrom = (int)e.Data.GetData(typeof(int));
            int nTo = IndexAt(m_lvSource, e.OriginalSource as DependencyObject);
            if (nTo >= 0 && nTo != nFrom)
            {
                CRecMain.Singleton.ManagerPIP.SceneTemplateChildOrder(nFrom, nTo);
                UpdateSourceList();
            }
        }
    }
}
