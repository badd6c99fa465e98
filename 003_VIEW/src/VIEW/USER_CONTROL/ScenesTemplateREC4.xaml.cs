using System;
using System.Windows;
using System.Windows.Controls;
using MODEL;
using RECentral;
using RECentral.REGISTRY;

namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// One scene template of the capture page: its sources (CSceneTemplateChild, in their order) on a small canvas,
    /// and its name, index, active source and last resolution, kept in the registry at its index.
    /// </summary>
    public partial class ScenesTemplateREC4 : UserControl, IDisposable
    {
        internal CSceneTemplateModel m_vmSceneTemplate = new CSceneTemplateModel();
        private bool m_bCanResize = true;

        public ScenesTemplateREC4(int _nSTIndex)
        {
            InitializeComponent();
            m_vmSceneTemplate.STIndex = _nSTIndex;
        }

        #region Properties
        public string STName
        {
            get { return m_vmSceneTemplate.STName; }
            set
            {
                m_vmSceneTemplate.STName = value;
                tbSceneName.Text = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, SCENETEMPLATEATTRIBUTE.SCENETEMPLATENAME, value);
            }
        }

        public int STIndex
        {
            get { return m_vmSceneTemplate.STIndex; }
            set
            {
                m_vmSceneTemplate.STIndex = value;
                foreach (CSceneTemplateChild child in m_vmSceneTemplate.listSTContainer)
                {
                    child.STIndex = value;
                }
            }
        }

        public int STActiveChild
        {
            get { return m_vmSceneTemplate.STActiveChild; }
            set
            {
                m_vmSceneTemplate.STActiveChild = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, SCENETEMPLATEATTRIBUTE.SCENETEMPLATEACTIVECHILD, value);
            }
        }

        public string STLastResolution
        {
            get { return m_vmSceneTemplate.STLastResolution; }
            set
            {
                m_vmSceneTemplate.STLastResolution = value;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, SCENETEMPLATEATTRIBUTE.SCENETEMPLASTRESOLUTION, value);
            }
        }

        /// <summary>Whether the sources of the scene may be resized.</summary>
        public bool CanResize
        {
            get { return m_bCanResize; }
            set { m_bCanResize = value; }
        }
        #endregion

        #region Sources
        /// <summary>
        /// Adds a source at the top-left with the whole size; answers its index.
        /// </summary>
        public int AddSceneTemplateChild(PIP_TYPE _ePIPType, string _strDisplayName, string _strCustomName, string _strRealDevName)
        {
            return AddSceneTemplateChild(_ePIPType, _strDisplayName, _strCustomName, new Point(0, 0), new Point(1, 1), false, true, 0, false, _strRealDevName);
        }

        /// <summary>
        /// Adds a source at _ptPosition with the size ratio _ptWidthHeight; answers its index.
        /// </summary>
        public int AddSceneTemplateChild(PIP_TYPE _ePIPType, string _strDisplayName, string _strCustomName, Point _ptPosition, Point _ptWidthHeight,
            bool _bKeepPosition, bool _bKeepRatio, int _nOpacity, bool _bIsSourceHidden, string _strRealDevName)
        {
            int nChildIndex = m_vmSceneTemplate.listSTContainer.Count;
            CSceneTemplateChild child = new CSceneTemplateChild(_ePIPType, _strDisplayName, _strCustomName, STIndex, nChildIndex);
            child.RealDevName = _strRealDevName;
            child.KeepPosition = _bKeepPosition;
            child.KeepRatio = _bKeepRatio;
            child.Opacity = _nOpacity;
            child.bIsSourceHidden = _bIsSourceHidden;

            m_vmSceneTemplate.listSTContainer.Add(child);
            if (null != child.Image)
            {
                cvContainer.Children.Add(child.Image);
            }
            child.WidthHeight = _ptWidthHeight;
            child.Position = _ptPosition;
            return nChildIndex;
        }

        /// <summary>
        /// Adds a web page source; answers its index.
        /// </summary>
        public int AddSceneTemplateWebChild(PIP_TYPE _ePIPType, string _strDisplayName, string _strCustomName, Point _ptPosition, Point _ptWidthHeight,
            bool _bKeepPosition, bool _bKeepRatio, int _nOpacity, bool _bIsSourceHidden, bool _bIsAutoResize, double _dResizeLevel)
        {
            int nChildIndex = AddSceneTemplateChild(_ePIPType, _strDisplayName, _strCustomName, _ptPosition, _ptWidthHeight,
                _bKeepPosition, _bKeepRatio, _nOpacity, _bIsSourceHidden, "");
            CSceneTemplateChild child = GetSceneTemplateChild(nChildIndex);
            child.bIsWebResolutionAuto = _bIsAutoResize;
            child.dCurrentZoomLevel = _dResizeLevel;
            return nChildIndex;
        }

        public CSceneTemplateChild GetSceneTemplateChild(int _nChildIndex)
        {
            if (0 > _nChildIndex || m_vmSceneTemplate.listSTContainer.Count <= _nChildIndex)
            {
                return null;
            }
            return m_vmSceneTemplate.listSTContainer[_nChildIndex];
        }

        public CSceneTemplateChild GetSceneTemplateChild(string _strDisplayName)
        {
            foreach (CSceneTemplateChild child in m_vmSceneTemplate.listSTContainer)
            {
                if (0 == string.Compare(child.DisplayName, _strDisplayName))
                {
                    return child;
                }
            }
            return null;
        }

        public int GetSceneTemplateChildCount()
        {
            return m_vmSceneTemplate.listSTContainer.Count;
        }

        /// <summary>
        /// _strName, or "_strName n" with the first n that no source of the scene has.
        /// </summary>
        public string CheckSceneTemplateChildName(string _strName)
        {
            string strChangedName = _strName;
            for (int nIndex = 1; null != m_vmSceneTemplate.listSTContainer.Find(x => 0 == string.Compare(x.CustomName, strChangedName)); nIndex++)
            {
                strChangedName = string.Format("{0} {1}", _strName, nIndex);
            }
            return strChangedName;
        }

        public bool DeleteSceneTemplateChild(int _nChildIndex)
        {
            CSceneTemplateChild child = GetSceneTemplateChild(_nChildIndex);
            if (null == child)
            {
                return false;
            }

            // the sources after it move up one index
            for (int i = _nChildIndex; i < m_vmSceneTemplate.listSTContainer.Count; i++)
            {
                m_vmSceneTemplate.listSTContainer[i].DeleteSceneTemplateChildInfo();
            }
            if (null != child.Image)
            {
                cvContainer.Children.Remove(child.Image);
            }
            m_vmSceneTemplate.listSTContainer.RemoveAt(_nChildIndex);
            child.Dispose();
            for (int i = _nChildIndex; i < m_vmSceneTemplate.listSTContainer.Count; i++)
            {
                m_vmSceneTemplate.listSTContainer[i].ChildIndex = i;
                m_vmSceneTemplate.listSTContainer[i].SaveSceneTemplateChildInfo();
            }
            return true;
        }

        /// <summary>
        /// Moves the source at _nSelectedIndex one place up (toward the top of the scene) or down.
        /// </summary>
        public void SceneTemplateChildOrder(bool _bOrderUp, int _nSelectedIndex)
        {
            SceneTemplateChildOrder(_nSelectedIndex, _bOrderUp ? _nSelectedIndex - 1 : _nSelectedIndex + 1);
        }

        /// <summary>
        /// Moves the source at _nSelectedIndex to _nTargetIndex.
        /// </summary>
        public void SceneTemplateChildOrder(int _nSelectedIndex, int _nTargetIndex)
        {
            int nCount = m_vmSceneTemplate.listSTContainer.Count;
            if (0 > _nSelectedIndex || nCount <= _nSelectedIndex || 0 > _nTargetIndex || nCount <= _nTargetIndex || _nSelectedIndex == _nTargetIndex)
            {
                return;
            }

            CSceneTemplateChild child = m_vmSceneTemplate.listSTContainer[_nSelectedIndex];
            m_vmSceneTemplate.listSTContainer.RemoveAt(_nSelectedIndex);
            m_vmSceneTemplate.listSTContainer.Insert(_nTargetIndex, child);

            int nFirst = Math.Min(_nSelectedIndex, _nTargetIndex);
            int nLast = Math.Max(_nSelectedIndex, _nTargetIndex);
            for (int i = nFirst; i <= nLast; i++)
            {
                CSceneTemplateChild item = m_vmSceneTemplate.listSTContainer[i];
                item.ChildIndex = i;
                item.SaveSceneTemplateChildInfo();
                if (null != item.Image)
                {
                    Panel.SetZIndex(item.Image, i);
                }
            }
        }

        /// <summary>
        /// Places the picture of the source again from its position and size.
        /// </summary>
        public void UpdateChildItemPosWH(int _nChildIndex)
        {
            CSceneTemplateChild child = GetSceneTemplateChild(_nChildIndex);
            if (null == child)
            {
                return;
            }
            child.WidthHeight = child.WidthHeight;
            child.Position = child.Position;
        }

        public void SaveSceneTemplateChild(int _nChildIndex)
        {
            CSceneTemplateChild child = GetSceneTemplateChild(_nChildIndex);
            if (null != child)
            {
                child.SaveSceneTemplateChildInfo();
            }
        }
        #endregion

        #region The scene in the registry
        /// <summary>
        /// Writes the scene and its sources to the registry at its index.
        /// </summary>
        public void SaveSceneTemplateInfo()
        {
            CRegSceneTemplateInfo info = new CRegSceneTemplateInfo();
            info.STIndex = STIndex;
            info.STName = STName;
            info.STActiveChild = STActiveChild;
            info.STLastResolution = STLastResolution;
            info.strHotkey = m_vmSceneTemplate.Hotkey;
            info.strHotkeyModifier = m_vmSceneTemplate.HotkeyModifier;
            info.strHotkeyValue = m_vmSceneTemplate.HotkeyValue;
            CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(STIndex, info);

            foreach (CSceneTemplateChild child in m_vmSceneTemplate.listSTContainer)
            {
                child.STIndex = STIndex;
                child.SaveSceneTemplateChildInfo();
            }
        }

        /// <summary>
        /// Removes the scene and its sources from the registry (the scene itself stays).
        /// </summary>
        public void DeleteSceneTemplate()
        {
            CRegistryManager.Singleton.RegSceneTemplate.DeleteSceneTemplateInfo(STIndex);
        }
        #endregion

        /// <summary>
        /// Marks the scene as the active one of the list.
        /// </summary>
        public void SelectedItemUI(bool _bSelected)
        {
            bdSelected.BorderBrush = _bSelected ? System.Windows.Media.Brushes.Orange : new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x80, 0x80, 0x80));
        }

        public void SetDeleteBtnEnable(bool _bEnable)
        {
            // a scene shows no delete button of its own here: the scene list's one button deletes the chosen scene
        }

        public void Dispose()
        {
            cvContainer.Children.Clear();
            m_vmSceneTemplate.Dispose();
        }
    }
}
