using System.Threading;

namespace RECentral
{
    /// <summary>
    /// Gives each PIP stream (source, overlay, ending tail) its own ID. IDs are spaced so that the copies a
    /// scrolling text marquee makes, numbered just below its stream ID (ID - 1, ID - 2, ...), meet no other stream.
    /// </summary>
    public class CStreamIDManager
    {
        private const int STREAM_ID_SPACING = 0x100;
        private int m_nLastStreamID = 0;

        public uint GenerateStreamID()
        {
            return (uint)Interlocked.Add(ref m_nLastStreamID, STREAM_ID_SPACING);
        }
    }
}
