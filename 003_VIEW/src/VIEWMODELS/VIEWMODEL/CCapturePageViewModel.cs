/*
 * Backs the capture page's bindings for device state, record, stream and backup profile text,
 * live-editing flashback settings, HDR options, network quality, performance readings and an
 * ending-tail overlay. Most getters store nothing and instead read the main device's
 * DeviceInfoViewModel through CRecMain.Singleton.DeviceManager on every call. The view therefore
 * sees new values only when OnPropertyChanged is raised, mostly from RefreshUIStatus and
 * RefreshUITextInfo, which turn one refresh action into a batch of property names. Backup text
 * reuses the stream or record text according to the numeric tag of the selected stream backup
 * profile. A performance-monitor thread and a one-shot ending-tail timer run off the calling
 * thread and report back by setting properties here, the timer through
 * CRecMain.Singleton.InvokeIfNecessary.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using DorteRo;
using DorteRo.UTIL;
using InfoTracker;
using Controllayer;
using Controllayer.REGISTRY.STRUCTURE;
using RECentral;
using VIEW.WINDOW;
using VIEWMODELS.VMPARAMETER;
using RECentral.REGISTRY;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VIEW.USER_CONTROL;
using System.Threading;
using VIEWMODELS.VIEWMODEL;
using HCControlLibrary;

namespace VIEWMODELS.VIEWMODEL
{
    /// <summary>
    /// Derives from ViewModel, which provides OnPropertyChanged. Many setters here ignore the
    /// assigned value and only raise a change notification, so a caller can assign any value just
    /// to make the view re-read a live getter. Several getters also raise notifications or change
    /// device flags while being read, so binding order and how often a property is read can have
    /// effects.
    /// </summary>
    class CCapturePageViewModel : ViewModel
    {
        #region ICommand

        public RoutedCommand ButtonClickCommand { get; set; }

        public RoutedCommand ComboBoxSelectionChangedCommand { get; set; }
        #endregion ICommand End

        /// <summary>
        /// Plain public field with no change notification, so a binding to it will not see later
        /// assignments; code reads and writes it directly.
        /// </summary>
        public bool m_bIsCapturePageLoadCompleted = false;

        /// <summary>
        /// Hands out the same CUITime instance that the RemainTime digit properties edit, so writes
        /// made through this object raise no notification for those digit properties.
        /// </summary>
        public CUITime RemainTime { get { return m_RemainTime; } }

        bool m_bThumbnailWindowIsVisibility = false;
        public bool ThumbnailWindowIsVisibility
        {
            get { return m_bThumbnailWindowIsVisibility; }
            set
            {
                CAVerDebug.Log($"[TestPage2] ThumbnailWindowIsVisibility set +");
                m_bThumbnailWindowIsVisibility = value;
                OnPropertyChanged("ThumbnailWindowIsVisibility");
                CAVerDebug.Log($"[TestPage2] ThumbnailWindowIsVisibility set -");
            }
        }

        #region UI Adjust
        /// <summary>
        /// Thickness arguments are left, top, right, bottom; these two margins are the starting
        /// layout values until a setter replaces them and notifies the view.
        /// </summary>
        private Thickness m_margin_gdPreviewScreenMargin = new Thickness(3, 0, 0, 36);
        private Thickness m_marginGridPreviewScreenMargin = new Thickness(270, 0, 0, 278);
        private string m_strStreamService = String.Empty;
        private bool m_bHttpLink = true;

        public Thickness margin_gdPreviewScreenMargin
        {
            get { return m_margin_gdPreviewScreenMargin; }
            set
            {
                m_margin_gdPreviewScreenMargin = value;
                OnPropertyChanged("margin_gdPreviewScreenMargin");
            }
        }

        public Thickness marginGridPreviewScreenMargin
        {
            get { return m_marginGridPreviewScreenMargin; }
            set
            {
                m_marginGridPreviewScreenMargin = value;
                OnPropertyChanged("marginGridPreviewScreenMargin");
            }
        }

        public string strStreamService
        {
            get { return m_strStreamService; }
            set
            {
                CAVerDebug.Log($"[TestPage2] strStreamService set +");
                m_strStreamService = value;
                OnPropertyChanged("strStreamService");
                CAVerDebug.Log($"[TestPage2] strStreamService set -");
            }
        }

        public bool bHttpLink
        {
            get { return m_bHttpLink; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bHttpLink set +");
                m_bHttpLink = value;
                OnPropertyChanged("bHttpLink");
                CAVerDebug.Log($"[TestPage2] bHttpLink set -");
            }
        }

        /// <summary> Get 1/ZoomSize. </summary>
        public double dZoomSizeOpposite
        {
            get
            {
                // Reciprocal of the main window zoom, for example 1.25 gives 0.8. This is
                // floating-point division, so a zoom of 0 yields infinity rather than an
                // exception.
                return 1 / dZoomSize;
            }
        }

        /// <summary> Get Mda Zoom size. </summary>
        public double dZoomSize
        {
            // Read live from the main window view model on every get with no local copy, so this
            // property only refreshes when UpdateZoomSize raises its name.
            get { return CRecMain.Singleton.vmRecMainWindow.dZoomSize; }
        }
        /// <summary>
        /// Call after the main window zoom changes. Both names are raised because dZoomSizeOpposite
        /// is derived from dZoomSize and would otherwise keep showing the old reciprocal.
        /// </summary>
        public void UpdateZoomSize()
        {
            CAVerDebug.Log($"[TestPage2] UpdateZoomSize +");
            OnPropertyChanged("dZoomSize");
            OnPropertyChanged("dZoomSizeOpposite");
            CAVerDebug.Log($"[TestPage2] UpdateZoomSize -");
        }
        #endregion

        HCControlLibrary.HCImageTabItem m_CurDeviceTabItem = null;
        public HCControlLibrary.HCImageTabItem CurDeviceTabItem
        {
            get { return m_CurDeviceTabItem; }
            // The selected tab's Tag text names the device to activate, and ChangeActiveDevice
            // runs before the notification so bindings see the newly active device. Assigning null
            // only clears the selection and leaves the device manager untouched.
            set
            {
                CAVerDebug.Log($"[TestPage2] CurDeviceTabItem set +");
                m_CurDeviceTabItem = value;
                if (m_CurDeviceTabItem != null)
                {
                    CRecMain.Singleton.DeviceManager.ChangeActiveDevice(m_CurDeviceTabItem.Tag.ToString(), true, false);
                }
                OnPropertyChanged("CurDeviceTabItem");
                CAVerDebug.Log($"[TestPage2] CurDeviceTabItem set -");
            }
        }

        public Controllayer.DeviceState DeviceState
        {
            // The getter always asks the device manager for the main device state. The setter
            // ignores its value and only raises the notification; IsRecording, IsStreaming and
            // similar getters raise this name as a side effect as well.
            get { return CRecMain.Singleton.DeviceManager.GetMainDeviceState(); }
            set
            {
                CAVerDebug.Log($"[TestPage2] DeviceState set +");
                OnPropertyChanged("DeviceState");
                CAVerDebug.Log($"[TestPage2] DeviceState set -");
            }
        }

        public bool EnableLiveEditing
        {
            get
            {
                // Any exception, for example when there is no main device view model yet, falls
                // through to false instead of reaching the binding. The setter below only raises
                // the notification.
                try
                {
                    return CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing;
                }
                catch
                {
                }

                return false;
            }
            set
            {
                CAVerDebug.Log("EnableLiveEditing set +");

                OnPropertyChanged("EnableLiveEditing");

                CAVerDebug.Log("EnableLiveEditing set -");
            }
        }

        public bool EnableInstantHightlight
        {
            get
            {
                // Same pattern as EnableLiveEditing: read live from the main device, with any
                // exception reported as false.
                try
                {
                    return CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight;
                }
                catch
                {
                }

                return false;
            }
            set
            {
                CAVerDebug.Log("EnableInstantHightlight set +");

                OnPropertyChanged("EnableInstantHightlight");

                CAVerDebug.Log("EnableInstantHightlight set -");
            }
        }

        public bool bFlashBackRecord
        {
            get
            {
                // Checks for a null device explicitly and also swallows exceptions, so the flag
                // reads false when no main device exists. The setter is notify-only.
                try
                {
                    DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (vmDev != null)
                    {
                        return vmDev.bFlashBackRecord;
                    }
                }
                catch
                {
                }

                return false;
            }
            set
            {
                OnPropertyChanged("bFlashBackRecord");
            }
        }

        VMPARAMETER.ComboBoxItemData m_cbbxLiveEditingTime = null;

        public System.Collections.ObjectModel.ObservableCollection<VMPARAMETER.ComboBoxItemData> obcComboBoxLiveEditingTime
        {
            get
            {
                // Returns the main device's own collection, not a copy, or null when there is no
                // main device. The device manager is queried twice per read.
                if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
                {
                    return CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcComboBoxLiveEditingTime;
                }
                return null;
            }
        }

        public VMPARAMETER.ComboBoxItemData cbbxLiveEditingTime
        {
            get
            {
                if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
                {
                    return CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxLiveEditingTime;
                }
                return null;
            }
            set
            {
                // Compares against the device's current item before delegating, so choosing the
                // item that is already selected does nothing.
                if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxLiveEditingTime == value)
                {
                    return;
                }

                // The notification is raised only when SetLiveEditingTime returns true. When it
                // refuses the value, the binding keeps showing the previous item because the
                // getter still returns the device's unchanged selection.
                if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().SetLiveEditingTime(value))
                {
                    OnPropertyChanged("cbbxLiveEditingTime");
                }
            }
        }

        /// <summary>
        /// Flashback length bounds in seconds, 30 to 3600, with a default of 30. Both the setter
        /// below and bIsNeedUnitForFlashBack clamp to this range.
        /// </summary>
        int nSecForFlashBack_Max = 3600;
        int nSecForFlashBack_Min = 30;
        int m_nSecForFlashBack = 30;
        /// <summary> UI set flashback time(s). </summary>
        public int nSecForFlashBack
        {
            get { return m_nSecForFlashBack; }
            set
            {
                // The equality test runs before clamping. With 30 stored, assigning 10 passes the
                // test, clamps back to 30, and still raises both notifications and updates the EVR
                // window. Assigning 5000 stores 3600.
                if (m_nSecForFlashBack == value)
                {
                    return;
                }

                if (value < nSecForFlashBack_Min)
                {
                    value = nSecForFlashBack_Min;
                }
                else if (value > nSecForFlashBack_Max)
                {
                    value = nSecForFlashBack_Max;
                }

                m_nSecForFlashBack = value;
                OnPropertyChanged("nSecForFlashBack");
                OnPropertyChanged("strSecForFlashBack");
                // Pushes the accepted value to the EVR window's live-edit flashback setting after
                // the view has been notified.
                CRecMain.Singleton.vmEVRWindow.updateLiveEditFlashBackSetting();
            }
        }

        bool m_bIsNeedUnitForFlashBack = true;
        /// <summary> UI show strFlashBack for including unit 's' or not. </summary>
        public bool bIsNeedUnitForFlashBack
        {
            get { return m_bIsNeedUnitForFlashBack; }
            // Turning the unit on clamps the raw stored value directly. A raw 5 left by
            // strSecForFlashBack while the unit was off becomes 30. No nSecForFlashBack
            // notification is raised, only strSecForFlashBack's, before the EVR window is updated.
            set
            {
                m_bIsNeedUnitForFlashBack = value;
                if (m_bIsNeedUnitForFlashBack)
                {
                    if (m_nSecForFlashBack < nSecForFlashBack_Min)
                    {
                        m_nSecForFlashBack = nSecForFlashBack_Min;
                    }
                    else if (m_nSecForFlashBack > nSecForFlashBack_Max)
                    {
                        m_nSecForFlashBack = nSecForFlashBack_Max;
                    }
                }
                OnPropertyChanged("strSecForFlashBack");
                CRecMain.Singleton.vmEVRWindow.updateLiveEditFlashBackSetting();
            }
        }
        public string strSecForFlashBack
        {
            get
            {
                try
                {
                    // Shows "45s" with the unit enabled and "45" without it; the try only guards
                    // the concatenation.
                    return nSecForFlashBack + (m_bIsNeedUnitForFlashBack ? "s" : "");
                }
                catch (Exception) { }
                return Convert.ToString(nSecForFlashBack);
            }
            set
            {
                try
                {
                    // The text is parsed as a double and then truncated, so "45.9" becomes 45.
                    // Text such as "45s" throws FormatException, which is swallowed, so the stored
                    // value is unchanged.
                    int nValue = (int)Convert.ToDouble(value);
                    if (m_bIsNeedUnitForFlashBack)
                    {
                        // With the unit shown, the value goes through the clamping setter.
                        // Otherwise it is stored raw, with no clamping, no notification and no EVR
                        // window update.
                        nSecForFlashBack = nValue;
                    }
                    else
                    {
                        m_nSecForFlashBack = nValue;
                    }
                }
                catch (Exception) { }
            }
        }

        #region Live Editing Flashback Adjust
        public ActionCommand cmdSecForFlashBackUp
        {
            get
            {
                // Each read builds a new ActionCommand, and CanExecute is always true. Execute
                // rounds up to the next multiple of 30: 45 gains 15 to become 60, 60 becomes 90,
                // and 3590 becomes 3600. The setter clamps anything above 3600.
                return new ActionCommand()
                {
                    CanExecuteFunc = (obj) =>
                    {
                        return true;
                    },
                    ExecuteFunc = (o) =>
                    {
                        if (nSecForFlashBack % 30 == 0)
                        {
                            nSecForFlashBack += 30;
                        }
                        else
                        {
                            nSecForFlashBack += (30 - nSecForFlashBack % 30);
                        }
                    },
                };
            }
            set
            {
                OnPropertyChanged("cmdVideoBitrateUp");
            }
        }
        public ActionCommand cmdSecForFlashBackDown
        {
            get
            {

                // Rounds down to the previous multiple of 30: 45 loses 15 to become 30, and 60
                // becomes 30. At 30 the result 0 is clamped back to 30 by the setter.
                return new ActionCommand()
                {
                    CanExecuteFunc = (obj) =>
                    {
                        return true;
                    },
                    ExecuteFunc = (o) =>
                    {
                        if (nSecForFlashBack % 30 == 0)
                        {
                            nSecForFlashBack -= 30;
                        }
                        else
                        {
                            nSecForFlashBack -= nSecForFlashBack % 30;
                        }
                    },
                };
            }
            set
            {
                OnPropertyChanged("cmdVideoBitrateDown");
            }
        }
        #endregion

        public GRAPH_INFO_STATE GraphInfoState
        {
            // The graph state is read live. The setter ignores its value and also raises
            // bIsSnapshotAllowClick, so the snapshot button is re-evaluated alongside the graph
            // state.
            get { return CRecMain.Singleton.DeviceManager.GetMainGraphInfoState(); }
            set
            {
                OnPropertyChanged("bIsSnapshotAllowClick");
                OnPropertyChanged("GraphInfoState");
            }
        }

        public bool bIsEnableStreamBtn
        {
            get
            {
                // The stream button is disabled only when the graph reports no network while the
                // device is in stream preview; every other combination leaves it enabled.
                bool bIsEnable = true;
                if (GRAPH_INFO_STATE.GRAPH_INFO_NO_NET == GraphInfoState &&
                    DeviceState.DEVICE_STATE_STREAM_PREVIEW == DeviceState)
                {
                    bIsEnable = false;
                }
                return bIsEnable;
            }
            set
            {
                CAVerDebug.Log("[TestPage2] bIsEnableStreamBtn set +");
                OnPropertyChanged("bIsEnableStreamBtn");
                CAVerDebug.Log("[TestPage2] bIsEnableStreamBtn set -");
            }
        }

        public bool ShowTimeonStream
        {
            get
            {
                CAVerDebug.Log("[TestPage2] ShowTimeonStream get +");
                bool bIsOn = true;
                DeviceState curState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                bool bStreamDump = CRecMain.Singleton.DeviceManager.GetStreamDump();
                bool MultiStream = CRecMain.Singleton.DeviceManager.IsMultiStream();
                // Stream time stays visible by default. It is hidden in preview or no state,
                // hidden in stream recording when HideTimenotEnough is set, and hidden in pure
                // streaming unless stream dump is on, the time is not marked too small, and
                // multi-stream is off.
                switch (curState)
                {
                    case DeviceState.DEVICE_STATE_PREVIEW:
                    case DeviceState.DEVICE_STATE_NONE:
                        bIsOn = false;
                        break;
                    case DeviceState.DEVICE_STATE_STREAM_RECORD:
                    case DeviceState.DEVICE_STATE_STREAM_BACKUP_RECORD:
                        if (HideTimenotEnough)
                            bIsOn = false;
                        break;
                    case DeviceState.DEVICE_STATE_STREAM:
                        if (!bStreamDump || HideTimenotEnough || MultiStream)
                            bIsOn = false;
                        break;
                    default:
                        break;
                }
                // Every read of this getter also raises ShowTimeonStreamPreview, so refreshing
                // ShowTimeonStream refreshes the preview variant too.
                OnPropertyChanged("ShowTimeonStreamPreview");
                CAVerDebug.Log("[TestPage2] ShowTimeonStream get -");
                return bIsOn;
            }
        }

        public bool ShowTimeonStreamPreview
        {
            get
            {
                CAVerDebug.Log("[TestPage2] ShowTimeonStreamPreview get +");
                bool bIsOn = true;
                DeviceState curState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                bool bStreamDump = CRecMain.Singleton.DeviceManager.GetStreamDump();
                bool MultiStream = CRecMain.Singleton.DeviceManager.IsMultiStream();
                // Unlike ShowTimeonStream, this one only checks stream preview: it is hidden there
                // without stream dump or with multi-stream, and it ignores HideTimenotEnough.
                switch (curState)
                {
                    case DeviceState.DEVICE_STATE_PREVIEW:
                    case DeviceState.DEVICE_STATE_NONE:
                        bIsOn = false;
                        break;
                    case DeviceState.DEVICE_STATE_STREAM_PREVIEW:
                        if (!bStreamDump || MultiStream)
                            bIsOn = false;
                        break;
                    default:
                        break;
                }
                CAVerDebug.Log("[TestPage2] ShowTimeonStreamPreview get -");
                return bIsOn;
            }
        }

        bool m_bHideTimeSmall = false;
        public bool HideTimenotEnough
        {
            get { return m_bHideTimeSmall; }
            // The backing field has a different name, and the setter raises ShowTimeonStream
            // rather than its own name, because that getter is what reads the flag.
            set
            {
                CAVerDebug.Log($"[TestPage2] HideTimenotEnough set +");
                m_bHideTimeSmall = value;
                OnPropertyChanged("ShowTimeonStream");
                CAVerDebug.Log($"[TestPage2] HideTimenotEnough set -");
            }
        }

        ObservableCollection<TemperatureUserControl> m_obcTemperature = new ObservableCollection<TemperatureUserControl>();
        public void RefreshHwTemperatureList()
        {
            return;
        }
        public ObservableCollection<TemperatureUserControl> obcTemperature
        {
            get { return m_obcTemperature; }
            // Replacing the collection raises the notification; items added to or removed from it
            // rely on the collection's own change events.
            set
            {
                CAVerDebug.Log($"[TestPage2] obcTemperature set +");
                m_obcTemperature = value;
                OnPropertyChanged("obcTemperature");
                CAVerDebug.Log($"[TestPage2] obcTemperature set -");
            }
        }

        bool m_ShowFpsIsLowWaring = false;
        public bool ShowFpsIsLowWaring
        {
            get
            {
                // Reading this calls ShowVrrSourceInfo, which can change flags on the main device,
                // so the low-fps warning is both suppressed by and tied to that check.
                if (ShowVrrSourceInfo)
                {
                    return false;
                }
                return m_ShowFpsIsLowWaring;
            }
            set
            {
                CAVerDebug.Log($"[TestPage2] ShowFpsIsLowWaring set +");
                m_ShowFpsIsLowWaring = value;
                OnPropertyChanged("ShowFpsIsLowWaring");
                CAVerDebug.Log($"[TestPage2] ShowFpsIsLowWaring set -");
            }
        }

        bool m_bDolbyAudioSource = false;
        public bool DolbyAudioSource
        {
            get { return m_bDolbyAudioSource; }
            set
            {
                // Skips equal values. ShowDolbyRecordWarning is raised too, because it is derived
                // from this flag.
                if (value == m_bDolbyAudioSource)
                {
                    return;
                }

                m_bDolbyAudioSource = value;
                OnPropertyChanged("DolbyAudioSource");
                OnPropertyChanged("ShowDolbyRecordWarning");
            }
        }

        public bool ShowDolbyRecordWarning
        {
            get
            {
                // Every condition must pass for true: the source is Dolby, a main device exists,
                // it is in record or stream-record state, and its record profile's audio format
                // tag converts to the PCM value. Any missing link returns false.
                if (!DolbyAudioSource)
                {
                    return false;
                }

                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev == null)
                {
                    return false;
                }

                if (DeviceState.DEVICE_STATE_RECORD != vmDev.DeviceState && DeviceState.DEVICE_STATE_STREAM_RECORD != vmDev.DeviceState)
                {
                    return false;
                }

                if (vmDev.vmRecordProfile == null)
                {
                    return false;
                }

                if (vmDev.vmRecordProfile.cbbxAudioFormat == null)
                {
                    return false;
                }

                if (vmDev.vmRecordProfile.cbbxAudioFormat.Tag == null)
                {
                    return false;
                }

                if (Convert.ToInt32(vmDev.vmRecordProfile.cbbxAudioFormat.Tag) != (int)AudioFormatDesign.PCM)
                {
                    return false;
                }

                return true;
            }
        }

        public bool ShowVrrSourceInfo
        {
            get
            {
                bool result = false;

                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    // The check is true when both nRecAirMultiAir and nLastRecordFps are 0.
                    // Reading it also clears the device's auto HDR check. On the first such read
                    // it sets bIsAutoModify; on later reads it sends the resolution/fps change
                    // event whenever the device says its decoder needs updating.
                    if (dmDev.nRecAirMultiAir == 0 && dmDev.nLastRecordFps == 0)
                    {
                        result = true;
                        if (dmDev.bIsAutoRecordHdrCheck)
                        {
                            dmDev.bIsAutoRecordHdrCheck = false;
                        }
                        if (!dmDev.bIsAutoModify)
                        {
                            dmDev.bIsAutoModify = true;
                        }
                        else if (dmDev.bIsNeedUpdateVrrDecoder)
                        {
                            dmDev.SendDeviceResolutionFpsChangeUpdateEvent();
                        }
                    }
                }

                return result;
            }
        }
  
        /// <summary>
        /// These message setters raise no notification. IsDiskSlowWarning's setter raises both
        /// names, so the messages must be assigned before the flag, as OnDiskLatency does.
        /// </summary>
        private string m_strDiskSlowErrorMsg = "";

        public string DiskSlowErroMsg
        {
            get { return m_strDiskSlowErrorMsg; }
            set
            {         
                m_strDiskSlowErrorMsg = value;
            }         
        }

        private string m_strDiskSlowAdviceMsg = "";
        public string DiskSlowAdviceMsg
        {
            get { return m_strDiskSlowAdviceMsg; }
            set
            {
                m_strDiskSlowAdviceMsg = value;
            }
        }

        bool m_bIsDiskSlowWarning = false;
        public bool IsDiskSlowWarning
        {
            get {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsDiskSlowWarning get +");
                // In streaming, the warning shows only when stream dump is on, multi-stream is off
                // and the flag is set. Preview, record and stream preview always hide it, and any
                // other state returns the raw flag.
                DeviceState state = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                switch (state)
                {
                    case DeviceState.DEVICE_STATE_STREAM:
                        return CRecMain.Singleton.DeviceManager.GetStreamDump() && !CRecMain.Singleton.DeviceManager.IsMultiStream() && m_bIsDiskSlowWarning;
                    case DeviceState.DEVICE_STATE_PREVIEW:
                    case DeviceState.DEVICE_STATE_RECORD:
                    case DeviceState.DEVICE_STATE_STREAM_PREVIEW:
                        return false;
                }
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsDiskSlowWarning get -");
                return m_bIsDiskSlowWarning; 
            }
            set
            {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsDiskSlowWarning set +");
                // Skips equal values. Messages changed while the flag is already true are
                // therefore not announced until the flag changes again.
                if (value == m_bIsDiskSlowWarning)
                {
                    return;
                }

                m_bIsDiskSlowWarning = value;
                OnPropertyChanged("IsDiskSlowWarning");
                OnPropertyChanged("DiskSlowErroMsg");
                OnPropertyChanged("DiskSlowAdviceMsg");
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsDiskSlowWarning set -");
            }
        }

        public bool IsRecording
        {
            get
            {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsRecording get +");
                bool bIsRecording = false;
                // Reads the main device's recording flag, or false without a device. Each read
                // also raises DeviceState so bindings on the state re-evaluate along with it.
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    bIsRecording = dmDev.IsRecording;
                }
                OnPropertyChanged("DeviceState");
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsRecording get -");
                return bIsRecording;
            }
        }

        public bool IsStreaming
        {
            get
            {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsStreaming get +");
                bool bIsStreaming = false;
                // Same shape as IsRecording but for the streaming flag, again raising DeviceState
                // on every read.
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    bIsStreaming = dmDev.IsStreaming;
                }
                OnPropertyChanged("DeviceState");
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsStreaming get -");
                return bIsStreaming;
            }   
        }

        public bool IsInstanthightLightRecording
        {
            get
            {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsLiveEdittingExport get +");
                bool bIsExportingFlash = false;
                // Reports the device's instant-highlight recording flag, false without a device,
                // and raises DeviceState like the other state getters.
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    bIsExportingFlash = dmDev.IsInstanthightLightRecording;
                }
                OnPropertyChanged("DeviceState");
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsLiveEdittingExport get -");
                return bIsExportingFlash;
            }
        }

        public bool IsLiveEdittingExport
        {
            get
            {
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsLiveEdittingExport get +");
                bool bIsExporting = false;
                // Maps to the device's IsExporting flag and raises DeviceState on each read.
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    bIsExporting = dmDev.IsExporting;
                }
                OnPropertyChanged("DeviceState");
                InfoTracker.CAVerDebug.Log($"[TestPage2] IsLiveEdittingExport get -");
                return bIsExporting;
            }
        }

        bool m_bIsUnMute = true;
        public bool bIsUnMute
        {
            get { return m_bIsUnMute; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsUnMute set +");
                m_bIsUnMute = value;
                OnPropertyChanged("bIsUnMute");
                CAVerDebug.Log($"[TestPage2] bIsUnMute set -");
            }
        }

        int m_nFuncPanelMode = -1;
        public int nFuncPanelMode
        {
            get { return m_nFuncPanelMode; }
            // Stores the mode without any notification, so bindings will not follow changes; the
            // default is -1.
            set
            {
                CAVerDebug.Log($"[TestPage2] nFuncPanelMode set +");
                m_nFuncPanelMode = value;
                CAVerDebug.Log($"[TestPage2] nFuncPanelMode set -");
            }
        }

        bool m_bEnableSceneTemplate = false;
        public bool EnableSceneTemplate
        {
            get { return m_bEnableSceneTemplate; }
            set
            {
                CAVerDebug.Log($"[TestPage2] EnableSceneTemplate set +");
                // Skips equal values, so no notification is raised when nothing changed.
                if (m_bEnableSceneTemplate == value)
                {
                    CAVerDebug.Log($"[TestPage2] EnableSceneTemplate set -1");
                    return;
                }
                m_bEnableSceneTemplate = value;
                OnPropertyChanged("EnableSceneTemplate");
                CAVerDebug.Log($"[TestPage2] EnableSceneTemplate set -2");
            }
        }

        CEVRWindow m_EVRWindow = null;
        public CEVRWindow EVRWindow
        {
            get { return m_EVRWindow; }
            // Window references are set by the hosting code without notification. MDIWindow is
            // used by UpdateMdiWindowOpacity and by the ending-tail code, which assume it has been
            // set.
            set
            {
                CAVerDebug.Log($"[TestPage2] EVRWindow set +");
                m_EVRWindow = value;
                CAVerDebug.Log($"[TestPage2] EVRWindow set -");
            }
        }

        CMDIWindow m_MDIWindow = null;
        public CMDIWindow MDIWindow
        {
            get { return m_MDIWindow; }
            set
            {
                CAVerDebug.Log($"[TestPage2] MDIWindow set +");
                m_MDIWindow = value;
                CAVerDebug.Log($"[TestPage2] MDIWindow set -");
            }
        }

        AudioMixerWindow m_AudioMixer = null;
        public AudioMixerWindow AudioMixerWindow
        {
            get { return m_AudioMixer; }
            set
            {
                CAVerDebug.Log($"[TestPage2] AudioMixerWindow set +");
                m_AudioMixer = value;
                CAVerDebug.Log($"[TestPage2] AudioMixerWindow set -");
            }
        }

        /// <summary>
        /// Each clock is held as separate digit fields of a CUITime object, and the digit
        /// properties below each read and write one of those fields.
        /// </summary>
        private CUITime m_RecAirTime = new CUITime();
        private CUITime m_RemainTime = new CUITime();

        public int RecAirTimeHourHundreds
        {
            get { return m_RecAirTime.HourHundreds; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourHundreds set +");
                // Every RecAirTime digit property follows the same rule: an unchanged digit
                // returns early, so a caller can write all seven digits each tick and only the
                // digits that actually changed are announced.
                if (m_RecAirTime.HourHundreds == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeHourHundreds set -1");
                    return;
                }
                m_RecAirTime.HourHundreds = value;
                OnPropertyChanged("RecAirTimeHourHundreds");
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourHundreds set -2");
            }
        }

        public int RecAirTimeHourTens
        {
            get { return m_RecAirTime.HourTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourTens set +");
                if (m_RecAirTime.HourTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeHourTens set -1");
                    return;
                }
                m_RecAirTime.HourTens = value;
                OnPropertyChanged("RecAirTimeHourTens");
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourTens set -2");
            }
        }

        public int RecAirTimeHourUnits
        {
            get { return m_RecAirTime.HourUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourUnits set +");
                if (m_RecAirTime.HourUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeHourUnits set -1");
                    return;
                }
                m_RecAirTime.HourUnits = value;
                OnPropertyChanged("RecAirTimeHourUnits");
                CAVerDebug.Log($"[TestPage2] RecAirTimeHourUnits set -2");
            }
        }

        public int RecAirTimeMinuteTens
        {
            get { return m_RecAirTime.MinuteTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteTens set +");
                if (m_RecAirTime.MinuteTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteTens set -1");
                    return;
                }
                m_RecAirTime.MinuteTens = value;
                OnPropertyChanged("RecAirTimeMinuteTens");
                CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteTens set -2");
            }
        }

        public int RecAirTimeMinuteUnits
        {
            get { return m_RecAirTime.MinuteUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteUnits set +");
                if (m_RecAirTime.MinuteUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteUnits set -1");
                    return;
                }
                m_RecAirTime.MinuteUnits = value;
                OnPropertyChanged("RecAirTimeMinuteUnits");
                CAVerDebug.Log($"[TestPage2] RecAirTimeMinuteUnits set -2");
            }
        }

        public int RecAirTimeSecondTens
        {
            get { return m_RecAirTime.SecondTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeSecondTens set +");
                if (m_RecAirTime.SecondTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeSecondTens set -1");
                    return;
                }
                m_RecAirTime.SecondTens = value;
                OnPropertyChanged("RecAirTimeSecondTens");
                CAVerDebug.Log($"[TestPage2] RecAirTimeSecondTens set -2");
            }
        }

        public int RecAirTimeSecondUnits
        {
            get { return m_RecAirTime.SecondUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RecAirTimeSecondUnits set +");
                if (m_RecAirTime.SecondUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RecAirTimeSecondUnits set -1");
                    return;
                }
                m_RecAirTime.SecondUnits = value;
                OnPropertyChanged("RecAirTimeSecondUnits");
                CAVerDebug.Log($"[TestPage2] RecAirTimeSecondUnits set -2");
            }
        }

        public int RemainTimeHourHundreds
        {
            get { return m_RemainTime.HourHundreds; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeHourHundreds set +");
                // The RemainTime digits follow the same per-digit rule as RecAirTime, writing into
                // m_RemainTime, the object also exposed by RemainTime.
                if (m_RemainTime.HourHundreds == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeHourHundreds set -1");
                    return;
                }
                m_RemainTime.HourHundreds = value;
                OnPropertyChanged("RemainTimeHourHundreds");
                CAVerDebug.Log($"[TestPage2] RemainTimeHourHundreds set -2");
            }
        }

        public int RemainTimeHourTens
        {
            get { return m_RemainTime.HourTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeHourTens set +");
                if (m_RemainTime.HourTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeHourTens set -1");
                    return;
                }
                m_RemainTime.HourTens = value;
                OnPropertyChanged("RemainTimeHourTens");
                CAVerDebug.Log($"[TestPage2] RemainTimeHourTens set -2");
            }
        }

        public int RemainTimeHourUnits
        {
            get { return m_RemainTime.HourUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeHourUnits set +");
                if (m_RemainTime.HourUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeHourUnits set -1");
                    return;
                }
                m_RemainTime.HourUnits = value;
                OnPropertyChanged("RemainTimeHourUnits");
                CAVerDebug.Log($"[TestPage2] RemainTimeHourUnits set -2");
            }
        }

        public int RemainTimeMinuteTens
        {
            get { return m_RemainTime.MinuteTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeMinuteTens set +");
                if (m_RemainTime.MinuteTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeMinuteTens set -1");
                    return;
                }
                m_RemainTime.MinuteTens = value;
                OnPropertyChanged("RemainTimeMinuteTens");
                CAVerDebug.Log($"[TestPage2] RemainTimeMinuteTens set -2");
            }
        }

        public int RemainTimeMinuteUnits
        {
            get { return m_RemainTime.MinuteUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeMinuteUnits set +");
                if (m_RemainTime.MinuteUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeMinuteUnits set -1");
                    return;
                }
                m_RemainTime.MinuteUnits = value;
                OnPropertyChanged("RemainTimeMinuteUnits");
                CAVerDebug.Log($"[TestPage2] RemainTimeMinuteUnits set -2");
            }
        }

        public int RemainTimeSecondTens
        {
            get { return m_RemainTime.SecondTens; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeSecondTens set +");
                if (m_RemainTime.SecondTens == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeSecondTens set -1");
                    return;
                }
                m_RemainTime.SecondTens = value;
                OnPropertyChanged("RemainTimeSecondTens");
                CAVerDebug.Log($"[TestPage2] RemainTimeSecondTens set -2");
            }
        }

        public int RemainTimeSecondUnits
        {
            get { return m_RemainTime.SecondUnits; }
            set
            {
                CAVerDebug.Log($"[TestPage2] RemainTimeSecondUnits set +");
                if (m_RemainTime.SecondUnits == value)
                {
                    CAVerDebug.Log($"[TestPage2] RemainTimeSecondUnits set -1");
                    return;
                }
                m_RemainTime.SecondUnits = value;
                OnPropertyChanged("RemainTimeSecondUnits");
                CAVerDebug.Log($"[TestPage2] RemainTimeSecondUnits set -2");
            }
        }

        #region StreamSwtich Checkbox

        /// <summary>
        /// Image path templates with a {0} slot. The fallback getters format them with an empty
        /// string, so "stream_btn_{0}fuction_stop_d.png" becomes "stream_btn_fuction_stop_d.png".
        /// </summary>
        private string m_strStreamImageCheckDisabled = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_d.png";
        private string m_strStreamImageCheckFocused = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_m.png";
        private string m_strStreamImageCheckNormal = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_n.png";
        private string m_strStreamImageCheckPressed = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_{0}fuction_stop_c.png";

        private string m_strStreamImageUnCheckDisabled = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_d.png";
        private string m_strStreamImageUnCheckFocused = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_m.png";
        private string m_strStreamImageUnCheckNormal = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_n.png";
        private string m_strStreamImageUnCheckPressed = "/RESOURCE/IMAGE/CAPTURE_PAGE/STREAM/stream_btn_fuction_{0}stream_c.png";

        public string strStreamImageCheckDisabled
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckDisabled get +");
                // All eight stream image getters prefer the main device's own path. Only without a
                // device do they fall back to the local template with the slot removed.
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageCheckDisabled get -1");
                    return dmDev.strStreamImageCheckDisabled;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckDisabled get -2");
                return String.Format(m_strStreamImageCheckDisabled, "");
            }
        }

        public string strStreamImageCheckFocused
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckFocused get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageCheckFocused get -1");
                    return dmDev.strStreamImageCheckFocused;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckFocused get -2");
                return String.Format(m_strStreamImageCheckFocused, "");
            }
        }

        public string strStreamImageCheckNormal
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckNormal get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageCheckNormal get -1");
                    return dmDev.strStreamImageCheckNormal;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckNormal get -2");
                return String.Format(m_strStreamImageCheckNormal, "");
            }
        }

        public string strStreamImageCheckPressed
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckPressed get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageCheckPressed get -1");
                    return dmDev.strStreamImageCheckPressed;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageCheckPressed get -2");
                return String.Format(m_strStreamImageCheckPressed, "");
            }
        }

        public string strStreamImageUnCheckDisabled
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckDisabled get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckDisabled get -1");
                    return dmDev.strStreamImageUnCheckDisabled;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckDisabled get -2");
                return String.Format(m_strStreamImageUnCheckDisabled, "");
            }
        }

        public string strStreamImageUnCheckFocused
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckFocused get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckFocused get -1");
                    return dmDev.strStreamImageUnCheckFocused;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckFocused get -2");
                return String.Format(m_strStreamImageUnCheckFocused, "");
            }
        }

        public string strStreamImageUnCheckNormal
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckNormal get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckNormal get -1");
                    return dmDev.strStreamImageUnCheckNormal;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckNormal get -2");
                return String.Format(m_strStreamImageUnCheckNormal, "");
            }
        }

        public string strStreamImageUnCheckPressed
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckPressed get +");
                DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (dmDev != null)
                {
                    CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckPressed get -1");
                    return dmDev.strStreamImageUnCheckPressed;
                }
                CAVerDebug.Log($"[TestPage2] strStreamImageUnCheckPressed get -2");
                return String.Format(m_strStreamImageUnCheckPressed, "");
            }
        }

        #endregion StreamSwtich Checkbox

        #region REC Page Info

        public string RecFormatInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecFormatInfo get +");
                string strRecFormatInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // FindResource throws when the key is missing from the application resources.
                    // The text has the form label, colon, device format info, and is empty without
                    // a device.
                    strRecFormatInfo = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_PROFILE_FORMAT").ToString(), vmDev.RecFormatInfo);
                }
                CAVerDebug.Log($"[TestPage2] RecFormatInfo get -");
                return strRecFormatInfo;
            }
        }

        public bool bIsAutoBitrate
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bIsAutoBitrate get +");
                bool bIsAuto = false;
                try
                {
                    DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (vmDev != null)
                    {
                        // Auto bitrate is reported only when the device feature parser says auto
                        // mode is supported, the quality item's tag converts to QUALITY_TYPE.AUTO,
                        // and PIP is not supported. Any exception, such as a null quality item,
                        // yields false.
                        bool bSupportAuto = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(vmDev.DeviceDisplayName, CDeviceFeatureParser.DeviceFeature.UVC_XU_GET_SUPPORT_AUTO_MODE);
                        if (bSupportAuto && Convert.ToInt32(vmDev.cbbxQuality.Tag) == (int)Controllayer.REGISTRY.CONSTANCES.QUALITY_TYPE.AUTO && !CRecMain.Singleton.SupportPIP)
                        {
                            bIsAuto = true;
                        }
                    }
                }
                catch (Exception) { bIsAuto = false; }
                CAVerDebug.Log($"[TestPage2] bIsAutoBitrate get -");
                return bIsAuto;
            }
        }

        public string RecVideoAllInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecVideoAllInfo get +");
                string strRecVideoInfo = String.Empty;

                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Builds "resolution@ratep", for example "1920x1080@60p"; with a scaler,
                    // IsAccordingUserSetting may rewrite inputInfo through ref.
                    string inputInfo = string.Format("{0}@{1}p", vmDev.RecResolutionInfo, vmDev.RecFrameRateInfo);
                    strRecVideoInfo = inputInfo;
                    if (vmDev.bHasScaler)
                    {
                        if (vmDev.IsAccordingUserSetting(ref inputInfo))
                        {
                            strRecVideoInfo = inputInfo;
                        }
                    }

                    // For codec info containing "AMD" at a quality tag below STANDARD, the text is
                    // split on "@" and rebuilt only when LimitForAmd reports a limit.
                    if(vmDev.RecCodecInfo.Contains("AMD"))
                    {
                        if (vmDev.cbbxQuality != null && Convert.ToInt32(vmDev.cbbxQuality.Tag) < (int)Controllayer.REGISTRY.CONSTANCES.QUALITY_TYPE.STANDARD)
                        {
                            string[] splitString = strRecVideoInfo.Split('@');
                            if (splitString.Count() == 2)
                            {
                                string resolution = splitString[0];
                                string framerate = splitString[1];
                                string unit = "p";
                                if (!string.IsNullOrWhiteSpace(framerate))
                                {
                                    unit = framerate.LastOrDefault().ToString();
                                }

                                if (unit != "p" || unit != "i")
                                {
                                    unit = "p";
                                }

                                // The frame rate text loses its last character before parsing, so
                                // "60p" gives 60. Both the float parse and the integer conversion
                                // below must succeed for the getter to return. A decimal rate such
                                // as "59.94p" is truncated to 59.
                                int fps = 60;
                                float tempFps = float.Parse(framerate.Substring(0, framerate.Length - 1));
                                if (!framerate.Contains("."))
                                {
                                    fps = unit == "i" ? Convert.ToInt32(framerate.Substring(0, framerate.Length - 1)) * 2 : Convert.ToInt32(framerate.Substring(0, framerate.Length - 1));
                                }
                                else
                                {
                                    fps = unit == "i" ? (int)tempFps * 2 : (int)tempFps;
                                }

                                // LimitForAmd may lower resolution and fps through ref. The
                                // display string is rebuilt only when it returns true, for example
                                // "1280x720@30p".
                                bool bLimited = vmDev.LimitForAmd(ref resolution, ref fps);
                                if (bLimited)
                                {
                                    strRecVideoInfo = string.Format("{0}@{1}{2}", resolution, Convert.ToString(fps), unit);
                                }
                            }
                        }
                    }
                }

                

                CAVerDebug.Log($"[TestPage2] RecVideoAllInfo get -");
                return strRecVideoInfo;
            }
        }

        public string RecVideoInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecVideoInfo get +");
                String strRecVideoInfo = String.Empty;

                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Starts from "resolution@ratep". A true result from IsAccordingUserSetting,
                    // which may also rewrite inputInfo, marks the info for the bitrate
                    // recalculation below.
                    string inputInfo = string.Format("{0}@{1}p", vmDev.RecResolutionInfo, vmDev.RecFrameRateInfo);
                    bool bNotAccord = false;
                    if (vmDev.bHasScaler)
                    {
                        if (vmDev.IsAccordingUserSetting(ref inputInfo))
                        {
                            bNotAccord = true;
                        }
                    }

                    if(vmDev.RecCodecInfo.Contains(Controllayer.REGISTRY.CONSTANCES.GARVIDEX_ENCODE_TYPE.AMD.GetDescription()))
                    {
                        if (vmDev.cbbxQuality != null && Convert.ToInt32(vmDev.cbbxQuality.Tag) < (int)Controllayer.REGISTRY.CONSTANCES.QUALITY_TYPE.STANDARD)
                        {
                            string strResolutionFps = inputInfo;
                            string[] splitformat = strResolutionFps.Split(new string[] { "@", "p", "i" }, StringSplitOptions.RemoveEmptyEntries);
                            string resolution = splitformat[0];
                            int fps = Convert.ToInt32(Convert.ToDouble(splitformat[1]));

                            if (vmDev.LimitForAmd(ref resolution, ref fps))
                            {
                                bNotAccord = true;

                                inputInfo = string.Format("{0}@{1}p", resolution, fps);
                            }
                        }
                    }

                    // Reading this getter has a side effect: when the info was adjusted, the
                    // device model's record bitrate item is replaced. Any binding or getter that
                    // reads RecVideoInfo, such as CanEnableLiveEdit, triggers this.
                    if (bNotAccord)
                    {
                        string strResolutionFps = inputInfo;
                        string[] splitformat = strResolutionFps.Split(new string[] { "@", "p", "i" }, StringSplitOptions.RemoveEmptyEntries);
                        string resolution = splitformat[0];
                        int fps = Convert.ToInt32(Convert.ToDouble(splitformat[1]));

                        // change bitrate
                        int nBitRate = vmDev.GetCustomVideoBitrate(resolution, fps);
                        VIEWMODELS.VMPARAMETER.ComboBoxItemData bitRateItem = new VIEWMODELS.VMPARAMETER.ComboBoxItemData();
                        // Integer division turns kbps into whole Mbps, so 12500 displays as "12
                        // Mbps".
                        bitRateItem.Content = string.Format("{0} Mbps", (nBitRate / 1000).ToString());
                        vmDev.Model.RecQualityVideoBitRate = bitRateItem;
                    }

                    // The LAB_VIDEO label is joined directly to the possibly adjusted resolution
                    // and rate with no separator.
                    strRecVideoInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString(), inputInfo);
                }

                CAVerDebug.Log($"[TestPage2] RecVideoInfo get -");
                return strRecVideoInfo;
            }
        }

        public string RecVideoBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecVideoBitrateInfo get +");
                String strInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    strInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_VIDEO_BITRATE").ToString(), vmDev.RecVideoBitRateInfo);
                }
                CAVerDebug.Log($"[TestPage2] RecVideoBitrateInfo get -");
                return strInfo;
            }
        }

        public string RecAudioChannelInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecAudioChannelInfo get +");
                String strInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // The resource key here is the literal text "Audio Channel:", so that key must
                    // exist in the application resources or FindResource throws.
                    strInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("Audio Channel:").ToString(), vmDev.RecAudioChannelInfo);
                }
                CAVerDebug.Log($"[TestPage2] RecAudioBitrateInfo get -");
                return strInfo;
            }
        }

        public string RecAudioBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecAudioBitrateInfo get +");
                String strInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    strInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_AUDIO_BITRATE").ToString(), vmDev.RecAudioBitRateInfo);
                }

                CAVerDebug.Log($"[TestPage2] RecAudioBitrateInfo get -");
                return strInfo;
            }
        }

        public string RecCodecFormatInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecCodecFormatInfo get +");
                String strRecCodecFormatInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Shows label, colon, codec format and profile format separated by a space;
                    // empty without a main device.
                    strRecCodecFormatInfo = string.Format("{0}: {1} {2}", System.Windows.Application.Current.FindResource("LAB_FORMAT").ToString(), vmDev.RecCodecFormatInfo, vmDev.RecProfileFormatInfo);
                }
                CAVerDebug.Log($"[TestPage2] RecCodecFormatInfo get -");
                return strRecCodecFormatInfo;
            }
        }

        public string RecCodecInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] RecCodecInfo get +");
                String strRecCodecInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    strRecCodecInfo = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_CODEC").ToString(), vmDev.RecCodecInfo);
                }
                CAVerDebug.Log($"[TestPage2] RecCodecInfo get -");
                return strRecCodecInfo;
            }
        }

        #endregion

        #region Backup Page Info

        public string BackupFormatInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupFormatInfo get +");
                String str = String.Empty;
                CAVerDebug.Log($"[TestPage2] BackupFormatInfo get -");
                return str;
            }
        }

        public string BackupVideoAllInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get +");
                String backupVideoInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev == null)
                {
                    CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get -6");
                }
                else
                {
                    // The backup profile tag picks its source: 0 reuses StreamVideoAllInfo, 1
                    // reuses RecVideoAllInfo. A null or empty tag, or a source whose text is
                    // empty, falls back to the device's own backup resolution and rate.
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null&& !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo try");
                        int nType = 0;
                        // Non-numeric tag text counts as 0, meaning stream. With tag "1" and
                        // record text "1920x1080@60p", that text is used as is.
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo nType = {nType}");
                        // StreamVideoAllInfo returns the LAB_VIDEO label even when the device has
                        // no stream resolution, so this branch is taken rather than the fallback
                        // whenever a device exists.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamVideoAllInfo))
                        {
                            isFind = true;
						    backupVideoInfo = StreamVideoAllInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecVideoAllInfo))
                        {
                            isFind = true;
						    backupVideoInfo = RecVideoAllInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get -2");
                        }
                    }

                    if (!isFind)
                    {
                        CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get -fail");
						// Fallback text built from the device's backup fields, for example
						// "1280x720@30p". The whole getter returns an empty string when there is
						// no main device.
						backupVideoInfo = string.Format("{0}@{1}p", vmDev.BackupResolutionInfo, vmDev.BackupFrameRateInfo);
                    }
                }

                CAVerDebug.Log($"[TestPage2] BackupVideoAllInfo get -");
                return backupVideoInfo;
            }
        }

        public string BackupVideoInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupVideoInfo get +");
                String backupVideoInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // Same tag rule as BackupVideoAllInfo, using the labelled StreamVideoInfo
                        // or RecVideoInfo. RecVideoInfo carries its bitrate side effect, and
                        // StreamVideoInfo is empty without a stream resolution, which sends type 0
                        // to the fallback.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamVideoInfo))
                        {
                            isFind = true;
                            backupVideoInfo = StreamVideoInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecVideoInfo))
                        {
                            isFind = true;
                            backupVideoInfo = RecVideoInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoInfo get -2");
                        }
                    }

                    if (!isFind)
                    {
                        // The fallback includes the LAB_VIDEO label so it reads like the record
                        // and stream variants.
                        backupVideoInfo = string.Format("{0}{1}@{2}p", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString(), vmDev.BackupResolutionInfo, vmDev.BackupFrameRateInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupVideoInfo get -");
                return backupVideoInfo;
            }
        }

        public string BackupVideoBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupVideoBitrateInfo get +");
                String backupVideoBitrateInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // Tag 0 uses the stream bitrate text, which is empty without a stream
                        // bitrate and so falls back; tag 1 uses the record text; otherwise the
                        // backup bitrate is labelled here.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamVideoBitrateInfo))
                        {
                            isFind = true;
                            backupVideoBitrateInfo = StreamVideoBitrateInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoBitrateInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecVideoBitrateInfo))
                        {
                            isFind = true;
                            backupVideoBitrateInfo = RecVideoBitrateInfo;
                            CAVerDebug.Log($"[TestPage2] BackupVideoBitrateInfo get -2");
                        }
                    }

                    if (!isFind)
                    {
                        backupVideoBitrateInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_VIDEO_BITRATE").ToString(), vmDev.BackupVideoBitRateInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupVideoBitrateInfo get -");
                return backupVideoBitrateInfo;
            }
        }

        public string BackAudioChannelInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackAudioChannelInfo get +");
                String backupAudioInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // The channel text follows the same tag rule. The fallback uses the
                        // literal "Audio Channel:" resource key like the record and stream
                        // versions.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamAudioChannelInfo))
                        {
                            isFind = true;
                            backupAudioInfo = StreamAudioChannelInfo;
                            CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecAudioChannelInfo))
                        {
                            isFind = true;
                            backupAudioInfo = RecAudioChannelInfo;
                            CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -2");
                        }
                    }

                    if (!isFind)
                    {
                        backupAudioInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("Audio Channel:").ToString(), vmDev.BackupAudioChannelInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -");
                return backupAudioInfo;
            }
        }

        public string BackupAudioBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get +");
                String backupAudioInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // Tag 0 uses StreamAudioBitrateInfo, tag 1 uses RecAudioBitrateInfo, and
                        // otherwise the device's backup audio bitrate is labelled with
                        // LAB_AUDIO_BITRATE.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamAudioBitrateInfo))
                        {
                            isFind = true;
                            backupAudioInfo = StreamAudioBitrateInfo;
                            CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecAudioBitrateInfo))
                        {
                            isFind = true;
                            backupAudioInfo = RecAudioBitrateInfo;
                            CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -2");
                        }
                    }

                    if (!isFind)
                    {
                        backupAudioInfo = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_AUDIO_BITRATE").ToString(), vmDev.BackupAudioBitRateInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupAudioBitrateInfo get -");
                return backupAudioInfo;
            }
        }

        public string BackupCodecInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupCodecInfo get +");
                String backupCodecInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // Tag 0 uses StreamCodecInfo, which is empty without an encoder name; tag
                        // 1 uses RecCodecInfo; otherwise the backup codec is labelled here.
                        if (nType == 0 && !string.IsNullOrEmpty(StreamCodecInfo))
                        {
                            isFind = true;
                            backupCodecInfo = StreamCodecInfo;
                            CAVerDebug.Log($"[TestPage2] BackupCodecInfo get -1");
                        }
                        else if (nType == 1 && !string.IsNullOrEmpty(RecCodecInfo))
                        {
                            isFind = true;
                            backupCodecInfo = RecCodecInfo;
                            CAVerDebug.Log($"[TestPage2] BackupCodecInfo get +");
                        }
                    }

                    if (!isFind)
                    {
                        backupCodecInfo = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_CODEC").ToString(), vmDev.BackupCodecInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupCodecInfo get -");
                return backupCodecInfo;
            }
        }

        public string BackupCodecFormatInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] BackupCodecFormatInfo get +");
                String backupCodecFormatInfo = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    bool isFind = false;
                    if (vmDev.cbbxStreamBackupProfile != null && vmDev.cbbxStreamBackupProfile.Tag != null && !string.IsNullOrEmpty(vmDev.cbbxStreamBackupProfile.Tag.ToString()))
                    {
                        int nType = 0;
                        if (!Int32.TryParse(vmDev.cbbxStreamBackupProfile.Tag.ToString(), out nType))
                        {
                            nType = 0;
                        }

                        // This getter checks tag 1 first. For tag 0 it formats the device's stream
                        // encoder and H.264 profile directly rather than going through another
                        // property, and it requires a non-empty encoder name.
                        if (nType == 1 && !string.IsNullOrEmpty(RecCodecFormatInfo))
                        {
                            isFind = true;
                            backupCodecFormatInfo = RecCodecFormatInfo;
                            CAVerDebug.Log($"[TestPage2] BackupCodecFormatInfo get -1");
                        }
                        else if (nType == 0 && !string.IsNullOrEmpty(vmDev.StreamEncoderInfo))
                        {
                            isFind = true;
                            backupCodecFormatInfo = string.Format("{0}: {1} {2}", System.Windows.Application.Current.FindResource("LAB_FORMAT").ToString(), vmDev.StreamEncoderInfo, vmDev.StreamH264Profile);
                            CAVerDebug.Log($"[TestPage2] BackupCodecFormatInfo get -2");
                        }
                    }
                    else
                    {
                        CAVerDebug.Log($"[TestPage2] BackupCodecFormatInfo get -3");
                    }

                    if (!isFind)
                    {
                        // Fallback uses the backup codec and profile format fields, taken when the
                        // tag is missing, unrecognised, or its source is empty.
                        backupCodecFormatInfo = string.Format("{0}: {1} {2}", System.Windows.Application.Current.FindResource("LAB_FORMAT").ToString(), vmDev.BackupCodecFormatInfo, vmDev.BackupProfileFormatInfo);
                    }
                }
                CAVerDebug.Log($"[TestPage2] BackupCodecFormatInfo get -");
                return backupCodecFormatInfo;
            }
        }

        public bool CanEnableLiveEdit
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] CanEnableLiveEdit get +");
                // On a 32-bit operating system, a record setting shown as 1920x1080@60p disables
                // live editing. Reading RecVideoInfo here can also replace the device's bitrate
                // item.
                if (Environment.Is64BitOperatingSystem == false && RecVideoInfo.Contains("1920x1080@60p"))
                {
                    CAVerDebug.Log($"[TestPage2] CanEnableLiveEdit get -1");
                    return false;
                }

                // Live editing is also refused while streaming and recording together; every other
                // state allows it.
                if (DeviceState.DEVICE_STATE_STREAM_RECORD == DeviceState)
                {
                    CAVerDebug.Log($"[TestPage2] CanEnableLiveEdit get -2");
                    return false;
                }
                CAVerDebug.Log($"[TestPage2] CanEnableLiveEdit get -3");
                return true;
            }
        }
        #endregion

        #region Stream Page Info
        public string SourceVideoInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] SourceVideoInfo get +");
                String str = String.Empty;
                // Unlike the rest of this page, this getter asks for the current device view model
                // rather than the main one.
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetCurDevInfoViewModel();
                if (vmDev != null)
                {
                    str = vmDev.SourceVideoInfo;
                }
                CAVerDebug.Log($"[TestPage2] SourceVideoInfo get -");
                return str;
            }
        }

        public string StreamVideoAllInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamVideoAllInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    if (!string.IsNullOrEmpty(vmDev.StreamResolutionInfo))
                    {
                        string fps = vmDev.StreamFrameRateInfo;
                        if (fps == "59")
                        {
                            fps = "59.94";
                        }

                        if (fps == "29")
                        {
                            fps = "29.97";
                        }

                        if (fps == "23")
                        {
                            fps = "23.98";
                        }

                        if (fps == "7")
                        {
                            fps = "7.5";
                        }

                        str = string.Format("{0}@{1}p", vmDev.StreamResolutionInfo, fps);
                    }
                    else
                    {
                        // Without a stream resolution, the bare LAB_VIDEO label is returned
                        // instead of an empty string.
                        str = string.Format("{0}", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString());
                    }
                }
                CAVerDebug.Log($"[TestPage2] StreamVideoAllInfo get -");
                return str;
            }
        }

        public string StreamVideoInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamVideoInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();

                // Returns an empty string unless a main device exists and has a stream resolution.
                // Only the labelled string built last is returned.
                if (vmDev != null && !string.IsNullOrEmpty(vmDev.StreamResolutionInfo))
                {
                    string fps = vmDev.StreamFrameRateInfo;
                    if (fps == "59")
                    {
                        fps = "59.94";
                    }

                    if (fps == "29")
                    {
                        fps = "29.97";
                    }

                    if (fps == "23")
                    {
                        fps = "23.98";
                    }

                    if (fps == "7")
                    {
                        fps = "7.5";
                    }

                    str = string.Format("{0}@{1}p", vmDev.StreamResolutionInfo, fps);
                    str = string.Format("{0}{1}@{2}p", System.Windows.Application.Current.FindResource("LAB_VIDEO").ToString(), vmDev.StreamResolutionInfo, fps);
                }
                CAVerDebug.Log($"[TestPage2] StreamVideoInfo get -");
                return str;
            }
        }

        public string StreamVideoBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamVideoBitrateInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Stream bitrate text is left empty when the device has none, which lets the
                // backup getters fall back.
                if (vmDev != null && !string.IsNullOrEmpty(vmDev.StreamVideoBitRateInfo))
                {
                    str = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_STREAM_VIDEO_BITRATE").ToString(), vmDev.StreamVideoBitRateInfo);
                }
                CAVerDebug.Log($"[TestPage2] StreamVideoBitrateInfo get -");
                return str;
            }
        }

        public string StreamAudioChannelInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamAudioChannelInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Uses the literal "Audio Channel:" resource key; the result is empty when the
                // device has no stream channel info.
                if (vmDev != null && !string.IsNullOrEmpty(vmDev.StreamAudioChannelInfo))
                {
                    str = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("Audio Channel:").ToString(), vmDev.StreamAudioChannelInfo);
                }
                CAVerDebug.Log($"[TestPage2] StreamAudioBitrateInfo get -");
                return str;
            }
        }

        public string StreamAudioBitrateInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamAudioBitrateInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Labelled with LAB_STREAM_AUDIO_BITRATE, and empty without stream audio bitrate
                // info.
                if (vmDev != null && !string.IsNullOrEmpty(vmDev.StreamAudioBitRateInfo))
                {
                    str = string.Format("{0}{1}", System.Windows.Application.Current.FindResource("LAB_STREAM_AUDIO_BITRATE").ToString(), vmDev.StreamAudioBitRateInfo);
                }
                CAVerDebug.Log($"[TestPage2] StreamAudioBitrateInfo get -");
                return str;
            }
        }

        public string StreamVideoInputInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamVideoInputInfo get +");
                String str = String.Empty;
                CAVerDebug.Log($"[TestPage2] StreamVideoInputInfo get -");
                return str;
            }
        }

        public string StreamCodecInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamCodecInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                // Empty without an encoder name, so BackupCodecInfo falls back in that case.
                if (vmDev != null && !string.IsNullOrEmpty(vmDev.StreamEncoderInfo))
                {
                    str = string.Format("{0}: {1}", System.Windows.Application.Current.FindResource("LAB_CODEC").ToString(), vmDev.StreamEncoderInfo);
                }
                CAVerDebug.Log($"[TestPage2] StreamCodecInfo get -");
                return str;
            }
        }

        public string StreamChannelInfo
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] StreamChannelInfo get +");
                String str = String.Empty;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                CAVerDebug.Log($"[TestPage2] StreamChannelInfo get -");
                return str;
            }
        }

        public bool IsShowChannel
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] IsShowChannel get +");
                bool bShow = false;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Mirrors the device's bShowChannel and is false without a main device.
                    bShow = vmDev.bShowChannel;
                }
                CAVerDebug.Log($"[TestPage2] IsShowChannel get -");
                return bShow;
            }
        }
        #endregion

        #region Scene Management
        bool m_bCurrentIndexIsVisibility = true;
        public bool CurrentIndexIsVisibility
        {
            get { return m_bCurrentIndexIsVisibility; }
            set
            {
                CAVerDebug.Log($"[TestPage2] CurrentIndexIsVisibility set +");
                m_bCurrentIndexIsVisibility = value;
                OnPropertyChanged("CurrentIndexIsVisibility");
                CAVerDebug.Log($"[TestPage2] CurrentIndexIsVisibility set -");
            }
        }

        string m_strCurrentSceneIndex = String.Empty;
        public string CurrentSceneIndex
        {
            get { return m_strCurrentSceneIndex; }
            set
            {
                CAVerDebug.Log($"[TestPage2] CurrentSceneIndex set +");
                m_strCurrentSceneIndex = value;
                OnPropertyChanged("CurrentSceneIndex");
                CAVerDebug.Log($"[TestPage2] CurrentSceneIndex set -");
            }
        }
        #endregion

        #region AudioMixer
        bool m_bIsMuteEnable = true;
        public bool bIsMuteEnable
        {
            get { return m_bIsMuteEnable; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsMuteEnable set +");
                m_bIsMuteEnable = value;
                OnPropertyChanged("bIsMuteEnable");
                CAVerDebug.Log($"[TestPage2] bIsMuteEnable set -");
            }
        }

        bool m_bIsWaringIconShow = false;
        public bool bIsWaringIconShow
        {
            get { return m_bIsWaringIconShow; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsWaringIconShow set +");
                // Compares against the property, which returns the same field, so an unchanged
                // value returns without notifying.
                if (value == bIsWaringIconShow)
                {
                    CAVerDebug.Log($"[TestPage2] bIsWaringIconShow set -1");
                    return;
                }
                m_bIsWaringIconShow = value;
                OnPropertyChanged("bIsWaringIconShow");
                CAVerDebug.Log($"[TestPage2] bIsWaringIconShow set -2");
            }
        }
        #endregion AudioMixer

        #region Refresh UI
        public void UpdateMdiWindowOpacity()
        {
            // Makes the MDI window fully transparent through InvokeIfNecessary, and does nothing
            // while no MDI window has been assigned.
            if (MDIWindow != null)
            {
                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                {
                    MDIWindow.Opacity = 0;
                });
            }
        }

        public void RefreshUIStatus(REFRESH_UI_ACTION _refreshUI = REFRESH_UI_ACTION.UNKNOWN)
        {
            // Routes one refresh action to its group of notifications. Text groups go through
            // RefreshUITextInfo with 0 for source, 1 for record, 2 for air/stream, 3 for backup
            // and 4 for all. An unknown action, which is the default argument, does nothing.
            switch (_refreshUI)
            {
                case REFRESH_UI_ACTION.REFRESH_SOURCE_VIDEO_INFO:
                    RefreshUITextInfo(0, true);
                    break;
                case REFRESH_UI_ACTION.REFRESH_REC_PROFILE_INFO:
                    // A record profile change also re-evaluates live-edit availability, snapshot
                    // permission and the HDR button text. Those getters read the record profile,
                    // and bIsHdrRecordEnable may clear the HDR check when read.
                    RefreshUITextInfo(1, true);
                    OnPropertyChanged("CanEnableLiveEdit");
                    OnPropertyChanged("EnableLiveEditing");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    break;
                case REFRESH_UI_ACTION.REFRESH_AIR_PROFILE_INFO:
                    RefreshUITextInfo(2, true);
                    break;
                case REFRESH_UI_ACTION.REFRESH_BACKUP_PROFILE_INFO:
                    RefreshUITextInfo(3, true);
                    break;
                case REFRESH_UI_ACTION.REFRESH_STREAM:
                    OnPropertyChanged("IsStreaming");
                    OnPropertyChanged("ShowTimeonStream");
                    // bChangeCursor is set elsewhere while a stream or record start is pending.
                    // The first refresh for that action restores the arrow cursor and clears the
                    // flag so later refreshes leave the cursor alone.
                    if (bChangeCursor)
                    {
                        CursorState = Cursors.Arrow;
                        bChangeCursor = false;
                    }
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("bIsHdrCheck");
                    break;
                case REFRESH_UI_ACTION.REFRESH_RECORD:
                    OnPropertyChanged("IsRecording");
                    if (bChangeCursor)
                    {
                        CursorState = Cursors.Arrow;
                        bChangeCursor = false;
                    }
                    break;
                case REFRESH_UI_ACTION.REFRESH_GRAPH_INFO:
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("CanEnableLiveEdit");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    break;
                case REFRESH_UI_ACTION.REFRESH_DEVICE_STATE:
                    // A device state change re-reads every state-derived binding, including the
                    // live-editing time list and selection, which come from the main device view
                    // model.
                    OnPropertyChanged("obcComboBoxLiveEditingTime");
                    OnPropertyChanged("cbbxLiveEditingTime");
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("EnableLiveEditing");
                    OnPropertyChanged("EnableInstantHightlight");
                    OnPropertyChanged("bFlashBackRecord");
                    OnPropertyChanged("IsInstanthightLightRecording");
                    OnPropertyChanged("ShowTimeonStream");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    break;
                case REFRESH_UI_ACTION.REFRESH_ANIMATION_BUTTON:
                    OnPropertyChanged("eBtnAnimation");
                    OnPropertyChanged("ShowTimeonStream");
                    break;
                case REFRESH_UI_ACTION.REFRESH_EXPORT:
                    OnPropertyChanged("IsLiveEdittingExport");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    break;
                case REFRESH_UI_ACTION.REFRESH_HDR_INFO:
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("bIsHdrCheck");
                    break;
                case REFRESH_UI_ACTION.REFRESH_ALL:
                    // Passing 4 reaches RefreshUITextInfo's default branch, which refreshes all
                    // four text groups with the backup group run only once.
                    RefreshUITextInfo(4, true);
                    OnPropertyChanged("obcComboBoxLiveEditingTime");
                    OnPropertyChanged("cbbxLiveEditingTime");
                    OnPropertyChanged("DeviceState");
                    OnPropertyChanged("EnableLiveEditing");
                    OnPropertyChanged("EnableInstantHightlight");
                    OnPropertyChanged("bFlashBackRecord");
                    OnPropertyChanged("IsInstanthightLightRecording");
                    OnPropertyChanged("GraphInfoState");
                    OnPropertyChanged("bIsSnapshotAllowClick");
                    OnPropertyChanged("eBtnAnimation");
                    OnPropertyChanged("bIsHdrCheck");
                    OnPropertyChanged("bIsHdrRecordEnable");
                    OnPropertyChanged("strHDRButtonUnchecked");
                    OnPropertyChanged("bIsShowHdrCheckBox");
                    OnPropertyChanged("bIsShowHdrWaringImg");
                    OnPropertyChanged("strHdrWaringTooltip");
                    OnPropertyChanged("ShowTimeonStream");
                    OnPropertyChanged("CanEnableLiveEdit");
                    break;
                default:
                    break;
            }
        }

        private void RefreshUITextInfo(int _nRefreshWhich = 4, bool bUpdateOtherUiInfo = true)
        {
            CAVerDebug.Log($"[TestPage2] RefreshUITextInfo +");
            // Case 3 is the backup group and also asks the ending-tail view model to update its
            // warning state. Cases 1 and 2 chain into case 3 when bUpdateOtherUiInfo is true,
            // because backup text is built from record or stream text.
            switch (_nRefreshWhich)
            {
                case 0:
                    OnPropertyChanged("SourceVideoInfo");
                    break;
                case 1:
                    OnPropertyChanged("RecVideoAllInfo");
                    OnPropertyChanged("RecVideoInfo");
                    OnPropertyChanged("RecVideoBitrateInfo");
                    OnPropertyChanged("RecAudioBitrateInfo");
                    OnPropertyChanged("RecVideoInputInfo");
                    OnPropertyChanged("RecFormatInfo");
                    OnPropertyChanged("RecCodecInfo");
                    OnPropertyChanged("RecCodecFormatInfo");
                    OnPropertyChanged("bIsAutoBitrate");
                    OnPropertyChanged("ShowVrrSourceInfo");
                    OnPropertyChanged("ShowDolbyRecordWarning");
                    if (bUpdateOtherUiInfo)
                    {
                        RefreshUITextInfo(3, true);
                    }
                    break;
                case 2:
                    OnPropertyChanged("IsShowChannel");
                    OnPropertyChanged("StreamVideoAllInfo");
                    OnPropertyChanged("StreamVideoInfo");
                    OnPropertyChanged("StreamVideoBitrateInfo");
                    OnPropertyChanged("StreamAudioBitrateInfo");
                    OnPropertyChanged("StreamVideoInputInfo");
                    OnPropertyChanged("StreamChannelInfo");
                    OnPropertyChanged("StreamCodecInfo");
                    OnPropertyChanged("strStreamImageCheckDisabled");
                    OnPropertyChanged("strStreamImageCheckFocused");
                    OnPropertyChanged("strStreamImageCheckNormal");
                    OnPropertyChanged("strStreamImageCheckPressed");
                    OnPropertyChanged("strStreamImageUnCheckDisabled");
                    OnPropertyChanged("strStreamImageUnCheckFocused");
                    OnPropertyChanged("strStreamImageUnCheckNormal");
                    OnPropertyChanged("strStreamImageUnCheckPressed");
                    OnPropertyChanged("ShowVrrSourceInfo");
                    OnPropertyChanged("ShowDolbyRecordWarning");
                    if (bUpdateOtherUiInfo)
                    {
                        RefreshUITextInfo(3, true);
                    }
                    break;
                case 3:
                    OnPropertyChanged("BackupVideoAllInfo");
                    OnPropertyChanged("BackupVideoInfo");
                    OnPropertyChanged("BackupVideoBitrateInfo");
                    OnPropertyChanged("BackupAudioBitrateInfo");
                    OnPropertyChanged("BackupVideoInputInfo");
                    OnPropertyChanged("BackupCodecInfo");
                    OnPropertyChanged("BackupCodecFormatInfo");
                    CRecMain.Singleton.vmEndingTail.UpdateWarningState();
                    break;
                default:
                    // Runs each group with bUpdateOtherUiInfo false, so groups 1 and 2 do not
                    // chain into group 3 again before it runs explicitly.
                    RefreshUITextInfo(0, false);
                    RefreshUITextInfo(1, false);
                    RefreshUITextInfo(2, false);
                    RefreshUITextInfo(3, false);
                    break;
            }
            CAVerDebug.Log($"[TestPage2] RefreshUITextInfo -");
        }

        public void FireDeviceActive(bool _bActive)
        {
            CAVerDebug.Log($"[TestPage2] FireDeviceActive +");
            CAVerDebug.Log("+ bActive={0}", _bActive);
            // True re-activates a device through ChangeActiveDevice with an empty name. False
            // starts a blank graph on the main device instead.
            if (_bActive)
            {
                CRecMain.Singleton.DeviceManager.ChangeActiveDevice(string.Empty, true, false);
            }
            else
            {
                CRecMain.Singleton.DeviceManager.SetMainGraphAction(DEVMGR_GRAPH_ACTION.START_BLANK, null, false);
            }
            CAVerDebug.Log("-");
            CAVerDebug.Log($"[TestPage2] FireDeviceActive -");
        }
        #endregion Refresh UI

        #region NetQuality
        bool m_bNetWorkUp = true;
        public bool bNetWorkUp
        {
            get { return m_bNetWorkUp; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bNetWorkUp set +");
                m_bNetWorkUp = value;
                // Assigning bIsEnableStreamBtn only raises its notification, since its getter is
                // computed from graph and device state; the new flag is then passed on to the
                // device manager.
                bIsEnableStreamBtn = value;
                CRecMain.Singleton.DeviceManager.SetbNetWorkUp(m_bNetWorkUp);
                CAVerDebug.Log($"[TestPage2] bNetWorkUp set -");
            }
        }
        #endregion NetQuality

        #region Live Edit
        public void UpdateSnapshotAllowState()
        {
            // Public hook so other code can have the snapshot button re-read
            // bIsSnapshotAllowClick.
            OnPropertyChanged("bIsSnapshotAllowClick");
        }

        public bool bIsSnapshotAllowClick
        {
            get
            {
                // Snapshots are restricted only under PIP with a slave device in PIP stream, PIP
                // record or PIP stream-record state. Then permission depends on the live-editing
                // view model auto-scrolling or its current position being at its duration. Every
                // other case allows snapshots.
                DeviceInfoViewModel vmDevForPipSlave = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                if (CRecMain.Singleton.SupportPIP && vmDevForPipSlave != null)
                {
                    if (vmDevForPipSlave.DeviceState == DeviceState.DEVICE_STATE_PIP_STREAM
                        || vmDevForPipSlave.DeviceState == DeviceState.DEVICE_STATE_PIP_RECORD
                        || vmDevForPipSlave.DeviceState == DeviceState.DEVICE_STATE_PIP_STREAM_RECORD)
                    {
                        return CRecMain.Singleton.vmLiveEditing != null && CRecMain.Singleton.vmLiveEditing.bAutoScroll || CRecMain.Singleton.vmLiveEditing.CurrentTimePosition == CRecMain.Singleton.vmLiveEditing.Duration;
                    }
                }
                return true;
            }
        }

        //Instant highlight
        public float m_nRecommandGb = 0;
        public float nRecommandGb
        {
            get
            {
                float Gb = 0;
                try
                {
                    // The raw value is taken as an absolute number of bytes, divided by 1024 three
                    // times, and truncated to one decimal. For example 1610612736 gives 1.5, and
                    // 2.37 GB shows as 2.3. Anything under 1.0 is raised to 1.0.
                    float defaultB = Math.Abs(m_nRecommandGb);
                    Gb = (float)(defaultB / 1024 / 1024 / 1024);
                    Gb = ((int)(Gb * 10)) / 10f;
                    if (Gb < 1.0)
                    {
                        Gb = 1.0f;
                    }
                }
                catch
                {
                }
                return Gb;
            }
            set
            {
                // Stores the raw value and raises both the number and the message text built from
                // it.
                m_nRecommandGb = value;
                OnPropertyChanged("nRecommandGb");
                OnPropertyChanged("strRecommandGb");
            }
        }
        public string strRecommandGb
        {
            get
            {
                try
                {
                    // The message is the LAB_DISK_FULL_SPACE_NOT_ENOUGH text followed by the size,
                    // for example "... 1.5 GB". A resource that is not a string makes the cast
                    // throw, which returns an empty string.
                    string strMsgFormat = ((string)System.Windows.Application.Current.TryFindResource("LAB_DISK_FULL_SPACE_NOT_ENOUGH")) + " {0} GB";
                    return string.Format(strMsgFormat, nRecommandGb);
                }
                catch
                {
                }
                return "";
            }
         }
       public bool IsLiveEditFlashBackReady
        {
            get
            {
                // Ready only when the live-editing view model has at least one mark and the last
                // mark is later than one second; no marks means not ready.
                SliderValue lastMark = CRecMain.Singleton.vmLiveEditing.Marks.LastOrDefault();
                if (null == lastMark)
                {
                    return false;
                }

                return lastMark.Time.TotalMilliseconds > 1000;
            }
        }

        public bool bIsEnoughtSpaceForInstantHighLightFlashBack
        {
            get
            {
                bool isEnoughtSpace = false;
                try
                {
                    DeviceInfoViewModel dmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (dmDev != null && dmDev.EnableInstantHightlight)
                    {
                        // Assigning nRecommandGb raises its own and the message's notifications as
                        // a side effect of this getter. A positive raw value means enough space.
                        // Without instant highlight enabled, or on any exception, the answer is
                        // false.
                        nRecommandGb = dmDev.bIsEnoughtSpaceForInstantHighLightFlashBack();
                        isEnoughtSpace = (m_nRecommandGb > 0);
                    }
                }
                catch
                {
                }
                return isEnoughtSpace;
            }
        }

        public void UpdateLiveEditFlashBackReadyState()
        {
            // Both flashback readiness getters are raised together because the live-edit controls
            // depend on both.
            OnPropertyChanged("IsLiveEditFlashBackReady");
            OnPropertyChanged("bIsEnoughtSpaceForInstantHighLightFlashBack");
        }

        bool m_bIsKeepAspectRatio = true;
        public bool bIsKeepAspectRatio
        {
            get { return m_bIsKeepAspectRatio; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsKeepAspectRatio set +");
                // Skips equal values. A real change is applied to the device manager and written
                // to the registry config under SCCAP_ASPECT_RATIO before the view is notified.
                if (m_bIsKeepAspectRatio == value)
                {
                    CAVerDebug.Log($"[TestPage2] bIsKeepAspectRatio set -1");
                    return;
                }
                m_bIsKeepAspectRatio = value;
                CRecMain.Singleton.DeviceManager.SetbIsKeepAspectRatio(m_bIsKeepAspectRatio);
                CRegistryConfig.Singleton.Write(REG_CONFIG.SCCAP_ASPECT_RATIO, m_bIsKeepAspectRatio);
                OnPropertyChanged("bIsKeepAspectRatio");
                CAVerDebug.Log($"[TestPage2] bIsKeepAspectRatio set -2");
            }
        }

        #region Export Setting (from export view model)

        public string strExportPercent
        {
            // Read from the export progress bar view model; the setter only raises the
            // notification so this page mirrors that model.
            get { return CRecMain.Singleton.vmLiveEditExportProgressBar.strExportPercent; }
            set
            {
                CAVerDebug.Log($"[TestPage2] strExportPercent set +");
                OnPropertyChanged("strExportPercent");
                CAVerDebug.Log($"[TestPage2] strExportPercent set -");
            }
        }

        public bool bIsShowExportProgressBar
        {
            // Same mirroring as strExportPercent, for the export progress bar's visibility flag.
            get { return CRecMain.Singleton.vmLiveEditExportProgressBar.bIsShowExportProgressBar; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsShowExportProgressBar set +");
                OnPropertyChanged("bIsShowExportProgressBar");
                CAVerDebug.Log($"[TestPage2] bIsShowExportProgressBar set -");
            }
        }
        #endregion
        #endregion Live Edit

        #region Take a snapshot
        public AnimationButton eBtnAnimation
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] eBtnAnimation get +");
                // Defaults to PREVIEW when there is no main device; otherwise it reflects the
                // device's animation button.
                AnimationButton eBtnAnim = AnimationButton.PREVIEW;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    eBtnAnim = vmDev.eBtnAnimation;
                }
                CAVerDebug.Log($"[TestPage2] eBtnAnimation get -");
                return eBtnAnim;
            }
        }
        #endregion Live Edit

        #region Smpte 2086

        public bool bIsShowHdrWaringImg
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bIsShowHdrWaringImg get +");
                bool bIsShow = false;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Mirrors the device's HDR warning image flag and is false without a main
                    // device.
                    bIsShow = vmDev.bIsShowHdrWaringImg;
                }
                CAVerDebug.Log($"[TestPage2] bIsShowHdrWaringImg get -");
                return bIsShow;
            }
        }

        public string strHDRButtonUnchecked
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strHDRButtonUnchecked get +");
                String strInfo = "";
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Tooltip precedence: HDR enabled, then the VRR case where both
                    // nRecAirMultiAir and nLastRecordFps are 0, then a non-HDR source, and
                    // otherwise GPU support. TryFindResource with "as string" yields null for a
                    // missing key instead of throwing.
                    if (bIsHdrRecordEnable)
                    {
                        strInfo = System.Windows.Application.Current.TryFindResource("LAB_TIP_HDR_ENABLE") as string;
                    }
                    else if (vmDev.nRecAirMultiAir == 0 && vmDev.nLastRecordFps == 0)
                    {
                        strInfo = System.Windows.Application.Current.TryFindResource("LAB_VRR_HDR_INFO_TOOLTIP") as string;
                    }
                    else if(!vmDev.bIsHdr)
                    {
                        strInfo = System.Windows.Application.Current.TryFindResource("LAB_TIP_HDR_SOURCE_NO_SUPPORT") as string;
                    }
                    else
                    {
                        strInfo = System.Windows.Application.Current.TryFindResource("LAB_TIP_HDR_GPU_NO_SUPPORT") as string;
                    }
                }
                CAVerDebug.Log($"[TestPage2] strHDRButtonUnchecked get -");
                return strInfo;
            }
        }

        public string strHdrWaringTooltip
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] strHdrWaringTooltip get +");
                String strInfo = "";
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Mirrors the device's HDR warning tooltip and is empty without a main device.
                    strInfo = vmDev.strHdrWaringTooltip;
                }
                CAVerDebug.Log($"[TestPage2] strHdrWaringTooltip get -");
                return strInfo;
            }
        }

        bool m_bIsShowHdrGrid = true;
        public bool bIsShowHdrGrid
        {
            get { return m_bIsShowHdrGrid; }
            set
            {
                m_bIsShowHdrGrid = value;
                OnPropertyChanged("bIsShowHdrGrid");
            }
        }


        public bool bIsShowHdrCheckBox
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bIsShowHdrCheckBox get +");
                bool bIsShow = false;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // Mirrors the device's flag for showing the HDR checkbox and is false without
                    // a main device.
                    bIsShow = vmDev.bIsShowHdrCheckBox;
                }

                CAVerDebug.Log($"[TestPage2] bIsShowHdrCheckBox get -");
                return bIsShow;
            }
        }

        public bool bIsHdrCheck
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bIsHdrCheck get +");
                bool bIsChecked = false;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // The checkbox state is the device's auto HDR record flag; ShowVrrSourceInfo
                    // and bIsHdrRecordEnable may clear it while being read.
                    bIsChecked = vmDev.bIsAutoRecordHdrCheck;
                }

                CAVerDebug.Log($"[TestPage2] bIsHdrCheck get -");
                return bIsChecked;
            }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsHdrCheck set +");
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // add for hdr pip
                    if (CRecMain.Singleton.SupportPIP
                        && !string.IsNullOrWhiteSpace(vmDev.DeviceDisplayName) && vmDev.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                    {
                        // Under PIP, when the main device's display name contains the fixed
                        // identifier, every PIP child device's HDR support is updated after the
                        // flag is stored. Other devices only store the flag.
                        vmDev.bIsAutoRecordHdrCheck = value;

                        CRecMain.Singleton.UpdateAllPipChildDeviceSupportHdr();
                    }
                    else 
                    {
                        CAVerDebug.Log("[TestDecoder][bIsHdrCheck] set bIsAutoRecordHdrCheck value = {0}", value);
                        vmDev.bIsAutoRecordHdrCheck = value;
                    }
                }
                CAVerDebug.Log($"[TestPage2] bIsHdrCheck set -");
            }
        }


        public bool bIsHdrRecordEnable
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bIsHdrRecordEnabl  get +");
                bool bEnable = false;
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                if (vmDev != null)
                {
                    // If HDR recording is not enabled but the auto HDR check is set, reading this
                    // getter clears the check, so a checked box never stays on for a device that
                    // cannot record HDR.
                    bEnable = vmDev.bIsHdrRecordEnable;
                    if (!bEnable && vmDev.bIsAutoRecordHdrCheck)
                    {
                        CAVerDebug.Log("[TestDecoder][bIsHdrRecordEnable] set bIsAutoRecordHdrCheck false");
                        vmDev.bIsAutoRecordHdrCheck = false;
                    }
                }
                CAVerDebug.Log($"[TestPage2] bIsHdrRecordEnable get -");
                return bEnable;
            }
        }

        #endregion Smpte 2086

        private bool m_bEnableFuncButtons = true;
        public bool EnableFuncButtons
        {
            get { return m_bEnableFuncButtons; }
            set
            {
                CAVerDebug.Log($"[TestPage2] EnableFuncButtons set +");
                // Skips equal values, so only real changes notify the view.
                if (value == m_bEnableFuncButtons)
                {
                    CAVerDebug.Log($"[TestPage2] EnableFuncButtons set -");
                    return;
                }
                m_bEnableFuncButtons = value;
                OnPropertyChanged("EnableFuncButtons");
                CAVerDebug.Log($"[TestPage2] EnableFuncButtons set -2");
            }
        }

        private bool m_bEnableSTCheckBox = true;
        public bool EnableSTCheckBox
        {
            get { return m_bEnableSTCheckBox; }
            set
            {
                CAVerDebug.Log($"[TestPage2] EnableSTCheckBox set +");
                if (value == m_bEnableSTCheckBox)
                {
                    CAVerDebug.Log($"[TestPage2] EnableSTCheckBox set -1");
                    return;
                }
                m_bEnableSTCheckBox = value;
                OnPropertyChanged("EnableSTCheckBox");
                CAVerDebug.Log($"[TestPage2] EnableSTCheckBox set -2");
            }
        }

        private bool m_bEnableSingleMode = true;
        public bool EnableSingleMode
        {
            get { return m_bEnableSingleMode; }
            set
            {
                CAVerDebug.Log($"[TestPage2] EnableSingleMode set +");
                if (value == m_bEnableSingleMode)
                {
                    CAVerDebug.Log($"[TestPage2] EnableSingleMode set -1");
                    return;
                }
                // Also raises bEnableClickMultiSingleSwitch so the switch re-reads the device
                // count alongside this flag.
                m_bEnableSingleMode = value;
                OnPropertyChanged("EnableSingleMode");
                OnPropertyChanged("bEnableClickMultiSingleSwitch");
                CAVerDebug.Log($"[TestPage2] EnableSingleMode set -2");
            }
        }

        public bool bEnableClickMultiSingleSwitch
        {
            get
            {
                CAVerDebug.Log($"[TestPage2] bEnableClickMultiSingleSwitch get +");
                int nDevInfoCount = CRecMain.Singleton.DeviceManager.GetDevInfoCount();
                CAVerDebug.Log($"[TestPage2] bEnableClickMultiSingleSwitch get -");
                // The multi/single switch is clickable whenever the device manager has at least
                // one device info entry.
                return (nDevInfoCount > 0);
            }
        }

        SolidColorBrush m_PreviewScreenBG = Brushes.Black;
        public SolidColorBrush PreviewScreenBG
        {
            get { return m_PreviewScreenBG; }
            set
            {
                CAVerDebug.Log($"[TestPage2] PreviewScreenBG set +");
                // The colour is also pushed to the EVR window's own background before the page is
                // notified.
                m_PreviewScreenBG = value;
                CRecMain.Singleton.vmEVRWindow.PreviewScreenBG = value;
                OnPropertyChanged("PreviewScreenBG");
                CAVerDebug.Log($"[TestPage2] PreviewScreenBG set -");
            }
        }
        #region Ending Tail

        /// <summary>
        /// Ending-tail state. The overlay image info lets StopEndingTailStream remove the overlay
        /// later. The two saved flags hold the audio mixer's record-off states from before the
        /// tail, so they can be restored afterwards.
        /// </summary>
        PIP_SLAVE_INFO m_EndingTailSlaveInfo = null;
        bool m_bEndingCapGroupRecordOff = false;
        bool m_bEndingExtGroupRecordOff = false;
        /// <summary>
        /// Holding the timer in a field keeps it referenced until its callback disposes it; an
        /// unreferenced System.Threading.Timer can be collected before it fires.
        /// </summary>
        Timer m_endingTailTimer = null;
        public void StopEndingTailStream()
        {
            CAVerDebug.Log($"[TestPage2] StopEndingTailStream set +");
            // Removes the overlay by merging it again with mixing disabled, then restores the
            // audio mixer flags captured by PrepareEndingTailImage. If that never ran, both flags
            // are restored from their default of false.
            if(m_EndingTailSlaveInfo != null)
            {
                m_EndingTailSlaveInfo.bEnableMix = false;
                CRecMain.Singleton.MergePIPImage(m_EndingTailSlaveInfo, true);
            }
            CRecMain.Singleton.vmAudioMixer.bIsCapGroupRecordOff = m_bEndingCapGroupRecordOff;
            CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff = m_bEndingExtGroupRecordOff;
            CAVerDebug.Log($"[TestPage2] StopEndingTailStream set -");
        }
        private void StartEndingTailTimer()
        {
            CAVerDebug.Log($"[TestPage2] StartEndingTailTimer set +");
            // Fires once after 6000 ms. The period is also 6000 ms, so the callback disposing the
            // timer is what stops it from firing again every six seconds.
            m_endingTailTimer = new Timer(TimerCallback_Check_Ending, null, 6000, 6000);
            CAVerDebug.Log($"[TestPage2] StartEndingTailTimer set -");
        }
        private void TimerCallback_Check_Ending(object sender)
        {
            CAVerDebug.Log($"[TestPage2] TimerCallback_Check_Ending set +");
            // Runs on a thread-pool thread, so all window and device work is handed to
            // InvokeIfNecessary. Stream preview is started before the overlay is removed, the
            // message closed and input re-enabled, and then the timer is disposed.
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                StopEndingTailStream();
                MessageManager.Singleton.CloseEndingTailMessage();
                MDIWindow.IsHitTestVisible = true;
                m_endingTailTimer.Dispose();
            });
            CAVerDebug.Log($"[TestPage2] TimerCallback_Check_Ending set -");
        }
        public void StartEndingTailStream()
        {
            CAVerDebug.Log($"[TestPage2] StartEndingTailStream set +");

            // Blocks input to the MDI window, shows the ending-tail message and adds the overlay
            // through InvokeIfNecessary, then starts the six-second timer that undoes all three.
            CRecMain.Singleton.InvokeIfNecessary(true, () =>
            {
                MDIWindow.IsHitTestVisible = false;
                MessageManager.Singleton.ShowEndingTailMessage();
                PrepareEndingTailImage();
            });
            StartEndingTailTimer();
            CAVerDebug.Log($"[TestPage2] StartEndingTailStream set -");
        }

        private void PrepareEndingTailImage()
        {
            CAVerDebug.Log($"[TestPage2] PrepareEndingTailImage set +");
            try
            {
                // Each call creates a fresh slave info with a new stream ID. The overlay covers
                // the full preview frame, is opaque (transparency 0) and is marked as an image,
                // using the ending-tail selection's tag as its display name.
                m_EndingTailSlaveInfo = new PIP_SLAVE_INFO();
                m_EndingTailSlaveInfo.unStreamID = CRecMain.Singleton.objCStreamIdManager.GenerateStreamID();
                RECT rectVideo = new RECT();
                DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                CREG_USER_PROFILE ProfileType = null;
                if (vmDev != null)
                {
                    ProfileType = vmDev.GetCurPrevProfile();
                    // The preview resolution is parsed around the "x": "1920x1080" gives width
                    // "1920" and height "1080". Text without an "x" makes Substring throw, which
                    // lands in the catch below.
                    string strRes = ProfileType.strResolution;
                    int findindex = strRes.IndexOf("x");
                    int width = Convert.ToInt32(strRes.Substring(0, findindex));
                    int Height = Convert.ToInt32(strRes.Substring(findindex + 1, strRes.Length - findindex - 1));
                    rectVideo.Left = 0;
                    rectVideo.Top = 0;
                    rectVideo.Right = width;
                    rectVideo.Bottom = Height;
                }
                else
                {
                    // Without a main device the overlay is sized to 1920x1080.
                    rectVideo.Left = 0;
                    rectVideo.Top = 0;
                    rectVideo.Right = 1920;
                    rectVideo.Bottom = 1080;
                }
                m_EndingTailSlaveInfo.rcRect = rectVideo;
                m_EndingTailSlaveInfo.strDisplayName = CRecMain.Singleton.vmEndingTail.cbbxEndingTail.Tag.ToString();
                m_EndingTailSlaveInfo.bEnableMix = true;
                m_EndingTailSlaveInfo.unTransparency = 0;
                m_EndingTailSlaveInfo.bIsImage = true;
                CRecMain.Singleton.MergePIPImage(m_EndingTailSlaveInfo, true);
            }
            catch(Exception e)
            {
                // On any failure the slave info is cleared so StopEndingTailStream skips overlay
                // removal; the audio muting below still runs.
                m_EndingTailSlaveInfo = null;
                CAVerDebug.Log("Start Ending Tail Add Image Failed, Exception = {0}", e);
            }
            try
            {
                // Saves the current record-off flags and then turns recording off for any group
                // that was still on, so the tail plays without recorded audio until
                // StopEndingTailStream restores them.
                m_bEndingCapGroupRecordOff = CRecMain.Singleton.vmAudioMixer.bIsCapGroupRecordOff;
                m_bEndingExtGroupRecordOff = CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff;
                if (!m_bEndingCapGroupRecordOff)
                    CRecMain.Singleton.vmAudioMixer.bIsCapGroupRecordOff = true;
                if (!m_bEndingExtGroupRecordOff)
                    CRecMain.Singleton.vmAudioMixer.bIsExtGroupRecordOff = true;
            }
            catch (Exception e)
            {
                CAVerDebug.Log("Start Ending Tail disable sound Failed, Exception = {0}", e);
            }
            CAVerDebug.Log($"[TestPage2] PrepareEndingTailImage set -");
        }
        private RECT CalculateEndingTailVideoSize()
        {// calc video width and height as 16:9, centered
            CAVerDebug.Log($"[TestPage2] CalculateEndingTailVideoSize set +");
            RECT rectVideo = new RECT();
            CREG_USER_PROFILE ProfileType = null;
            double Const1080 = 1080.0;
            double Const1920 = 1920.0;
            int width= 0;
            int height = 0;
            DeviceInfoViewModel vmDev = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (vmDev != null)
            {
                ProfileType = vmDev.GetCurPrevProfile();
                string strRes = ProfileType.strResolution;
                int findindex = strRes.IndexOf("x");
                width = Convert.ToInt32(strRes.Substring(0, findindex));
                height = Convert.ToInt32(strRes.Substring(findindex + 1, strRes.Length - findindex - 1));
                double HeightRatio = height / Const1080;
                double WidthRatio = width / Const1920;
                double dVideoHeightOriginal, dVideoWidthOriginal;
                if (HeightRatio <= WidthRatio)
                {
                    dVideoHeightOriginal = HeightRatio * Const1080;
                    dVideoWidthOriginal = HeightRatio * Const1920;
                }
                else
                {
                    dVideoHeightOriginal = WidthRatio * Const1080;
                    dVideoWidthOriginal = WidthRatio * Const1920;
                }

                rectVideo.Left = (int)(width / 2 - dVideoWidthOriginal / 2.0);
                rectVideo.Top = (int)(height / 2 - dVideoHeightOriginal / 2.0);
                rectVideo.Right = (int)(width / 2 + dVideoWidthOriginal / 2.0);
                rectVideo.Bottom = (int)(height / 2 + dVideoHeightOriginal / 2.0);
            }
            else
            {
                rectVideo.Left = 0;
                rectVideo.Top = 0;
                rectVideo.Right = 1920;
                rectVideo.Bottom = 1080;
            }
            CAVerDebug.Log($"[TestPage2] CalculateEndingTailVideoSize set -");
            return rectVideo;
        }
        #endregion

        #region Net Quality CheckBox

        /// <summary>
        /// Network indicator state. The counter records consecutive BAD reports and is reset by any
        /// other state.
        /// </summary>
        private NET_STATE m_eNetState = NET_STATE.NONE;
        private string m_strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";
        private Visibility m_vWarningIcon = Visibility.Collapsed;
        private uint m_nStreamStateCount = 0;

        public NET_STATE eNetState
        {
            get { return m_eNetState; }
            set
            {
                CAVerDebug.Log($"[TestPage2] eNetState set +");
                m_eNetState = value;
                // Each BAD assignment increments the counter and shows the danger icon. The
                // warning icon appears from the 30th consecutive BAD onward. NORMAL and GOOD
                // choose their icons and reset the counter; NONE resets it but keeps the last
                // icon.
                switch (eNetState)
                {
                    case NET_STATE.BAD:
                        ++m_nStreamStateCount;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_danger.png";
                        if (m_nStreamStateCount >= 30)
                            vWarningIcon = Visibility.Visible;
                        else
                            vWarningIcon = Visibility.Collapsed;
                        break;
                    case NET_STATE.NORMAL:
                        m_nStreamStateCount = 0;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_unstable.png";
                        vWarningIcon = Visibility.Collapsed;
                        break;
                    case NET_STATE.GOOD:
                        m_nStreamStateCount = 0;
                        strImageResource = "/RESOURCE/IMAGE/CAPTURE_PAGE/func1_icon_status_good.png";     
                        vWarningIcon = Visibility.Collapsed;
                        break;
                    default:
                        m_nStreamStateCount = 0;
                        vWarningIcon = Visibility.Collapsed;
                        break;
                }
                // The icon and visibility setters already notify, so these repeats only
                // re-announce the same names together with eNetState.
                OnPropertyChanged("vWarningIcon");
                OnPropertyChanged("eNetState");
                OnPropertyChanged("strImageResource");
                CAVerDebug.Log($"[TestPage2] eNetState set -");
            }
        }

        public string strImageResource
        {
            get { return m_strImageResource; }
            set
            {
                CAVerDebug.Log($"[TestPage2] strImageResource set +");
                m_strImageResource = value;
                OnPropertyChanged("strImageResource");
                CAVerDebug.Log($"[TestPage2] strImageResource set -");
            }
        }

        public Visibility vWarningIcon
        {
            get { return m_vWarningIcon; }
            set
            {
                CAVerDebug.Log($"[TestPage2] vWarningIcon set +");
                m_vWarningIcon = value;
                OnPropertyChanged("vWarningIcon");
                CAVerDebug.Log($"[TestPage2] vWarningIcon set -");
            }
        }

        #endregion

        #region Bit Rate Quality CheckBox

        /// <summary>
        /// Starts at "0 kb" until SetNetQuality writes a measured rate.
        /// </summary>
        private string m_strCurrentBitRate = "0 kb";
        private bool m_bIsNeedShow = true;

        public string strCurrentBitRate
        {
            get { return m_strCurrentBitRate; }
            set
            {
                CAVerDebug.Log($"[TestPage2] strCurrentBitRate set +");
                m_strCurrentBitRate = value;
                OnPropertyChanged("strCurrentBitRate");
                CAVerDebug.Log($"[TestPage2] strCurrentBitRate set -");
            }
        }

        public void SetNetQuality(double dBitRate, double VideoRate)
        {
            CAVerDebug.Log($"[TestPage2] SetNetQuality set +");

            // The bitrate is truncated to one decimal, so 3456.78 becomes "3456.7 kb".
            strCurrentBitRate = ((int)(dBitRate * 10) / 10.0) + " kb";


            if (VideoRate > 0)
            {
                bIsNeedShow = true;
                // Quality is the measured bitrate divided by the expected video rate. For an
                // expected 5000: 2000 gives 0.4 (BAD), 3000 gives 0.6 (NORMAL) and 4500 gives 0.9
                // (GOOD). Each call passes through the eNetState setter, so repeated BAD calls
                // advance the warning counter.
                double dRate = dBitRate / VideoRate;
                if (dRate < 0.5)
                {
                    eNetState = NET_STATE.BAD;
                }
                else if (dRate < 0.8)
                {
                    eNetState = NET_STATE.NORMAL;
                }
                else if (dRate >= 0.8)
                {
                    eNetState = NET_STATE.GOOD;
                }
            }
            else
            {
                // A zero or negative expected rate hides the quality indicator and sets NONE,
                // which resets the BAD counter.
                bIsNeedShow = false;
                eNetState = NET_STATE.NONE;
            }

            OnPropertyChanged("eNetState");
            CAVerDebug.Log($"[TestPage2] SetNetQuality set -");
        }

        public bool bIsNeedShow
        {
            get { return m_bIsNeedShow; }
            set
            {
                CAVerDebug.Log($"[TestPage2] bIsNeedShow set +");
                // Notifies only on a real change.
                if (m_bIsNeedShow != value)
                {
                    m_bIsNeedShow = value;
                    OnPropertyChanged("bIsNeedShow");
                }
                CAVerDebug.Log($"[TestPage2] bIsNeedShow set -");
            }
        }

        #endregion Bit Rate Quality CheckBox

        private string m_TemperatureHighWarning = string.Empty;
        public string TemperatureHighWarning
        {
            get { return m_TemperatureHighWarning; }
            set 
            {
                // Equal strings return early, so an unchanged warning raises no notification.
                if (m_TemperatureHighWarning == value)
                    return;
                m_TemperatureHighWarning = value;
                OnPropertyChanged("TemperatureHighWarning");
            }
        }

        private string m_temperautreList = String.Empty;
        public string TemperautreList
        {
            get { return m_temperautreList; }
            set
            {
                CAVerDebug.Log($"[TestPage2] TemperautreList set +");
                // Same equality guard as TemperatureHighWarning, with logging around it.
                if (m_temperautreList == value)
                {
                    CAVerDebug.Log($"[TestPage2] TemperautreList set -1");
                    return;
                }
                m_temperautreList = value;
                OnPropertyChanged("TemperautreList");
                CAVerDebug.Log($"[TestPage2] TemperautreList set -2");
            }
        }


        private string m_strCpuUsage = String.Empty;
        public string CpuUsage
        {
            get { return m_strCpuUsage; }
            set
            {
                if (m_strCpuUsage == value ) 
                    return;
                // Also raises CpuUsageBrush because the brush is derived from the CPU reading.
                m_strCpuUsage = value;
                OnPropertyChanged("CpuUsage");
                OnPropertyChanged("CpuUsageBrush");
            }
        }

        public SolidColorBrush CpuUsageBrush
        {
            get 
            {
                CAVerDebug.Log($"[TestPage2] CpuUsageBrush set +");
                // The threshold is inclusive: 79.99 stays white and 80.0 turns red. The brush
                // reads the numeric field dCpuUsage, not the formatted text.
                if (dCpuUsage >= 80.0)
                {
                    return Brushes.Red;
                }
                return Brushes.White;
            }
        }

        private string m_strRamUsage = String.Empty;
        public string RamUsage
        {
            get { return m_strRamUsage; }
            set
            {
                if (m_strRamUsage == value) 
                    return;
                m_strRamUsage = value;
                OnPropertyChanged("RamUsage");
            }
        }


        /// <summary>
        /// Numeric copies of the last CPU and RAM readings, written by OnCpuUsage and OnRamUsage
        /// next to the formatted strings.
        /// </summary>
        public double dCpuUsage = 0;
        public double dRamUsage = 0;

        PerformanceMonitor m_cpuMonitorDisplay = null;
        PerformanceMonitor m_ramMonitorControl = null;

        /// <summary>Init performance monitor</summary>
        public void InitPerformanceMonitor()
        {
            // Setup runs on a named background thread, which does not keep the process alive, and
            // the thread ends once the lambda returns. A second call reuses the CPU and RAM
            // monitors but attaches OnCpuUsage and OnRamUsage again and creates a new disk latency
            // monitor.
            Thread pfmThread = new Thread(new ParameterizedThreadStart(o =>
                {
                    CAVerDebug.Log($"[TestPage2] InitPerformanceMonitor set +");
                    if (m_cpuMonitorDisplay == null)
                    {
                        m_cpuMonitorDisplay = new PerformanceMonitor(PerformanceMonitorType.CpuUsage, "C:");
                    }
                    if (m_cpuMonitorDisplay != null)
                    {
                      
                        // The CPU reading averages 5 samples taken 1000 ms apart, while RAM uses
                        // single samples at the same interval.
                        m_cpuMonitorDisplay.nAverageCount = 5;
                        m_cpuMonitorDisplay.nIntervalMs = 1000;
                        m_cpuMonitorDisplay.OnUsage += OnCpuUsage;
                        m_cpuMonitorDisplay.Start();
                    }

                    if (m_ramMonitorControl == null)
                    {
                        m_ramMonitorControl = new PerformanceMonitor(PerformanceMonitorType.RamAvailable, "C:");
                    }
                    if (m_ramMonitorControl != null)
                    {
                        m_ramMonitorControl.nAverageCount = 1;
                        m_ramMonitorControl.nIntervalMs = 1000;
                        m_ramMonitorControl.OnUsage += OnRamUsage;
                        m_ramMonitorControl.Start();
                    }

                    // Disk latency is monitored on the save folder read from the registry config,
                    // averaging 5 samples at 1000 ms.
                    string diskPath = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.SAVE_FOLDER);
                    if (m_ramMonitorControl != null)
                    {
                        m_DiskLatency = new PerformanceMonitor(PerformanceMonitorType.DiskLatency, diskPath);
                        m_DiskLatency.nAverageCount = 5;
                        m_DiskLatency.nIntervalMs = 1000;
                        m_DiskLatency.OnUsage += OnDiskLatency;
                        m_DiskLatency.Start();
                        // Clears any earlier slow-disk warning once the new disk monitor has
                        // started.
                        IsDiskSlowWarning = false;
                    }
                }))
            { IsBackground = true, Name = "PerformanceMonitorThread" };
            pfmThread.Start();
            CAVerDebug.Log($"[TestPage2] InitPerformanceMonitor set -");
        }

        PerformanceMonitor m_DiskLatency = null;
        int m_nDiskSlowCounter = 0;
        private void OnDiskLatency(object sender, DoubleArgs e) {
            bool isFull = false;
            // The latency value in e is not used. Instead every device in the audio device list is
            // asked whether its disk buffer is full while recording, stopping at the first full
            // one. A failed list query counts as not full.
            object listOfDevices = new List<AVER_DEVICE_INFO>();
            if (CControllayer.Singleton.GetCommand(CTRL_CMD.GET_AUDIO_DEVICE_LIST, ref listOfDevices))
            {
                foreach (AVER_DEVICE_INFO device in (List<AVER_DEVICE_INFO>)listOfDevices)
                {
                    CControllayer.Singleton.IsDiskBufferFullWhenRecording(device.strDisplayName, ref isFull);
                    if (isFull)
                    {
                        break;
                    }
                }
            }

            if (isFull)
            {
                ++m_nDiskSlowCounter;
                // The warning requires more than five consecutive full callbacks, so with 1000 ms
                // sampling it appears on the sixth.
                if (m_nDiskSlowCounter > 5)
                {
                    string brokenDeviceName = "";
                    bool bExternal = false;
                    string recMaster = string.Empty;
                    // Under PIP, the master device comes from the first name in the system's
                    // device order; otherwise it is the main device's display name.
                    if (CRecMain.Singleton.SupportPIP)
                    {
                        recMaster = CControllayer.Singleton.FeatureParser.GetSystemInfo<string>(CSystemFeatureParser.SystemFeature.DEVICE_NAME_IN_ORDER, 0);
                    }
                    else
                    {
                        recMaster = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                    }
    
                    CControllayer.Singleton.GetErrorAudioDevice(CRecMain.Singleton.SupportPIP, recMaster, ref brokenDeviceName, ref bExternal);
                    // If an external audio device is blamed, both messages name it, with a generic
                    // external-audio label when no name came back. Otherwise the generic slow-disk
                    // messages are used. The messages are set first because their setters do not
                    // notify.
                    if (bExternal)
                    {
                        if (string.IsNullOrEmpty(brokenDeviceName))
                        {
                            brokenDeviceName = System.Windows.Application.Current.TryFindResource("LAB_EXTERNAL_AUDIO") as string;
                        }
                        DiskSlowErroMsg = (System.Windows.Application.Current.TryFindResource("LAB_INFO_OUTPUT_ANOMALY") as string).Replace("{0}", brokenDeviceName);
                        DiskSlowAdviceMsg = (System.Windows.Application.Current.TryFindResource("LAB_INFO_REMOVE_DEVICE_RECORD") as string).Replace("{0}", brokenDeviceName);
                    }
                    else
                    {
                        DiskSlowErroMsg = System.Windows.Application.Current.TryFindResource("LAB_MESSAGE_DISK_IS_SLOW") as string;
                        DiskSlowAdviceMsg = System.Windows.Application.Current.TryFindResource("LAB_MESSAGE_SWITCH_TO_FASTER_DISK") as string;
                    }
                    // Raising the flag also announces both message properties.
                    IsDiskSlowWarning = true;
                }
            }
            else
            {
                // A non-full callback only resets the counter; the warning flag stays as it was
                // until another assignment changes it.
                m_nDiskSlowCounter = 0;
            }
        }

        private void OnCpuUsage(object sender, DoubleArgs e)
        {
            try
            {
                // "{0:#0.00}" keeps two decimals and at least one integer digit, so 7.456 becomes
                // "7.46". The text is assigned before dCpuUsage is updated, and formatting errors
                // are swallowed.
                CpuUsage = string.Format("{0:#0.00}",e.Value);
                dCpuUsage = e.Value;
            }
            catch (Exception e2)
            {

            }
        }

        private void OnRamUsage(object sender, DoubleArgs e)
        {
            try
            {
                // The reading is divided by 1024 before formatting, so 8192 shows as "8.00", and
                // the same scaled number is kept in dRamUsage.
                RamUsage = string.Format("{0:#0.00}", e.Value / 1024.0);
                dRamUsage = e.Value / 1024.0;
            }
            catch (Exception e2)
            {

            }
        }


        private string m_dRealTimeFPS = String.Empty;

        public string RealTimeFPS
        {
            get { return m_dRealTimeFPS; }
            set
            {
                try
                {
                    // The numeric copy updates only when the text parses as a double; otherwise it
                    // keeps the previous number while the text is still stored and announced.
                    m_fRealTimeFPS = Convert.ToDouble(value);
                }
                catch (Exception) { }
                m_dRealTimeFPS = value;

                OnPropertyChanged("RealTimeFPS");
            }
        }
        public double m_fRealTimeFPS = 0;

        private Cursor m_CursorState = Cursors.Arrow;

        public Cursor CursorState
        {
            get { return m_CursorState; }
            set
            {
                // Null is ignored, so the cursor can never be cleared, and an unchanged cursor
                // raises no notification.
                if (value == null || m_CursorState == value)
                    return;
                m_CursorState = value;
                OnPropertyChanged("CursorState");
            }
        }
        /// <summary>
        /// Set by code that starts a stream or recording; RefreshUIStatus uses it to restore the
        /// arrow cursor once and then resets it.
        /// </summary>
        public bool bChangeCursor = false;

        /// <summary>DXVA checkbox enable or not.</summary>
        private bool m_bEnableDxvaCheck = true;
        public bool bEnableDxvaCheck
        {
            get
            {
                // The getter returns false whatever the field holds. The setter still stores the
                // value and raises the notification so the view re-reads it.
                return false;
            }
            set
            {
                m_bEnableDxvaCheck = value;
                OnPropertyChanged("bEnableDxvaCheck");
            }
        }

        public void UpdateDxvaSetting()
        {
            // Assigning through the property raises bEnableDxvaCheck's notification so the
            // checkbox re-reads the getter above.
            bEnableDxvaCheck = false;
        }
    }
}
