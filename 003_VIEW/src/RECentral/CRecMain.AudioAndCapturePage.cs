/*
 * Helpers for the main window class's capture page and audio handling. They check export disk
 * space and offer a folder-change dialog, show streaming login errors built from string resources,
 * run work on the WPF dispatcher, and push audio-device settings to the control layer. Most audio
 * setters get a task queue from GetTaskQueue and enqueue a lambda that calls
 * CControllayer.Singleton, so the caller returns before the device is touched.
 * UnloadForCapturePage and LoadForCapturePage bracket a page switch: unload blanks overlays,
 * deactivates devices and stops external audio, and load reactivates devices, rebuilds MDI
 * children, refreshes imported configuration and restarts external audio. UI state is changed
 * through InvokeIfNecessary, either synchronously or queued on the dispatcher.
 */
using System;
using DorteRo;
using Controllayer;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading;
using DorteRo.UTIL;
using RECentral;
using VIEWMODELS.VIEWMODEL;
using MODEL;
using RECentral.REGISTRY;
using System.Windows.Interop;
using VIEW.MESSAGE;
using HCControlLibrary;
using InfoTracker;
using System.Windows.Automation.Peers;
using VIEW.WINDOW;
using System.Xml.Linq;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Returns true when the export must not go ahead (unsupported sender, dialog cancelled,
        /// invalid path). Returns false when the current or newly chosen export path has enough
        /// room.
        /// </summary>
        public bool ExportWithNoEnoughSpace(object sender)
        {
            Point pointRightPathButton = new Point(0, 0);
            // Only a button or check box can anchor the popup; any other sender blocks the export
            // without checking space at all.
            if (!(sender is HCButton) && !(sender is HCCheckBox))
            {
                return true;
            }

            DeviceInfoViewModel dvModel = Singleton.DeviceManager.GetMainDevInfoViewModel();
            //判斷輸出檔案路徑剩餘空間是否夠長
            UInt64 nExportTimeSpace = dvModel.GetExportSpace();
            // CheckSpaceIsEnough compares free space at the export path with the byte count from
            // GetExportSpace; when it is enough, the export proceeds with no dialog.
            if (CheckSpaceIsEnough(dvModel.ExportPath, nExportTimeSpace))
            {
                return false;
            }

            // The anchor is the control's top-left corner on screen, converted back from device
            // pixels with DpiTransfer and shifted right by half the control width plus 49. For a
            // button at x 400 that is 100 wide, X becomes 400 + 50 + 49 = 499.
            if (sender is HCButton)
            {
                pointRightPathButton = (sender as HCButton).PointToScreen(new Point(0, 0));
                pointRightPathButton.X = DpiTransfer.RevertToX(pointRightPathButton.X, Application.Current.MainWindow);
                pointRightPathButton.Y = DpiTransfer.RevertToY(pointRightPathButton.Y, Application.Current.MainWindow);
                pointRightPathButton.X = pointRightPathButton.X + ((HCButton)sender).ActualWidth / 2 + 49;
            }
            else if (sender is HCCheckBox)
            {
                pointRightPathButton = (sender as HCCheckBox).PointToScreen(new Point(0, 0));
                // The check box is converted against the capture page's EVR window, while the
                // button uses the main window.
                pointRightPathButton.X = DpiTransfer.RevertToX(pointRightPathButton.X, Singleton.vmCapturePage.EVRWindow);
                pointRightPathButton.Y = DpiTransfer.RevertToY(pointRightPathButton.Y, Singleton.vmCapturePage.EVRWindow);
                pointRightPathButton.X = pointRightPathButton.X + ((HCCheckBox)sender).ActualWidth / 2 + 49;
            }

            ChangeFolderWarningMessage MessagePopupWindow = new ChangeFolderWarningMessage(true, true);
            MessagePopupWindow.Owner = Application.Current.MainWindow;
            // Subtracting the popup's size places its bottom-right corner at the anchor point.
            MessagePopupWindow.Left = pointRightPathButton.X - MessagePopupWindow.ActualWidth;
            MessagePopupWindow.Top = pointRightPathButton.Y - MessagePopupWindow.ActualHeight;
            //更新提示文字
            MessagePopupWindow.ViewModel.strHeader = String.Format("儲存空間已滿，需要{0}GB的空間。", (Convert.ToDouble(nExportTimeSpace) / Convert.ToDouble(1024 * 1024 * 1024)).ToString("F"));
            // The header above gives the needed size in GiB with two decimals, for example
            // 5368709120 / 1073741824 formats as "5.00". SpaceNeed hands the raw byte count to the
            // dialog.
            MessagePopupWindow.ViewModel.SpaceNeed = nExportTimeSpace;
            // The current export path is the only entry offered and is preselected in the dialog's
            // path list.
            ComboBoxItemString pathsItem = new ComboBoxItemString(dvModel.ExportPath);
            MessagePopupWindow.ViewModel.Paths.Add(pathsItem);
            MessagePopupWindow.ViewModel.cbbxPathItem = pathsItem;

            // ShowDialog blocks until the popup closes; a null or false result counts as cancel
            // and blocks the export.
            Nullable<bool> Result = MessagePopupWindow.ShowDialog();

            if (Result == null || Result == false)
            {
                return true;
            }

            string pathSelected = MessagePopupWindow.ViewModel.strSelectedPath;

            // A valid path with enough room becomes the device's export path. A valid path that is
            // still too small reopens the dialog through recursion, so the user is asked again
            // until a large enough path is picked or the dialog is cancelled.
            if (CheckPathValid(pathSelected))
            {
                if (CheckSpaceIsEnough(pathSelected, nExportTimeSpace))
                {
                    dvModel.ExportPath = pathSelected;
                    return false;
                }
                else
                {
                    return ExportWithNoEnoughSpace(sender);
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Queued with InvokeIfNecessary(false), so the call returns at once and the modal error
        /// box appears later on the UI thread. ERROR_REQUEST on the two stream-key services gets
        /// the invalid-stream-key title and on other services the login-error title. An unmatched
        /// error leaves the title unset.
        /// </summary>
        public void ShowStreamErrorMessage(STREAM_SERVICE eService, StreamLoginViewModel.LOGIN_ERROR eError)
        {
            Singleton.InvokeIfNecessary(false, () =>
            {
                MessageWindow ShowMessage = new MessageWindow(MessageWindow.MessageType.ERROR);
                ShowMessage.Owner = Application.Current.MainWindow;
                switch (eError)
                {
                    case StreamLoginViewModel.LOGIN_ERROR.ERROR_AUTHENTICATION:
                        ShowMessage.SetTitle(Application.Current.TryFindResource("LAB_AUTHENTICATE_FAIL") as string);
                        break;
                    case StreamLoginViewModel.LOGIN_ERROR.ERROR_ACCOUNT:
                        ShowMessage.SetTitle(Application.Current.TryFindResource("LAB_TITLE_ACCOUNT_FAIL") as string);
                        break;
                    case StreamLoginViewModel.LOGIN_ERROR.ERROR_ACCESS_RIGHT:
                        ShowMessage.SetTitle(Application.Current.TryFindResource("LAB_UNABLE_LIVE_STREAMING") as string);
                        break;
                    case StreamLoginViewModel.LOGIN_ERROR.ERROR_REQUEST:
                        if (STREAM_SERVICE.PLATFORM_ENUM_TWITCH == eService ||
                                 STREAM_SERVICE.PLATFORM_ENUM_HIGHPEAKSUPPORT == eService)
                        {
                            ShowMessage.SetTitle(Application.Current.TryFindResource("LAB_INVALID_STREAMKEY") as string);
                        }
                        else
                        {
                            ShowMessage.SetTitle(Application.Current.TryFindResource("LAB_LOGIN_ERROR") as string);
                        }
                        break;
                    default:
                        break;
                }
                ShowMessage.SetMessageContent(GetStreamErrorMessage(eService, eError), "");
                ShowMessage.SetBtn(MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_OK") as string, "", "");
                ShowMessage.ShowDialogEx();
            });
        }

        /// <summary>
        /// Maps an error and service to the body text. Combinations not listed, such as
        /// ERROR_ACCESS_RIGHT for a service other than the two handled, return an empty string.
        /// Two-part messages join two resources with a newline.
        /// </summary>
        public string GetStreamErrorMessage(STREAM_SERVICE eService, StreamLoginViewModel.LOGIN_ERROR eError)
        {
            string strErrorMessage = string.Empty;
            switch (eError)
            {
                case StreamLoginViewModel.LOGIN_ERROR.ERROR_AUTHENTICATION:
                    strErrorMessage = Application.Current.TryFindResource("LAB_MSG_AUTHENTICATE_FAIL") as string;
                    break;

                case StreamLoginViewModel.LOGIN_ERROR.ERROR_ACCOUNT:
                    strErrorMessage = Application.Current.TryFindResource("LAB_MSG_ACCOUNT_FAIL") as string;
                    break;

                case StreamLoginViewModel.LOGIN_ERROR.ERROR_ACCESS_RIGHT:
                    switch (eService)
                    {
                        case STREAM_SERVICE.PLATFORM_ENUM_YOUTUBE:
                            strErrorMessage = string.Format("{0}\n{1}", Application.Current.TryFindResource("LAB_YOUTUBE_STREAM_ENABLE") as string, Application.Current.TryFindResource("LAB_YOUTUBE_ENABLE_PATH") as string);
                            break;

                        case STREAM_SERVICE.PLATFORM_ENUM_SMASHCAST:
                            strErrorMessage = string.Format("{0}\n{1}", Application.Current.TryFindResource("LAB_SMASHCAST_STREAM_ENABLE") as string, Application.Current.TryFindResource("LAB_SMASHCAST_ENABLE_PATH") as string);
                            break;
                    }
                    break;

                case StreamLoginViewModel.LOGIN_ERROR.ERROR_REQUEST:
                    switch (eService)
                    {
                        case STREAM_SERVICE.PLATFORM_ENUM_TWITCH:
                        case STREAM_SERVICE.PLATFORM_ENUM_HIGHPEAKSUPPORT:
                            strErrorMessage = Application.Current.TryFindResource("LAB_MSG_INVALID_STREAMKEY") as string;
                            break;

                        case STREAM_SERVICE.PLATFORM_ENUM_NICONICO:
                            strErrorMessage = string.Format("{0}\n{1}", Application.Current.TryFindResource("LAB_NICONICO_CREATE_CHANNEL") as string, Application.Current.TryFindResource("LAB_NICONICO_CREATE_PATH") as string);
                            break;

                        default:
                            strErrorMessage = Application.Current.TryFindResource("LAB_MSG_LOGIN_ERROR") as string;
                            break;
                    }
                    break;
            }

            return strErrorMessage;
        }

        /// <summary>
        /// The resource is read synchronously on the UI thread, so strResult is filled before the
        /// return. A missing key yields null from the "as string" cast rather than an empty string;
        /// an exception during the call returns an empty string.
        /// </summary>
        public string GetResource(string strKey)
        {
            try
            {
                string strResult = "";

                Singleton.InvokeIfNecessary(true, () =>
                {
                    strResult = Application.Current.TryFindResource(strKey) as string;
                });

                return strResult;
            }
            catch (Exception ex)
            {
            }

            return "";
        }

        /// <summary>
        /// With bIsImmediately true, the action has finished when this returns: it runs directly on
        /// the dispatcher thread, or otherwise through a blocking Dispatcher.Invoke. With false,
        /// the action is always queued with BeginInvoke and may run after this returns, even when
        /// called from the UI thread.
        /// </summary>
        public void InvokeIfNecessary(bool bIsImmediately, System.Action action)
        {
            if (bIsImmediately)
            {
                if (Thread.CurrentThread != Application.Current.Dispatcher.Thread)
                {
                    Application.Current.Dispatcher.Invoke(action);
                }
                else
                {
                    action();
                }
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// The analytics header fields are gathered on a background thread, so the registry and
        /// reflection reads don't block the caller and the thread won't keep the process alive at
        /// exit. Header init runs before the user-info event is sent.
        /// </summary>
        public void GoogleAnalyzeHeaderInit()
        {
            Thread thread = new Thread((o) =>
            {
                // Language comes from the saved culture setting, country from the OS region's
                // English name, the id from the CLIENTID registry value and the version from the
                // executing assembly.
                string culture = REGISTRY.CRegistryManager.Singleton.RegSettingPage.GetCultureInfo().strCulture;
                RegionInfo region = RegionInfo.CurrentRegion;
                string strountry = region.EnglishName;
                string strUniqueID = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.CLIENTID, REG_ACCESS_RIGHT.INDEPENDENT);
                string appVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

                CControllayer.Singleton.Ga4Controller.GoogleAnalyzeHeaderInit(strUniqueID, appVersion, culture, strountry, Singleton.vmSettingPage.bAgreeImprovement);
                CControllayer.Singleton.Ga4Controller.SendGaUserInfoEvent(culture);
            });

            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Work goes on the device's queue from GetTaskQueue. bCreate true creates the audio
        /// device; false starts the PIP blank for that display name instead.
        /// </summary>
        public void ControlAudioDevice(bool bCreate, string strDisplayName, string strDeviceName)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                if (bCreate)
                {
                    CControllayer.Singleton.CreateAudioDevice(strDisplayName, strDeviceName);
                }
                else
                {
                    CControllayer.Singleton.StartPIPBlank(strDisplayName);
                }
            });
        }

        /// <summary>
        /// Turning hit-testing on is queued behind work already in m_taskQue, so the list becomes
        /// clickable only after earlier queued tasks. Turning it off is applied at once and
        /// synchronously on the UI thread. Both paths log and swallow exceptions.
        /// </summary>
        public void SingleListHitTestControl(bool bIsHitTestVisible)
        {
            if (m_taskQue == null)
            {
                CAVerDebug.Log("SingleListHitTestControl fail, m_taskQue = null");
                return;
            }

            if (bIsHitTestVisible)
            {
                m_taskQue.AddTask(o =>
                {
                    try
                    {
                        Singleton.InvokeIfNecessary(true, () =>
                        {
                            vmSceneSourceViewModel.bSingleListHitTestVisible = bIsHitTestVisible;
                        });
                    }
                    catch (Exception e)
                    {
                        CAVerDebug.Log("error: " + e.Message);
                    }
                });
            }
            else
            {
                try
                {
                    Singleton.InvokeIfNecessary(true, () =>
                    {
                        vmSceneSourceViewModel.bSingleListHitTestVisible = bIsHitTestVisible;
                    });
                }
                catch (Exception e)
                {
                    CAVerDebug.Log("error: " + e.Message);
                }
            }
        }

        /// <summary>
        /// All five audio settings are pushed in one queued task, in this order. Latency goes
        /// through Convert.ToUInt32, which throws OverflowException inside the task for a negative
        /// value.
        /// </summary>
        public void RefreshAudioDevice(string strDisplayName, int nCallbackVol, int nVolume, int nLatency, bool bSaveMp3, bool bMute)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetAudioCallbackVol(strDisplayName, nCallbackVol);
                CControllayer.Singleton.SetWaveEffectVolume(strDisplayName, nVolume);
                CControllayer.Singleton.SetAudioDelayTime(strDisplayName, Convert.ToUInt32(nLatency));
                CControllayer.Singleton.SetAudioSaveMp3(strDisplayName, bSaveMp3);
                CControllayer.Singleton.SetWaveEffectMute(strDisplayName, bMute);
            });
        }

        /// <summary>
        /// Each single-setting method from here enqueues one control-layer call on the queue that
        /// GetTaskQueue picks for that display name.
        /// </summary>
        public void SetWaveEffectVolume(string strDisplayName, int nVol)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetWaveEffectVolume(strDisplayName, nVol);
            });
        }

        /// <summary>
        /// nLatency must be zero or positive, since Convert.ToUInt32 throws inside the queued task
        /// for negatives.
        /// </summary>
        public void SetAudioDelayTime(string strDisplayName, int nLatency)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetAudioDelayTime(strDisplayName, Convert.ToUInt32(nLatency));
            });
        }

        public void SetAudioSaveMp3(string strDisplayName, bool SaveMp3)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetAudioSaveMp3(strDisplayName, SaveMp3);
            });
        }

        public void SetWaveEffectMute(string strDisplayName, bool bMute)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetWaveEffectMute(strDisplayName, bMute);
            });
        }

        public void SetAudioMixerMode(string strDisplayName, MIXEROUTPUTTYPE eMode, bool bEnable)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.EnableOutputToMixer(strDisplayName, eMode, bEnable);
            });
        }

        /// <summary>
        /// This is the same call as the first step of RefreshAudioDevice, made on its own.
        /// </summary>
        public void SetAudioMixerCallbackVol(string strDisplayName, int nVol)
        {
            var queue = GetTaskQueue(strDisplayName);
            queue.AddTask(o =>
            {
                CControllayer.Singleton.SetAudioCallbackVol(strDisplayName, nVol);
            });
        }

        /// <summary>
        /// Unlike the per-device setters, this always uses the shared m_taskQue and returns without
        /// queuing when it is null. The command and payload reach SetCommand unchanged.
        /// </summary>
        public void SetAudioMixerInput(CTRL_CMD eCommand, object objAudioInput)
        {
            if (m_taskQue == null)
            {
                CAVerDebug.Log("SetAudioMixerCallbackVol fail, m_taskQue = null");
                return;
            }

            m_taskQue.AddTask(o =>
            {
                CControllayer.Singleton.SetCommand(eCommand, objAudioInput);
            });
        }

        /// <summary>
        /// Falls back to a RECentral folder under the user's Videos folder when the SAVE_FOLDER
        /// registry value is null or empty; otherwise the stored value is returned as is.
        /// </summary>
        public string GetSavedPath()
        {
            string defSavePath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\RECentral";
            string savePath = CRegistryConfig.Singleton.Read<String>(REG_CONFIG.SAVE_FOLDER, REG_ACCESS_RIGHT.INDEPENDENT);
            if (String.IsNullOrEmpty(savePath))
            {
                savePath = defSavePath;
            }

            return savePath;
        }

        /// <summary>
        /// Zero means look it up: the recorded video input is read from the device's registry info,
        /// and if none is stored it stays zero and nothing is queued. Only VIDEO_HDMI queues a
        /// reset of the recorded audio input to AUDIO_AUTOMATIC. Returns false only for a null name
        /// or a missing m_taskQue, and true otherwise, whether or not a task was queued.
        /// </summary>
        public bool ResetDeviceAudioByVideoInput(string strDisplayName, Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT nVideoInput = 0)
        {
            if (strDisplayName == null || m_taskQue == null)
            {
                return false;
            }

            if (nVideoInput == 0)
            {
                object obj = RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.GetRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_VIDEO_INPUT);
                if (obj != null)
                    nVideoInput = (Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT)obj;
            }
            switch (nVideoInput)
            {
                case Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_VIDEO_INPUT.VIDEO_HDMI:
                    {
                        TaskQueue queue = GetTaskQueue(strDisplayName);
                        queue.AddTask((o) =>
                        {
                            // The registry write runs first inside the task, and then the mixer
                            // view model is updated synchronously on the UI thread so it shows the
                            // saved value.
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegDeviceInfo.SaveRegDeviceInfo(strDisplayName, REG_DEVICEINFO_ATTRIBUTE.RECORD_AUDIO_INPUT, Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.AUDIO_AUTOMATIC, "");

                            if (vmAudioMixer != null)
                            {
                                Singleton.InvokeIfNecessary(true, () =>
                                {
                                    //indicate change to 'embedded'
                                    vmAudioMixer.SetAudioMixerInput(strDisplayName, Convert.ToString((int)Controllayer.REGISTRY.CONSTANCES.GARVIDEX_PROFILE_AUDIO_CAPTURE_INPUT.AUDIO_AUTOMATIC));
                                });
                            }
                        });
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns false without rerunning when strDisplayName is already the recorded output
        /// device.
        /// </summary>
        public bool ReStartAudioPreview(string strDisplayName)
        {
            bool fRet = false;
            if (m_strCurrentOutputAudioDevice != null && strDisplayName != null && m_strCurrentOutputAudioDevice.Equals(strDisplayName))
            {
                return false;
            }
            string strName = "";
            // The graph is rerun for the main device in PIP mode and otherwise for the current
            // device. A failure resolving that name falls back to the main device, and finally
            // makes sure the rerun is attempted in every case.
            try
            {
                if (SupportPIP)
                    strName = DeviceManager.GetMainDeviceDisplayName();
                else
                    strName = DeviceManager.GetCurDevInfoViewModel().DeviceDisplayName;
            }
            catch (Exception e)
            {
                strName = DeviceManager.GetMainDeviceDisplayName();
            }
            finally
            {
                fRet = CControllayer.Singleton.ReRunSubAudioPreviewGraph(strName);
            }
            // Only a successful rerun records strDisplayName as the current output, so a failed
            // attempt can be repeated with the same name. The recorded name is the argument, not
            // strName.
            if (fRet == true)
            {
                m_strCurrentOutputAudioDevice = strDisplayName;
            }
            return fRet;
        }

        public void DeleteAllPipOverlayViewModel()
        {
            if (ManagerPIP != null && ManagerPIP.MDIManager != null)
            {
                // Does nothing when the PIP manager or its MDI manager is missing.
                ManagerPIP.MDIManager.DeleteAllPipOverlayViewModel();
            }
        }

        /// <summary>
        /// Teardown order for leaving the capture page: UI helpers off, PIP overlays hidden and
        /// blanked, the current device deactivated, external audio stopped, then flags reset.
        /// ChangePage is raised only in PIP mode but cleared at the end in every case.
        /// </summary>
        public void UnloadForCapturePage()
        {
            SimplyFunctionSupport(false);
            PinTopmostSupport(false);
            IntroductionSupport(false);

            if (Singleton.SupportPIP)
            {
                Singleton.ChangePage = true;

                if (ManagerPIP != null)
                {
                    if (ManagerPIP.MDIManager != null
                        && ManagerPIP.MDIManager.ExistOverlayComponents != null)
                    {
                        // MDI child windows are hidden before their overlays are blanked.
                        ManagerPIP.MDIManager.ShowAllMdiChildWindow(false);

                        bool bLocked = false;
                        try
                        {
                            // The overlay dictionary is enumerated under
                            // m_objOverlayComponentlocker. The ref bLocked form lets finally
                            // release the lock only when it was actually taken.
                            Monitor.Enter(ManagerPIP.MDIManager.m_objOverlayComponentlocker, ref bLocked);
                            foreach (var pair in ManagerPIP.MDIManager.ExistOverlayComponents)
                            {
                                CPIPOverlayViewModel objPipOverlayViewModel = null;

                                ManagerPIP.MDIManager.ExistOverlayComponents.TryGetValue(pair.Key, out objPipOverlayViewModel);
                                if (objPipOverlayViewModel != null)
                                {
                                    DeviceInfoViewModel objInfoPIP = DeviceManager.GetDevInfoViewModel(objPipOverlayViewModel.DeviceDisplayName);
                                    if (objInfoPIP != null)
                                    {
                                        objInfoPIP.bForceRefreshEventHandler = true;
                                    }
                                    // StartBlank runs for every overlay in the dictionary; entries
                                    // whose value is null are skipped.
                                    objPipOverlayViewModel.StartBlank();
                                }
                            }
                        }
                        finally
                        {
                            if (bLocked) { Monitor.Exit(ManagerPIP.MDIManager.m_objOverlayComponentlocker); }
                        }
                    }
                }
            }
            
            DeviceInfoViewModel objCurDev = DeviceManager.GetCurDevInfoViewModel();
            if (objCurDev != null)
            {
                objCurDev.bForceRefreshEventHandler = true;
            }

            // Deactivation comes after bForceRefreshEventHandler has been set on the overlay
            // devices and the current device.
            DeviceManager.UnActiveDevice();

            if (Singleton.vmAudioMixer != null)
            {
                // This runs synchronously on the UI thread, so external devices are stopped before
                // the flags below are reset.
                Singleton.InvokeIfNecessary(true, () =>
                {
                    Singleton.vmAudioMixer.StopExternalDeviceForPageChanged();
                });
            }
            
            HideWaitingMessage();
            LiveEditIsRingBuffer = false;
            StartSaveThumbnailThread = THUMBNAIL_THREAD_MODE.STOP;
            // TIME_GUILD is normalised: a missing or negative stored value is rewritten as 0, and
            // zero or positive values are left alone.
            Int32? nCountDown = CRegistryConfig.Singleton.Read<Int32?>(REG_CONFIG.TIME_GUILD, REG_ACCESS_RIGHT.INDEPENDENT);
            if (null == nCountDown
                || nCountDown < 0)
            {
                CRegistryConfig.Singleton.Write(REG_CONFIG.TIME_GUILD, 0, REG_ACCESS_RIGHT.INDEPENDENT);
            }

            Singleton.ChangePage = false;
        }

        /// <summary>
        /// bIsImportInitCompleted stays false while the PIP device's record, stream-profile and
        /// stream-quality lists reload. finally sets it back to true even when a step throws, after
        /// logging.
        /// </summary>
        public void UpdatePipBecauseImportConfig()
        {
            try
            {
                DeviceInfoViewModel pipDeviceInfoViewModel = Singleton.DeviceManager.GetPIPDevInfoViewModel();
                if (pipDeviceInfoViewModel != null)
                {
                    try
                    {
                        pipDeviceInfoViewModel.bIsImportInitCompleted = false;
                        pipDeviceInfoViewModel.RefreshRecordProfile(-1, true);
                        pipDeviceInfoViewModel.vmStreamProfile.UpdateStreamProfileList(pipDeviceInfoViewModel.DeviceDisplayName);
                        pipDeviceInfoViewModel.RefreshStreamQualityProfile(true);
                        pipDeviceInfoViewModel.bIsImportInitCompleted = true;
                    }
                    catch (Exception ex)
                    {
                        CAVerDebug.Log(ex.Message);
                    }
                    finally
                    {
                        pipDeviceInfoViewModel.bIsImportInitCompleted = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs the same refresh as UpdatePipBecauseImportConfig for every device in the list; a
        /// failure on one device is logged and the loop moves on to the next.
        /// </summary>
        public void UpdateMainDeviceBecauseImportConfig()
        {
            try
            {
                List<DeviceInfoViewModel> lstDeviceInfoViewModel = Singleton.DeviceManager.GetListDevInfoViewModel();
                if (lstDeviceInfoViewModel != null)
                {
                    foreach (DeviceInfoViewModel item in lstDeviceInfoViewModel)
                    {
                        try
                        {
                            if (item != null)
                            {
                                item.bIsImportInitCompleted = false;
                                item.RefreshRecordProfile(-1, true);
                                item.vmStreamProfile.UpdateStreamProfileList(item.DeviceDisplayName);
                                item.RefreshStreamQualityProfile(true);
                                item.bIsImportInitCompleted = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            CAVerDebug.Log(ex.Message);
                        }
                        finally
                        {
                            item.bIsImportInitCompleted = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The live-editing and instant-highlight flags are read before the page switch, so their
        /// values at entry can be written back two seconds later on a separate thread.
        /// </summary>
        public void LoadForCapturePage()
        {
            bool bEnableLiveEditing = false;
            bool bEnableInstantHightlight = false;

            if (Singleton.DeviceManager != null && Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
            {
                bEnableInstantHightlight = Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight;
                bEnableLiveEditing = Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing;
                if (bEnableLiveEditing || bEnableInstantHightlight)
                {
                    Singleton.DeviceManager.GetMainDevInfoViewModel().SwitchPageForLiveEditing();
                }
            }

            RefreshUIStatus(REFRESH_UI_ACTION.REFRESH_DEVICE_STATE, true, true);

            SimplyFunctionSupport(true);
            PinTopmostSupport(true);
            IntroductionSupport(true);

            if (vmCapturePage != null)
            {
                vmCapturePage.RefreshHwTemperatureList();
            }

            if (vmCMacroVisionHDCPManager != null)
            {
                vmCMacroVisionHDCPManager.RefreshHDCPList();
            }
            Singleton.vmEndingTail.RefreshEndingTailProfile(true);

            // Devices are activated, MDI children rebuilt and DXVA settings updated only when at
            // least one device is IsDorviTecDevice and not a screen capture; the loop stops at the
            // first match.
            List<string> lstDeviceName = Singleton.DeviceManager.GetListDevInfo();
            bool bHasPG = false;
            foreach (var dev in lstDeviceName)
            {
                DeviceInfoViewModel objInfo = Singleton.DeviceManager.GetDevInfoViewModel(dev);
                if (objInfo != null && objInfo.IsDorviTecDevice && !objInfo.IsScreenCapture)
                {
                    bHasPG = true;
                    break;
                }
            }
            if (bHasPG != false)
            {
                CAVerDebug.Log("[TestPage] ActiveDevice +");
                Singleton.DeviceManager.ActiveDevice(true);

                UpdateAllMdi();

                CAVerDebug.Log("[TestPage] ActiveDevice -");

                vmCapturePage.UpdateDxvaSetting();
            }

            try
            {
                // After an import, the mode is updated and both refreshes run: the PIP device
                // first in PIP mode, and the main device list first otherwise.
                if (Singleton.DeviceManager.IsNeedImportRefresh)
                {
                    Singleton.UpdateCurrentMode();
                    if (Singleton.SupportPIP)
                    {
                        Singleton.UpdatePipBecauseImportConfig();
                        Singleton.UpdateMainDeviceBecauseImportConfig();
                    }
                    else
                    {
                        Singleton.UpdateMainDeviceBecauseImportConfig();
                        Singleton.UpdatePipBecauseImportConfig();
                    }
                }
                // External audio is restarted synchronously on the UI thread. Any exception from
                // the import refresh or this restart is swallowed.
                if (Singleton.vmAudioMixer != null)
                {
                    Singleton.InvokeIfNecessary(true, () =>
                    {
                        //外部聲音沒處理page更換
                        Singleton.vmAudioMixer.StartExternalDeviceForPageChagned();
                    });
                }
            }
            catch
            {
            }

            if (Singleton.DeviceManager != null && Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
            {
                // When live editing was on, only it is reapplied and the method returns, so
                // instant highlight is skipped even if it was also on. For example, both flags
                // true at entry gives one thread that sets EnableLiveEditing to true after 2000
                // ms. These threads are not marked as background.
                if (bEnableLiveEditing)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart((o) =>
                    {
                        Thread.Sleep(2000);
                        Singleton.DeviceManager.GetMainDevInfoViewModel().EnableLiveEditing = bEnableLiveEditing;
                    }));
                    thread.Start();
                    return;
                }
            }

            if (Singleton.DeviceManager != null && Singleton.DeviceManager.GetMainDevInfoViewModel() != null)
            {
                if (bEnableInstantHightlight)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart((o) =>
                    {
                        Thread.Sleep(2000);
                        Singleton.DeviceManager.GetMainDevInfoViewModel().EnableInstantHightlight = bEnableInstantHightlight;
                    }));
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// MDI child windows are rebuilt and shown only in PIP mode when the manager exists.
        /// </summary>
        public void UpdateAllMdi()
        {
            if (Singleton.SupportPIP)
            {
                if (ManagerPIP != null && ManagerPIP.MDIManager != null)
                {
                    ManagerPIP.MDIManager.InitAllMdiChild(true);
                    ManagerPIP.MDIManager.ShowAllMdiChildWindow(true);
                }
            }
        }

        public void ForceUpdateRecMainToMaximum()
        {
           
        }

        /// <summary>
        /// Runs only in PIP mode when the main device's display name contains the fixed identifier.
        /// Every other device with an active scene template child then copies the main device's
        /// auto HDR record flag.
        /// </summary>
        public void UpdateAllPipChildDeviceSupportHdr()
        {
            DeviceInfoViewModel objMain = Singleton.DeviceManager.GetMainDevInfoViewModel();
            if (objMain != null && Singleton.SupportPIP && !string.IsNullOrWhiteSpace(objMain.DeviceDisplayName))
            {
                if (objMain.DeviceDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                {
                    List<DeviceInfoViewModel> lstPip = Singleton.DeviceManager.GetListDevInfoViewModel();
                    foreach (var item in lstPip)
                    {
                        // The main device itself is skipped by reference comparison.
                        if (objMain != item)
                        {
                            CSceneTemplateChild objChild = Singleton.ManagerPIP.GetActiveSceneTemplateChild(item.DeviceDisplayName);
                            if (objChild != null)
                            {
                                item.bIsAutoRecordHdrCheck = objMain.bIsAutoRecordHdrCheck;
                            }
                        }
                    }
                }
            }
        }

        // PG machine has no PIP support, so use the m_taskQue only.
        //    one way thst we use PIP, second way that don't support PIP.
        //    only m_taskQue exists. Thus the bSupportPIPReadOnly false means no PIP.
        // m_bPreviousSupportPIP initial returns false in first remote control and flow to the next line,
        //    To add next if-condition Adding m_bPreviousSupportPIP to check pre-remote-control when we call Import to PG to load config.xml.
        public TaskQueue GetTaskQueue(String strDisplayName, bool bUseOneQueue = false)
        {
            // Checks in order. First, bUseOneQueue, or neither current nor previous PIP support
            // (&& binds before ||), returns the shared m_taskQue. Next, a name containing the
            // fixed identifier also gets m_taskQue. Otherwise a per-name queue is created on first
            // use and reused after that. For example, with PIP on, asking for "CamA" twice returns
            // the same new TaskQueue both times. strDisplayName must be non-null on the lookup
            // path, since Contains is called on it.
            CAVerDebug.Log("strDisplayName = {0}", strDisplayName);

            TaskQueue q = null;
            if (bUseOneQueue || !bSupportPIPReadOnly && !m_bPreviousSupportPIP)
                return m_taskQue;
            if (strDisplayName.Contains("680D5FEE-EA3B-4D5C-A668-4180FCBB510A"))
                return m_taskQue;

            m_TaskQueueMap.TryGetValue(strDisplayName, out q);
            if (q == null)
            {
                q = new TaskQueue(false);
                m_TaskQueueMap[strDisplayName] = q;
            }
            return q;
        }
    }
}
