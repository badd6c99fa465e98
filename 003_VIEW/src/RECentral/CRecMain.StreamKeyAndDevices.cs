/*
 * Part of the main controller class. It resolves stream keys and URLs for every profile of a
 * stream request and shows a delayed "processing" state on a worker thread. It queues
 * picture-in-picture graph commands on per-device task queues and builds view models for the
 * capture devices it enumerates. It also pushes feature flags and UI-mode changes to the main
 * window view model. Most device and graph work runs on background threads or task queues, so
 * callers return before that work finishes.
 */
using DorteRo.UTIL;
using DorteRo;
using Controllayer;
using InfoTracker;
using RECentral.REGISTRY;
using VIEWMODELS.MANAGER;
using VIEWMODELS.VIEWMODEL;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using GraphManagerParam = Controllayer.GraphManagerParam;

namespace RECentral
{
	internal sealed partial class CRecMain
	{
		/// <summary>
		/// Fills AllStreamKeyUrlInfo for each profile with one key and one URL per entry in
		/// MultiStreamIDList. In multistream mode each ID gets its own fresh
		/// StreamProfileViewModel. Otherwise the main device's profile view model is reused for
		/// every entry. The method returns bGotKey as the loop leaves it. In multistream mode that
		/// value is forced true once any entry produced a key. Any exception is swallowed and the
		/// current bGotKey is returned.
		/// </summary>
		private bool GetMultiStreamKey(ref STREAM_PARAM objStreamParam)
		{
			bool result = false;
			bool bGotKey = false;
			try
			{
				// The list of non-public YouTube broadcasts is cleared on every call, so it only
				// holds broadcasts from this request.
				if (oCurrentYoutubeUnsightedBrocastList == null)
				{
					oCurrentYoutubeUnsightedBrocastList = new List<YoutubeBrocastStateParameter>();
				}
				oCurrentYoutubeUnsightedBrocastList.Clear();
				DeviceInfoViewModel mainDevInfoViewModel = DeviceManager.GetMainDevInfoViewModel();
				List<STREAM_SERVICE> serviceList = new List<STREAM_SERVICE>();
				// A null parameter or an empty profile list skips all work and returns false.
				if (objStreamParam != null && objStreamParam.objMultiStreamProfileList != null && objStreamParam.objMultiStreamProfileList.Count > 0)
				{
					for (int i = 0; i < objStreamParam.objMultiStreamProfileList.Count; i++)
					{
						if (objStreamParam.objMultiStreamProfileList[i] != null && objStreamParam.objMultiStreamProfileList[i].MultiStreamIDList != null && objStreamParam.objMultiStreamProfileList[i].MultiStreamIDList.Count > 0)
						{
							// Each profile gets a new info object, so its key and URL lists start
							// empty. A profile with two IDs ends with StreamKeyList [key0, key1],
							// in j order.
							objStreamParam.objMultiStreamProfileList[i].AllStreamKeyUrlInfo = new Controllayer.REGISTRY.STRUCTURE.CSTREAM_STREAM_INFO();
							for (int j = 0; j < objStreamParam.objMultiStreamProfileList[i].MultiStreamIDList.Count; j++)
							{
								// The display name is "i|j", so profile 1, second ID gives "1|1".
								// SetMultiStreamUrl uses it as the per-entry key.
								string strDisplayName = i + "|" + j;
								string strStreamKey = string.Empty;
								string strStreamUrl = string.Empty;
								string strChannelId = string.Empty;
								bool bIsNeedChangeAudioQuery = false;
								if (objStreamParam.bIsMultiStream)
								{
									StreamProfileViewModel streamProfileViewModel = new StreamProfileViewModel(objStreamParam.strDisplayName, false);
									streamProfileViewModel.InitProfileEx(objStreamParam.strDisplayName, objStreamParam.objMultiStreamProfileList[i].MultiStreamIDList[j], true);
									strChannelId = streamProfileViewModel.strChannelID;
									streamProfileViewModel.IsStreamLogin();
									// Test mode forces plain RTMP with the literal "NULL" as key
									// and URL. The OTHER_RTMP branch then sees two non-empty
									// strings and succeeds without any service login.
									if (objStreamParam.bIsTestMode)
									{
										streamProfileViewModel.eStreamService = STREAM_SERVICE.OTHER_RTMP;
										streamProfileViewModel.strPassWord = "NULL";
										streamProfileViewModel.strUserAccount = "NULL";
									}
									switch (streamProfileViewModel.eStreamService)
									{
									case STREAM_SERVICE.FACEBOOK:
									{
										string strPersistentLiveId = "";
										bGotKey = streamProfileViewModel.GetFacebookStreamKey(ref strStreamKey, ref strStreamUrl, ref strPersistentLiveId);
										if (bGotKey)
										{
											result = true;
											// For Facebook the persistent live id is stored both
											// as the main stream URL and as this entry's URL.
											mainDevInfoViewModel.SetStreamUrl(strPersistentLiveId);
											mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strPersistentLiveId);
										}
										break;
									}
									case STREAM_SERVICE.CUSTOMER:
									case STREAM_SERVICE.TWITCH:
									case STREAM_SERVICE.YOUTUBE2:
									case STREAM_SERVICE.KAKAO:
										bGotKey = streamProfileViewModel.GetStreamKey(ref strStreamKey, ref strStreamUrl, ref strChannelId, ref bIsNeedChangeAudioQuery, objStreamParam.bIsMultiStream);
										if (bGotKey)
										{
											result = true;
										}
										break;
									case STREAM_SERVICE.OTHER_RTMP:
									case STREAM_SERVICE.DorteRoCloud:
										// For custom RTMP the password field carries the key and
										// the user-account field carries the server URL. A key
										// counts as found only when both are non-empty.
										strStreamKey = streamProfileViewModel.strPassWord;
										strStreamUrl = streamProfileViewModel.strUserAccount;
										if (!string.IsNullOrEmpty(strStreamKey) && !string.IsNullOrEmpty(strStreamUrl))
										{
											bGotKey = true;
											if (bGotKey)
											{
												result = true;
											}
										}
										break;
									case STREAM_SERVICE.KUAISHOU2:
									{
										bGotKey = streamProfileViewModel.GetKuaiShouStreamKey(ref strStreamKey, ref strStreamUrl);
										if (bGotKey)
										{
											result = true;
										}
										// A fixed dashboard URL is recorded for the entry even
										// when key retrieval failed.
										string strDashboardUrl = "https://studio.kuaishou.com";
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strDashboardUrl);
										break;
									}
									case STREAM_SERVICE.SOOP:
									{
										bGotKey = streamProfileViewModel.GetSoopStreamKey(ref strStreamKey, ref strStreamUrl);
										if (bGotKey)
										{
											result = true;
										}
										string strDashboardUrl = "http://dashboard.sooplive.co.kr/index.php";
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strDashboardUrl);
										break;
									}
									case STREAM_SERVICE.YOUTUBE:
									{
										bGotKey = streamProfileViewModel.GetYoutubeStreamKey(ref strStreamKey, ref strStreamUrl, objStreamParam.bIsHdrOn);
										if (bGotKey)
										{
											result = true;
										}
										// The watch URL is built from the broadcast id and is
										// recorded even when key retrieval failed.
										string strWatchUrl = "";
										strWatchUrl += "https://www.youtube.com/watch?v=";
										strWatchUrl += streamProfileViewModel.YoutubeParam.objBroadcastInfo.GetBroadcastId();
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strWatchUrl);
										// Any privacy value other than exactly "public"
										// (case-sensitive compare) queues the broadcast's token,
										// broadcast id and stream id.
										if (string.Compare(streamProfileViewModel.YoutubeParam.objBroadcastInfo.GetPrivacy(), "public") != 0)
										{
											string strAccessToken = streamProfileViewModel.YoutubeParam.strAccessToken;
											string broadcastId = streamProfileViewModel.YoutubeParam.objBroadcastInfo.GetBroadcastId();
											string streamId = streamProfileViewModel.YoutubeParam.objBroadcastInfo.GetStreamId();
											oCurrentYoutubeUnsightedBrocastList.Add(new YoutubeBrocastStateParameter(strAccessToken, broadcastId, streamId));
										}
										break;
									}
									}
									if (!objStreamParam.bIsTestMode)
									{
										serviceList.Add(streamProfileViewModel.eStreamService);
									}
								}
								else
								{
									// When the main profile is plain RTMP and the combo box has
									// content, the service type is re-derived from that content
									// before the key is read.
									if (mainDevInfoViewModel != null && mainDevInfoViewModel.vmStreamProfile != null && mainDevInfoViewModel.vmStreamProfile.cbbxProfile != null && mainDevInfoViewModel.vmStreamProfile.cbbxProfile.Content != null && mainDevInfoViewModel.vmStreamProfile.eStreamService == STREAM_SERVICE.OTHER_RTMP)
									{
										mainDevInfoViewModel.vmStreamProfile.UpdateServiceType(mainDevInfoViewModel.vmStreamProfile.cbbxProfile.Content.ToString());
									}
									// Both mainDevInfoViewModel and its profile are dereferenced
									// here without checks. A null ends the whole call through the
									// outer catch.
									strChannelId = mainDevInfoViewModel.vmStreamProfile.strChannelID;
									mainDevInfoViewModel.vmStreamProfile.IsStreamLogin();
									if (objStreamParam.bIsTestMode)
									{
										mainDevInfoViewModel.vmStreamProfile.eStreamService = STREAM_SERVICE.OTHER_RTMP;
										mainDevInfoViewModel.vmStreamProfile.strPassWord = "NULL";
										mainDevInfoViewModel.vmStreamProfile.strUserAccount = "NULL";
									}
									// Same per-service dispatch as the multistream branch, but on
									// the single shared main profile.
									switch (mainDevInfoViewModel.vmStreamProfile.eStreamService)
									{
									case STREAM_SERVICE.FACEBOOK:
									{
										string strPersistentLiveId = "";
										bGotKey = mainDevInfoViewModel.vmStreamProfile.GetFacebookStreamKey(ref strStreamKey, ref strStreamUrl, ref strPersistentLiveId);
										if (!bGotKey)
										{
											break;
										}
										result = true;
										mainDevInfoViewModel.SetStreamUrl(strPersistentLiveId);
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strPersistentLiveId);
										break;
									}
									case STREAM_SERVICE.CUSTOMER:
									case STREAM_SERVICE.TWITCH:
									case STREAM_SERVICE.YOUTUBE2:
									case STREAM_SERVICE.KAKAO:
										bGotKey = mainDevInfoViewModel.vmStreamProfile.GetStreamKey(ref strStreamKey, ref strStreamUrl, ref strChannelId, ref bIsNeedChangeAudioQuery, objStreamParam.bIsMultiStream);
										if (!bGotKey)
										{
											break;
										}
										result = true;
										break;
									case STREAM_SERVICE.OTHER_RTMP:
									case STREAM_SERVICE.DorteRoCloud:
										strStreamKey = mainDevInfoViewModel.vmStreamProfile.strPassWord;
										strStreamUrl = mainDevInfoViewModel.vmStreamProfile.strUserAccount;
										if (string.IsNullOrEmpty(strStreamKey) || string.IsNullOrEmpty(strStreamUrl))
										{
											break;
										}
										bGotKey = true;
										if (!bGotKey)
										{
											break;
										}
										result = true;
										break;
									case STREAM_SERVICE.KUAISHOU2:
									{
										bGotKey = mainDevInfoViewModel.vmStreamProfile.GetKuaiShouStreamKey(ref strStreamKey, ref strStreamUrl);
										if (bGotKey)
										{
											result = true;
										}
										string strDashboardUrl = "https://studio.kuaishou.com";
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strDashboardUrl);
										break;
									}
									case STREAM_SERVICE.SOOP:
									{
										bGotKey = mainDevInfoViewModel.vmStreamProfile.GetSoopStreamKey(ref strStreamKey, ref strStreamUrl);
										if (bGotKey)
										{
											result = true;
										}
										string strDashboardUrl = "http://dashboard.sooplive.co.kr/index.php";
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strDashboardUrl);
										break;
									}
									case STREAM_SERVICE.YOUTUBE:
									{
										bGotKey = mainDevInfoViewModel.vmStreamProfile.GetYoutubeStreamKey(ref strStreamKey, ref strStreamUrl, objStreamParam.bIsHdrOn);
										if (bGotKey)
										{
											result = true;
										}
										string strWatchUrl = "";
										strWatchUrl += "https://www.youtube.com/watch?v=";
										strWatchUrl += mainDevInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
										mainDevInfoViewModel.SetMultiStreamUrl(strDisplayName, strWatchUrl);
										if (string.Compare(mainDevInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetPrivacy(), "public") != 0)
										{
											string strAccessToken = mainDevInfoViewModel.vmStreamProfile.YoutubeParam.strAccessToken;
											string broadcastId = mainDevInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetBroadcastId();
											string streamId = mainDevInfoViewModel.vmStreamProfile.YoutubeParam.objBroadcastInfo.GetStreamId();
											oCurrentYoutubeUnsightedBrocastList.Add(new YoutubeBrocastStateParameter(strAccessToken, broadcastId, streamId));
										}
										break;
									}
									}
								}
								// rtmpRegex matches are removed from a copy of the URL. If what
								// remains has no '/', a '/' is appended to the real URL. Any
								// failure here leaves the URL unchanged.
								try
								{
									if (bGotKey && !string.IsNullOrEmpty(strStreamKey) && !string.IsNullOrEmpty(strStreamUrl))
									{
										string strUrlPath = rtmpRegex.Replace(strStreamUrl, "");
										bool bHasSlash = strUrlPath.Contains("/");
										if (!bHasSlash)
										{
											strStreamUrl += "/";
										}
									}
								}
								catch
								{
								}
								// These fields are overwritten on each iteration, so after the
								// loop they hold the last entry's key and URL. The channel id is
								// written back to the main profile in both modes.
								objStreamParam.strStreamKey = strStreamKey;
								objStreamParam.strStreamURL = strStreamUrl;
								mainDevInfoViewModel.vmStreamProfile.strChannelID = strChannelId;
								// Empty strings are appended on failure too, which keeps both
								// lists index-aligned with MultiStreamIDList.
								objStreamParam.objMultiStreamProfileList[i].AllStreamKeyUrlInfo.StreamKeyList.Add(strStreamKey);
								objStreamParam.objMultiStreamProfileList[i].AllStreamKeyUrlInfo.StreamUrlList.Add(strStreamUrl);
							}
						}
					}
					if (result && objStreamParam.bIsMultiStream)
					{
						bGotKey = true;
					}
				}
			}
			catch (Exception)
			{
			}
			return bGotKey;
		}

		/// <summary>
		/// Starts at most one waiting worker. The worker waits one second, posts the PROCESSING
		/// state, then parks until HideWaitingMessage stops it. Its finally block then posts
		/// UNPROCESSING.
		/// </summary>
		public void ShowWaitingMessage()
		{
			CAVerDebug.Log("+");
			if (m_tWaitingThread == null)
			{
				lock (m_lockWaitingThread)
				{
					CAVerDebug.Log("Enter m_lockWaitingThread");
					// Checked again under the lock, because another caller may have created the
					// worker between the unlocked check and taking the lock.
					if (m_tWaitingThread != null)
					{
						return;
					}
					m_tWaitingThread = new CThread(delegate(CThread thread)
					{
						// This sleep lies outside the try, so an UNPROCESSING post from the
						// finally only follows a PROCESSING post that was actually made.
						thread.Sleep(1000);
						try
						{
							Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_PROCESSING, 0L);
							// A timeout of -1 means wait indefinitely; only stopping the thread
							// ends it.
							thread.Sleep(-1);
						}
						finally
						{
							Singleton.MessageManagerState(GRAPH_INFO_STATE.GRAPH_INFO_UNPROCESSING, 0L);
						}
					});
					m_tWaitingThread.Start(false, ApartmentState.MTA);
					CAVerDebug.Log("Leave m_lockWaitingThread");
				}
			}
			CAVerDebug.Log("-");
		}

		/// <summary>
		/// Stops and clears the worker under the same lock ShowWaitingMessage uses, so a later Show
		/// can start a new one. With no worker running, nothing happens.
		/// </summary>
		public void HideWaitingMessage()
		{
			CAVerDebug.Log("+");
			lock (m_lockWaitingThread)
			{
				CAVerDebug.Log("Enter m_lockWaitingThread");
				if (m_tWaitingThread != null)
				{
					m_tWaitingThread.Stop(false);
					m_tWaitingThread = null;
				}
				CAVerDebug.Log("Leave m_lockWaitingThread");
			}
			CAVerDebug.Log("-");
		}

		/// <summary>
		/// Retries the tag on a background thread up to 10 times, one second apart, and stops at
		/// the first success. After 10 failures, about 10 seconds, it gives up silently. The caller
		/// is never blocked.
		/// </summary>
		private void SetGameTagbyFileName(string _strFileName, string _strTagName)
		{
			Thread thread = new Thread((ParameterizedThreadStart)delegate
			{
				int nTry = 0;
				bool bTagged = false;
				while (nTry < 10)
				{
					bTagged = vmManagementPage.SetGameTagbyFileName(_strFileName, _strTagName);
					if (bTagged)
					{
						break;
					}
					nTry++;
					Thread.Sleep(1000);
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// The command is queued on the task queue named by strDisplayName and runs later, in order
		/// with other work on that queue. The second argument to GetTaskQueue is true only for
		/// PIP_PLAY_BLANK while Singleton.ChangePage is set. NeedLock also serialises the command
		/// with other holders of m_objLockGraphAction.
		/// </summary>
		public void SetPIPGraphAction(CTRL_CMD _eGraphAction, string strDisplayName, object _objParam, bool NeedLock = false)
		{
			TaskQueue taskQueue = null;
			if (Singleton.ChangePage && _eGraphAction == CTRL_CMD.PIP_PLAY_BLANK)
			{
				taskQueue = GetTaskQueue(strDisplayName, true);
			}
			else
			{
				taskQueue = GetTaskQueue(strDisplayName, false);
			}
			CAVerDebug.Log("+ CTRL = {0}", _eGraphAction);
			CAVerDebug.Log("strDisplayName = {0}", strDisplayName);
			taskQueue.AddTask(delegate
			{
				if (NeedLock)
				{
					lock (m_objLockGraphAction)
					{
						CAVerDebug.Log(" Enter objLockGraphAction");
						SetPIPGraph(_eGraphAction, _objParam);
						CAVerDebug.Log(" Leave objLockGraphAction");
					}
				}
				else
				{
					CAVerDebug.Log(" Enter objLockGraphAction");
					SetPIPGraph(_eGraphAction, _objParam);
					CAVerDebug.Log(" Leave objLockGraphAction");
				}
				CAVerDebug.Log(" - Thread");
			});
			CAVerDebug.Log(" -");
		}

		/// <summary>
		/// _objParam must match the command: a string for the blank, slave-graph and pause
		/// commands, and a PREVIEW_PARAM for the two preview commands. A mismatch throws
		/// InvalidCastException. START_PIP_WITHOUT_BASIC stops the slave graph and
		/// END_PIP_WITHOUT_BASIC runs it again.
		/// </summary>
		private void SetPIPGraph(CTRL_CMD _eGraphAction, object _objParam)
		{
			bool bDone = false;
			switch (_eGraphAction)
			{
			case CTRL_CMD.PIP_PLAY_BLANK:
				CAVerDebug.Log(" + COMMAND_BLANK");
				bDone = CControllayer.Singleton.StartPIPBlank((string)_objParam);
				CAVerDebug.Log(" - COMMAND_BLANK");
				break;
			case CTRL_CMD.PIP_PLAY:
				CAVerDebug.Log(" + COMMAND_PREVIEW");
				bDone = CControllayer.Singleton.StartPIPPreview((PREVIEW_PARAM)_objParam);
				CAVerDebug.Log(" - COMMAND_PREVIEW");
				break;
			case CTRL_CMD.START_UVC_TEST_PREVIEW:
				CAVerDebug.Log(" + COMMAND_PREVIEW");
				bDone = CControllayer.Singleton.StartUvcTestPreview((PREVIEW_PARAM)_objParam);
				CAVerDebug.Log(" - COMMAND_PREVIEW");
				break;
			case CTRL_CMD.START_PIP_WITHOUT_BASIC:
				CAVerDebug.Log(" + StopSlaveGraph");
				bDone = CControllayer.Singleton.StopSlaveGraph((string)_objParam);
				CAVerDebug.Log(" - StopSlaveGraph");
				break;
			case CTRL_CMD.END_PIP_WITHOUT_BASIC:
				CAVerDebug.Log(" + StopSlaveGraph");
				bDone = CControllayer.Singleton.RunSlaveGraph((string)_objParam);
				CAVerDebug.Log(" - StopSlaveGraph");
				break;
			case CTRL_CMD.PIP_PAUSE:
				CAVerDebug.Log(" + PauseSlaveGraph");
				bDone = CControllayer.Singleton.PauseSlaveGraph((string)_objParam);
				CAVerDebug.Log(" - PauseSlaveGraph");
				break;
			}
			// Video windows are refreshed only when the controller call succeeded. Unlisted
			// commands leave bDone false and refresh nothing.
			if (bDone)
			{
				CAVerDebug.Log(" RefreshAllMdiChildVideo");
				ManagerPIP.RefreshAllMdiChildVideo();
			}
		}

		/// <summary>
		/// The re-preview is queued on the device's own task queue, so it runs after graph actions
		/// already queued for that device. Exceptions are logged, not rethrown.
		/// </summary>
		public void ForceToReRunGraph(DeviceInfoViewModel deviceInfoVm)
		{
			TaskQueue taskQueue = GetTaskQueue(deviceInfoVm.DeviceDisplayName, false);
			taskQueue.AddTask(delegate
			{
				try
				{
					if (deviceInfoVm != null)
					{
						deviceInfoVm.ForceToSetPreview();
					}
				}
				catch (Exception ex)
				{
					CAVerDebug.Log(ex.Message);
				}
			});
		}

		/// <summary>
		/// Enabling just sets the flag. Disabling sets it false and relies on a background thread
		/// to turn it back on later.
		/// </summary>
		public void SetIsEnabledCircle(bool _bIsEnabled)
		{
			vmRecMainWindow.IsEnabledCircle = _bIsEnabled;
			if (_bIsEnabled)
			{
				return;
			}
			try
			{
				// If the thread is still waiting, resetting the counter to 30 extends its deadline
				// instead of starting a second thread.
				if (EnabledCircleThread != null && EnabledCircleThread.IsAlive)
				{
					nCountToSleepCircleThread = 30;
					return;
				}
				EnabledCircleThread = new Thread((ParameterizedThreadStart)delegate
				{
					// The counter is tested before it is decremented. Starting from 30 gives 31
					// sleeps of 100 ms, about 3.1 seconds, and the counter ends at -2.
					while (nCountToSleepCircleThread-- >= 0)
					{
						Thread.Sleep(100);
					}
					// The flag is restored only if nothing has re-enabled it in the meantime.
					if (!vmRecMainWindow.IsEnabledCircle)
					{
						vmRecMainWindow.IsEnabledCircle = true;
					}
				});
				EnabledCircleThread.IsBackground = true;
				EnabledCircleThread.Start();
			}
			catch (Exception)
			{
			}
		}

		public void SetIsSpeedTestRunning(bool _bIsEnabled)
		{
			vmRecMainWindow.IsSpeedTestRunning = _bIsEnabled;
		}

		public void SetIsEnabledWizard(bool _bIsEnabled)
		{
			vmRecMainWindow.IsEnabledWizard = _bIsEnabled;
		}

		public CViewModelManager GetViewModelManager()
		{
			return CViewModelManager.Signleton;
		}

		/// <summary>
		/// Sends a one-entry dictionary, keyed by display name, through GetCommand, which may
		/// return a different dictionary in para. On success _bMute takes the value of the last
		/// entry enumerated. On failure, or with an empty dictionary, _bMute is left unchanged.
		/// </summary>
		public bool GetPIPAVerDeviceMute(string _strDisplayName, ref bool _bMute)
		{
			bool result = false;
			Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
			dictionary.Add(_strDisplayName, false);
			object para = dictionary;
			result = CControllayer.Singleton.GetCommand(CTRL_CMD.PIP_IS_AVER_DEVICE, ref para);
			if (result)
			{
				Dictionary<string, bool> muteStates = (Dictionary<string, bool>)para;
				foreach (bool value in muteStates.Values)
				{
					_bMute = value;
				}
			}
			return result;
		}

		/// <summary>
		/// Asks the controller for the device list and builds a view model for each usable device.
		/// Tab-control setup for each device runs on its own background thread. The method returns
		/// true only when the list was fetched and was not empty.
		/// </summary>
		private bool EnumeratorDevices()
		{
			CAVerDebug.Log("+");
			bool result = false;
			object para = new List<AVER_DEVICE_INFO>();
			result = CControllayer.Singleton.GetCommand(CTRL_CMD.GET_DEVICE_LIST, ref para);
			if (result)
			{
				// The LED update runs fire-and-forget on a background thread, and its errors are
				// ignored.
				new Thread((ParameterizedThreadStart)delegate
				{
					try
					{
						CControllayer.Singleton.SetCommand(CTRL_CMD.PROCESS_LED_STATUS, GraphManagerParam.AVLED_STATUS.AVLED_PROCESSING);
					}
					catch (Exception)
					{
					}
				})
				{
					IsBackground = true
				}.Start();
				List<AVER_DEVICE_INFO> objDeviceInfo = (List<AVER_DEVICE_INFO>)para;
				// The wizard is disabled when no entry is a real capture device. A real device is
				// not a screen capture, not the PIP base capture, and is either a capture device
				// or a listed webcam.
				if (objDeviceInfo != null && objDeviceInfo.Count > 0 && !objDeviceInfo.Exists((AVER_DEVICE_INFO x) => !x.bIsScreenCapture && !x.strDeviceName.Equals(ControllayerConstance.PIP_BASE_CAPTURE) && (x.bIsAVerCapDevice || x.bIsInListWebcam)))
				{
					Singleton.SetIsEnabledWizard(false);
				}
				if (objDeviceInfo.Count != 0)
				{
					string strCurDevDisplayName = CRegistryConfig.Singleton.Read<string>(REG_CONFIG.CURRENT_DEVICE, REG_TYPE.MACHINE);
					CAVerDebug.Log("[TestDevice] strCurDevDisplayName = {0}", strCurDevDisplayName);
					// Devices are processed in the reverse of the order the controller returned
					// them.
					objDeviceInfo.Reverse();
					List<Thread> initThreads = new List<Thread>();
					Thread thread = null;
					using (List<AVER_DEVICE_INFO>.Enumerator enumerator = objDeviceInfo.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							AVER_DEVICE_INFO info = enumerator.Current;
							ParameterizedThreadStart start = null;
							ParameterizedThreadStart start2 = null;
							CAVerDebug.Log("[TestDevice] dev = {0}", info.strDeviceName);
							if (info.bIsScreenCapture)
							{
								CAVerDebug.Log("[TestDevice] is screeen capture");
								continue;
							}
							bool isPIPGraph = false;
							if (info.strDeviceName.Equals(ControllayerConstance.PIP_BASE_CAPTURE))
							{
								isPIPGraph = true;
							}
							// A device not in the webcam list is kept only if it is the PIP base
							// capture, has bit 0x200000 set in unHWInfo, or is a capture device.
							if (!info.bIsInListWebcam)
							{
								CAVerDebug.Log("[TestDevice] !device.bIsInListWebcam is avercap = {0}", info.bIsAVerCapDevice);
								bool bHasHWFlag = Convert.ToBoolean((uint)(info.unHWInfo & 0x200000));
								if (!isPIPGraph && !info.bIsScreenCapture && !bHasHWFlag && !info.bIsAVerCapDevice)
								{
									continue;
								}
							}
							// Without PIP support, creation of the PIP base device's view model is
							// deferred to one thread that starts after the other init threads have
							// been joined. Only the last such device is kept in thread.
							if (isPIPGraph && !Singleton.SupportPIP)
							{
								if (start == null)
								{
									start = delegate(object o)
									{
										bool bIsCurDevice = false;
										if (info.strDisplayName.Equals(strCurDevDisplayName))
										{
											bIsCurDevice = true;
										}
										DeviceManager.AddDeviceInfoViewModel(info, isPIPGraph, bIsCurDevice);
										try
										{
											DeviceManager.AddDevInfoTabCtrlViewModel(info);
										}
										catch
										{
										}
									};
								}
								thread = new Thread(start);
							}
							else
							{
								bool bIsCurDevice = false;
								if (info.strDisplayName.Equals(strCurDevDisplayName))
								{
									bIsCurDevice = true;
								}
								CAVerDebug.Log("[TestDevice] before AddDeviceInfoViewModel");
								// For all other devices the view model is added synchronously.
								// Only the tab-control setup runs on a named background thread.
								DeviceManager.AddDeviceInfoViewModel(info, isPIPGraph, bIsCurDevice);
								if (start2 == null)
								{
									start2 = delegate
									{
										try
										{
											DeviceManager.AddDevInfoTabCtrlViewModel(info);
										}
										catch
										{
										}
									};
								}
								Thread initThread = new Thread(start2);
								initThread.Name = "Init " + info.strDisplayName;
								initThread.IsBackground = true;
								initThread.Start();
								initThreads.Add(initThread);
							}
						}
					}
					// Each join waits at most 10 seconds, so a stuck init thread delays this loop
					// but does not block it forever. result becomes true even if some joins time
					// out.
					foreach (Thread initThread in initThreads)
					{
						initThread.Join(10000);
					}
					result = true;
					if (thread != null)
					{
						thread.IsBackground = true;
						thread.Start();
					}
				}
				else
				{
					Singleton.SetIsEnabledWizard(false);
				}
			}
			CAVerDebug.Log("-");
			return result;
		}

		/// <summary>
		/// Removes the literal word given to Replace and trims the result, e.g. that word followed
		/// by " X 123" becomes "X 123". Devices that are part of the ecosystem, or whose name
		/// contains "camengine" in any case, keep their name. Null or empty input is returned
		/// unchanged.
		/// </summary>
		public string CheckDeviceName(string _strDisplayName, string _strDeviceName)
		{
			string text = _strDeviceName;
			if (!string.IsNullOrEmpty(_strDeviceName))
			{
				bool bPartOfEcosystem = CControllayer.Singleton.FeatureParser.GetDeviceInfo<bool>(_strDisplayName, CDeviceFeatureParser.DeviceFeature.Part_Of_Ecosystem);
				bool bIsCamEngine = text.ToLower().Contains("camengine");
				if (!bPartOfEcosystem && !bIsCamEngine)
				{
					text = _strDeviceName.Replace("DorteRo", "").Trim();
				}
				else
				{
					text = _strDeviceName;
				}
			}
			return text;
		}

		/// <summary>
		/// Prefers the product description from the feature parser and cleans it through
		/// CheckDeviceName. A null or empty description falls back to defaultName, cleaned the same
		/// way but without the ecosystem check. Any exception returns defaultName as passed.
		/// </summary>
		public string GetProductName(string displayName, string defaultName)
		{
			try
			{
				string strProductDescription = CControllayer.Singleton.FeatureParser.GetDeviceInfo<string>(displayName, CDeviceFeatureParser.DeviceFeature.ProductDescription);
				if (strProductDescription == "" || strProductDescription == null)
				{
					if (defaultName.ToLower().Contains("camengine"))
					{
						return defaultName;
					}
					defaultName = defaultName.Replace("DorteRo", "").Trim();
					return defaultName;
				}
				strProductDescription = Singleton.CheckDeviceName(displayName, strProductDescription);
				return strProductDescription;
			}
			catch (Exception)
			{
				return defaultName;
			}
		}

		public void SimplyFunctionIsEnable(bool _bEnable)
		{
			vmRecMainWindow.bSimplyModeIsEnable = _bEnable;
		}

		/// <summary>
		/// Collapsed rather than Hidden, so the hidden button takes no layout space. The two
		/// methods below follow the same pattern.
		/// </summary>
		public void PinTopmostSupport(bool _bEnable)
		{
			if (_bEnable)
			{
				vmRecMainWindow.ePinTopmostVisibility = Visibility.Visible;
			}
			else
			{
				vmRecMainWindow.ePinTopmostVisibility = Visibility.Collapsed;
			}
		}

		public void IntroductionSupport(bool _bEnable)
		{
			if (_bEnable)
			{
				vmRecMainWindow.eIntroductionBtnVisibility = Visibility.Visible;
			}
			else
			{
				vmRecMainWindow.eIntroductionBtnVisibility = Visibility.Collapsed;
			}
		}

		public void SimplyFunctionSupport(bool _bEnable)
		{
			if (_bEnable)
			{
				vmRecMainWindow.eSimplyModeVisibility = Visibility.Visible;
			}
			else
			{
				vmRecMainWindow.eSimplyModeVisibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// The live-edit flashback setting is updated before the new mode is stored. m_eUiMode
		/// always takes the requested mode, but the fired event may carry a different one.
		/// </summary>
		public void UiModeChanged(UI_MODE _eUiMode, bool _bUseTransitions = false)
		{
			Singleton.vmEVRWindow.updateLiveEditFlashBackSetting();
			m_eUiMode = _eUiMode;
			switch (_eUiMode)
			{
			case UI_MODE.STANDARD:
				// A STANDARD request coming from any mode other than FULLSCREEN fires the previous
				// mode instead. Only leaving FULLSCREEN fires STANDARD itself.
				if (UI_MODE.FULLSCREEN != Singleton.MgrAPEvent.PreviousUiMode)
				{
					Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs
					{
						Mode = Singleton.MgrAPEvent.PreviousUiMode,
						bUseTransitions = _bUseTransitions
					});
				}
				else
				{
					Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs
					{
						Mode = UI_MODE.STANDARD,
						bUseTransitions = _bUseTransitions
					});
				}
				break;
			case UI_MODE.FULLSCREEN:
				Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs
				{
					Mode = UI_MODE.FULLSCREEN,
					bUseTransitions = _bUseTransitions
				});
				break;
			default:
				Singleton.MgrAPEvent.FireUiModeChangedEvent(this, new UiModeChangedEventArgs
				{
					Mode = _eUiMode,
					bUseTransitions = _bUseTransitions
				});
				break;
			}
		}
	}
}
