using Controllayer;
using WebSocketSharp;
using WebSocketSharp.Server;
using System.Windows;

namespace RECentral.WebSocketManager
{
    internal static class Constants
    {
        public const string strWebSocketServerName = "/RECentral4";
        public const int nWebSocketServerPort = 4459;
        public const int nStatusChangeTimeOutSeconds = 7;
        public const int nPoolingThreadIntervalMillSeconds = 1;
        public const string strWebsocketApiVersion = "1.0.1";
    }

#if false // built once: WebSocketManager.cs numbers it as its SendWebSocketCommand switch does (SceneChange = 1, SingleMultiChange = 2)
    public enum WebSoctetCommandType
    {
        DeviceStateChange = 0,
        SingleMultiChange,
        SceneChange,
        Snapshot,
        SceneNameChange
    }
#endif
}
