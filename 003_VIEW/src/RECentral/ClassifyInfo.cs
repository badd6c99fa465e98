using System.Collections.Generic;
using Controllayer;

namespace RECentral
{
    /// <summary>
    /// A resolution and frame rate, with the streaming services that the encoder classifies under it.
    /// </summary>
    public class ClassifyInfo
    {
        public string strResolution;
        public int nFps;
        public List<STREAM_SERVICE> eStreamTypeList = new List<STREAM_SERVICE>();

        public ClassifyInfo(string _strResolution, int _nFps)
        {
            strResolution = _strResolution;
            nFps = _nFps;
        }
    }
}
