using System;

namespace RECentral
{
    /// <summary>
    /// Arguments of the events CEventManager posts (AP_EVENT_ID).
    /// </summary>
    public class SimplyModeArgs : EventArgs
    {
        public bool bSimplyMode;
        public SimplyModeArgs(bool bMode)
        {
            bSimplyMode = bMode;
        }
    }

    public class UiModeArgs : EventArgs
    {
        public UI_MODE eUiMode;
        public UiModeArgs(UI_MODE eMode)
        {
            eUiMode = eMode;
        }
    }

    public class NetWorkUpArgs : EventArgs
    {
        public bool bNetWorkUp;
        public NetWorkUpArgs(bool bUp)
        {
            bNetWorkUp = bUp;
        }
    }

    public class CaptureModeArgs : EventArgs
    {
        public int nCaptureMode;
        public CaptureModeArgs(int nMode)
        {
            nCaptureMode = nMode;
        }
    }

    public class RecordInfoArgs : EventArgs
    {
        public TimeSpan TS;
    }

    public class CRecAirArgs : EventArgs
    {
        public bool Show;
        public TimeSpan TS;
    }

    public class EVRWindowMouseArgs : EventArgs
    {
    }

    public class CSizeLocationChangedArgs : EventArgs
    {
    }
}
