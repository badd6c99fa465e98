/*
 * Runs a loopback WebSocket server that lets a local client control the capture page of the
 * application, and pushes state-change notices to the connected clients. CWebSocketManager is a
 * lazily created singleton. StartWebSocketServer and StopWebSocketServer create and tear down the
 * server on background threads. SendWebSocketCommand turns an application event into a JSON notice
 * and adds it to a static list. For each client session websocket-sharp creates a
 * RECentral4WebSocketBehavior, whose OnOpen starts a polling thread that broadcasts and empties
 * that shared list while the session is open. Incoming text goes to ReceiveCommandProcessor, which
 * requires the capture page, dispatches on "request-type" to helpers that issue commands through
 * CRecMain.Singleton and poll the device state, and replies with JSON that echoes "message-id".
 */
using Controllayer;
using InfoTracker;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RECentral;
using RECentral.REGISTRY;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using VIEW.USER_CONTROL;
using VIEW.WINDOW;
using VIEWMODELS;
using VIEWMODELS.VIEWMODEL;
using VIEWMODELS.VMPARAMETER;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace RECentral.WebSocketManager
{
    /// <summary>
    /// Selects which JSON notice SendWebSocketCommand builds and what it expects in objCommand.
    /// Only the five explicit values 0 to 4 are handled; any other value cast to this type makes
    /// SendWebSocketCommand log and return false.
    /// </summary>
    public enum WebSoctetCommandType
    {
        /// <summary>
        /// objCommand is the string that is placed in update-type itself.
        /// </summary>
        DeviceStateChange = 0,
        /// <summary>
        /// objCommand is the scene name string, which is sent with update-type SwitchScenes.
        /// </summary>
        SceneChange = 1,
        /// <summary>
        /// objCommand is anything Convert.ToBoolean accepts; true gives mode multi and false gives
        /// single.
        /// </summary>
        SingleMultiChange = 2,
        /// <summary>
        /// objCommand is ignored for this type.
        /// </summary>
        Snapshot = 3,
        /// <summary>
        /// objCommand must be a SCENE_NAME_PAIR that holds the old and new scene names.
        /// </summary>
        SceneNameChange = 4,
    };

    public sealed class CWebSocketManager
    {
        #region Fields (Singleton)

        /// <summary>
        /// Guards the creation of m_objInstance in Singleton and is taken only while the instance
        /// is still null.
        /// </summary>
        private static object m_objInstanceLock = new object();
        private static CWebSocketManager m_objInstance = null;

        #endregion
        #region Fields (WebSocketSharp)

        /// <summary>
        /// Shared server instance. StartWebSocketServer creates it and StopWebSocketServer sets it
        /// back to null. SendWebSocketCommand treats null as "not running" and queues nothing.
        /// </summary>
        private static WebSocketServer m_webSocketServer = null;

        #endregion
        #region Fields (WebSocket Command)

        /// <summary>
        /// Pending outgoing notices, each a JObject built by SendWebSocketCommand. Every session's
        /// StatusUpdateThread reads and clears this same static list, so each notice is broadcast
        /// once, by whichever thread drains it first. Touch the list only while holding
        /// m_CommandLock.
        /// </summary>
        private static List<Object> m_CommandList = new List<Object>();
        private static object m_CommandLock = new object();

        #endregion
        #region Fields (WebSocket Command Lock Object)

        /// <summary>
        /// Serialises the bodies of the start thread and the stop thread, so neither runs while the
        /// other is building or tearing down m_webSocketServer. It does not fix their order,
        /// because each body runs on its own newly started thread.
        /// </summary>
        private static object m_LockStartStopServer = new object();

        #endregion

        #region Singleton

        /////////////////////////////////////////////////////////////////////
        ////////////////////////////  Singleton  ////////////////////////////
        /////////////////////////////////////////////////////////////////////
        public static CWebSocketManager Singleton
        {
            get
            {
                // Double-checked creation. The outer test skips the lock once the instance exists.
                // The inner test stops two threads that both saw null from each creating an
                // instance.
                if (null == m_objInstance)
                {
                    lock (m_objInstanceLock)
                    {
                        if (null == m_objInstance)
                        {
                            m_objInstance = new CWebSocketManager();
                        }
                    }
                }
                return m_objInstance;
            }
        }

        public CWebSocketManager()
        {
            CAVerDebug.Log("+");

            CAVerDebug.Log("-");
        }
        ~CWebSocketManager()
        {
            CAVerDebug.Log("+");

            CAVerDebug.Log("-");
        }

        #endregion
        #region Start/Stop WebSocket

        /////////////////////////////////////////////////////////////////////////
        ////////////////////////////  Start/Stop WebSocket  ///////////////////////////
        /////////////////////////////////////////////////////////////////////////
        public void StartWebSocketServer()
        {
            CAVerDebug.Log("+");

            // Builds the server on a background thread so the caller is not blocked. IsBackground
            // lets the process exit without waiting for this thread.
            Thread threadRun = new Thread(delegate (object o)
            {
                CAVerDebug.Log("StartWebSocketServer thread +");

                try
                {
                    lock(m_LockStartStopServer)
                    {
                        // Binding to IPAddress.Loopback means only clients on the same machine can
                        // connect. The service path is Constants.strWebSocketServerName, and
                        // websocket-sharp creates a new RECentral4WebSocketBehavior for each
                        // client session on that path.
                        m_webSocketServer = new WebSocketServer(IPAddress.Loopback, Constants.nWebSocketServerPort);
                        m_webSocketServer.AddWebSocketService<RECentral4WebSocketBehavior>(Constants.strWebSocketServerName);
                        m_webSocketServer.Start();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure here, such as the port already being taken, is only logged and
                    // the caller gets no signal. Check this log line when no client can connect.
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("StartWebSocketServer thread -");
            })
            { IsBackground = true };
            threadRun.Start();

            CAVerDebug.Log("-");
        }

        public void StopWebSocketServer()
        {
            CAVerDebug.Log("+");

            // Stops the server on a background thread, for the same reason as the start. If
            // m_webSocketServer is still null, as when no start has completed, the first call
            // inside the lock throws and the exception is logged like any other.
            Thread threadRun = new Thread(delegate (object o)
            {
                CAVerDebug.Log("StopWebSocketServer thread +");

                try
                {
                    lock (m_LockStartStopServer)
                    {
                        // Stop is called before the service is removed. Clearing the field
                        // afterwards makes SendWebSocketCommand refuse new notices.
                        m_webSocketServer.Stop();
                        m_webSocketServer.RemoveWebSocketService(Constants.strWebSocketServerName);
                        m_webSocketServer = null;
                    }
                }
                catch (Exception ex)
                {
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("StopWebSocketServer thread -");
            })
            { IsBackground = true };
            threadRun.Start();

            CAVerDebug.Log("-");
        }

        #endregion
        #region Send WebSocket Command

        /////////////////////////////////////////////////////////////////////////
        ////////////////////////////  Send WebSocket Command  ///////////////////////////
        /////////////////////////////////////////////////////////////////////////
        public bool SendWebSocketCommand(WebSoctetCommandType nType, Object objCommand = null)
        {
            // Builds the JSON notice for nType from objCommand and appends it to m_CommandList. It
            // returns true once the notice is queued, not once it is sent, because a session's
            // StatusUpdateThread delivers it later. It returns false when the server is not
            // running, when objCommand does not fit the type, or when the type is unknown.
            CAVerDebug.Log("+");

            bool bRet = false;

            // Serialised only for the log line below; the switch builds the notice from objCommand
            // itself. A null objCommand is logged as null.
            String jsonString = JsonConvert.SerializeObject(objCommand);
            CAVerDebug.Log("SendCommand = {0}", jsonString);

            // Without a server object no session could receive the notice, so nothing is queued.
            // Notices queued before any session opens are also dropped, because StatusUpdateThread
            // clears the list when it starts.
            if (null == m_webSocketServer)
            {
                CAVerDebug.Log("-, null == m_webSocketServer");
                return bRet;
            }

            JObject jsSendCommand = null;
            try
            {
                switch (nType)
                {
                    case WebSoctetCommandType.DeviceStateChange:
                        {
                            // The string becomes the update-type value. A non-string objCommand
                            // becomes null through the as cast, so the notice carries a null
                            // update-type instead of failing.
                            String strCommand = objCommand as String;
                            jsSendCommand = new JObject(
                                new JProperty("update-type", strCommand)
                            );
                        }
                        break;

                    case WebSoctetCommandType.SceneChange:
                        {
                            String strScene = objCommand as String;
                            jsSendCommand = new JObject(
                                new JProperty("update-type", "SwitchScenes"),
                                new JProperty("scene-name", strScene)
                            );
                        }
                        break;

                    case WebSoctetCommandType.SingleMultiChange:
                        {
                            // Convert.ToBoolean accepts a bool, a number or a "True"/"False"
                            // string. A null objCommand gives false and so "single"; a string it
                            // cannot parse throws, and the method returns false. For example, true
                            // gives {"update-type":"SwitchModes","mode":"multi"}.
                            bool bIsMulti = Convert.ToBoolean(objCommand);
                            String strMultiStatus = "multi";
                            if (false == bIsMulti)
                            {
                                strMultiStatus = "single";
                            }

                            jsSendCommand = new JObject(
                                new JProperty("update-type", "SwitchModes"),
                                new JProperty("mode", strMultiStatus)
                            );
                        }
                        break;

                    case WebSoctetCommandType.Snapshot:
                        {
                            // Carries no data beyond the update-type.
                            jsSendCommand = new JObject(
                                new JProperty("update-type", "SnapShot")
                            );
                        }
                        break;
                    case WebSoctetCommandType.SceneNameChange:
                        {
                            // Any object other than a SCENE_NAME_PAIR becomes null here. The
                            // property reads below then throw, and the catch turns that into a
                            // false return.
                            CWebSocketManager.SCENE_NAME_PAIR oSceneNamePair = objCommand as CWebSocketManager.SCENE_NAME_PAIR;
                            jsSendCommand = new JObject(
                                new JProperty("update-type", "SceneNameChange"),
                                new JProperty("scene-name-old", oSceneNamePair.name1),
                                new JProperty("scene-name-new", oSceneNamePair.name2)
                            );
                        }
                        break;

                    // Reached only for values outside the enum's five members. The throw goes to
                    // the catch below, which logs it and returns false.
                    default:    throw new Exception("command type fail!");
                }
            }
            catch(Exception ex)
            {
                CAVerDebug.Log("Exception : {0}", ex);
                return bRet;
            }

            // StatusUpdateThread takes the same lock, so an add cannot land between its broadcast
            // loop and its Clear.
            lock(m_CommandLock)
            {
                m_CommandList.Add(jsSendCommand);
            }
            bRet = true;

            CAVerDebug.Log("-");

            return bRet;
        }

        /// <summary>
        /// Payload for SceneNameChange: name1 is sent as scene-name-old and name2 as
        /// scene-name-new.
        /// </summary>
        public class SCENE_NAME_PAIR
        {
            public string name1;
            public string name2;
        }

        #endregion



        #region Member class

        /////////////////////////////////////////////////////////////////////
        ////////////////////////////  Member class  ////////////////////////////
        /////////////////////////////////////////////////////////////////////
        public class RECentral4WebSocketBehavior : WebSocketBehavior
        {
            #region Fields

            /// <summary>
            /// Both threads belong to one session. websocket-sharp creates one behavior instance
            /// per connection, so these fields start out null for each new client and are set only
            /// in OnOpen.
            /// </summary>
            private Thread m_StatusUpdateThread = null;
            private Thread m_ReceiveCommandThread = null;
            // the state of this session's WebSocket, which websocket-sharp's behaviour names State
            private WebSocketState ConnectionState { get { return State; } }
            #endregion
            #region Protected Method (Override)

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Protected Method (Override)  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            protected override void OnOpen()
            {
                // Starts this session's broadcast thread and receive-queue thread. Both are
                // foreground threads because IsBackground is left false, so they keep the process
                // alive while they run. Both loops end by themselves once ConnectionState leaves
                // Open.
                CAVerDebug.Log("+");

                if (null == m_StatusUpdateThread)
                {
                    m_StatusUpdateThread = new Thread(new ThreadStart(StatusUpdateThread));
                    m_StatusUpdateThread.Start();
                }
                if (null == m_ReceiveCommandThread)
                {
                    m_ReceiveCommandThread = new Thread(new ThreadStart(ReceiveCommandThread));
                    m_ReceiveCommandThread.Start();
                }
                base.OnOpen();

                CAVerDebug.Log("-");
            }

            protected override void OnClose(CloseEventArgs e)
            {
                CAVerDebug.Log("+");

                base.OnClose(e);

                // The threads are joined and aborted only when the service reports no sessions. In
                // every other case they still end by themselves, because this session's state is
                // no longer Open. Each Join waits at most 5 * 1000 = 5000 ms, and Abort then stops
                // any thread that is still running.
                if (0 == Sessions.Count)
                {
                    m_StatusUpdateThread.Join(5 * 1000);
                    m_StatusUpdateThread.Abort();
                    m_StatusUpdateThread = null;

                    m_ReceiveCommandThread.Join(5 * 1000);
                    m_ReceiveCommandThread.Abort();
                    m_ReceiveCommandThread = null;
                }

                CAVerDebug.Log("-");
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                // The request is handled inline, on the thread that delivers the message, so its
                // reply is sent before OnMessage returns. Cases such as StartRecording keep this
                // call busy for as long as they poll the device.
                CAVerDebug.Log("+");

                // Serialising the raw string only quotes and escapes it for the log.
                String jsMessage = JsonConvert.SerializeObject(e.Data);
                CAVerDebug.Log("message = {0}", jsMessage);
                ReceiveCommandProcessor(e.Data);

                CAVerDebug.Log("-");
            }

            #endregion

            #region ReceiveCommandProcessor

            /// <summary>
            /// Static queue of raw request strings, shared by every session's ReceiveCommandThread
            /// and guarded by m_ReceiveCommandLock. Each item is handed to ReceiveCommandProcessor
            /// on the session that dequeues it.
            /// </summary>
            private static List<String> m_ReceiveCommandList = new List<string>();
            private static object m_ReceiveCommandLock = new object();
            /// <summary>
            /// Parses one JSON request, runs the action named by request-type and sends a reply on
            /// this session. Every request must carry message-id and request-type, and the capture
            /// page must be showing. A success reply echoes message-id with status ok plus any
            /// data. Any exception (from parsing, a missing field, a failed check or a helper
            /// returning false) produces the error reply in the catch instead.
            /// </summary>
            public void ReceiveCommandProcessor(String strJsonCommand)
            {
                // Declared outside the try so the error reply can echo it. It stays empty when
                // parsing fails before message-id is read; for example, the text abc fails in
                // DeserializeObject and yields {"error":"invalid request
                // type","message-id":"","status":"error"}.
                String nMessageID = "";
                try
                {
                    String jsMessage = JsonConvert.SerializeObject(strJsonCommand);
                    CAVerDebug.Log("message = {0}", jsMessage);

                    // Parsed as dynamic, so a missing key yields null and the ToString call on it
                    // throws. That sends the request to the error reply.
                    dynamic dttRus = JsonConvert.DeserializeObject(strJsonCommand);
                    nMessageID = dttRus["message-id"].ToString();
                    CAVerDebug.Log("message id = {0}", nMessageID);
                    String strRequestType = dttRus["request-type"].ToString();
                    CAVerDebug.Log("request type = {0}", strRequestType);

                    // Every request, including read-only ones such as GetVersion, is refused
                    // unless CRecMain.Singleton.nPageMode is REC_CAPTURE_PAGE.
                    if (PAGE_ID.REC_CAPTURE_PAGE != CRecMain.Singleton.nPageMode)
                    {
                        throw new Exception("not in capture page!");
                    }

                    bool bIsOk = false;
                    JObject jsReturnCommand = null;
                    // A request-type with no matching label leaves jsReturnCommand null.
                    // JsonConvert then serialises it as the text null, and that text is what gets
                    // sent.
                    switch (strRequestType)
                    {
                        case "GetVersion":
                        {
                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("version", Constants.strWebsocketApiVersion),
                                new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "GetAuthRequired":
                        {
                            // Always answers with only message-id and status ok.
                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "SetCurrentScene":
                        {
                            // The scene switch is refused unless SupportPIP is true, before the
                            // scene-name field is even read.
                            if (false == CRecMain.Singleton.SupportPIP)
                            {
                                throw new Exception("not in multi mode!");
                            }

                            String strSceneName = dttRus["scene-name"].ToString();
                            CAVerDebug.Log("scene name = {0}", strSceneName);
                            bIsOk = ChangeSceneTemplete(strSceneName);
                            if (false == bIsOk)
                            {
                                throw new Exception("ChangeSceneTemplete fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "GetSceneList":
                        {
                            // Lists every scene by STName, each with an empty sources array. The
                            // current scene is the one whose STIndex equals
                            // SelectedSceneTemplateIndex minus one; for example,
                            // SelectedSceneTemplateIndex 3 matches STIndex 2. If no scene matches,
                            // current-scene is sent as an empty string instead of failing.
                            String strCurrentSceneName = "";
                            JArray jaySceneList = new JArray();
                            foreach (ScenesTemplateREC4 scene in CRecMain.Singleton.ManagerPIP.SceneTemplateManager.ScenesTemplateTestTask)
                            {
                                int nSceneIndex = (CRecMain.Singleton.ManagerPIP.SelectedSceneTemplateIndex - 1);
                                if (nSceneIndex == scene.STIndex)
                                {
                                    strCurrentSceneName = scene.STName;
                                }

                                jaySceneList.Add(
                                    new JObject(
                                        new JProperty("name", scene.STName),
                                        new JProperty("sources", new JArray())
                                    )
                                );
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("current-scene", strCurrentSceneName),
                                new JProperty("scenes", jaySceneList),
                                new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "GetCurrentScene":
                        {
                            // Uses the same index rule as GetSceneList but stops at the first
                            // match. Here, no match is an error instead of an empty name.
                            String strCurrentSceneName = null;
                            foreach (ScenesTemplateREC4 scene in CRecMain.Singleton.ManagerPIP.SceneTemplateManager.ScenesTemplateTestTask)
                            {
                                int nSceneIndex = (CRecMain.Singleton.ManagerPIP.SelectedSceneTemplateIndex - 1);
                                if (nSceneIndex == scene.STIndex)
                                {
                                    strCurrentSceneName = scene.STName;
                                    break;
                                }
                            }

                            if (null == strCurrentSceneName)
                            {
                                throw new Exception("find select scene fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("name", strCurrentSceneName),
                                new JProperty("sources", new JArray()),
                                new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "StartRecording":
                        {
                            bIsOk = StartRecord();
                            if (false == bIsOk)
                            {
                                throw new Exception("StartRecording fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "StopRecording":
                        {
                            bIsOk = StopRecord();
                            if (false == bIsOk)
                            {
                                throw new Exception("StopRecording fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "StartStreaming":
                        {
                            if (false == FindStreamPlatform(dttRus))
                            {
                                throw new Exception("set stream platform fail!");
                            }
                            bIsOk = StartStream();
                            if (false == bIsOk)
                            {
                                throw new Exception("StartStreaming fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "StopStreaming":
                        {
                            bIsOk = StopStream();
                            if (false == bIsOk)
                            {
                                throw new Exception("StopStreaming fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "GetRecordStreamStatus":
                        {
                            bool bIsRecording = false;
                            // The device state is read once for each flag. Every flag in this
                            // reply is the string "True" or "False" from bool.ToString, not a JSON
                            // boolean. Live-editing and instant-highlight come from the view-model
                            // flags, not from the device state.
                            if (DeviceState.REC_RECORD_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState())
                            {
                                bIsRecording = true;
                            }

                            bool bIsStreaming = false;
                            if (DeviceState.STREAM_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState())
                            {
                                bIsStreaming = true;
                            }

                            DeviceInfoViewModel vmodel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            bool bIsLiveEdit = false;
                            if (true == vmodel.EnableLiveEditing)
                            {
                                bIsLiveEdit = true;
                            }

                            bool bHighlight = false;
                            if (true == vmodel.EnableInstantHightlight)
                            {
                                bHighlight = true;
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("recording", bIsRecording.ToString()),
                                new JProperty("streaming", bIsStreaming.ToString()),
                                new JProperty("live-editing", bIsLiveEdit.ToString()),
                                new JProperty("instant-highlight", bHighlight.ToString()),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "SingleMode":
                        {
                            // Both mode requests succeed at once when the current mode already
                            // matches; see SetSingleMultiStatus.
                            bIsOk = SetSingleMultiStatus(false);
                            if(false == bIsOk)
                            {
                                throw new Exception("SingleMode fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "MultiMode":
                        {
                            bIsOk = SetSingleMultiStatus(true);
                            if (false == bIsOk)
                            {
                                throw new Exception("MultiMode fail!");
                            }

                            jsReturnCommand = new JObject(
                                    new JProperty("message-id", nMessageID),
                                    new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "GetSingleMultiStatus":
                        {
                            // Reports the mode straight from SupportPIP: true means multi.
                            String strMode = "single";
                            if(true == CRecMain.Singleton.SupportPIP)
                            {
                                strMode = "multi";
                            }

                            jsReturnCommand = new JObject(
                                    new JProperty("message-id", nMessageID),
                                    new JProperty("mode", strMode),
                                    new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "GetStreamPlatformList":
                        {
                            JArray jarrStreamPlatforms = new JArray();
                            // Each entry is the display text of one obcStreamProfile item.
                            // StartStreaming's streamplatform-name and SetStreamProfile's
                            // profile-name are matched against these names. This reply has no
                            // status field.
                            foreach (ComboBoxItemData streamPlatform in CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcStreamProfile)
                            {
                                jarrStreamPlatforms.Add(new JObject(
                                        new JProperty("streamplatform-name", streamPlatform.Content.ToString())
                                    )
                                );
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("streamplatforms", jarrStreamPlatforms)
                                );
                        }
                        break;

                        case "StartSnapshot":
                        {
                            // Only posts the command and replies ok at once. It neither waits for
                            // the snapshot nor confirms it.
                            CRecMain.Singleton.SetApCommand(AP_CMD.START_SNAPSHOT);

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                                );
                        }
                        break;

                        case "SetStreamProfile":
                        {
                            // Matched exactly, and case-sensitively, against the obcStreamProfile
                            // item text.
                            String strProfilerName = dttRus["profile-name"].ToString();
                            CAVerDebug.Log("profile name = {0}", strProfilerName);
                            bIsOk = SetStreamProfile(strProfilerName);
                            if(false == bIsOk)
                            {
                                throw new Exception("SetStreamProfile fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "StartInstantHighlight":
                        {
                            bIsOk = StartInstantHighlight();
                            if (false == bIsOk)
                            {
                                throw new Exception("StartInstantHighlight fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "StopInstantHighlight":
                        {
                            bIsOk = StopInstantHighlight();
                            if (false == bIsOk)
                            {
                                throw new Exception("StopInstantHighlight fail!");
                            }

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;

                        case "InstantHighlightExport":
                        {
                            // The export event is posted only when instant highlight is already
                            // enabled. The reply confirms that the event was posted, not that an
                            // export finished.
                            DeviceInfoViewModel vmodel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                            if(false == vmodel.EnableInstantHightlight)
                            {
                                throw new Exception("!EnableInstantHightlight");
                            }

                            CGraphEventManager.Singleton.PostEvent(CTRL_EVENT_ID.CTRL_EVENT_ID_INSTANT_HIGHLIGHT_PRESS);

                            jsReturnCommand = new JObject(
                                new JProperty("message-id", nMessageID),
                                new JProperty("status", "ok")
                            );
                        }
                        break;
                    }

                    String strReturnCommand = JsonConvert.SerializeObject(jsReturnCommand);
                    // Send goes to this session only, unlike the Broadcast in StatusUpdateThread,
                    // which reaches every session.
                    Send(strReturnCommand);
                    CAVerDebug.Log("return command = {0}", strReturnCommand);
                }
                catch (Exception ex)
                {
                    // The error text is the same for every failure. The actual cause goes only to
                    // the log line below.
                    JObject jsReturnCommand = new JObject(
                                   new JProperty("error", "invalid request type"),
                                   new JProperty("message-id", nMessageID.ToString()),
                                   new JProperty("status", "error")
                                );

                    String strReturnCommand = JsonConvert.SerializeObject(jsReturnCommand);
                    Send(strReturnCommand);
                    CAVerDebug.Log("return command = {0}", strReturnCommand);

                    CAVerDebug.Log("Exception = {0}", ex.Message);
                }
            }

            #endregion
            #region Thread

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Thread  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            public void StatusUpdateThread()
            {
                // Runs once per open session. It empties the shared notice list, waits while the
                // handshake is still Connecting, then every nPoolingThreadIntervalMillSeconds
                // broadcasts all queued notices to every session and clears the list. Because of
                // the clear at start, notices queued before this session opened are dropped. The
                // thread ends once ConnectionState is anything other than Open.
                CAVerDebug.Log("+");

                lock (m_CommandLock)
                {
                    CWebSocketManager.m_CommandList.Clear();
                }
                // Polls every 1 ms until the handshake completes, so the Open loop below does not
                // exit straight away.
                while (WebSocketState.Connecting == ConnectionState)
                {
                    Thread.Sleep(1);
                }

                while (WebSocketState.Open == ConnectionState)
                {
                    CAVerDebug.Log("pooling +");
                    

                    Thread.Sleep(Constants.nPoolingThreadIntervalMillSeconds);

                    // An empty list skips to the next interval without taking the lock.
                    if (0 == CWebSocketManager.m_CommandList.Count())
                    {
                        continue;
                    }
                    
                    lock (m_CommandLock)
                    {
                        // Notices go out in the order SendWebSocketCommand queued them. Broadcast
                        // reaches every session of the service, so a notice drained by this thread
                        // is also delivered to the other open clients, and the Clear after the
                        // loop keeps their threads from sending it again.
                        foreach (Object obj in CWebSocketManager.m_CommandList)
                        {
                            string strCommand = JsonConvert.SerializeObject(obj);
                            Sessions.Broadcast(strCommand);
                            CAVerDebug.Log("BroadcastAsync command = {0}", strCommand);
                        }
                        CWebSocketManager.m_CommandList.Clear();
                    }

                    CAVerDebug.Log("pooling -");
                }

                CAVerDebug.Log("-");
            }

            /// <summary>
            /// Drains m_ReceiveCommandList one request per polling interval while this session is
            /// open, passing each to ReceiveCommandProcessor so the reply goes to this session. For
            /// example, with three requests queued and an interval of 100 ms, the last one is
            /// handled after about 300 ms.
            /// </summary>
            public void ReceiveCommandThread()
            {
                CAVerDebug.Log("+");

                while (WebSocketState.Connecting == ConnectionState)
                {
                    Thread.Sleep(1);
                }

                while (WebSocketState.Open == ConnectionState)
                {
                    try
                    {
                        CAVerDebug.Log("loop +");

                        Thread.Sleep(Constants.nPoolingThreadIntervalMillSeconds);

                        // An empty queue skips to the next interval without locking.
                        if (0 == m_ReceiveCommandList.Count())
                        {
                            continue;
                        }

                        String strReceiveCommad = null;
                        lock (m_ReceiveCommandLock)
                        {
                            // Reading with FirstOrDefault and removing with RemoveAt(0) under one
                            // lock takes the oldest item, first in first out.
                            strReceiveCommad = m_ReceiveCommandList.FirstOrDefault();
                            m_ReceiveCommandList.RemoveAt(0);
                        }

                        ReceiveCommandProcessor(strReceiveCommad);
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and the loop goes on, so one bad item does not end
                        // the thread.
                        CAVerDebug.Log(ex.Message);
                    }

                    CAVerDebug.Log("loop -");
                }

                CAVerDebug.Log("-");
            }
            #endregion
            #region Scenes

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Scenes  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            private bool ChangeSceneTemplete(String strSceneName)
            {
                // Switches the multi-mode scene by name. A first pass checks that some
                // m_vmSceneTemplate.STName equals the name exactly and case-sensitively, and
                // returns false if none does. The switch itself runs through InvokeIfNecessary: it
                // sets listView.SelectedIndex to the scene's STIndex and then calls
                // OnListViewSelectionChanged directly with null arguments. If two scenes share the
                // name, each is selected in turn and the last one stays.
                CAVerDebug.Log("+, strSceneName = {0}", strSceneName);

                bool bRet = false;
                foreach (ScenesTemplateREC4 sceneItem in CRecMain.Singleton.ManagerPIP.SceneTemplateManager.ScenesTemplateTestTask)
                {
                    if(true == sceneItem.m_vmSceneTemplate.STName.Equals(strSceneName))
                    {
                        bRet = true;
                    }
                }

                if(false == bRet)
                {
                    CAVerDebug.Log("-");
                    return bRet;
                }

                CRecMain.Singleton.InvokeIfNecessary(false, () =>
                {
                    try
                    {
                        foreach (ScenesTemplateREC4 sceneItem in CRecMain.Singleton.ManagerPIP.SceneTemplateManager.ScenesTemplateTestTask)
                        {
                            if (true == sceneItem.m_vmSceneTemplate.STName.Equals(strSceneName))
                            {
                                CRecMain.Singleton.ManagerPIP.listView.SelectedIndex = sceneItem.STIndex;
                                CRecMain.Singleton.ManagerPIP.OnListViewSelectionChanged(null, null);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // This false reaches the caller only if the delegate has finished before
                        // the method returns.
                        bRet = false;
                        CAVerDebug.Log("Exception = {0}", ex);
                    }
                });

                CAVerDebug.Log("-");

                return bRet;
            }
            #endregion
            #region Instant Highlight

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Instant Highlight  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            private bool StartInstantHighlight()
            {
                // Turns instant highlight on for the main device. It returns false in single mode
                // and returns true at once if instant highlight is already on.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    if(false == CRecMain.Singleton.SupportPIP)
                    {
                        return bRet;
                    }

                    DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (false == devInfo.EnableInstantHightlight)
                    {
                        // Returns the device to preview, then waits through up to
                        // nStatusChangeTimeOutSeconds one-second sleeps for REC_DEVICE_READY.
                        // Running out of time does not abort; the steps below run anyway.
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_PREVIEW);//preview
                        for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.REC_DEVICE_READY != CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                        {
                            Thread.Sleep(1000);
                        }

                        // nRecAirMultiAir is forced to 0 before enabling, followed by a 2000 ms
                        // pause before the next step. StartStream sets the same value to 1
                        // instead.
                        if (0 != devInfo.nRecAirMultiAir)
                        {
                            devInfo.nRecAirMultiAir = 0;
                            Thread.Sleep(2000);
                        }

                        // The flag change is bracketed. bIsLiveEditingSwitch and the
                        // RemindMessage/DisableLiveEditing registry value are raised before
                        // EnableInstantHightlight is set and lowered afterwards. Both are written
                        // back as false, not restored to what they held before.
                        devInfo.bIsLiveEditingSwitch = true;
                        RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", true);

                        devInfo.EnableInstantHightlight = true;

                        RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", false);
                        devInfo.bIsLiveEditingSwitch = false;
                    }

                    bRet = true;
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }

            private bool StopInstantHighlight()
            {
                // Turns instant highlight off, in the same steps as StartInstantHighlight. When
                // instant highlight is already off it returns false, so the client receives an
                // error reply for StopInstantHighlight on a device without it.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceInfoViewModel devInfo = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();
                    if (false == devInfo.EnableInstantHightlight)
                    {
                        return bRet;
                    }

                    // Same preview-and-wait step as the start; a timeout still falls through to
                    // the flag change.
                    CRecMain.Singleton.SetApCommand(AP_CMD.START_PREVIEW);//preview
                    for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.REC_DEVICE_READY != CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    // The same bracketing as in StartInstantHighlight, this time clearing
                    // EnableInstantHightlight.
                    devInfo.bIsLiveEditingSwitch = true;
                    RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", true);

                    devInfo.EnableInstantHightlight = false;

                    RegistryAdapter.Write("RemindMessage", "DisableLiveEditing", false);
                    devInfo.bIsLiveEditingSwitch = false;

                    bRet = true;
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                return bRet;
            }
            #endregion
            #region Recording

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Recording  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            private bool StartRecord()
            {
                // Starts recording from any state and reports whether the device reached
                // REC_RECORD_START in time. From REC_DEVICE_READY it issues START_RECORD at once,
                // and when already recording it sends nothing. From any other state it first
                // returns to preview, sets nRecAirMultiAir to 0 with a 2000 ms pause, and then
                // issues START_RECORD.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                    if (DeviceState.REC_DEVICE_READY == deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    }
                    else if (DeviceState.REC_RECORD_START != deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_PREVIEW);
                        if (0 != CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir)
                        {
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir = 0;
                            Thread.Sleep(2000);
                        }
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_RECORD);
                    }

                    // Polls once a second for at most nStatusChangeTimeOutSeconds tries. If
                    // recording begins after 2.5 s, the loop leaves after its third sleep. When
                    // the device is already recording, the loop exits without sleeping and the
                    // method returns true.
                    for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.REC_RECORD_START != CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    // The result comes from a fresh state read, so recording that starts just
                    // after the last poll still counts as success.
                    if ((DeviceState.REC_RECORD_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState()))
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }

            private bool StopRecord()
            {
                // Stops recording by sending START_PREVIEW, then waits until the state is no
                // longer REC_RECORD_START. Success only means "not recording", so a call made when
                // the device is not recording returns true at once.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                    if (DeviceState.REC_RECORD_START == deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_PREVIEW);
                    }

                    // The loop runs only while the state is still REC_RECORD_START, for at most
                    // nStatusChangeTimeOutSeconds seconds.
                    for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.REC_RECORD_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    if ((DeviceState.REC_RECORD_START != CRecMain.Singleton.DeviceManager.GetMainDeviceState()))
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }
            #endregion
            #region Streaming

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Streaming  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            private bool FindStreamPlatform(dynamic objJsonObject)
            {
                // Selects the stream profile named by the request's streamplatform-name. It
                // matches the obcStreamProfile item text exactly and takes the first match. The
                // assignment to cbbxStreamProfile goes through InvokeIfNecessary, and the return
                // value only reports whether a match was found.
                bool bRet = true;
                try
                {
                    String strFindPlatfrom = objJsonObject["streamplatform-name"].ToString();

                    DeviceInfoViewModel vModel = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel();

                    bRet = false;
                    bool bIsFind = false;
                    foreach (ComboBoxItemData streamPlatform in CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcStreamProfile)
                    {
                        if (true == streamPlatform.Content.ToString().Equals(strFindPlatfrom))
                        {
                            bIsFind = true;
                            // The lambda captures the loop variable streamPlatform, which is the
                            // matched item because of the break right after it.
                            CRecMain.Singleton.InvokeIfNecessary(true, () =>  CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxStreamProfile = streamPlatform );
                            break;
                        }
                    }
                    if(true == bIsFind)
                    {
                        bRet = true;
                    }
                }
                catch(Exception ex)
                {
                    CAVerDebug.Log("Find Stream Platform fail!");
                }

                return bRet;
            }
            private bool StartStream()
            {
                // Works like StartRecord, but for streaming. From REC_BROADCAST_START it sends
                // START_STREAM at once, and when already in STREAM_START it sends nothing. From
                // any other state it sends START_STREAM_PREVIEW, sets nRecAirMultiAir from 0 to 1
                // with a 2000 ms pause, and then sends START_STREAM. It polls for up to
                // nStatusChangeTimeOutSeconds seconds and succeeds only if the state is
                // STREAM_START. StartStreaming calls FindStreamPlatform first, so the chosen
                // profile is set before this runs.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                    if (DeviceState.REC_BROADCAST_START == deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
                    }
                    else if (DeviceState.STREAM_START != deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                        // Only a value of 0 is changed; any other nonzero value is left as it is.
                        if (0 == CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir)
                        {
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir = 1;
                            Thread.Sleep(2000);
                        }

                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM);
                    }

                    // Same one-second polling as StartRecord, this time waiting for STREAM_START.
                    for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.STREAM_START != CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    if ((DeviceState.STREAM_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState()))
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }

            private bool SetStreamProfile(String strScene)
            {
                // Selects the obcStreamProfile item whose text equals strScene, skipping null
                // items and items with null text. In REC_BROADCAST_START it selects directly. In
                // any state other than STREAM_START it first enters stream preview, sets
                // nRecAirMultiAir from 0 to 1 with a 2000 ms pause, and then selects. While in
                // STREAM_START it changes nothing and returns false. It never waits for a device
                // state.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                    if (DeviceState.REC_BROADCAST_START == deviceState)
                    {
                        ComboBoxItemData findItem = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcStreamProfile.FirstOrDefault(x => (null != x) && (null != x.Content) && (true == x.Content.ToString().Equals(strScene)));
                        if(findItem != null)
                        {
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxStreamProfile = findItem;
                            bRet = true;
                        }
                    }
                    else if (DeviceState.STREAM_START != deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                        if (0 == CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir)
                        {
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().nRecAirMultiAir = 1;
                            Thread.Sleep(2000);
                        }

                        ComboBoxItemData findItem = CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().obcStreamProfile.FirstOrDefault(x => (null != x) && (null != x.Content) && (true == x.Content.ToString().Equals(strScene)));
                        if (findItem != null)
                        {
                            CRecMain.Singleton.DeviceManager.GetMainDevInfoViewModel().cbbxStreamProfile = findItem;
                            bRet = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }

            private bool StopStream()
            {
                // Ends streaming by sending START_STREAM_PREVIEW and polls for up to
                // nStatusChangeTimeOutSeconds seconds. As with StopRecord, success only means the
                // state is no longer STREAM_START, so it returns true at once when the device is
                // not streaming.
                CAVerDebug.Log("+");

                bool bRet = false;
                try
                {
                    DeviceState deviceState = CRecMain.Singleton.DeviceManager.GetMainDeviceState();
                    if (DeviceState.STREAM_START == deviceState)
                    {
                        CRecMain.Singleton.SetApCommand(AP_CMD.START_STREAM_PREVIEW);
                    }

                    for (int i = Constants.nStatusChangeTimeOutSeconds; (DeviceState.STREAM_START == CRecMain.Singleton.DeviceManager.GetMainDeviceState()) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    if ((DeviceState.STREAM_START != CRecMain.Singleton.DeviceManager.GetMainDeviceState()))
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }

            #endregion
            #region single/Multi

            /////////////////////////////////////////////////////////////////////////
            ////////////////////////////  Single / Multi  ///////////////////////////
            /////////////////////////////////////////////////////////////////////////
            private bool SetSingleMultiStatus(bool bIsMulti)
            {
                // Switches between single mode (false) and multi mode (true), reading the current
                // mode from SupportPIP. A request for the current mode returns true without
                // touching the UI.
                CAVerDebug.Log("+, bIsMulti = {0}", bIsMulti);

                bool bRet = false;
                try
                {
                    if(bIsMulti == CRecMain.Singleton.SupportPIP)
                    {
                        CAVerDebug.Log("-, bIsMulti == CRecMain.Singleton.SupportPIP");
                        return true;
                    }

                    // ForceSwitchPIP runs through InvokeIfNecessary on the main window. That
                    // window must be a CRecMainWindow; otherwise the cast throws and the method
                    // returns false.
                    CRecMain.Singleton.InvokeIfNecessary(true, () =>
                    {
                        ((CRecMainWindow)System.Windows.Application.Current.MainWindow).ForceSwitchPIP(bIsMulti);
                    });

                    // The switch can take effect later, so SupportPIP is polled once a second for
                    // up to nStatusChangeTimeOutSeconds seconds. The final check after the loop
                    // decides the result.
                    for (int i = Constants.nStatusChangeTimeOutSeconds; (bIsMulti != CRecMain.Singleton.SupportPIP) && (0 < i); --i)
                    {
                        Thread.Sleep(1000);
                    }

                    if ((bIsMulti == CRecMain.Singleton.SupportPIP))
                    {
                        bRet = true;
                    }
                }
                catch (Exception ex)
                {
                    bRet = false;
                    CAVerDebug.Log("Exception : {0}", ex.Message);
                }

                CAVerDebug.Log("-");

                return bRet;
            }
            #endregion
        }

        #endregion
    }
}
