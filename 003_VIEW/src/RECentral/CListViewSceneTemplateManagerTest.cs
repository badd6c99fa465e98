/*
 * Keeps an observable list of scene templates, each a set of positioned child sources, and mirrors
 * it to the registry through the registry manager. Construction loads every stored template and
 * its children, and first writes a one-template default into the registry if none exists.
 * Templates are added in three ways: blank during loading, through a naming dialog, or from a
 * predefined layout chosen by scene type. Selecting a template stores its name as the active one,
 * deleting one renumbers and rewrites the registry entries, and disabling the feature sets the
 * active index to -1 so the built-in default template is served. The collection, the active index,
 * the kept index and the enable flag are shared by all of these paths, and the collection must
 * exist before AddSceneTemplate will do anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DorteRo;
using Microsoft.Win32;
using Controllayer;
using RECentral.REGISTRY;
using MODEL;
using VIEW.USER_CONTROL;
using VIEWMODELS.VIEWMODEL;
using DorteRo.UTIL;
using VIEW.PAGE;
using System.Windows.Controls;
using VIEW.WINDOW;
using Controllayer.USER_COLLECT_API;

namespace RECentral
{
    /// <summary>
    /// Owns the scene template collection and its disposal. Callers read the collection through the
    /// two collection properties and change it only through the methods below, so registry state
    /// and the active index stay in step.
    /// </summary>
    public class CListViewSceneTemplateManagerTest : IDisposableBase
    {
        /// <summary>
        /// Text pre-filled in the rename dialog when a template is created through
        /// AddSceneTemplate; CheckSceneTemplateName adds a numeric suffix if the name is already
        /// stored.
        /// </summary>
        const string m_strSTDefName = "New Scene";

        /// <summary>
        /// Set once by Dispose(bool) so a second call, including the one from the finalizer, does
        /// nothing.
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Last active index set through SetActiveSceneTemplateIndex. EnableSceneTemplateList(true)
        /// restores the active index from this value after a disable has set the active index to
        /// -1.
        /// </summary>
        private int m_nKeepActiveSceneTemplateList;
        /// <summary>
        /// In-memory template list. A template's position in it is meant to match its STIndex,
        /// because new templates are built with the current Count and SwitchSceneTemplate renumbers
        /// by position.
        /// </summary>
        private ObservableCollection<ScenesTemplateREC4> m_obScenesTemplateTestTask;
        /// <summary>
        /// Fallback template with index -1 that holds one full-frame device child.
        /// GetSceneTemplate() returns it whenever the active index is negative.
        /// </summary>
        private ScenesTemplateREC4 m_DefaultSceneTemplate;
        /// <summary>
        /// Returns the same collection instance as SceneTemplateTask.
        /// </summary>
        public ObservableCollection<ScenesTemplateREC4> ScenesTemplateTestTask
        {
            get { return m_obScenesTemplateTestTask; }
        }
        /// <summary>
        /// Position of the active template in the collection, or -1 while templates are disabled.
        /// InitListViewSceneTemplate starts it at 0.
        /// </summary>
        private int m_nActiveSceneTemplateIndex = -1;
        public int ActiveSceneTemplateIndex
        {
            get { return m_nActiveSceneTemplateIndex; }
        }
        /// <summary>
        /// Whether scene templates are in use. It is loaded from the registry root info and changed
        /// only by EnableSceneTemplateList.
        /// </summary>
        private bool m_bEnableSceneTemplate = true;
        public bool EnableSceneTemplate
        {
            get { return m_bEnableSceneTemplate; }
        }

        /// <summary>
        /// Second accessor for the same collection as ScenesTemplateTestTask.
        /// </summary>
        public ObservableCollection<ScenesTemplateREC4> SceneTemplateTask
        {
            get
            {
                return m_obScenesTemplateTestTask;
            }
        }

        /// <summary>
        /// Uses LINQ Count() directly on the field, so unlike GetSceneTemplateCount it does not
        /// guard against a null collection.
        /// </summary>
        public int SceneTemplateTotalNum
        {
            get
            {
                return m_obScenesTemplateTestTask.Count();
            }
        }

        /// <summary>
        /// Loads everything from the registry at once, so a new instance is fully populated and has
        /// an active index before the constructor returns.
        /// </summary>
        public CListViewSceneTemplateManagerTest()
        {
            InitListViewSceneTemplate();
        }

        /// <summary>
        /// Finalizer path. Dispose(false) only sets the disposed flag and does not touch the
        /// templates.
        /// </summary>
        ~CListViewSceneTemplateManagerTest()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only a disposing call releases the templates through UnInitListViewSceneTemplate. Either
        /// path marks the object disposed, so later calls return at once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (m_disposed == true)
            {
                return;
            }

            // Template disposal runs only on the disposing path, because the finalizer must not
            // touch other managed objects.
            if (disposing)
            {
                UnInitListViewSceneTemplate();
            }

            m_disposed = true;
        }

        /// <summary>
        /// Builds the collection from the registry. It first makes sure a root entry exists, then
        /// adds one template per stored name, copies its info and children, and selects the
        /// template whose name matches the stored active name.
        /// </summary>
        private void InitListViewSceneTemplate()
        {
            // If no stored name matches the active name, the index stays 0, so the first loaded
            // template becomes active.
            m_nActiveSceneTemplateIndex = 0;
            // The default template is built before loading so GetSceneTemplate() has a fallback
            // even if the active index later becomes -1.
            InitDefaultSceneTemplate();

            // Must be created before the loop, because AddSceneTemplate returns without doing
            // anything when the collection is null.
            m_obScenesTemplateTestTask = new ObservableCollection<ScenesTemplateREC4>();

            //Create the default scene in the registry if none exists
            CheckSceneTempateCreated();

            //Read ActiveScene from registry
            CRegSceneTemplateRootInfo ActiveSceneTemplate_Info = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateRootInfo();
            // Reads the enable value straight from the user hive under the scene key, using the
            // attribute's description as the value name. A missing value leaves the flag false.
            int? ActiveSceneTemplate = RegistryAdapter
                .Read<int?>(Registry.CurrentUser,
                            "SOFTWARE\\DorteRo\\RECentral 3\\Scene",
                            InfoTracker.EnumHelper.GetDescription(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE));
            // Any non-zero stored integer counts as enabled after Convert.ToBoolean.
            if (null == ActiveSceneTemplate)
            {
                //There is no enable or not in Reg Root, setting to default
                m_bEnableSceneTemplate = false;
            }
            else
            {
                // For example, a stored 1 gives true and a stored 0 gives false.
                m_bEnableSceneTemplate = Convert.ToBoolean(ActiveSceneTemplate);
            }

            // The active template is matched by name, not by index, against each loaded template
            // below.
            string sActiveSceneTemplate = ActiveSceneTemplate_Info.ActiveSceneTemplate;

            //Read All Scene Template from registry
            List<string> ListSceneTemplate = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateList();

            // Declared outside the loop so the cleanup after the loop can clear the last child
            // list that was read.
            List<string> ListSceneTemplateChild = null;

            // Relies on the registry list order matching template indexes: info is read by index
            // i, while children are read by the name at position i.
            for (int i = 0; i < ListSceneTemplate.Count; i++)
            {
                // Passing false appends an empty template with STIndex equal to i and shows no
                // dialog. Because the collection started empty, the new item lands at position i.
                // Each call also updates the delete button of item 0.
                AddSceneTemplate(false);

                // Name, active child and last resolution are copied onto the template that was
                // just added at position i.
                CRegSceneTemplateInfo Info = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(i);
                m_obScenesTemplateTestTask[i].STName = Info.STName;
                m_obScenesTemplateTestTask[i].STActiveChild = Info.STActiveChild;
                m_obScenesTemplateTestTask[i].STLastResolution = Info.STLastResolution;
                // Selecting here also writes the active name back to the registry root.
                if (0 == string.Compare(Info.STName, sActiveSceneTemplate))
                {
                    SetActiveSceneTemplateIndex(i);
                }
                Info = null;

                // Children are listed under the template's registry name. Each child's info is
                // then read by template name and child key.
                ListSceneTemplateChild = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildList(ListSceneTemplate[i]);
                foreach (var child in ListSceneTemplateChild)
                {
                    CRegSceneTemplateChildInfo ChildInfo = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateChildInfo(ListSceneTemplate[i], child);
                    // A child whose info cannot be read (null) is skipped. Web browser children
                    // take a separate add path that carries auto-resize settings, while every
                    // other type carries the real device name.
                    if (ChildInfo != null && ChildInfo.PIPType != PIP_TYPE.WEB_BROSWER)
                    {
                        m_obScenesTemplateTestTask[i].AddSceneTemplateChild(
                           ChildInfo.PIPType,
                           ChildInfo.DisplayName,
                           ChildInfo.CustomName,
                           new Point(ChildInfo.Left, ChildInfo.Top),
                           new Point(ChildInfo.RatioWidth, ChildInfo.RatioHeight),
                           ChildInfo.KeepPosition,
                           ChildInfo.KeepRatio,
                           ChildInfo.Opacity,
                           ChildInfo.bIsSourceHidden,
                           ChildInfo.RealDeviceName
                         );
                    }
                    else if (ChildInfo != null && ChildInfo.PIPType == PIP_TYPE.WEB_BROSWER)
                    {
                        // Web children pass bIsAutoResize and dResizeLevel in place of
                        // RealDeviceName.
                        m_obScenesTemplateTestTask[i].AddSceneTemplateWebChild(
                           ChildInfo.PIPType,
                           ChildInfo.DisplayName,
                           ChildInfo.CustomName,
                           new Point(ChildInfo.Left, ChildInfo.Top),
                           new Point(ChildInfo.RatioWidth, ChildInfo.RatioHeight),
                           ChildInfo.KeepPosition,
                           ChildInfo.KeepRatio,
                           ChildInfo.Opacity,
                           ChildInfo.bIsSourceHidden,
                           ChildInfo.bIsAutoResize,
                           ChildInfo.dResizeLevel
                         );
                    } ChildInfo = null;

                } ListSceneTemplateChild.Clear();
            }
            // The flag kept is the one in the root info, which replaces the value taken from the
            // raw registry read above.
            m_bEnableSceneTemplate = ActiveSceneTemplate_Info.EnableSceneTemplate;

            // The local lists are cleared and released, so no registry data is held once loading
            // ends.
            if (null != ListSceneTemplate)
            {
                ListSceneTemplate.Clear();
                ListSceneTemplate = null;
            }

            if (null != ListSceneTemplateChild)
            {
                ListSceneTemplateChild.Clear();
                ListSceneTemplateChild = null;
            }
            ActiveSceneTemplate_Info = null;
        }

        /// <summary>
        /// Disposes every template, then removes them one at a time from the front. The collection
        /// object itself stays non-null, so Count-based members still work afterwards and report
        /// zero.
        /// </summary>
        public void UnInitListViewSceneTemplate()
        {
            if (m_obScenesTemplateTestTask != null)
            {
                // Disposal happens before removal so that every template is disposed while it is
                // still reachable.
                foreach (var item in m_obScenesTemplateTestTask)
                {
                    item.Dispose();
                }

                // RemoveAt raises one Remove notification per item to anything bound to the
                // collection, instead of the single Reset that Clear would raise.
                while (m_obScenesTemplateTestTask.Count != 0)
                {
                    m_obScenesTemplateTestTask.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Builds the fallback template through CRecMain's InvokeIfNecessary.
        /// </summary>
        private void InitDefaultSceneTemplate()
        {
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                // Index -1 keeps the default template apart from the collection positions, which
                // start at 0.
                m_DefaultSceneTemplate = new ScenesTemplateREC4(-1);
                // One device child at origin (0,0) with relative size (1,1), empty names,
                // keep-ratio on and zero opacity argument.
                m_DefaultSceneTemplate.AddSceneTemplateChild(
                   PIP_TYPE.AVER_DEVICE,
                   "",
                   "",
                   new Point(0, 0),
                   new Point(1, 1),
                   false,
                   true,
                   0,
                   false,
                   ""
                 );
            });
        }
        /// <summary>
        /// With the default true, asks the user for a name and gives the new template a full-window
        /// current-device child before selecting it. With false (registry loading), it only appends
        /// an empty template. In both cases the delete button of the first template is enabled only
        /// when more than one template exists.
        /// </summary>
        public void AddSceneTemplate(bool _bCreated = true)
        {
            // Returns silently before initialization has created the collection.
            if (m_obScenesTemplateTestTask == null)
            {
                return;
            }
            // The whole add, including the dialog, runs inside CRecMain's InvokeIfNecessary.
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                // The constructor index is the count before adding, so STIndex equals the
                // template's position after Add.
                ScenesTemplateREC4 newSceneTemplate = new ScenesTemplateREC4(m_obScenesTemplateTestTask.Count);

                m_obScenesTemplateTestTask.Add(newSceneTemplate);
                if (_bCreated == true)
                {
                    // bAllowEmpty is true, so an empty dialog result replaces the default name
                    // instead of falling back to "New Scene".
                    newSceneTemplate.STName = CheckSceneTemplateName(true);

                    // An empty name undoes the add: stored data is deleted, the template is
                    // disposed and removed, and the return skips the delete-button update.
                    if (string.IsNullOrEmpty(newSceneTemplate.STName))
                    {
                        newSceneTemplate.DeleteSceneTemplate();
                        newSceneTemplate.Dispose();
                        m_obScenesTemplateTestTask.Remove(newSceneTemplate);
                        return;
                    }
                    else
                    {
                        // Still the previously active template, because the new one is selected
                        // only at the end of this branch. Its text marquees are removed before the
                        // switch.
                        var activeSceneTemplate = GetSceneTemplate();
                        if (activeSceneTemplate != null)
                        {
                            // Children are fetched by index, and null entries are skipped.
                            for (int i = 0; i < activeSceneTemplate.GetSceneTemplateChildCount(); ++i)
                            {
                                var activeSceneTemplateChild = activeSceneTemplate.GetSceneTemplateChild(i);
                                if (activeSceneTemplateChild != null && activeSceneTemplateChild.PIPType == PIP_TYPE.TEXT_MARQUEE)
                                {
                                    activeSceneTemplateChild.DeleteTextMarquee();
                                }
                            }
                        }
                        /*
                         * New scene template gets the current device as full window main source
                         */
                        newSceneTemplate.AddSceneTemplateChild(
                            PIP_TYPE.AVER_DEVICE,
                            CRecMain.Singleton.DeviceManager.CurDevDisplayName,
                            CRecMain.Singleton.DeviceManager.CurDevDisplayName,
                            new Point(0, 0),
                            new Point(1, 1),
                            false,
                            true,
                            0,
                            false,
                            ""
                         );
                        // Makes the new template the only selected item and stores its name as the
                        // active template.
                        OnSelectedChangedSceneTemplate(newSceneTemplate.STIndex);
                    }

                }

                // Only the first template's delete button is toggled. For example, with 1 template
                // it is disabled and with 2 it is enabled.
                if (1 < this.SceneTemplateTotalNum)
                {
                    var RecentScreenSceneTemplate = GetSceneTemplate(0);
                    RecentScreenSceneTemplate.SetDeleteBtnEnable(true);
                }
                else
                {
                    var RecentScreenSceneTemplate = GetSceneTemplate(0);
                    RecentScreenSceneTemplate.SetDeleteBtnEnable(false);
                }

            });
        }

        /// <summary>
        /// Returns the template at the given position, or null for any index outside 0..Count-1
        /// instead of throwing.
        /// </summary>
        public ScenesTemplateREC4 GetSceneTemplate(int _nIdx)
        {
            ScenesTemplateREC4 SceneTemplate = null;
            if (0 <= _nIdx && m_obScenesTemplateTestTask.Count > _nIdx)
            {
                SceneTemplate = m_obScenesTemplateTestTask[_nIdx];
            }
            return SceneTemplate;
        }
        /// <summary>
        /// Collects names that are non-null and not whitespace. Templates without a usable name are
        /// left out, so the result can be shorter than the collection.
        /// </summary>
        public List<string> GetAllSceneTemplateName()
        {
            List<string> listSceneTemplateNames = new List<string>();
            // Any exception, including a null collection, ends the scan and returns whatever names
            // were collected so far.
            try
            {
                foreach (var item in m_obScenesTemplateTestTask)
                {
                    if (item != null && !string.IsNullOrWhiteSpace(item.STName))
                    {
                        listSceneTemplateNames.Add(item.STName);
                    }
                }
            }
            catch (Exception)
            {

            }
            return listSceneTemplateNames;
        }

        /// <summary>
        /// Returns the active template. A negative active index (disabled) gives the default
        /// template, and an index past the end gives null.
        /// </summary>
        public ScenesTemplateREC4 GetSceneTemplate()
        {
            ScenesTemplateREC4 SceneTemplate = null;
            try
            {
                // Any index of -1 or lower selects the default template.
                if (-1 < m_nActiveSceneTemplateIndex)
                {
                    SceneTemplate = m_obScenesTemplateTestTask[m_nActiveSceneTemplateIndex];
                }
                else
                {
                    SceneTemplate = m_DefaultSceneTemplate;
                }
            }
            catch (Exception)
            {
                // Reached when the active index is past the end, for example after deletions.
                // Callers must handle null.
                SceneTemplate = null;
            }
            return SceneTemplate;

        }

        /// <summary>
        /// Null-safe count: returns 0 when the collection has not been created.
        /// </summary>
        public int GetSceneTemplateCount()
        {
            int SceneTemplateCount = 0;
            if (m_obScenesTemplateTestTask != null)
            {
                SceneTemplateCount = m_obScenesTemplateTestTask.Count;
            }

            return SceneTemplateCount;
        }

        /// <summary>
        /// Shows the rename dialog pre-filled with the default name, then makes the chosen name
        /// unique against the names stored in the registry by appending " 1", " 2" and so on.
        /// </summary>
        string CheckSceneTemplateName(bool bAllowEmpty = false)
        {
            //Set default name
            string strSTUserDefName = m_strSTDefName;

            // The last constructor argument, 128, is passed to the dialog as is.
            RenameSettingWindow RenameSetting = new RenameSettingWindow(RenameSettingWindow.RenameType.NEWNAME_SCENE_TEMPLATE, strSTUserDefName, 128);
            RenameSetting.Owner = Application.Current.MainWindow;
            RenameSetting.Topmost = true;
            RenameSetting.Focus();
            // The dialog result is read as a string, and an empty result is treated below
            // according to bAllowEmpty.
            string rename_result = RenameSetting.ShowDialogEx();
            // With bAllowEmpty false, an empty result keeps the default name. With true, the empty
            // result is carried on and becomes the return value unless a stored name equals it.
            if (!string.IsNullOrEmpty(rename_result) || bAllowEmpty)
            {
                strSTUserDefName = rename_result;
            }

            // The uniqueness loop below is the same as in CheckAndFixName.
            string strSTChangedName = string.Empty;
            bool bNewNameExist = false;
            int nIndex = 0;
            // Names are checked only against registry entries, counted once before the loop, not
            // against the in-memory collection.
            int nSceneTemplateCount = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateListCount();
            while (true)
            {
                bNewNameExist = false;
                if (0 == nIndex)
                {
                    strSTChangedName = strSTUserDefName;
                }
                else
                {
                    // For example, if "New Scene" and "New Scene 1" are both stored, index 1
                    // collides and index 2 returns "New Scene 2".
                    strSTChangedName = string.Format("{0} {1}", strSTUserDefName, nIndex);
                }

                // Ordinal comparison is used, so names that differ only by case count as distinct.
                for (int i = 0; i < nSceneTemplateCount; ++i)
                {
                    CRegSceneTemplateInfo Info = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(i);

                    if (Info != null
                        && 0 == string.Compare(Info.STName, strSTChangedName))
                    {
                        bNewNameExist = true;
                        break;
                    }
                }

                // The first candidate that matches no stored name is returned.
                if (!bNewNameExist)
                {
                    break;
                }
                ++nIndex;


            }

            return strSTChangedName;
        }
        /// <summary>
        /// Resolves device names through its ref arguments. The display name passed in is compared
        /// with the current device. On a mismatch only the device name is updated, through
        /// GetProductName. On a match the control layer's device list is consulted and both values
        /// are replaced from the matching entry.
        /// </summary>
        void GetCurrentDeviceInfo(ref string _strDeviceName, ref string _strDeviceDisplayName)
        {
            
            // The view model of the device that is currently in use.
            DeviceInfoViewModel CurrentDeviceViewModel = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();

            // Case-insensitive comparison. An empty display name passed in differs from any
            // non-empty current name, so for example ("Device", "") ends in GetProductName("",
            // "Device") and the display name stays empty.
            if (CurrentDeviceViewModel == null
                || false == CurrentDeviceViewModel.DeviceDisplayName.Equals(_strDeviceDisplayName, StringComparison.OrdinalIgnoreCase))
            {
                // Only the device name is rewritten on this path. The display name keeps its input
                // value.
                _strDeviceName = CRecMain.Singleton.GetProductName(_strDeviceDisplayName, _strDeviceName);
            }
            else
            {
                // GetCommand fills the list by ref. If it returns false, both arguments stay
                // unchanged.
                object oCmdData = new List<AVER_DEVICE_INFO>();
                if (CControllayer.Singleton.GetCommand(CTRL_CMD.GET_DEVICES_INFO, ref oCmdData))
                {
                    List<AVER_DEVICE_INFO> DevList = (List<AVER_DEVICE_INFO>)oCmdData;
                    // Default target is the listed device whose display name exactly equals the
                    // current device's name.
                    AVER_DEVICE_INFO TargetInfo = DevList.Find(x => x.strDisplayName.Equals(CurrentDeviceViewModel.DeviceDisplayName));

                    //Check whether has the similar name with device
                    try
                    {
                        // An exact, case-sensitive match on the caller's display name takes
                        // priority over the current-device match. Any exception in this lookup
                        // keeps the earlier target.
                        if (false == string.IsNullOrWhiteSpace(_strDeviceDisplayName))
                        {
                            string tempName = _strDeviceDisplayName;
                            AVER_DEVICE_INFO UserKeepNameDevice = DevList.FirstOrDefault(x => x.strDisplayName.Equals(tempName));
                            if (null != UserKeepNameDevice && false == string.IsNullOrWhiteSpace(UserKeepNameDevice.strDisplayName))
                            {
                                TargetInfo = UserKeepNameDevice;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }

                    // When no listed device matches, both ref arguments keep their values.
                    if (TargetInfo != null)
                    {

                       _strDeviceName = CRecMain.Singleton.GetProductName(TargetInfo.strDisplayName, TargetInfo.strDeviceName);
                        _strDeviceDisplayName = TargetInfo.strDisplayName;
                    }

                }

            }
        }

        /// <summary>
        /// Caller input for AddDefaultSceneTempate: device display names for the main and secondary
        /// sources, an optional image path and marquee text, and a video input type that is applied
        /// only when it is greater than zero.
        /// </summary>
        public struct PIPInputFormat
        {
            public string strFirstDeviceDisplayName;
            public string strImagePath;
            public string strText;
            public string strSecondDeviceDisplayName;
            public int nFirstVideoType;
        }

        /// <summary>
        /// Builds a predefined template for the given scene type, appends it and selects it. It
        /// reports the chosen scene type through the Ga4 controller, and may then apply the first
        /// device's video input and audio mixer input. The whole body runs inside CRecMain's
        /// InvokeIfNecessary.
        /// </summary>
        public void AddDefaultSceneTempate(VIEW.USER_CONTROL.SCENE_TYPE SceneType, PIPInputFormat oPIPInput)
        {
            // The null check sits inside the delegate, so nothing is built before initialization.
            RECentral.CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                if (m_obScenesTemplateTestTask == null)
                {
                    return;
                }

                // Text marquees of the template active before this call are removed, as in
                // AddSceneTemplate.
                var preScenceTemplate = GetSceneTemplate();
                if (preScenceTemplate != null)
                {
                    for (int i = 0; i < preScenceTemplate.GetSceneTemplateChildCount(); ++i)
                    {
                        var preSceneTemplateChild = preScenceTemplate.GetSceneTemplateChild(i);
                        if (preSceneTemplateChild != null
                            && preSceneTemplateChild.PIPType == PIP_TYPE.TEXT_MARQUEE)
                        {
                            preSceneTemplateChild.DeleteTextMarquee();
                        }
                    }
                }

                // Built with the current count, so its STIndex equals the position it gets when
                // added further down.
                ScenesTemplateREC4 newSceneTemplate = new ScenesTemplateREC4(m_obScenesTemplateTestTask.Count);

                // Value reported when the switch falls to its default case. Every named case
                // replaces it.
                GA_FUNCTION_DETIAL tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_PIP;

                // The last resolution is copied from the PIP device, using the air resolution
                // whenever nRecAirMultiAir is non-zero.
                if (CRecMain.Singleton.SupportPIP == true)
                {
                    DeviceInfoViewModel pipDevice = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                    if (0 == pipDevice.nRecAirMultiAir)
                    {
                        newSceneTemplate.STLastResolution = pipDevice.strLastResolution;
                    }
                    else
                    {
                        newSceneTemplate.STLastResolution = pipDevice.strLastAirResolution;
                    }
                }

                // These two sizes give the left/top offset added to every child's position.
                var devMgrCtrlPanelSize = CRecMain.Singleton.ManagerPIP.GetMdiContainerControllerSize();
                var mdiContainerActualSize = CRecMain.Singleton.getMdiContainerCurrentActualSize();

                // For example, a container 1000 wide and a panel 800 wide give
                // (1000-800)*0.5*120/800 = 15. Equal sizes give 0, and a panel width of 0 would
                // give infinity or NaN.
                double left = (mdiContainerActualSize.Width - devMgrCtrlPanelSize.Width) * 0.5 * 120 / devMgrCtrlPanelSize.Width;
                double top = (mdiContainerActualSize.Height - devMgrCtrlPanelSize.Height) * 0.5 * 60 / devMgrCtrlPanelSize.Height;

                // Each case sets a fixed name, adds its children in order and picks the reported
                // value. TYPE_AUTO_BASIC, TYPE_AUTO_STREAM and both word variants share the name
                // "Auto Scene".
                switch (SceneType)
                {
                    // One full-size device child. Its display name starts from the caller's first
                    // device and is then resolved through GetCurrentDeviceInfo.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_BASIC:
                        newSceneTemplate.STName = "Basic Scene";
                        {
                            string strMainWindowDeviceName = "Device";
                            string MainWindowDeviceDisplayName = oPIPInput.strFirstDeviceDisplayName;

                            // "Device" is the starting device name. GetCurrentDeviceInfo may
                            // replace it, or both values, depending on whether the display name
                            // matches the current device.
                            GetCurrentDeviceInfo(ref strMainWindowDeviceName, ref MainWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                MainWindowDeviceDisplayName,
                                strMainWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_BASIC;

                        break;

                    // Full-size device child, resolved from an empty display name, plus a
                    // one-third-size child added with fixed display and custom names at the same
                    // origin.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_CHAT:
                        newSceneTemplate.STName = "Chat Scene";


                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = "";

                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        {
                            string strChildrenDeviceName = "Device";
                            string strChildrenDeviceDisplayName = "";

                            GetCurrentDeviceInfo(ref strChildrenDeviceName, ref strChildrenDeviceDisplayName);

                            // Added with the fixed strings shown, not with the names resolved just
                            // above.
                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                "@device:pnp:\\",
                                "Webcam",
                                new Point(left, top),
                                new Point(1 / 3.0, 1 / 3.0),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_CHAT;

                        break;

                    // Full-size device child plus an image child at relative size one third,
                    // placed at grid position 1.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_RECORD:
                        newSceneTemplate.STName = "Record Scene";

                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = "";

                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            // GetInitPos(1) is (80, 0), so with offsets of 15 and 10 the image
                            // sits at (95, 10).
                            Point pos = GetInitPos(1);
                            pos.X += left;
                            pos.Y += top;
                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.MEDIA_PHOTO,
                                @"C:\DorteRo",
                                newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                                pos,
                                new Point(1 / 3.0, 1 / 3.0),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_RECORD;

                        break;

                    // Same layout as TYPE_BASIC, reported with the auto-basic value.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_AUTO_BASIC:
                        newSceneTemplate.STName = "Auto Scene";
                        {
                            string strMainWindowDeviceName = "Device";
                            string MainWindowDeviceDisplayName = oPIPInput.strFirstDeviceDisplayName;

                            GetCurrentDeviceInfo(ref strMainWindowDeviceName, ref MainWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                MainWindowDeviceDisplayName,
                                strMainWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_BASIC_AUTO;

                        break;

                    // Full-size first device, then either an image child (when an image path is
                    // given) or a second device child, both at grid position 2 and one-third size.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_AUTO_STREAM:
                        newSceneTemplate.STName = "Auto Scene";

                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = oPIPInput.strFirstDeviceDisplayName;

                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            // Starting device name for the second device when no image path is
                            // given.
                            string strChildrenDeviceName = "Device 2";
                            string strChildrenDeviceDisplayName = "";

                            Point ChilerenPositionInCanvas = new Point(1 / 3.0, 1 / 3.0);

                            string strImagePath = @"C:\DorteRo";

                            // An exception here, for example from a malformed path in the FileInfo
                            // constructor, is swallowed, and the template keeps only its main
                            // device child.
                            try
                            {
                                // A non-blank path always adds an image child. A path that does
                                // not exist on disk is swapped for the fixed fallback path.
                                if (false == string.IsNullOrWhiteSpace(oPIPInput.strImagePath))
                                {
                                    // Exists is checked at build time only, and a later change to
                                    // the file is not reflected.
                                    System.IO.FileInfo oFileInfor = new System.IO.FileInfo(oPIPInput.strImagePath);
                                    strImagePath = (null != oFileInfor && oFileInfor.Exists) ? oPIPInput.strImagePath : @"C:\DorteRo";

                                    Point posImageInCanvas = GetInitPos(2);
                                    posImageInCanvas.X += left;
                                    posImageInCanvas.Y += top;
                                    newSceneTemplate.AddSceneTemplateChild(
                                        PIP_TYPE.MEDIA_PHOTO,
                                        strImagePath,
                                        newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                                        posImageInCanvas,
                                        ChilerenPositionInCanvas,
                                        false,
                                        true,
                                        0,
                                        false,
                                        ""
                                    );
                                }
                                else
                                {
                                    // Without an image, the second device's display name comes
                                    // from the input and is resolved before the child is added.
                                    strChildrenDeviceDisplayName = oPIPInput.strSecondDeviceDisplayName;

                                    Point posChilerenDeviceInCanvas = GetInitPos(2);
                                    posChilerenDeviceInCanvas.X += left;
                                    posChilerenDeviceInCanvas.Y += top;

                                    GetCurrentDeviceInfo(ref strChildrenDeviceName, ref strChildrenDeviceDisplayName);

                                    newSceneTemplate.AddSceneTemplateChild(
                                        PIP_TYPE.AVER_DEVICE,
                                        strChildrenDeviceDisplayName,
                                        strChildrenDeviceName,
                                        posChilerenDeviceInCanvas,
                                        ChilerenPositionInCanvas,
                                        false,
                                        true,
                                        0,
                                        false,
                                        ""
                                    );
                                }
                            }
                            catch (Exception)
                            {
                            }


                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_STREAM_AUTO;

                        break;
                    // Full-size first device, an image child at grid position 0, and a text
                    // marquee child below the origin carrying the caller's text or "Text".
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_AUTO_STREAM_WORD:
                        newSceneTemplate.STName = "Auto Scene";

                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = oPIPInput.strFirstDeviceDisplayName;
                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);
                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            // Relative size of one third shared by both image branches.
                            Point ChilerenPositionInCanvas = new Point(1 / 3.0, 1 / 3.0);
                            string strImagePath = @"C:\DorteRo";
                            try
                            {
                                if (false == string.IsNullOrWhiteSpace(oPIPInput.strImagePath))
                                {
                                    System.IO.FileInfo oFileInfor = new System.IO.FileInfo(oPIPInput.strImagePath);
                                    strImagePath = (null != oFileInfor && oFileInfor.Exists) ? oPIPInput.strImagePath : @"C:\DorteRo";

                                    Point posImageInCanvas = GetInitPos(0);
                                    posImageInCanvas.X += left;
                                    posImageInCanvas.Y += top;
                                    newSceneTemplate.AddSceneTemplateChild(
                                        PIP_TYPE.MEDIA_PHOTO,
                                        strImagePath,
                                        newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                                        posImageInCanvas,
                                        ChilerenPositionInCanvas,
                                        false,
                                        true,
                                        0,
                                        false,
                                        ""
                                    );
                                }
                                else
                                {
                                    // Without an image path, the image child is added with the
                                    // literal source "Image".
                                    Point posChilerenDeviceInCanvas = GetInitPos(0);
                                    posChilerenDeviceInCanvas.X += left;
                                    posChilerenDeviceInCanvas.Y += top;
                                    newSceneTemplate.AddSceneTemplateChild(
                                                           PIP_TYPE.MEDIA_PHOTO,
                                                           @"Image",
                                                           newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                                                           posChilerenDeviceInCanvas,
                                                           ChilerenPositionInCanvas,
                                                           false,
                                                           true,
                                                           0,
                                                           false,
                                                           ""
                                                       );
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }


                        // Blank input text falls back to "Text".
                        string strTextMarquee = string.IsNullOrWhiteSpace(oPIPInput.strText) ? "Text" : oPIPInput.strText;
                        string strTextMarqueeDeviceID = Guid.NewGuid().ToString();
                        // Each marquee gets a fresh GUID string as its source identifier. The
                        // returned child index is used to fetch the child so its marquee info can
                        // be attached.
                        int textMarqueeIndex = newSceneTemplate.AddSceneTemplateChild(
                                                    PIP_TYPE.TEXT_MARQUEE,
                                                    strTextMarqueeDeviceID,
                                                    newSceneTemplate.CheckSceneTemplateChildName(@"Text"),
                                                    new Point(left, top + 48),
                                                    new Point(4 / 5.0, 1 / 5.0),
                                                    false,
                                                    true,
                                                    0,
                                                    false,
                                                    ""
                        );

                        // Marquee text is attached after creation through a new
                        // CPIPTextMarqueeInfo holding only the text.
                        MODEL.CSceneTemplateChild textMarqueeChild = newSceneTemplate.GetSceneTemplateChild(textMarqueeIndex);
                        RECentral.REGISTRY.CPIPTextMarqueeInfo oPIPTextMarqueeInfo = new RECentral.REGISTRY.CPIPTextMarqueeInfo();
                        oPIPTextMarqueeInfo.bstrMarquee = strTextMarquee;
                        textMarqueeChild.TextMarqueeInfo = oPIPTextMarqueeInfo;

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_STREAM_WORD;

                        break;

                    // Like TYPE_AUTO_STREAM_WORD, but the second child is a device: the resolved
                    // second device when its name is non-blank, otherwise a generic "Device"
                    // child.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_AUTO_STREAM_WORD_DEVICE:
                        newSceneTemplate.STName = "Auto Scene";

                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = oPIPInput.strFirstDeviceDisplayName;
                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            Point ChilerenPositionInCanvas = new Point(1 / 3.0, 1 / 3.0);
                            try
                            {
                                string strChildrenDeviceName = "Device 2";
                                string strChildrenDeviceDisplayName = oPIPInput.strSecondDeviceDisplayName;
                                // Blank second-device input selects the generic child and skips
                                // GetCurrentDeviceInfo.
                                if (false == string.IsNullOrWhiteSpace(strChildrenDeviceDisplayName))
                                {
                                    Point posChilerenDeviceInCanvas = GetInitPos(0);
                                    posChilerenDeviceInCanvas.X += left;
                                    posChilerenDeviceInCanvas.Y += top;

                                    GetCurrentDeviceInfo(ref strChildrenDeviceName, ref strChildrenDeviceDisplayName);

                                    newSceneTemplate.AddSceneTemplateChild(
                                        PIP_TYPE.AVER_DEVICE,
                                        strChildrenDeviceDisplayName,
                                        strChildrenDeviceName,
                                        posChilerenDeviceInCanvas,
                                        new Point(1 / 3.0, 1 / 3.0),
                                        false,
                                        true,
                                        0,
                                        false,
                                        ""
                                    );
                                }
                                else
                                {
                                    // Generic device child at grid position 0, with a child name
                                    // derived from "Device".
                                    Point posChildrenDeviceInCanvas = GetInitPos(0);
                                    posChildrenDeviceInCanvas.X += left;
                                    posChildrenDeviceInCanvas.Y += top;
                                    newSceneTemplate.AddSceneTemplateChild(
                                                           PIP_TYPE.AVER_DEVICE,
                                                           @"Device",
                                                           newSceneTemplate.CheckSceneTemplateChildName(@"Device"),
                                                           posChildrenDeviceInCanvas,
                                                           ChilerenPositionInCanvas,
                                                           false,
                                                           true,
                                                           0,
                                                           false,
                                                           ""
                                                       );
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }


                        // Same marquee setup as the word case, in separate locals.
                        string strTextMarqueeUI = string.IsNullOrWhiteSpace(oPIPInput.strText) ? "Text" : oPIPInput.strText;
                        string strTextMarqueeDeviceIDUI = Guid.NewGuid().ToString();
                        int textMarqueeIndexUI = newSceneTemplate.AddSceneTemplateChild(
                                                    PIP_TYPE.TEXT_MARQUEE,
                                                    strTextMarqueeDeviceIDUI,
                                                    newSceneTemplate.CheckSceneTemplateChildName(@"Text"),
                                                    new Point(left, top + 48),
                                                    new Point(4 / 5.0, 1 / 5.0),
                                                    false,
                                                    true,
                                                    0,
                                                    false,
                                                    ""
                        );

                        MODEL.CSceneTemplateChild textMarqueeChildUI = newSceneTemplate.GetSceneTemplateChild(textMarqueeIndexUI);
                        RECentral.REGISTRY.CPIPTextMarqueeInfo oPIPTextMarqueeInfoUI = new RECentral.REGISTRY.CPIPTextMarqueeInfo();
                        oPIPTextMarqueeInfoUI.bstrMarquee = strTextMarqueeUI;
                        textMarqueeChildUI.TextMarqueeInfo = oPIPTextMarqueeInfoUI;

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_STREAM_WORD;

                        break;

                    // Full-size device, an image at grid position 1, and a one-third child with
                    // fixed names at the origin.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_STREAM:
                        newSceneTemplate.STName = "Stream Scene";

                        {
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = "";

                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                strFullWindowDeviceDisplayName,
                                strFullWindowDeviceName,
                                new Point(left, top),
                                new Point(1, 1),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            Point pos = GetInitPos(1);
                            pos.X += left;
                            pos.Y += top;
                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.MEDIA_PHOTO,
                                @"C:\DorteRo",
                                newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                                pos,
                                new Point(1 / 3.0, 1 / 3.0),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }
                        {
                            // Resolves names that the fixed-name child below does not use.
                            string strFullWindowDeviceName = "Device";
                            string strFullWindowDeviceDisplayName = "";

                            GetCurrentDeviceInfo(ref strFullWindowDeviceName, ref strFullWindowDeviceDisplayName);

                            newSceneTemplate.AddSceneTemplateChild(
                                PIP_TYPE.AVER_DEVICE,
                                "@device:pnp:\\",
                                "Webcam",
                                new Point(left, top),
                                new Point(1 / 3.0, 1 / 3.0),
                                false,
                                true,
                                0,
                                false,
                                ""
                            );
                        }

                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_STREAM;

                        break;

                    // Single image child loaded from the application's resource folder, with no
                    // device child.
                    case VIEW.USER_CONTROL.SCENE_TYPE.TYPE_AWAY:

                        // GetInitPos(4) is (40, 20) before the offsets are added.
                        Point awayInitPos = GetInitPos(4);
                        awayInitPos.X += left;
                        awayInitPos.Y += top;

                        newSceneTemplate.STName = "Away Scene";

                        // The image path is built from the application base directory plus a fixed
                        // relative resource path.
                        newSceneTemplate.AddSceneTemplateChild(
                            PIP_TYPE.MEDIA_PHOTO,
                            string.Format(@"{0}\{1}", AppDomain.CurrentDomain.BaseDirectory, @"RESOURCE\IMAGE\CAPTURE_PAGE\SCENE_TEMPLATE\pip_icon_leaving_popup.png"),
                            newSceneTemplate.CheckSceneTemplateChildName(@"Image"),
                            awayInitPos,
                            new Point(1 / 3.0, 1 / 3.0),
                            false,
                            true,
                            0,
                            false,
                            ""
                        );


                        tCurrentTemplateScene = GA_FUNCTION_DETIAL.GA_FUNCTIONOP_SCENE_AWAY;

                        break;

                    // Unknown types get "Normal Scene" with no children and keep the default
                    // reported value.
                    default:
                        newSceneTemplate.STName = "Normal Scene";
                        break;
                }

                // A failure while reporting is logged and does not stop the template from being
                // added.
                try
                {
                    CControllayer.Singleton.Ga4Controller.SendGaFunction(GA_FUNCTION_ACTION.GA_FUNCTION_ACTION_SET,
                                                                        tCurrentTemplateScene,
                                                                        -1,
                                                                        -1,
                                                                        "",
                                                                        "",
                                                                        -1,
                                                                        true);
                }
                catch (Exception ex)
                {
                    DorviTecDebug.Log(ex.Message);
                }

                // The template is added only after all its children are in place, so anything
                // bound to the collection sees it complete.
                m_obScenesTemplateTestTask.Add(newSceneTemplate);

                // Selects the new template and stores its name as the active template in the
                // registry.
                OnSelectedChangedSceneTemplate(newSceneTemplate.STIndex);

                // Same first-item delete-button rule as AddSceneTemplate.
                if (1 < this.SceneTemplateTotalNum)
                {
                    var RecentScreenSceneTemplate = GetSceneTemplate(0);
                    RecentScreenSceneTemplate.SetDeleteBtnEnable(true);
                }
                else
                {
                    var RecentScreenSceneTemplate = GetSceneTemplate(0);
                    RecentScreenSceneTemplate.SetDeleteBtnEnable(false);
                }
                // Applies the video input only when both a positive type and a non-blank first
                // device name are given. Any failure is swallowed after the template is already
                // added.
                try
                {
                    // Zero or negative video types leave the device settings untouched.
                    if (oPIPInput.nFirstVideoType > 0
                        && false == string.IsNullOrWhiteSpace(oPIPInput.strFirstDeviceDisplayName))
                    {
                        int nVideoInput = oPIPInput.nFirstVideoType;
                        // The control layer command takes a map from device display name to input
                        // type.
                        Dictionary<string, int> input = new Dictionary<string, int>() { { oPIPInput.strFirstDeviceDisplayName, Convert.ToInt32(nVideoInput) } };
                        CControllayer.Singleton.SetCommand(CTRL_CMD.SET_SIGNAL_SCREEN_MODE, input);
                        CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(oPIPInput.strFirstDeviceDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT, nVideoInput, "");

                        // The audio mixer update goes through InvokeIfNecessary with false.
                        CRecMain.Singleton.InvokeIfNecessary(false, () =>
                        {
                            // Only the two listed input types change the mixer input. They use "0"
                            // and "2" respectively, and other types leave it as it is.
                            switch ((Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT)nVideoInput)
                            {
                                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.GARVIDEX_PROFILE_VIDEO_INPUT_MIC_IN:
                                    CRecMain.Singleton.vmAudioMixer.SetAudioMixerInput(oPIPInput.strFirstDeviceDisplayName, Convert.ToString(0));
                                    break;
                                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.GARVIDEX_PROFILE_VIDEO_INPUT_LINE_IN:
                                    CRecMain.Singleton.vmAudioMixer.SetAudioMixerInput(oPIPInput.strFirstDeviceDisplayName, Convert.ToString(2));
                                    break;
                                default: break;
                            }
                        });
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Same suffix search as CheckSceneTemplateName but without a dialog. For example, with
        /// "Basic Scene" stored, "Basic Scene" becomes "Basic Scene 1".
        /// </summary>
        string CheckAndFixName(string strSTUserDefName)
        {
            string strSTChangedName = string.Empty;
            bool bNewNameExist = false;
            int nIndex = 0;
            // Counted once before the loop. Matches are checked against registry entries only.
            int nSceneTemplateCount = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateListCount();
            while (true)
            {
                bNewNameExist = false;
                if (0 == nIndex)
                {
                    strSTChangedName = strSTUserDefName;
                }
                else
                {
                    strSTChangedName = string.Format("{0} {1}", strSTUserDefName, nIndex);
                }

                for (int i = 0; i < nSceneTemplateCount; ++i)
                {
                    CRegSceneTemplateInfo Info = CRegistryManager.Singleton.RegSceneTemplate.GetSceneTemplateInfo(i);

                    if (Info != null
                        && 0 == string.Compare(Info.STName, strSTChangedName))
                    {
                        bNewNameExist = true;
                        break;
                    }
                }

                if (!bNewNameExist)
                {
                    break;
                }
                ++nIndex;


            }

            return strSTChangedName;
        }

        /// <summary>
        /// Writes a starting registry layout when the scene template root is missing: a root with
        /// "Basic Scene" active and templates disabled, template 0 named "Basic Scene", and one
        /// full-size device child.
        /// </summary>
        void CheckSceneTempateCreated()
        {
            // An existing root, even one with no templates under it, means nothing is written.
            bool bRootExist = CRegistryManager.Singleton.RegSceneTemplate.CheckSceneTemplateRootIsExist();
            if (!bRootExist)
            {
                //Create Default Scene
                CRegSceneTemplateRootInfo SceneTemplateRootInfo = new CRegSceneTemplateRootInfo();
                // Matches the template name written below, so the loading loop selects that
                // template.
                SceneTemplateRootInfo.ActiveSceneTemplate = "Basic Scene";
                SceneTemplateRootInfo.EnableSceneTemplate = false;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateRootInfo(SceneTemplateRootInfo);
                SceneTemplateRootInfo = null;

                // The template index 0 here is also the key used for the child entry saved below.
                CRegSceneTemplateInfo SceneTemplateInfo = new CRegSceneTemplateInfo();
                SceneTemplateInfo.STIndex = 0;
                SceneTemplateInfo.STName = "Basic Scene";
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateInfo(SceneTemplateInfo.STIndex, SceneTemplateInfo);
                SceneTemplateInfo = null;

                // Child 0 covers the whole frame: ratio 1x1 at (0,0) with keep-ratio on.
                CRegSceneTemplateChildInfo SceneTemplateChildInfo = new CRegSceneTemplateChildInfo();
                SceneTemplateChildInfo.RatioHeight = 1;
                SceneTemplateChildInfo.RatioWidth = 1;
                SceneTemplateChildInfo.Index = 0;
                SceneTemplateChildInfo.Top = 0;
                SceneTemplateChildInfo.Left = 0;
                SceneTemplateChildInfo.PIPType = PIP_TYPE.AVER_DEVICE;
                SceneTemplateChildInfo.DisplayName = "";
                SceneTemplateChildInfo.KeepPosition = false;


                SceneTemplateChildInfo.KeepRatio = true;
                // The child name is taken from the manager reached through CRecMain. Any exception
                // along that chain falls back to "Device".
                try
                {
                    SceneTemplateChildInfo.CustomName = CRecMain.Singleton.ManagerPIP.SceneTemplateManager.GetSceneTemplate().CheckSceneTemplateChildName("Device");
                }
                catch (Exception)
                {
                    SceneTemplateChildInfo.CustomName = "Device";
                }
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateChildInfo(0, SceneTemplateChildInfo.Index, SceneTemplateChildInfo);
                SceneTemplateChildInfo = null;

            }
        }

        /// <summary>
        /// Returns a fixed layout position in a 120 by 60 grid. Cases 0 to 4 give (0,0), (80,0),
        /// (0,40), (80,40) and (40,20), and any other value gives (0,0).
        /// </summary>
        private Point GetInitPos(int _nPos)
        {
            double left = 120;
            double top = 60;

            Point oInitPos = new Point(0, 0);
            // Callers add the left/top container offsets to the returned point themselves.
            switch (_nPos)
            {
                case 0:
                    oInitPos = new Point(0 * left, 0 * top);
                    break;
                case 1:
                    oInitPos = new Point(2 * left / 3.0, 0 * top);
                    break;
                case 2:
                    oInitPos = new Point(0 * left, 2 * top / 3.0);
                    break;
                case 3:
                    oInitPos = new Point(2 * left / 3.0, 2 * top / 3.0);
                    break;
                case 4:
                    oInitPos = new Point(left / 3.0, top / 3.0);
                    break;
                default:
                    oInitPos = new Point(0, 0);
                    break;
            }

            return oInitPos;
        }


        /// <summary>
        /// Marks one template as selected in the UI and stores it as active. Index -1, or any index
        /// at or past Count, leaves everything unchanged.
        /// </summary>
        public void OnSelectedChangedSceneTemplate(int _nSelectedIndex)
        {
            // A deletion that empties the collection lands here with index 0 and returns.
            if (-1 == _nSelectedIndex || _nSelectedIndex >= m_obScenesTemplateTestTask.Count)
            {
                return;
            }

            // Every template is deselected first, so exactly one ends up selected.
            foreach (var sceneTempate in m_obScenesTemplateTestTask)
            {
                sceneTempate.SelectedItemUI(false);
            }

            m_obScenesTemplateTestTask[_nSelectedIndex].SelectedItemUI(true);
            SetActiveSceneTemplateIndex(_nSelectedIndex);
        }


        /// <summary>
        /// Responds to a list view selection. It removes text marquees from the template active in
        /// the scene source view model's manager, selects the list's index (or keeps the current
        /// active one when the list has none), writes that index back to the list, and scrolls for
        /// indexes of 0 or less.
        /// </summary>
        public void OnSelectedChangedSceneTemplate(ListView _listView)
        {
            try
            {
                // The manager read here comes from the scene source view model, not necessarily
                // this instance. Any exception, including a null child, is swallowed before
                // selection continues.
                ScenesTemplateREC4 preScenceTemplate = null;
                if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
                {
                    preScenceTemplate = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
                }

                if (preScenceTemplate != null)
                {
                    for (int i = 0; i < preScenceTemplate.GetSceneTemplateChildCount(); ++i)
                    {
                        var preSceneTemplateChild = preScenceTemplate.GetSceneTemplateChild(i);
                        if (preSceneTemplateChild.PIPType == PIP_TYPE.TEXT_MARQUEE)
                        {
                            preSceneTemplateChild.DeleteTextMarquee();
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            // With no selection in the list (-1), the active index is reused. For example, a list
            // showing -1 with active index 2 reselects 2.
            int _nSelectedIndex = (_listView.SelectedIndex == -1) ? this.ActiveSceneTemplateIndex : _listView.SelectedIndex;
            OnSelectedChangedSceneTemplate(_nSelectedIndex);
            _listView.SelectedIndex = _nSelectedIndex;
            // Only an index of 0 or less scrolls. Index 0 gives offset 0, the top.
            if(0 >= _nSelectedIndex)
            {
                ScrollViewer scrollViewer = GetScrollViewer(_listView) as ScrollViewer;
                if (null != scrollViewer)
                {
                    // The offset is index*83.
                    scrollViewer.ScrollToVerticalOffset(_nSelectedIndex * 83);
                    scrollViewer = null;
                }
            }
        }

        /// <summary>
        /// Scrolls the list's inner scroll viewer to index*83. A negative argument means the list's
        /// current selection, so for example selection 3 gives offset 249.
        /// </summary>
        public void SetScrollViewer(System.Windows.Controls.ListView _listView, int nSelectedIndex = -1)
        {
            // Default -1 triggers the fallback to the list's own selected index.
            if (0 > nSelectedIndex)
            {
                nSelectedIndex = _listView.SelectedIndex;
            }
           
                ScrollViewer scrollViewer = GetScrollViewer(_listView) as ScrollViewer;
                if (null != scrollViewer)
                {
                    // If no scroll viewer exists in the visual tree, nothing happens.
                    scrollViewer.ScrollToVerticalOffset(nSelectedIndex * 83);
                    scrollViewer = null;
                }
        }
        /// <summary>
        /// Depth-first, pre-order search of the visual tree that returns the first ScrollViewer
        /// found, which can be the object passed in. Returns null when the subtree has none.
        /// </summary>
        System.Windows.DependencyObject GetScrollViewer(System.Windows.DependencyObject o)
        {
            // Checked before descending, so an outer scroll viewer wins over nested ones.
            if (o is ScrollViewer)
            {
                return o;
            }

            // Children are visited in VisualTreeHelper order, and the first non-null result from a
            // subtree ends the search.
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(o); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(o, i);

                var result = GetScrollViewer(child);

                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes the template at the given position along with its stored data, renumbers every
        /// remaining template in the registry, and selects the first one. When exactly one template
        /// remains, its delete button is disabled.
        /// </summary>
        public void DeleteSceneTemplate(int _nSTIndex)
        {
            var sceneTemplate = GetSceneTemplate(_nSTIndex);
            if (sceneTemplate != null)
            {
                // Stored data is deleted while the template still has its old STIndex, and only
                // then is the template disposed.
                sceneTemplate.DeleteSceneTemplate();
                sceneTemplate.Dispose();
                // Positions of later templates shift down by one here. Their STIndex values are
                // corrected in UpdateSTIndexInReg.
                m_obScenesTemplateTestTask.RemoveAt(_nSTIndex);
                // Must follow the removal so renumbering uses the new positions.
                UpdateSTIndexInReg();
                // After a deletion the first template becomes the active one. An emptied
                // collection makes this call return without effect.
                OnSelectedChangedSceneTemplate(0);
            }

            // Runs even when the index was invalid, so the single remaining template always has
            // its delete button disabled.
            if (1 == this.SceneTemplateTotalNum)
            {
                sceneTemplate = GetSceneTemplate(0);
                sceneTemplate.SetDeleteBtnEnable(false);
            }
        }

        /// <summary>
        /// Calls DeleteSceneTemplate on every remaining template while each still has its old
        /// STIndex, then has SwitchSceneTemplate save them under new positions. For example, after
        /// deleting index 1 of 0,1,2, the old entries 0 and 2 are deleted and the templates are
        /// saved as 0 and 1, so nothing remains at 2.
        /// </summary>
        private void UpdateSTIndexInReg()
        {
            // Deleting by old indexes first leaves no entry behind at an index that is now past
            // the end.
            foreach (var item in m_obScenesTemplateTestTask)
            {
                item.DeleteSceneTemplate();
            }
            SwitchSceneTemplate();
        }

        /// <summary>
        /// Sets each template's STIndex to its position, deletes its stored entry at that index,
        /// and saves it again. Afterwards the registry indexes run from 0 to n-1 in collection
        /// order.
        /// </summary>
        public void SwitchSceneTemplate()
        {
            int lenSTCount = m_obScenesTemplateTestTask.Count;
            ScenesTemplateREC4 sceneTemplate;
            // Count is read once, so the collection must not change during the loop.
            for (int i = 0; i < lenSTCount; ++i)
            {
                sceneTemplate = GetSceneTemplate(i);
                sceneTemplate.STIndex = i;
                sceneTemplate.DeleteSceneTemplate();
                sceneTemplate.SaveSceneTemplateInfo();
            }
        }

        /// <summary>
        /// Sets both the active index and the kept index, and stores the template's name as the
        /// active template when the index is valid. Out-of-range indexes still change both fields
        /// but write nothing.
        /// </summary>
        private void SetActiveSceneTemplateIndex(int _nActiveSTIndex)
        {
            m_nActiveSceneTemplateIndex = _nActiveSTIndex;
            // Kept so that re-enabling templates returns to this selection.
            m_nKeepActiveSceneTemplateList = m_nActiveSceneTemplateIndex;

            ScenesTemplateREC4 SceneTemplate = GetSceneTemplate(_nActiveSTIndex);
            // The active template is stored by name, which is what InitListViewSceneTemplate
            // matches against on the next load.
            if (SceneTemplate != null)
            {
                CRegSceneTemplateRootInfo SceneTemplateRootInfo = new CRegSceneTemplateRootInfo();
                SceneTemplateRootInfo.ActiveSceneTemplate = SceneTemplate.STName;
                CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE.ACTIVESCENETEMPLATE,
                                                                                      SceneTemplateRootInfo.ActiveSceneTemplate);
            }
        }

        /// <summary>
        /// Turns the scene template feature on or off, logs the request and saves the flag to the
        /// registry. Disabling sets the active index to -1, so GetSceneTemplate() returns the
        /// default template. Enabling restores the kept index, so for example active 2, disable,
        /// enable gives 2 again.
        /// </summary>
        public void EnableSceneTemplateList(bool _bEnable)
        {
            const bool bDebug = true;
            InfoTracker.CAVerDebug.Log("bEnable:" + _bEnable);

            m_bEnableSceneTemplate = _bEnable;
            bool bEnableSceneTemplate = _bEnable;
            // The kept index is not changed on disable, which is what lets the later enable
            // restore it.
            if (false == bEnableSceneTemplate)
            {
                m_nActiveSceneTemplateIndex = -1;
            }
            else if (bEnableSceneTemplate == bDebug)
            {
                // bDebug is the constant true, so this branch runs on every enable.
                m_nActiveSceneTemplateIndex = m_nKeepActiveSceneTemplateList;
            }

            // Only the enable flag is written. The active template name in the registry is left as
            // it was.
            CRegistryManager.Singleton.RegSceneTemplate.SaveSceneTemplateRootInfo(SCENETEMPLATEATTRIBUTE.ENABLESCENETEMPLATE,
                                                                                  m_bEnableSceneTemplate);

        }
    }
}
