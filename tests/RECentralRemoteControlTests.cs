using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;
using RECentral.WebSocketManager;
using WebSocketSharp;
using Xunit;

namespace Tests
{
    /// <summary>
    /// 003's remote control (ws://127.0.0.1:4459/RECentral4): the state changes the program pushes to a connected
    /// remote. The requests a remote sends are answered through CRecMain, whose fields are WPF windows, so that
    /// path can't load here (it is read through the code instead).
    /// </summary>
    public class RECentralRemoteControlTests
    {
        private static JObject Next(BlockingCollection<string> received)
        {
            string strMessage;
            Assert.True(received.TryTake(out strMessage, 5000), "nothing pushed");
            return JObject.Parse(strMessage);
        }

        [Fact]
        public void StateChangesArePushedToTheConnectedRemote()
        {
            CWebSocketManager manager = CWebSocketManager.Singleton;
            // nothing is sent before the server runs
            Assert.False(manager.SendWebSocketCommand(WebSoctetCommandType.Snapshot));

            manager.StartWebSocketServer(); // as App starts it
            BlockingCollection<string> received = new BlockingCollection<string>();
            using (WebSocket remote = new WebSocket("ws://127.0.0.1:4459/RECentral4"))
            {
                remote.OnMessage += (s, e) => received.Add(e.Data);
                for (int i = 0; i < 50 && remote.ReadyState != WebSocketState.Open; i++)
                {
                    System.Threading.Thread.Sleep(100);
                    remote.Connect();
                }
                Assert.Equal(WebSocketState.Open, remote.ReadyState);

                // as the capture page reports a recording that starts; sent until the session's push thread runs
                string strFirst = null;
                for (int i = 0; i < 50 && strFirst == null; i++)
                {
                    Assert.True(manager.SendWebSocketCommand(WebSoctetCommandType.DeviceStateChange, "RecordingStarted"));
                    received.TryTake(out strFirst, 200);
                }
                Assert.Equal("RecordingStarted", (string)JObject.Parse(strFirst)["update-type"]);
                string strMore;
                while (received.TryTake(out strMore, 300))
                {
                    Assert.Equal(strFirst, strMore);
                }

                // a scene chosen and renamed, single mode, a snapshot
                manager.SendWebSocketCommand(WebSoctetCommandType.SceneChange, "Talk");
                manager.SendWebSocketCommand(WebSoctetCommandType.SceneNameChange, new CWebSocketManager.SCENE_NAME_PAIR { name1 = "Talk", name2 = "Chat" });
                manager.SendWebSocketCommand(WebSoctetCommandType.SingleMultiChange, false);
                manager.SendWebSocketCommand(WebSoctetCommandType.Snapshot);
                JObject scene = Next(received);
                Assert.Equal("SwitchScenes", (string)scene["update-type"]);
                Assert.Equal("Talk", (string)scene["scene-name"]);
                JObject renamed = Next(received);
                Assert.Equal("SceneNameChange", (string)renamed["update-type"]);
                Assert.Equal("Talk", (string)renamed["scene-name-old"]);
                Assert.Equal("Chat", (string)renamed["scene-name-new"]);
                JObject mode = Next(received);
                Assert.Equal("SwitchModes", (string)mode["update-type"]);
                Assert.Equal("single", (string)mode["mode"]);
                Assert.Equal("SnapShot", (string)Next(received)["update-type"]);
            }
            manager.StopWebSocketServer();
        }
    }
}
