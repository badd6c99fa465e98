using System;

namespace RECentral
{
    public class TimeShiftInfoArgs : EventArgs
    {
        public Controllayer.TIMESHIFT_EVENT_INFO Info;
        public TimeShiftInfoArgs(Controllayer.TIMESHIFT_EVENT_INFO info)
        {
            Info = info;
        }
    }
}
