namespace RECentral
{
    /// <summary>
    /// nRecAirMultiAir of a device: 0 while streaming alone, 1 once the multi-stream (air) side is opened.
    /// </summary>
    public enum REC_AIR_MUTIL_AIR_STATE
    {
        RECAIR_IS_OPENED = 1
    }
}
