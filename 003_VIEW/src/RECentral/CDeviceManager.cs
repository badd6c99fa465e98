/*
 * Keeps the capture devices' view models and tracks which one is current, which is previous and
 * which webcam is selected. The view models live in two places: an ordered list for ordinary
 * devices and one separate slot for the picture-in-picture graph. Whether PIP is supported (read
 * from CRecMain) decides which view model counts as the "main" device, through
 * GetMainDevInfoViewModel. Nearly every preview, record, stream and query call goes through that
 * main view model and does nothing when it is null. Changing the current device updates the name
 * fields first, then starts or blanks graphs, then raises OnCurDeviceChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VIEWMODELS.VIEWMODEL;
using System.Windows.Controls;
using Controllayer;
using InfoTracker;
using GraphManagerParam = Controllayer.GraphManagerParam;

namespace RECentral
{
    /// <summary>
    /// Owns the device view models: Dispose disposes the PIP view model and every listed one, then
    /// sets the list to null, so the null guards on the list elsewhere cover a disposed manager.
    /// </summary>
    public class CDeviceManager : IDisposable
    {
        /// <summary>
        /// Holds non-PIP device view models in the order they were added; the PIP graph's view
        /// model is never put here, so name lookups do not find it.
        /// </summary>
        private List<DeviceInfoViewModel> m_vmListDevInfo = new List<DeviceInfoViewModel>();
        public List<DeviceInfoViewModel> vmListDevInfo
        {
            get
            {
                return this.m_vmListDevInfo;
            }
        }
        /// <summary>
        /// Tab-control view models, one per AVer capture device added through
        /// AddDevInfoTabCtrlViewModel; Dispose leaves this list as it is.
        /// </summary>
        private List<DevInfoTabCtrlViewModel> m_vmListDevInfoTabCtrl = new List<DevInfoTabCtrlViewModel>();
        public List<DevInfoTabCtrlViewModel> vmListDevInfoTabCtrl
        {
            get
            {
                return this.m_vmListDevInfoTabCtrl;
            }
        }
        /// <summary>
        /// Set only when a view model flagged as the PIP graph is added; read wherever SupportPIP
        /// is true.
        /// </summary>
        private DeviceInfoViewModel m_vmPIPDevInfo;
        private DeviceInfoViewModel vmPIPDevInfo
        {
            get
            {
                return this.m_vmPIPDevInfo;
            }
        }
        /// <summary>
        /// Display name of the current device; each change also copies the old value into
        /// m_strPreDevDisplayName and pushes the new value to
        /// CControllayer.Singleton.CurSingleDisplayName.
        /// </summary>
        private string m_strCurDevDisplayName = string.Empty;
        public string CurDevDisplayName
        {
            get
            {
                return this.m_strCurDevDisplayName;
            }
        }

        private string m_strPreDevDisplayName = string.Empty;
        public string PreDevDisplayName
        {
            get
            {
                return this.m_strPreDevDisplayName;
            }
            set
            {
                this.m_strPreDevDisplayName = value;
            }
        }

        /// <summary>
        /// Set by the first non-AVer, non-PIP, single-capable device added, and later only by
        /// ChangeActiveWebCam with a non-empty name.
        /// </summary>
        private string m_strCurWebCamDisplayName = string.Empty;
        public string CurWebCamDisplayName
        {
            get
            {
                return this.m_strCurWebCamDisplayName;
            }
        }

        /// <summary>
        /// Empty string when no PIP view model has been added, so callers never get null here.
        /// </summary>
        public string PipDevDisplayName
        {
            get
            {
                if (this.vmPIPDevInfo == null)
                {
                    return string.Empty;
                }

                return this.vmPIPDevInfo.DeviceDisplayName;
            }
        }
        public bool SupportPIP
        {
            get
            {
                return CRecMain.Singleton.SupportPIP;
            }
        }

        /// <summary>
        /// Gathers device display names through UpdateUvcDeviceList; names are only added, each at
        /// most once, and never removed here.
        /// </summary>
        public List<string> TempDeviceList = new List<string>();
        private bool m_IsNeedImportRefresh = false;
        /// <summary>
        /// Read-once flag: reading it as true clears it, so after a set to true the first read
        /// returns true and the next returns false.
        /// </summary>
        public bool IsNeedImportRefresh
        {
            get
            {
                if (m_IsNeedImportRefresh)
                {
                    m_IsNeedImportRefresh = false;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            set
            {
                this.m_IsNeedImportRefresh = value;
            }
        }

        /// <summary>
        /// Gets and sets the graph state of the main device (PIP view model when PIP is supported,
        /// else the current device); reads return UNKNOWN and writes are dropped when there is no
        /// main device.
        /// </summary>
        public GRAPH_INFO_STATE MainGraphInfoState
        {
            get
            {
                GRAPH_INFO_STATE gState = GRAPH_INFO_STATE.UNKNOWN;
                var vmDevInfo = GetMainDevInfoViewModel();
                if (vmDevInfo != null)
                {
                    gState = vmDevInfo.GraphInfoState;
                }
                return gState;
            }
            set
            {
                var vmDevInfo = GetMainDevInfoViewModel();
                if (vmDevInfo != null)
                {
                    vmDevInfo.GraphInfoState = value;
                }
            }
        }
        /// <summary>
        /// DeviceState.None when there is no main device view model.
        /// </summary>
        public DeviceState MainDeviceState
        {
            get
            {
                DeviceState state = DeviceState.None;
                var vmDevInfo = GetMainDevInfoViewModel();
                if (vmDevInfo != null)
                {
                    state = vmDevInfo.DeviceState;
                }
                return state;
            }
        }
        public CDeviceManager()
        {
        }
        /// <summary>
        /// The finalizer passes false, so view models are disposed only through an explicit Dispose
        /// call.
        /// </summary>
        ~CDeviceManager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Everything is released inside the disposing branch; the PIP view model goes first, then
        /// each listed view model is disposed before the list is cleared and dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_vmPIPDevInfo != null)
                {
                    m_vmPIPDevInfo.Dispose();
                    m_vmPIPDevInfo = null;
                }

                if (m_vmListDevInfo != null)
                {
                    foreach (var obj in m_vmListDevInfo)
                    {
                        obj.Dispose();
                    }

                    m_vmListDevInfo.Clear();
                    m_vmListDevInfo = null;
                }
            }
        }
        #region Device
        /// <summary>
        /// Adds an already built view model; it may also become the current device or the current
        /// webcam if none is set yet.
        /// </summary>
        public void AddDeviceInfoViewModel(DeviceInfoViewModel _vmDeviceInfo)
        {
            CAVerDebug.Log("[TestDevice] +");
            if (_vmDeviceInfo == null)
            {
                CAVerDebug.Log("[TestDevice] _vmDeviceInfo null");
                return;
            }

            // Only the first AVer device that is not the PIP graph and supports single mode
            // becomes current; once a name is set, later adds leave it alone. The previous name
            // gets the old value, which is empty at this point.
            if (string.IsNullOrEmpty(m_strCurDevDisplayName) && !_vmDeviceInfo.bIsPIPGraph && _vmDeviceInfo.IsAVerDevice && !_vmDeviceInfo.IsNotSupportSingle)
            {
                m_strPreDevDisplayName = this.m_strCurDevDisplayName;
                this.m_strCurDevDisplayName = _vmDeviceInfo.DeviceDisplayName;
                CControllayer.Singleton.CurSingleDisplayName = this.m_strCurDevDisplayName;
            }

            if (string.IsNullOrEmpty(m_strCurWebCamDisplayName) && !_vmDeviceInfo.bIsPIPGraph && !_vmDeviceInfo.IsAVerDevice && !_vmDeviceInfo.IsNotSupportSingle)
            {
                this.m_strCurWebCamDisplayName = _vmDeviceInfo.DeviceDisplayName;
            }

            // A PIP graph view model replaces the PIP slot and skips the list, so it is neither
            // counted nor found by name lookups.
            if (_vmDeviceInfo.bIsPIPGraph)
            {
                this.m_vmPIPDevInfo = _vmDeviceInfo;
            }
            else if (m_vmListDevInfo != null)
            {
                this.m_vmListDevInfo.Add(_vmDeviceInfo);
                // Runs after the add so the new device's name is included in TempDeviceList.
                UpdateUvcDeviceList();
            }

            CAVerDebug.Log("[TestDevice] -");
        }

        /// <summary>
        /// Merges the display names of the device list returned by CRecMain.Singleton.DeviceManager
        /// into TempDeviceList, skipping names already there; a null or empty list adds nothing.
        /// </summary>
        public void UpdateUvcDeviceList()
        {
            List<DeviceInfoViewModel> listdevs = CRecMain.Singleton.DeviceManager.GetListDevInfoViewModel();
            if (listdevs != null && listdevs.Count > 0)
            {
                try
                {
                    foreach (var info in listdevs)
                    {
                        if (!TempDeviceList.Contains(info.DeviceDisplayName))
                        {
                            TempDeviceList.Add(info.DeviceDisplayName);
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Builds a view model from raw device info and hands it to the other overload; passing
        /// _bIsCurDevice makes this device current before it is added.
        /// </summary>
        public void AddDeviceInfoViewModel(AVER_DEVICE_INFO _devInfo, bool _bIsPIPGraph = false, bool _bIsCurDevice = false)
        {
            if (_devInfo == null)
            {
                return;
            }

            // Runs before any null check on the name parameters below and for every non-null
            // device, including PIP graphs.
            CRecMain.Singleton.AdjustDefaultQuality(_devInfo.strDisplayName);

            // A device without single-mode support never becomes current, even when requested; a
            // change here also resets the external audio device list to empty.
            if (_bIsCurDevice && !_devInfo.bNotSupportSingle)
            {
                m_strPreDevDisplayName = this.m_strCurDevDisplayName;
                this.m_strCurDevDisplayName = _devInfo.strDisplayName;
                CControllayer.Singleton.CurSingleDisplayName = this.m_strCurDevDisplayName;
                CRecMain.Singleton.strAudioExternalDeviceDisplayNameList = new List<string>();
            }

            // The name starts as CheckDeviceName's result; when the feature parser sets
            // UpdateDeviceNameFromIni for this display name, the raw strDeviceName from the device
            // info is used instead.
            string strDeviceName = CRecMain.Singleton.CheckDeviceName(_devInfo.strDisplayName, _devInfo.strDriverName);
            string strNewDeivceName = _devInfo.strDeviceName;
            bool bUpdate = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(_devInfo.strDisplayName, CDeviceFeatureParser.DeviceFeature.UpdateDeviceNameFromIni);
            if (bUpdate)
            {
                strDeviceName = strNewDeivceName;
            }

            CAVerDebug.Log("[TestIni] bUpdate = {0}", bUpdate);
            var vmDevInfo = new DeviceInfoViewModel(_devInfo.strDisplayName, strDeviceName, _devInfo.bIsAVerCapDevice, _devInfo.bIsScreenCapture,
                _bIsPIPGraph, _devInfo.bIsInListWebcam, _devInfo.bNotSupportSingle);

            // Only devices with the SupportAICamDMCLite feature get a host path; the others keep
            // whatever DeviceInfoViewModel's constructor gives them.
            bool _bIsSupportAICamDMCLite = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(_devInfo.strDisplayName, CDeviceFeatureParser.DeviceFeature.SupportAICamDMCLite);
            if (_bIsSupportAICamDMCLite)
            {
                string strHostPath = CControllayer.Singleton.GetWebcamHostPath(_devInfo.strDisplayName);
                vmDevInfo.DeviceHostPath = strHostPath;
            }
            // If _bIsCurDevice already set the current name, the empty-name check in the other
            // overload fails and keeps that choice.
            AddDeviceInfoViewModel(vmDevInfo);
        }

        /// <summary>
        /// Creates a tab view model only for AVer capture devices; null info, other devices and a
        /// missing list are skipped quietly, and duplicates are not checked.
        /// </summary>
        public void AddDevInfoTabCtrlViewModel(AVER_DEVICE_INFO _devInfo)
        {
            if (_devInfo == null)
            {
                return;
            }

            if (!_devInfo.bIsAVerCapDevice)
            {
                return;
            }

            if (m_vmListDevInfoTabCtrl == null)
            {
                return;
            }

            var vmDevTabCtrlInfo = new DevInfoTabCtrlViewModel(_devInfo.strDisplayName, _devInfo.strPnpID, _devInfo.strDeviceName);
            m_vmListDevInfoTabCtrl.Add(vmDevTabCtrlInfo);
        }

        /// <summary>
        /// Disposes the matching view model before taking it out of the list, so it must not be
        /// used after removal.
        /// </summary>
        public void RemoveDeviceInfoViewModel(string _strDeviceDisplayName)
        {
            if (!string.IsNullOrEmpty(_strDeviceDisplayName))
            {
                var vmDevInfo = GetDevInfoViewModel(_strDeviceDisplayName);
                if (vmDevInfo != null)
                {
                    vmDevInfo.Dispose();
                    vmListDevInfo.Remove(vmDevInfo);
                }
            }

            //Stop PIP Mode
            if (m_vmListDevInfo.Count == 0)
            {
                StopPIPGraph();
            }
        }

        /// <summary>
        /// Removes only the first tab view model whose DisplayName matches; nothing is disposed.
        /// </summary>
        public void RemoveDevInfoTabCtrlViewModel(string _strDeviceDisplayName)
        {
            if (string.IsNullOrEmpty(_strDeviceDisplayName))
            {
                return;
            }

            var vmDevInfo = GetDevInfoTabCtrlViewModel(_strDeviceDisplayName);

            if (vmDevInfo != null)
            {
                vmListDevInfoTabCtrl.Remove(vmDevInfo);
            }
        }

        /// <summary>
        /// Makes the named device current, returning true only when that name matches a listed view
        /// model; a non-empty name is stored even when it matches none.
        /// </summary>
        public bool ChangeActiveDevice(string _strDevDisplayName, bool _bActiveDevice = false, bool bIsFirstToFroceInSingle = false)
        {
            CAVerDebug.Log("+ [TestDevice] Device DisplayName = {0}", _strDevDisplayName);
            bool bRet = false;

            if (!string.IsNullOrEmpty(_strDevDisplayName))
            {
                // Captured before the overwrite so the private overload can blank the device that
                // was active.
                string strOriDisplayName = this.CurDevDisplayName;
                this.m_strPreDevDisplayName = this.m_strCurDevDisplayName;
                this.m_strCurDevDisplayName = _strDevDisplayName;
                CControllayer.Singleton.CurSingleDisplayName = this.m_strCurDevDisplayName;

                // With PIP support the graphs are not switched here; only the name fields and
                // device info change.
                if (!SupportPIP)
                {
                    ChangeActiveDevice(strOriDisplayName, _strDevDisplayName, bIsFirstToFroceInSingle);
                }

                // The event fires only when the new current name resolves to a listed view model.
                bRet = UpdateDevInfo(_bActiveDevice);
                if (bRet)
                {
                    OnCurDeviceChanged.Raise(this, EventArgs.Empty);
                }
            }
            else
            {
                // An empty name clears the current device only when the current name no longer
                // resolves to a listed view model, for example after its device was removed;
                // otherwise the current device stays.
                var vmDevInfo = GetCurDevInfoViewModel();
                //for close webcam to 0 device
                if (vmDevInfo == null)
                {
                    this.m_strPreDevDisplayName = this.m_strCurDevDisplayName;
                    this.m_strCurDevDisplayName = "";
                    CControllayer.Singleton.CurSingleDisplayName = this.m_strCurDevDisplayName;

                }
            }

            // Resets the external audio device list on every call, whether or not the change
            // succeeded.
            CRecMain.Singleton.strAudioExternalDeviceDisplayNameList = new List<string>();
            CAVerDebug.Log("-");
            return bRet;
        }

        internal event EventHandler<EventArgs> OnCurDeviceChanged;

        /// <summary>
        /// Returns false and keeps the current webcam when the name is null or empty.
        /// </summary>
        public bool ChangeActiveWebCam(string _strWebCamDisplayName)
        {
            bool bRet = false;
            if (!string.IsNullOrEmpty(_strWebCamDisplayName))
            {
                this.m_strCurWebCamDisplayName = _strWebCamDisplayName;
                bRet = true;
            }

            CAVerDebug.Log("-");
            return bRet;
        }

        /// <summary>
        /// Refreshes the current device's view model through UpdateDeviceInfo, forwarding the flag
        /// as its device-state check; false means the current name matched no listed view model.
        /// </summary>
        private bool UpdateDevInfo(bool _bCheckDeviceState = false)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var curDevInfo = GetDevInfoViewModel(CurDevDisplayName);

            if (curDevInfo != null)
            {
                curDevInfo.UpdateDeviceInfo(_bCheckDeviceState);
                bRet = true;
            }

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Switches graphs from the old device to the new one. Unless forced, the same non-empty
        /// name on both sides returns true at once, so nothing restarts. For example, "A" to "A"
        /// returns true with no blanking, but with bIsFirstToFroceInSingle set, "A" is blanked and
        /// then started again.
        /// </summary>
        private bool ChangeActiveDevice(string strOriDisplayName, string strNewDisplayName, bool bIsFirstToFroceInSingle = false)
        {
            CAVerDebug.Log("+");
            if (!bIsFirstToFroceInSingle)
            {
                if (!string.IsNullOrEmpty(strOriDisplayName))
                {
                    if (!string.IsNullOrEmpty(strNewDisplayName))
                    {
                        if (strOriDisplayName.Equals(strNewDisplayName))
                        {
                            return true;
                        }
                    }
                }
            }

            bool bRet = false;
            // The old device is blanked and its audio item turned off before the new one starts;
            // an unknown or empty old name skips this step.
            var oldDevInfo = GetDevInfoViewModel(strOriDisplayName);
            if (oldDevInfo != null)
            {
                oldDevInfo.StartBlank(true);
                oldDevInfo.SetAudioItemControl(false);
            }

            var newDevInfo = GetDevInfoViewModel(strNewDisplayName);

            if (newDevInfo != null)
            {
                // A new device without single-mode support is not started and the method returns
                // false, while the old device stays blanked.
                if (!newDevInfo.IsNotSupportSingle)
                {
                    // nRecAirMultiAir of 0 selects a normal preview; any other value starts a
                    // stream preview.
                    if (newDevInfo.nRecAirMultiAir == 0)
                    {
                        CAVerDebug.Log("ChangeActiveDevice => StartPreview");
                        newDevInfo.StartPreview(bIsFirstToFroceInSingle, false);
                    }
                    else
                    {
                        newDevInfo.StartStreamPreview(false);
                    }

                    newDevInfo.SetAudioItemControl(true);
                    bRet = true;
                }

            }

            CRecMain.Singleton.strAudioExternalDeviceDisplayNameList = new List<string>();

            // The mixer reloads after both devices have switched audio items, so it lists the new
            // device's audio.
            CRecMain.Singleton.vmAudioMixer.ReloadAudioMixerItems();

            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Asks the main device view model; false when there is none.
        /// </summary>
        public bool IsStreamLogin()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.IsStreamLogin();
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// Returns the main view model's result, or false when there is no main device.
        /// </summary>
        public bool StreamProfileAdd()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.StreamProfileAdd();
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        public bool StreamProfileEdit()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.StreamProfileEdit();
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Sends the Create action to the main view model's multi-stream profile handling; false
        /// when there is no main device.
        /// </summary>
        public bool MultiStreamProfileAdd()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.MultiStreamProfileAction(VIEW.WINDOW.VideoSettingWindow.ProfileAction.Create);
            }
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Pushes a token update to each listed view model and then to the PIP view model; any
        /// exception thrown is caught and ignored.
        /// </summary>
        public void UpdateAccessToken()
        {
            try
            {
                CAVerDebug.Log("+");
                if (vmListDevInfo != null)
                {
                    foreach (var info in vmListDevInfo)
                    {
                        info.UpdateAccessToken();
                    }
                }
                vmPIPDevInfo.UpdateAccessToken();
                CAVerDebug.Log("-");
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Does nothing when there is no main device.
        /// </summary>
        public void ReRunAction()
        {
            CAVerDebug.Log("+");
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                vmDevInfo.ReRunAction();
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Uses string.Compare with default arguments, a case-sensitive, culture-sensitive match on
        /// display names; the PIP view model is not checked.
        /// </summary>
        public bool IsExistDevInfoViewModel(string _strDevDisplayName)
        {
            bool isRet = false;
            if (vmListDevInfo != null)
            {
                foreach (DeviceInfoViewModel vmDevInfo in vmListDevInfo)
                {
                    if (string.Compare(_strDevDisplayName, vmDevInfo.DeviceDisplayName) == 0)
                    {
                        isRet = true;
                        break;
                    }
                }
            }

            return isRet;
        }

        /// <summary>
        /// Resumes the main device; the first PictureBackAction argument is true when either live
        /// editing or instant highlight is enabled, and the mic timer is started afterwards.
        /// </summary>
        public void ActiveDevice(bool bIsForceActive = false)
        {
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                vmDevInfo.PictureBackAction(vmDevInfo.EnableLiveEditing || vmDevInfo.EnableInstantHightlight, bIsForceActive);
                vmDevInfo.SetMicTimer(true);
            }
        }

        /// <summary>
        /// Blanks the main device and stops its mic timer; the PIP merge list is reset even when
        /// there is no main device.
        /// </summary>
        public void UnActiveDevice()
        {
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                CAVerDebug.Log("[TestBuild] UnActiveDevice StartBlank");
                vmDevInfo.StartBlank(true);
                vmDevInfo.SetMicTimer(false);
            }

            CRecMain.Singleton.SetPIPMergeList(null, true);
        }

        /// <summary>
        /// Unmutes the listed device whose DeviceName equals the current display name and mutes
        /// every other listed device.
        /// </summary>
        private void SetActiveDeviceUnMute()
        {
            CAVerDebug.Log("+");
            if (vmListDevInfo != null)
            {
                foreach (DeviceInfoViewModel vmDevInfo in vmListDevInfo)
                {
                    if (string.Compare(CurDevDisplayName, vmDevInfo.DeviceName) == 0)
                    {
                        vmDevInfo.bMute = false;
                    }
                    else
                    {
                        vmDevInfo.bMute = true;
                    }
                }
            }
            CAVerDebug.Log("-");
        }

        /// <summary>
        /// Refreshes the current device only when its view model exists, forwarding _bActive as
        /// UpdateDevInfo's device-state check.
        /// </summary>
        public void SetFireActiveDevice(bool _bActive)
        {
            var devInfo = GetDevInfoViewModel(CurDevDisplayName);
            if (devInfo != null)
            {
                UpdateDevInfo(_bActive);
            }
        }

        /// <summary>
        /// Runs one graph action on the main device and returns true whenever a main device exists,
        /// even for an action value the switch does not handle.
        /// </summary>
        public bool SetMainGraphAction(DEVMGR_GRAPH_ACTION _eAction, object _objParam = null, bool _bStopExport = false)
        {
            CAVerDebug.Log("+");
            bool bFired = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                // The action is recorded in MessageManager before it runs, whatever the switch
                // does with it.
                MessageManager.Singleton.enumGraphAction = _eAction;

                switch (_eAction)
                {
                    case DEVMGR_GRAPH_ACTION.START_PREVIEW:
                        CAVerDebug.Log("SetMainGraphAction => StartPreview");
                        vmDevInfo.StartPreview(false, false);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_RECORD:
                        vmDevInfo.StartRecord();
                        break;
                    case DEVMGR_GRAPH_ACTION.START_TIMESHIFT:
                        vmDevInfo.StartTimeShift();
                        break;
                    case DEVMGR_GRAPH_ACTION.START_TIMESHIFTRECORD:
                        // These three cases unbox or cast _objParam: an IntPtr for time-shift
                        // record, an int for live editing and a LIVE_EDIT_PARAM for export; a
                        // value of any other type throws.
                        IntPtr _ptr = (IntPtr)_objParam;
                        vmDevInfo.StartTimeShiftRecord(_ptr);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_LIVEEDITING:
                        int nIsExportClip = (int)_objParam;
                        vmDevInfo.StartLiveEditing(_bStopExport, nIsExportClip);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_LIVEEDITINGEXPORT:
                        LIVE_EDIT_PARAM param = (LIVE_EDIT_PARAM)_objParam;
                        vmDevInfo.StartLiveEditingExport(param);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAM:
                        vmDevInfo.StartStream();
                        break;
                    case DEVMGR_GRAPH_ACTION.START_STREAMPREVIEW:
                        vmDevInfo.StartStreamPreview(false);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_BLANK:
                        vmDevInfo.StartBlank(true);
                        break;
                    case DEVMGR_GRAPH_ACTION.START_SNAPSHOT:
                        vmDevInfo.StartSnapshot();
                        break;
                }

                bFired = true;
            }

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// Starts or stops the record/stream timer; an empty name returns false even in PIP mode,
        /// where the name is otherwise ignored and the PIP view model is used.
        /// </summary>
        public bool SetRecAirTimer(bool _bFired, string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");
            if (string.IsNullOrEmpty(_strDeviceDisplayName))
            {
                return false;
            }

            bool bRet = false;
            DeviceInfoViewModel vmDevInfo = null;

            if (SupportPIP)
            {
                vmDevInfo = m_vmPIPDevInfo;
            }
            else
            {
                vmDevInfo = GetDevInfoViewModel(_strDeviceDisplayName);
            }

            if (vmDevInfo != null)
            {
                vmDevInfo.StartRecStreamTimer(_bFired);
                bRet = true;
            }

            vmDevInfo = null;
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }
        /// <summary>
        /// Acts only on a change: a value equal to the main device's current flag returns early.
        /// While streaming, only a drop is passed to HandleNetInterrupt with true and a return of
        /// the network does nothing here; when not streaming, either change calls
        /// HandleNetInterrupt with false.
        /// </summary>
        public void SetbNetWorkUp(bool _bNetWorkUp)
        {
            var curDevInfo = GetMainDevInfoViewModel();
            if (curDevInfo == null || ((_bNetWorkUp == curDevInfo.bNetWorkUp)))
            {
                return;
            }

            CAVerDebug.Log("bNetWorkUp = {0}", _bNetWorkUp);
            curDevInfo.bNetWorkUp = _bNetWorkUp;

            if (DeviceState.Stream == curDevInfo.DeviceState)
            {
                if (!_bNetWorkUp)
                {
                    curDevInfo.HandleNetInterrupt(true, false);
                }
            }
            else
            {
                curDevInfo.HandleNetInterrupt(false, false);
            }
        }
        /// <summary>
        /// Sets the aspect-ratio flag on the main device only; other devices keep theirs.
        /// </summary>
        public void SetbIsKeepAspectRatio(bool _bIsKeepAspectRatio)
        {
            DeviceInfoViewModel curDevInfo = GetMainDevInfoViewModel();
            if (curDevInfo != null)
            {
                curDevInfo.bIsKeepAspectRatio = _bIsKeepAspectRatio;
            }
        }

        /// <summary>
        /// Passes the language change to each listed device, the PIP device and each tab view
        /// model, so all of them refresh their text.
        /// </summary>
        public void ChangeLanguage()
        {
            CAVerDebug.Log("+");
            if (vmListDevInfo != null)
            {
                foreach (var info in vmListDevInfo)
                {
                    info.ChangeLanguage();
                }
            }

            if (this.m_vmPIPDevInfo != null)
            {
                this.m_vmPIPDevInfo.ChangeLanguage();
            }

            if (vmListDevInfoTabCtrl != null)
            {
                foreach (var info in vmListDevInfoTabCtrl)
                {
                    info.ChangeLanguage();
                }
            }

            CAVerDebug.Log("-");
        }
        #endregion

        #region Graph
        /// <summary>
        /// Only reads the main device's desktop-audio state and returns it; false when there is no
        /// main device.
        /// </summary>
        public bool SetIsDesktopAudioUsed()
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();

            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.IsDesktopAudioUsed();
            }

            CAVerDebug.Log("- bIsDesktopAudioUsed = {0}", bRet);
            return bRet;
        }

        public bool SetLEDStatus(GraphManagerParam.AVLED_STATUS _eLEDStatus)
        {
            CAVerDebug.Log("+");
            bool bFired = false;

            CAVerDebug.Log("- bFired = {0}", bFired);
            return bFired;
        }

        /// <summary>
        /// Returns 0 when there is no main device, the same value that selects a normal preview in
        /// the private ChangeActiveDevice.
        /// </summary>
        public int GetbRecAirMultiAir()
        {
            CAVerDebug.Log("+");
            int bRecAir = 0;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRecAir = vmDevInfo.nRecAirMultiAir;
            }

            CAVerDebug.Log("- bRecAir = {0}", bRecAir);
            return bRecAir;
        }
        #endregion

        #region Query Device Info

        /// <summary>
        /// Returns a new list holding the same view model references, so adding or removing in it
        /// does not touch the manager's list; empty after Dispose.
        /// </summary>
        public List<DeviceInfoViewModel> GetListDevInfoViewModel()
        {
            List<DeviceInfoViewModel> listDev = new List<DeviceInfoViewModel>();
            if (vmListDevInfo != null)
            {
                foreach (DeviceInfoViewModel vmDevInfo in vmListDevInfo)
                {
                    listDev.Add(vmDevInfo);
                }
            }

            return listDev;
        }

        /// <summary>
        /// Display names in the order the devices were added.
        /// </summary>
        public List<string> GetListDevInfo()
        {
            List<string> listDev = new List<string>();
            if (vmListDevInfo != null)
            {
                foreach (DeviceInfoViewModel vmDevInfo in vmListDevInfo)
                {
                    listDev.Add(vmDevInfo.DeviceDisplayName);
                }
            }

            return listDev;
        }

        /// <summary>
        /// Returns the first listed view model whose display name matches; null for an empty name,
        /// no match, or after Dispose.
        /// </summary>
        public DeviceInfoViewModel GetDevInfoViewModel(string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");
            DeviceInfoViewModel vmDevInfo = null;
            if (!string.IsNullOrEmpty(_strDeviceDisplayName) && vmListDevInfo != null)
            {
                foreach (DeviceInfoViewModel vmDevInfoTmp in vmListDevInfo)
                {
                    if (string.Compare(_strDeviceDisplayName, vmDevInfoTmp.DeviceDisplayName) == 0)
                    {
                        vmDevInfo = vmDevInfoTmp;
                        break;
                    }
                }
            }
            CAVerDebug.Log("- vmDevInfo = {0}", vmDevInfo);
            return vmDevInfo;
        }

        /// <summary>
        /// Null when the current name is empty or its device has been removed.
        /// </summary>
        public DeviceInfoViewModel GetCurDevInfoViewModel()
        {
            return GetDevInfoViewModel(CurDevDisplayName);
        }

        /// <summary>
        /// Matches the tab view model's DisplayName with the same case-sensitive string.Compare
        /// rule used for device lookups.
        /// </summary>
        public DevInfoTabCtrlViewModel GetDevInfoTabCtrlViewModel(string _strDeviceDisplayName)
        {
            CAVerDebug.Log("+");
            DevInfoTabCtrlViewModel vmDevInfo = null;
            if (!string.IsNullOrEmpty(_strDeviceDisplayName) && vmListDevInfoTabCtrl != null)
            {
                foreach (DevInfoTabCtrlViewModel vmDevInfoTmp in vmListDevInfoTabCtrl)
                {
                    if (string.Compare(_strDeviceDisplayName, vmDevInfoTmp.DisplayName) == 0)
                    {
                        vmDevInfo = vmDevInfoTmp;
                        break;
                    }
                }
            }

            CAVerDebug.Log("- vmDevInfo = {0}", vmDevInfo);
            return vmDevInfo;
        }

        public DevInfoTabCtrlViewModel GetCurDevInfoTabCtrlViewModel()
        {
            return GetDevInfoTabCtrlViewModel(CurDevDisplayName);
        }

        /// <summary>
        /// Counts only listed view models flagged IsAVerDevice; the PIP view model is never
        /// counted.
        /// </summary>
        public int GetDevInfoCount()
        {
            int na32DeviceCnt = 0;
            if (this.m_vmListDevInfo != null)
            {
                var result = m_vmListDevInfo.Where(x => x.IsAVerDevice == true);

                if (result != null)
                {
                    na32DeviceCnt = result.Count();
                }
            }

            return na32DeviceCnt;
        }

        /// <summary>
        /// Counts listed devices that are AVer devices or listed webcams; a device with both flags
        /// is counted once.
        /// </summary>
        public int GetDevInfoContainAVerWebcamCount()
        {
            int na32DeviceCnt = 0;
            if (this.m_vmListDevInfo != null)
            {
                var result = m_vmListDevInfo.Where(x => (x.IsAVerDevice == true || x.IsInListWebcam == true));

                if (result != null)
                {
                    na32DeviceCnt = result.Count();
                }
            }

            return na32DeviceCnt;
        }

        public DeviceInfoViewModel GetPIPDevInfoViewModel()
        {
            return vmPIPDevInfo;
        }

        /// <summary>
        /// The single routing point for "main device": with PIP support it is the PIP view model
        /// even when a current device name is set; without it, the view model named by
        /// CurDevDisplayName.
        /// </summary>
        public DeviceInfoViewModel GetMainDevInfoViewModel()
        {
            DeviceInfoViewModel vmDevInfo = null;

            if (SupportPIP)
            {
                vmDevInfo = GetPIPDevInfoViewModel();
            }
            else
            {
                vmDevInfo = GetCurDevInfoViewModel();
            }

            return vmDevInfo;
        }
        /// <summary>
        /// Same result as reading the MainGraphInfoState property.
        /// </summary>
        public GRAPH_INFO_STATE GetMainGraphInfoState()
        {
            GRAPH_INFO_STATE gState = GRAPH_INFO_STATE.UNKNOWN;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                gState = vmDevInfo.GraphInfoState;
            }

            vmDevInfo = null;
            return gState;
        }
        /// <summary>
        /// Empty string when there is no main device.
        /// </summary>
        public string GetMainDeviceDisplayName()
        {
            string strDeviceDisplayName = string.Empty;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                strDeviceDisplayName = vmDevInfo.DeviceDisplayName;
            }

            vmDevInfo = null;

            return strDeviceDisplayName;
        }

        public DeviceState GetMainDeviceState()
        {
            DeviceState state = DeviceState.None;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                state = vmDevInfo.DeviceState;
            }
            vmDevInfo = null;
            return state;
        }

        /// <summary>
        /// Leaves _ts unchanged and returns false when there is no main device; otherwise the main
        /// view model fills it.
        /// </summary>
        public bool GetMainRecAirTimer(ref TimeSpan _ts)
        {
            CAVerDebug.Log("+");
            bool bRet = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bRet = vmDevInfo.GetCurRecStreamTime(ref _ts);
            }

            vmDevInfo = null;
            CAVerDebug.Log("time = {0}", _ts);
            CAVerDebug.Log("- bRet = {0}", bRet);
            return bRet;
        }

        /// <summary>
        /// False when there is no main device.
        /// </summary>
        public bool GetStreamDump()
        {
            CAVerDebug.Log("+");
            bool bStreamDump = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bStreamDump = vmDevInfo.StreamDump;
            }

            vmDevInfo = null;
            CAVerDebug.Log("- bStreamDump = {0}", bStreamDump);
            return bStreamDump;
        }
        /// <summary>
        /// Reads the main view model's MultiAirTabItem flag; false when there is no main device.
        /// </summary>
        public bool IsMultiStream()
        {
            CAVerDebug.Log("+");
            bool bMultiStream = false;
            var vmDevInfo = GetMainDevInfoViewModel();
            if (vmDevInfo != null)
            {
                bMultiStream = vmDevInfo.MultiAirTabItem;
            }

            vmDevInfo = null;
            CAVerDebug.Log("- bMultiStream = {0}", bMultiStream);
            return bMultiStream;
        }
        #endregion

        #region Internal Function
        /// <summary>
        /// Blanks the PIP graph when one exists; called after the last listed device is removed.
        /// </summary>
        private void StopPIPGraph()
        {
            if (m_vmPIPDevInfo != null)
            {
                m_vmPIPDevInfo.StartBlank(true);
            }
        }
        #endregion
    }
}
