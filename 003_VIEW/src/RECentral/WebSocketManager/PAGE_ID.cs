namespace RECentral.WebSocketManager
{
    /// <summary>
    /// Page numbers as CRecMain.nPageMode holds them; the remote control works only on the capture page.
    /// </summary>
    internal static class PAGE_ID
    {
        public const int REC_CAPTURE_PAGE = (int)FeatureMode.Capture;
    }
}
