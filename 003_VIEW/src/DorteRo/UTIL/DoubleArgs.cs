using System;

namespace DorteRo.UTIL
{
    public class DoubleArgs : EventArgs
    {
        public double Value { get; private set; }

        public DoubleArgs(double dValue)
        {
            Value = dValue;
        }
    }
}
