/*
 * Handles one capture graph state change for one device, named by its display name and carrying
 * the previous and current states. The new state is stored in the device's view model. A fixed
 * sequence of sections then runs: web socket notifications, main-device timer and wait-handle
 * updates, guide launch, resolution refresh, tab and merge flags, audio, YouTube state, layout, UI
 * refresh and wizard enabling. Most sections act only when the event device is the main device,
 * found by comparing names with the device manager's main display name. A device whose name
 * contains ELF_DEVICE_ID takes its own PIP-mode path, and m_nLiveEditingMode plus the one-shot
 * open flags carry state from one event to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using Controllayer;
using InfoTracker;
using Microsoft.Win32;
using RECentral;
using RECentral.REGISTRY;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS.VIEWMODEL;
using VIEW.MDI;
using AverSystemInformation;
using System.Windows.Resources;
using CefSharp;
using RECentral.WebSocketManager;

    namespace VIEW
    {
        namespace PAGE
        {
            /// <summary>
            /// Interaction logic for CCapturePage.xaml
            /// </summary>
            public partial class CCapturePage : System.Windows.Controls.Page
            {
                #region Graph Methods

                /// <summary>
                /// Each call handles one transition, ePreState to eNowState, and many sections test
                /// both, so the same current state can lead to different work depending on the
                /// previous one. For example, PREVIEW_STATE reached from GRAPH_IDLE_STATE triggers
                /// layout recalculation, but PREVIEW_STATE reached from IGTV_SAVING does not.
                /// </summary>
                private void OnGraphIsReady(object sender, EventArgs e)
                {
                    // Display names are matched against this value with Contains, so any device
                    // whose name embeds it takes the ELF branches below, in PIP and non-PIP mode
                    // alike.
                    const string ELF_DEVICE_ID = "680D5FEE-EA3B-4D5C-A668-4180FCBB510A";

                    // The args must be a CtrlArgs whose CtrlCode is a STATE_PARAM; otherwise these
                    // casts throw InvalidCastException before any state is touched.
                    Controllayer.CtrlArgs param = ((Controllayer.CtrlArgs)e);
                    STATE_PARAM devObjFromEvent = (STATE_PARAM)param.CtrlCode;

                    string strDisplayName = devObjFromEvent.strDisplayName; // current device display name
                    DeviceState eNowDeviceState = devObjFromEvent.eNowState;       // current device state
                    DeviceState ePreDeviceState = devObjFromEvent.ePreState;       // previous device state

                    InfoTracker.CAVerDebug.Log("[Robin ] OnGraphIsReady + dev = {0}", devObjFromEvent.strDisplayName);
                    // The device view model is looked up by display name; if none is found and the
                    // name equals the PIP device name, the PIP view model is used instead. When
                    // neither lookup yields a model, the state is not stored, but the rest of the
                    // handler still runs.
                    DeviceInfoViewModel vmEventDevice = CRecMain.Singleton.DeviceManager.GetDevInfoViewModel(strDisplayName);
                    if (null == vmEventDevice && (String.Compare(strDisplayName, CRecMain.Singleton.DeviceManager.PipDevDisplayName) == 0))
                    {
                        vmEventDevice = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                    }
                    if (null != vmEventDevice)
                    {
                        vmEventDevice.DeviceState = eNowDeviceState;
                    }
                    #region Send Webservice Message for Device State Change
                    // These branches form one else-if chain, checked in this order, so at most one
                    // notification is sent per event. For example, a direct RECORD_GRAPH_BUILD to
                    // STREMER_GRAPH_BUILD transition matches the second branch and sends only
                    // RecordingStopped.
                    if (ePreDeviceState != DeviceState.RECORD_GRAPH_BUILD && eNowDeviceState == DeviceState.RECORD_GRAPH_BUILD)
                    {
                        CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "RecordingStarted");
                    }
                    else if (ePreDeviceState == DeviceState.RECORD_GRAPH_BUILD && eNowDeviceState != DeviceState.RECORD_GRAPH_BUILD)
                    {
                        CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "RecordingStopped");
                    }
                    else if (ePreDeviceState != DeviceState.STREMER_GRAPH_BUILD && eNowDeviceState == DeviceState.STREMER_GRAPH_BUILD)
                    {
                        CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "StreamingStarted");
                    }
                    else if (ePreDeviceState == DeviceState.STREMER_GRAPH_BUILD && eNowDeviceState != DeviceState.STREMER_GRAPH_BUILD)
                    {
                        CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "StreamingStopped");
                    }
                    else if ((ePreDeviceState == DeviceState.IGTV_SAVING || ePreDeviceState == DeviceState.IGTV_EXPORTING)
                      && eNowDeviceState == DeviceState.PREVIEW_STATE)
                    {
                        // m_nLiveEditingMode records which feature was announced when saving
                        // began: 1 for live editing, 2 for instant highlight. The matching stopped
                        // message is therefore sent here even if the feature flags have changed
                        // since. Resetting it to 0 means a later return to preview sends nothing.
                        if (m_nLiveEditingMode == 1)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "LiveEditingStopped");
                        }
                        else if (m_nLiveEditingMode == 2)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "InstantHighlightStopped");
                        }
                        m_nLiveEditingMode = 0;
                    }
                    else if (ePreDeviceState == DeviceState.PREVIEW_STATE
                        && (eNowDeviceState == DeviceState.IGTV_SAVING || eNowDeviceState == DeviceState.IGTV_EXPORTING))
                    {
                        // Live editing wins when both flags are set. If neither is enabled, no
                        // message is sent and m_nLiveEditingMode keeps its previous value.
                        if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "LiveEditingStarted");
                            m_nLiveEditingMode = 1;
                        }
                        else if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "InstantHighlightStarted");
                            m_nLiveEditingMode = 2;
                        }   
                    }
                    else if (ePreDeviceState == DeviceState.IGTV_SAVE_FINISHED
                        && (eNowDeviceState == DeviceState.IGTV_SAVING || eNowDeviceState == DeviceState.IGTV_EXPORTING))
                    {
                        // This branch does not touch m_nLiveEditingMode, so the mode recorded when
                        // saving first began from preview is still the one used when the stopped
                        // message is sent later.
                        if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "LiveEditingExportFinished");
                        }
                        else if (CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight)
                        {
                            CWebSocketManager.Singleton.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "InstantHighlightExportFinished");
                        }   
                    }
                    #endregion

                    #region Main Device State
                    // Everything in this block applies only when the event device is the main
                    // device; a null or empty main name skips it entirely.
                    string strFocusDisplayName = CRecMain.Singleton.DeviceManager.GetMainDeviceDisplayName();
                    if (!String.IsNullOrEmpty(strFocusDisplayName) && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                    {
                        switch (eNowDeviceState)
                        {
                            // Setting m_eMainDeviceBuildingEvent signals that the main graph has
                            // reached preview or streaming, releasing anything waiting on it; no
                            // other state signals it in this handler.
                            case DeviceState.PREVIEW_STATE:
                                ViewModel.DeviceState = DeviceState.PREVIEW_STATE;
                                CRecMain.Singleton.m_eMainDeviceBuildingEvent.Set();
                                break;

                            case DeviceState.RECORD_GRAPH_BUILD:
                                ViewModel.DeviceState = DeviceState.RECORD_GRAPH_BUILD;
                                CRecMain.Singleton.SetRecAirTimer(true, strFocusDisplayName);
                                break;

                            // Capturing starts the main device's air timer, just as recording and
                            // streamer building do, but leaves ViewModel.DeviceState unchanged, so
                            // the page keeps showing its previous state.
                            case DeviceState.IGTV_CAPTURING:
                                CRecMain.Singleton.SetRecAirTimer(true, strFocusDisplayName);
                                break;

                            case DeviceState.IGTV_STREAMMING:
                                ViewModel.DeviceState = DeviceState.IGTV_STREAMMING;
                                CRecMain.Singleton.m_eMainDeviceBuildingEvent.Set();
                                break;

                            case DeviceState.STREMER_GRAPH_BUILD:
                                ViewModel.DeviceState = DeviceState.STREMER_GRAPH_BUILD;
                                CRecMain.Singleton.SetRecAirTimer(true, strFocusDisplayName);
                                break;

                            case DeviceState.IGTV_SAVE_FINISHED:
                                ViewModel.DeviceState = DeviceState.IGTV_SAVE_FINISHED;
                                VIEWMODELS.VIEWMODEL.DeviceInfoViewModel vmMainDevViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                // After a save finishes, the timer restarts only for an
                                // instant-highlight recording that is still running with its timer
                                // stopped. For example, EnableInstantHightlight true,
                                // bInstanthightLightRecording true and IsRecStreamTimerStart false
                                // restart it; any other combination leaves the timer as it is.
                                if ((vmMainDevViewModel != null) && vmMainDevViewModel.EnableInstantHightlight &&
                                   vmMainDevViewModel.bInstanthightLightRecording && !vmMainDevViewModel.IsRecStreamTimerStart())
                                    CRecMain.Singleton.SetRecAirTimer(true, strFocusDisplayName);
                                break;

                            case DeviceState.IGTV_SAVING:
                            case DeviceState.IGTV_EXPORTING:
                                // Saving and exporting both appear as IGTV_SAVING on the page. A
                                // running timer is stopped unless an instant-highlight recording
                                // is in progress, which keeps its timer going through the save.
                                ViewModel.DeviceState = DeviceState.IGTV_SAVING;
                                VIEWMODELS.VIEWMODEL.DeviceInfoViewModel vmMainDevViewModel2 = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                if ((vmMainDevViewModel2 != null) && !(vmMainDevViewModel2.EnableInstantHightlight && vmMainDevViewModel2.bInstanthightLightRecording) &&
                                    vmMainDevViewModel2.IsRecStreamTimerStart())
                                    CRecMain.Singleton.SetRecAirTimer(false, strFocusDisplayName);
                                break;

                            default:
                                // Any other state, including GRAPH_IDLE_STATE and STATE_NA, stops
                                // the timer.
                                CRecMain.Singleton.SetRecAirTimer(false, strFocusDisplayName);
                                break;
                        }
                    }
                    #endregion

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 2");
                    // This runs for every event, whatever the device or state; it is repeated from
                    // a delayed background thread further down for main-device events.
                    CRecMain.Singleton.SetIsEnabledCircle(true);

                    // String.Compare against a null main name returns non-zero for a non-null
                    // device name, so this check and the later name checks are false when there is
                    // no main device.
                    if (CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                    {
                        CRecMain.Singleton.RefreshMDISizeLocation(true);    // Main always in PIP / Main always occupy one MDI Child
                    }

                    #region PIP+Live Editing
                    // Each open flag is consumed once: it is cleared before its feature is
                    // enabled, so even if setting the property throws, the feature is not retried
                    // on the next preview event. Live editing is checked first. When both flags
                    // are set, this event enables only live editing, and instant highlight waits
                    // for a later main-device preview event.
                    if (CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0)
                        && eNowDeviceState == DeviceState.PREVIEW_STATE
                        && bIsLiveEditWhenOpen)
                    {
                        try
                        {
                            bIsLiveEditWhenOpen = false;
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing = true;
                        }
                        catch { }
                    }
                    else if (CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0)
                      && eNowDeviceState == DeviceState.PREVIEW_STATE
                      && bIsInstantHightlightWhenOpen)
                    {
                        try
                        {
                            bIsInstantHightlightWhenOpen = false;
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight = true;
                        }
                        catch { }
                    }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 3");
                    #region PIP OFF
                    // With PIP off, the main device dropping from preview or streaming to
                    // GRAPH_IDLE_STATE turns single-list hit testing off; the block below turns it
                    // back on for the reverse transition.
                    if (!CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                    {
                        if ((DeviceState.PREVIEW_STATE == ePreDeviceState) || (DeviceState.IGTV_STREAMMING == ePreDeviceState))
                        {
                            if (DeviceState.GRAPH_IDLE_STATE == eNowDeviceState)
                            {
                                CAVerDebug.Log("[20170822+Morgan] PREVIEW_STATE=>BLANK_STATE: Main= " + strFocusDisplayName);
                                CRecMain.Singleton.SingleListHitTestControl(false);
                                InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 4");
                            }
                        }
                    }

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 5");
                    if (String.Compare(strDisplayName, strFocusDisplayName) == 0)
                    {
                        if ((DeviceState.PREVIEW_STATE == eNowDeviceState) || (DeviceState.IGTV_STREAMMING == eNowDeviceState))
                        {
                            // The guide launch below sits inside this idle-to-working transition
                            // of the main device. It is therefore considered only when the main
                            // device starts previewing or streaming, in PIP mode as well as
                            // without it.
                            if (DeviceState.GRAPH_IDLE_STATE == ePreDeviceState)
                            {
                                if (!CRecMain.Singleton.SupportPIP)
                                {
                                    CAVerDebug.Log("[20170822+Morgan] BLANK_STATE=>PREVIEW_STATE: Main= " + strFocusDisplayName);
                                    CRecMain.Singleton.SingleListHitTestControl(true); 
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 6");
                                }

                                InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 7"); 
                                #region Launch Guild
                                try
                                {
                                    // TIME_GUILD is used as a tri-state: missing or 0 means the
                                    // guide should be shown, -1 is written before showing it, and
                                    // 1 is written after the dialog closes. Writing -1 first means
                                    // a later event reads a non-zero value and does not open a
                                    // second guide while the first is pending.
                                    int? nShow = CRegistryConfig.Singleton.Read<int?>(REG_CONFIG.TIME_GUILD);
                                    if (!nShow.HasValue || (nShow.Value == 0))
                                    {
                                        CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, -1);

                                        // check ELF
                                        if (strFocusDisplayName.Contains(ELF_DEVICE_ID))
                                        {
                                            CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                            {
                                                try
                                                {
                                                    // A new ElfWindow replaces the stored one when there
                                                    // is none or the stored one is not active.
                                                    // ShowDialog blocks until the window closes, so
                                                    // TIME_GUILD becomes 1 only after it is dismissed.
                                                    // An exception inside the delegate is swallowed and
                                                    // leaves TIME_GUILD at -1.
                                                    if ((null == CRecMain.Singleton.wElfWindow) || ((null != CRecMain.Singleton.wElfWindow) && !CRecMain.Singleton.wElfWindow.IsActive))
                                                    {
                                                        CRecMain.Singleton.wElfWindow = new ElfWindow();
                                                        CRecMain.Singleton.wElfWindow.Owner = Application.Current.MainWindow;
                                                        CRecMain.Singleton.wElfWindow.Topmost = true;
                                                        CRecMain.Singleton.wElfWindow.ShowDialog();
                                                        CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 1);
                                                    }
                                                }
                                                catch (System.Exception) { }
                                            });
                                        }
                                        else
                                        {
                                            CRecMain.Singleton.InvokeIfNecessary(false, () =>
                                            {
                                                try
                                                {
                                                    if ((null == CRecMain.Singleton.wElfWindow) || ((null != CRecMain.Singleton.wElfWindow) && !CRecMain.Singleton.wElfWindow.IsActive))
                                                    {
                                                        CRecMain.Singleton.wElfWindow = new ElfWindow();
                                                        CRecMain.Singleton.wElfWindow.Owner = Application.Current.MainWindow;
                                                        CRecMain.Singleton.wElfWindow.Topmost = true;
                                                        CRecMain.Singleton.wElfWindow.ShowDialog();
                                                        CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 1);
                                                    }
                                                }
                                                catch (System.Exception) { }
                                            });
                                        }
                                    }
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 8");
                                }
                                catch (System.Exception)
                                {
                                    // Resetting TIME_GUILD to 0 lets the next idle-to-working
                                    // event of the main device try the guide again.
                                    CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 0);
                                }
                                #endregion
                            }
                        }
                    }
                    #endregion

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 9"); 
                    #region DeviceResolutionFpsChange
                    try
                    {
                        InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 10");
                        // ELF attaches directly to MDI Child Video Renderer
                        if (CRecMain.Singleton.SupportPIP && strDisplayName.Contains(ELF_DEVICE_ID))
                        {
                            // In PIP mode, when the ELF device moves from idle to preview or
                            // streaming, every other device shown in an MDI child is told to
                            // resend its resolution and frame rate. A device matches a child only
                            // by exact display name equality, and devices containing the ELF id
                            // are skipped. Each matching child triggers one event, so a name shown
                            // in two children sends twice.
                            if ((DeviceState.PREVIEW_STATE == eNowDeviceState) || (DeviceState.IGTV_STREAMMING == eNowDeviceState))
                            {
                                if (DeviceState.GRAPH_IDLE_STATE == ePreDeviceState)
                                {
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 11");
                                    List<VIEWMODELS.VIEWMODEL.DeviceInfoViewModel> listDevInfoViewModel = CRecMain.Singleton.DeviceManager.GetListDevInfoViewModel();
                                    if ((listDevInfoViewModel != null) && (listDevInfoViewModel.Count() > 0))
                                    {
                                        for (int i = 0; i < listDevInfoViewModel.Count(); i++)
                                        {
                                            // An exception for one device is swallowed, so the
                                            // remaining devices in the list are still processed.
                                            try
                                            {
                                                if (listDevInfoViewModel[i] != null)
                                                {
                                                    foreach (MdiChild mdiChild in CRecMain.Singleton.ManagerPIP.GetMdiContainer().Children)
                                                    {
                                                        if (null != mdiChild)
                                                        {
                                                            if (!String.IsNullOrWhiteSpace(mdiChild.DeviceDisplayName) &&
                                                               !listDevInfoViewModel[i].DeviceDisplayName.Contains(ELF_DEVICE_ID) &&
                                                               (mdiChild.DeviceDisplayName == listDevInfoViewModel[i].DeviceDisplayName))
                                                            {
                                                                listDevInfoViewModel[i].SendDeviceResolutionFpsChangeUpdateEvent();
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch (System.Exception) { }
                                        }
                                    }
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 12");
                                }
                            }
                        }

                        // PIP OFF - Only Main
                        if (!CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                        {
                            // With PIP off, only the main device's view model resends resolution
                            // and frame rate, and only on its own idle-to-working transition.
                            if ((DeviceState.PREVIEW_STATE == eNowDeviceState) || (DeviceState.IGTV_STREAMMING == eNowDeviceState))
                            {
                                if (DeviceState.GRAPH_IDLE_STATE == ePreDeviceState)
                                {
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 13");
                                    VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objMainDevViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                    if (objMainDevViewModel != null)
                                    {
                                        objMainDevViewModel.SendDeviceResolutionFpsChangeUpdateEvent();
                                    }
                                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 14");
                                }
                            }
                        }
                    }
                    catch (System.Exception) { }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 15");

                    #region tab enable
                    try
                    {
                        // Tabs are only ever enabled here, never disabled. In PIP mode this goes
                        // through the PIP view model on an ELF event; with PIP off it goes through
                        // the main view model. GRAPH_IDLE_STATE and STATE_NA leave the tabs as
                        // they are.
                        if (CRecMain.Singleton.SupportPIP && strDisplayName.Contains(ELF_DEVICE_ID))
                        {
                            if ((eNowDeviceState != DeviceState.GRAPH_IDLE_STATE) && (eNowDeviceState != DeviceState.STATE_NA))
                            {
                                try
                                {
                                    VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objPIPDevInfoViewModel = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                                    objPIPDevInfoViewModel.bTabEnable = true;
                                }
                                catch (System.Exception) { }
                            }
                        }

                        if ((false == CRecMain.Singleton.SupportPIP) && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                        {
                            if ((eNowDeviceState != DeviceState.GRAPH_IDLE_STATE) && (eNowDeviceState != DeviceState.STATE_NA))
                            {
                                try
                                {
                                    VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objMainDevInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                                    objMainDevInfoViewModel.bTabEnable = true;
                                }
                                catch (System.Exception) { }
                            }
                        }
                    }
                    catch (System.Exception) { }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 16");

                    #region merge init value
                    try
                    {
                        // The capture page is marked as loaded once the relevant device runs: the
                        // ELF device in PIP mode, or the main device with PIP off. Only the ELF
                        // case also switches on init-value merging in the web object and the DTV
                        // control, and the ELF block near the end sets the same flags again.
                        if (CRecMain.Singleton.SupportPIP && strDisplayName.Contains(ELF_DEVICE_ID) &&
                            (eNowDeviceState != DeviceState.GRAPH_IDLE_STATE) && (eNowDeviceState != DeviceState.STATE_NA))
                        {
                            CRecMain.Singleton.vmCapturePage.m_bIsCapturePageLoadCompleted = true; // For Elf

                            // Avoid call error before UI finish
                            if (null != CRecMain.Singleton.webObject)
                            {
                                CRecMain.Singleton.webObject.bCanMergeInitValue = true;
                                CRecMain.Singleton.webObject.UpdateAllIsReadyValue(true);
                                Controllayer.CControllayer.Singleton.DtvControll.m_bCanMergeInitValue = true;
                                Controllayer.CControllayer.Singleton.DtvControll.SetAllScreenNodeMergeValue(true);
                            }
                        }
                        else if (false == CRecMain.Singleton.SupportPIP && (String.Compare(strDisplayName, strFocusDisplayName) == 0) &&
                            (eNowDeviceState != DeviceState.GRAPH_IDLE_STATE) && (eNowDeviceState != DeviceState.STATE_NA))
                        {
                            CRecMain.Singleton.vmCapturePage.m_bIsCapturePageLoadCompleted = true; // For Main
                        }
                    }
                    catch { }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 17");
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 18");

                    #region audio mixer status
                    // In preview or streaming, the audio mixer refreshes status for the event
                    // device, but the profile update always targets the main device view model,
                    // whichever device raised the event.
                    if (DeviceState.PREVIEW_STATE == eNowDeviceState || DeviceState.IGTV_STREAMMING == eNowDeviceState)
                    {
                        CRecMain.Singleton.vmAudioMixer.RefreshDeviceStatus(strDisplayName);

                        VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objMainDeviceInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        if (null != objMainDeviceInfoViewModel)
                        {
                            objMainDeviceInfoViewModel.UpdateProfile();
                            objMainDeviceInfoViewModel = null;
                        }
                    }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 19");

                    #region youtube live state
                    if (DeviceState.STREMER_GRAPH_BUILD == eNowDeviceState || DeviceState.IGTV_STREAMMING == eNowDeviceState)
                    {
                        VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objMainDeviceInfoViewModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                        // YouTube state is changed only for a non-public broadcast of the main
                        // device's stream profile. A null privacy string also counts as
                        // non-public, because String.Compare of null with "public" is non-zero.
                        if ((null != objMainDeviceInfoViewModel) && (null != objMainDeviceInfoViewModel.vmStreamProfile) &&
                            (STREAM_SERVICE.Youtube == objMainDeviceInfoViewModel.vmStreamProfile.eStreamService) &&
                            (0 != String.Compare(objMainDeviceInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetPrivacy(), "public")))
                        {
                            string strToken = objMainDeviceInfoViewModel.vmStreamProfile.YoutubeParam.strAccessToken;
                            string strBID = objMainDeviceInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
                            string strSID = objMainDeviceInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetStreamId();

                            Controllayer.CControllayer.Singleton.ChangeYoutubeState(strToken, strBID, strSID, eNowDeviceState);
                        }

                        // When nRecAirMultiAir is 2, every broadcast in
                        // oCurrentYoutubeUnsightedBrocastList receives the same state change, each
                        // with its own token and ids, in addition to the profile's own broadcast
                        // above.
                        if ((null != objMainDeviceInfoViewModel) && (2 == objMainDeviceInfoViewModel.nRecAirMultiAir) && (null != CRecMain.Singleton.oCurrentYoutubeUnsightedBrocastList) && (CRecMain.Singleton.oCurrentYoutubeUnsightedBrocastList.Count > 0))
                        {
                            foreach (RECentral.CRecMain.YoutubeBrocastStateParameter objYoutubeBrocastState in CRecMain.Singleton.oCurrentYoutubeUnsightedBrocastList)
                            {
                                Controllayer.CControllayer.Singleton.ChangeYoutubeState(objYoutubeBrocastState.strToken, objYoutubeBrocastState.strBID, objYoutubeBrocastState.strSID, eNowDeviceState);
                            }
                        }

                        objMainDeviceInfoViewModel = null;
                    }
                    #endregion

                    #region dashboard frame
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 20");
                    // The dashboard refresh runs for every event, regardless of device or state.
                    CRecMain.Singleton.RefreshDashBoardWindow(false);
                    #endregion

                    #region (preview and record/stream) re-calculate screen size & location
                    // bIsDeviceInWorking is reused by the audio mixer instance section near the
                    // end. The layout work below runs for any device, main or not, on its move
                    // from idle into preview or streaming.
                    bool bIsDeviceInWorking = ((DeviceState.PREVIEW_STATE == eNowDeviceState) || (DeviceState.IGTV_STREAMMING == eNowDeviceState));
                    if (bIsDeviceInWorking && (DeviceState.GRAPH_IDLE_STATE == ePreDeviceState))
                    {
                        // The preview area is recalculated unless the EVR window is in full-screen
                        // mode or the event comes from the DTA device, whose name is compared
                        // case-insensitively.
                        if ((CRecMain.Singleton.vmCapturePage != null) && (CRecMain.Singleton.vmCapturePage.EVRWindow != null) &&
                            (CRecMain.Singleton.vmEVRWindow.eUiMode != UI_MODE.FULLSCREEN) &&
                            !strDisplayName.Equals(ControllayerConstance.DTA_DISPLAYNAME, StringComparison.InvariantCultureIgnoreCase))
                        {
                            CRecMain.Singleton.vmCapturePage.EVRWindow.CalculatePreviewScreenSizeLocation(true);
                        }

                        #region PIP ON
                        if (CRecMain.Singleton.SupportPIP && strDisplayName.Contains(ELF_DEVICE_ID))
                        {
                            VIEWMODELS.VIEWMODEL.DeviceInfoViewModel objPIPDevInfoViewModel = CRecMain.Singleton.DeviceManager.GetPIPDevInfoViewModel();
                            ScenesTemplateREC4 vmSceneTemplateManager = null;
                            if (CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager != null)
                            {
                                vmSceneTemplateManager = CRecMain.Singleton.vmSceneSourceViewModel.ListViewSceneTemplateManager.GetSceneTemplate();
                            }

                            if ((null != vmSceneTemplateManager) && (null != objPIPDevInfoViewModel))
                            {
                                // nRecAirMultiAir 0 selects the last record resolution for the
                                // scene template; any other value, for example 2, selects the last
                                // air resolution.
                                if (0 == objPIPDevInfoViewModel.nRecAirMultiAir)
                                {
                                    vmSceneTemplateManager.STLastResolution = objPIPDevInfoViewModel.strLastResolution;
                                }
                                else
                                {
                                    vmSceneTemplateManager.STLastResolution = objPIPDevInfoViewModel.strLastAirResolution;
                                }
                            }
                        }
                        #endregion

                        // The order matters: sizes and positions are recomputed first, the
                        // container is repainted, then each MDI child updates against the new
                        // layout, and in PIP mode the PIP order list is reset last.
                        CRecMain.Singleton.RefreshMDISizeLocation(true);    // Main always in PIP / Main always occupy one MDI Child
                        CRecMain.Singleton.ForceUpdateContainer();          // Repaint

                        foreach (MdiChild mdiChild in CRecMain.Singleton.ManagerPIP.GetMdiContainer().Children)
                        {
                            mdiChild.UpdateMdiChild();
                        }

                        if (CRecMain.Singleton.SupportPIP)
                        {
                            CRecMain.Singleton.ManagerPIP.ResetPIPOrderList();
                        }
                    }
                    #endregion
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 21");

                    #region refresh MDI video display status
                    // This runs for every event, so each MDI child's video display follows the
                    // latest graph states.
                    CRecMain.Singleton.ManagerPIP.RefreshAllMdiChildVideo();
                    #endregion

                    #region refresh UI status
                    // A full refresh always runs first; the switch below then adds targeted
                    // record, stream or export refreshes for the current state.
                    CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_ALL, true, true);
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 22");

                    switch (eNowDeviceState) // refresh record/stream status
                    {
                        case DeviceState.RECORD_GRAPH_BUILD:
                            // In full-screen or simple mode one call with both flags true is made.
                            // Otherwise the refresh is split in two. The first call passes false
                            // for the first flag. The second, made through InvokeIfNecessary,
                            // passes false for the second flag and runs only while btnRecord is
                            // not checked.
                            if ((UI_MODE.FULLSCREEN == CRecMain.Singleton.UiMode) || (UI_MODE.SIMPLE == CRecMain.Singleton.UiMode))
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, true);
                            }
                            else
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, false, true);
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    if (false == btnRecord.IsChecked.Value)
                                    {
                                        CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, false);
                                    }
                                });
                            }

                            break;

                        case DeviceState.STREMER_GRAPH_BUILD:
                            // This uses the same split as the record case, keyed on btnStream
                            // instead of btnRecord.
                            if ((UI_MODE.FULLSCREEN == CRecMain.Singleton.UiMode) || (UI_MODE.SIMPLE == CRecMain.Singleton.UiMode))
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                            }
                            else
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, false, true);
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    if (false == btnStream.IsChecked.Value)
                                    {
                                        CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, false);
                                    }
                                });
                            }

                            break;

                        case DeviceState.IGTV_SAVING:
                            // The export refresh runs only when saving starts from preview or from
                            // a finished save. IGTV_EXPORTING has no case in this switch, so it
                            // falls to default and refreshes record, stream and export.
                            if ((DeviceState.IGTV_SAVE_FINISHED == ePreDeviceState) || (DeviceState.PREVIEW_STATE == ePreDeviceState))
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, true, false);
                                });
                            }

                            break;

                        case DeviceState.IGTV_SAVE_FINISHED:
                            // Only the IGTV_SAVING to IGTV_SAVE_FINISHED transition refreshes
                            // export here; reaching IGTV_SAVE_FINISHED from any other state gets
                            // only the full refresh.
                            if (DeviceState.IGTV_SAVING == ePreDeviceState)
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);
                                CRecMain.Singleton.InvokeIfNecessary(true, () =>
                                {
                                    CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, true, false);
                                });
                            }

                            break;

                        case DeviceState.GRAPH_IDLE_STATE: // stop record / stream panel
                            // Only an idle-to-idle event resets the record, stream and export
                            // panels here; a device entering idle from another state gets only the
                            // full refresh above.
                            if (DeviceState.GRAPH_IDLE_STATE == ePreDeviceState)
                            {
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, true);
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                                CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);
                            }

                            break;

                        default: // exception
                            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_RECORD, true, true);
                            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_STREAM, true, true);
                            CRecMain.Singleton.RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_EXPORT, false, true);

                            break;
                    }
                    #endregion

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 23");

                    #region record video & stream & export control
                    // Only Main
                    if (!String.IsNullOrEmpty(strFocusDisplayName) && (String.Compare(strDisplayName, strFocusDisplayName) == 0))
                    {
                        // For the main device, any non-idle state hides the waiting message and
                        // enables the function buttons on both the page and the EVR window. The ST
                        // checkbox is enabled for every main-device state, idle included.
                        if (DeviceState.GRAPH_IDLE_STATE != eNowDeviceState)
                        {
                            CRecMain.Singleton.HideWaitingMessage();
                            CRecMain.Singleton.vmCapturePage.EnableFuncButtons = true;
                            CRecMain.Singleton.vmEVRWindow.EnableFuncButtons = true;
                        }
                        CRecMain.Singleton.vmCapturePage.EnableSTCheckBox = true;
                    }
                    #endregion

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 24");
                    // With PIP off and no main device, a non-idle event only logs the device
                    // manager's previous device name.
                    if (String.IsNullOrWhiteSpace(strFocusDisplayName) && (DeviceState.GRAPH_IDLE_STATE != eNowDeviceState) && !CRecMain.Singleton.SupportPIP)
                    {
                        string strPreviousDevice = CRecMain.Singleton.DeviceManager.PreDevDisplayName;
                        CAVerDebug.Log("[TestFps2] strPreviousDevice = {0}", strPreviousDevice);
                    }

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 25");

                    // For the ELF device, the merge flags follow its state: true while running,
                    // false for GRAPH_IDLE_STATE or STATE_NA. Unlike the merge section above, this
                    // can turn merging off. Events from all other devices call AutoSyncAverDevices
                    // instead.
                    if (devObjFromEvent.strDisplayName.Contains(ELF_DEVICE_ID))
                    {
                        bool bCanMergeInitValue = ((DeviceState.GRAPH_IDLE_STATE == eNowDeviceState) || (DeviceState.STATE_NA == eNowDeviceState)) ? false : true;
                        if (null != CRecMain.Singleton.webObject)
                        {
                            CRecMain.Singleton.webObject.bCanMergeInitValue = bCanMergeInitValue;
                            CRecMain.Singleton.webObject.UpdateAllIsReadyValue(bCanMergeInitValue);
                            Controllayer.CControllayer.Singleton.DtvControll.m_bCanMergeInitValue = bCanMergeInitValue;
                            Controllayer.CControllayer.Singleton.DtvControll.SetAllScreenNodeMergeValue(bCanMergeInitValue);
                        }
                    }
                    else
                    {
                        Controllayer.CControllayer.Singleton.AutoSyncAverDevices();
                    }

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 26");

                    // set pip audio callback just after add audio renderer
                    bool isPIPDevice = Convert.ToBoolean(Controllayer.CControllayer.Singleton.FeatureParser.GetDeviceInfo<int>(strDisplayName, Controllayer.CDeviceFeatureParser.DeviceFeature.SUPPORT_PIP));
                    if ((isPIPDevice) && (DeviceState.STATE_NA != eNowDeviceState))
                    {
                        // Each qualifying event starts its own background thread, which waits 1000
                        // ms and then turns the PIP audio callback off and on again. As a
                        // background thread it does not keep the process alive, and several events
                        // in a row produce several overlapping resets.
                        new Thread(new ParameterizedThreadStart((o) =>
                        {
                            Thread.Sleep(1000);
                            Controllayer.CControllayer.Singleton.SetPIPAudioCallback(false);
                            Controllayer.CControllayer.Singleton.SetPIPAudioCallback(true);
                        })) { IsBackground = true }.Start();
                    }

                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 27");
                    if ((null == devObjFromEvent) || (!String.IsNullOrEmpty(strFocusDisplayName) && String.Compare(devObjFromEvent.strDisplayName, strFocusDisplayName) == 0))
                    {
                        #region workflow dependency on main device intialized pattern
                        // The wizard is enabled only while the main device is previewing or
                        // streaming; every other main-device state disables it.
                        switch (eNowDeviceState)
                        {
                            case DeviceState.PREVIEW_STATE: // enable video props & preview control
                            case DeviceState.IGTV_STREAMMING:
                                CRecMain.Singleton.SetIsEnabledWizard(true);
                                break;

                            default:
                                CRecMain.Singleton.SetIsEnabledWizard(false);
                                break;
                        }
                        #endregion
                    }
                    InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady 28");

                    #region Get PIP audio instance again
                    if ((null == devObjFromEvent) || (!String.IsNullOrEmpty(strFocusDisplayName) && String.Compare(devObjFromEvent.strDisplayName, strFocusDisplayName) == 0))
                    {
                        // The scene tab is enabled for every main-device event. The PIP audio
                        // mixer instance is fetched into a zero-initialised pointer, only while
                        // the main device is working, and passed on only if the call leaves it
                        // non-zero.
                        EnableSceneTab(true);

                        if (bIsDeviceInWorking)
                        {
                            IntPtr intPtrGraphMilAudioMixr = IntPtr.Zero;
                            Controllayer.CControllayer.Singleton.GetPipAudioMixrInstance(ref intPtrGraphMilAudioMixr);
                            if (IntPtr.Zero != intPtrGraphMilAudioMixr)
                            {
                                Controllayer.CControllayer.Singleton.UpdatePipAudioMixrInstance(intPtrGraphMilAudioMixr);
                            }
                        }

                        // enable preview control (volumeslider)
                        new Thread(new ParameterizedThreadStart((o) =>
                        {
                            // The circle is enabled again 500 ms later from a background thread,
                            // after the work above, so main-device events call
                            // SetIsEnabledCircle(true) twice.
                            Thread.Sleep(500);
                            CRecMain.Singleton.SetIsEnabledCircle(true);
                        })) { IsBackground = true }.Start();

                        InfoTracker.CAVerDebug.Log("[TestPage2] OnGraphIsReady -");
                    }
                    #endregion

                    // pipMode is switch
                    if (!CRecMain.Singleton.SupportPIP && (!String.IsNullOrEmpty(strFocusDisplayName) && String.Compare(devObjFromEvent.strDisplayName, strFocusDisplayName) == 0))
                    {
                        // video properties start from Main Device
                        if ((DeviceState.PREVIEW_STATE != eNowDeviceState) && (DeviceState.IGTV_STREAMMING != eNowDeviceState))
                        {
                            // With PIP off, audio input selection for the main device is enabled
                            // only in preview or streaming and disabled for every other state.
                            CRecMain.Singleton.vmAudioMixer.EnableAudioInputSelection(false);
                        }
                        else
                        {
                            CRecMain.Singleton.vmAudioMixer.EnableAudioInputSelection(true);
                        }
                    }

                    #region debug for preview, record, stream change
                    // This closing log records the transition for every event, whichever branches
                    // ran.
                    InfoTracker.CAVerDebug.Log("ePreDeviceState = {0}, eNowDeviceState = {1}", ePreDeviceState, eNowDeviceState);
                    InfoTracker.CAVerDebug.Log("-");
                    InfoTracker.CAVerDebug.Log("[Robin ] OnGraphIsReady - dev = {0}", devObjFromEvent.strDisplayName);
                    #endregion
                }

                #endregion
            }
        }
    }
