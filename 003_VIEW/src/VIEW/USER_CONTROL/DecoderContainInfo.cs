namespace VIEW.USER_CONTROL
{
    /// <summary>
    /// One row of the speed test result: a resolution and, per frame rate, " O " (fits the measured speed),
    /// " X " (does not) or " - " (not offered).
    /// </summary>
    public class DecoderContainInfo
    {
        private const string SUPPORTED = " O ";

        public string Resolution { get; set; }
        public string IsSupportFps144 { get; set; }
        public string IsSupportFps120 { get; set; }
        public string IsSupportFps60 { get; set; }
        public string IsSupportFps30 { get; set; }

        public bool bIsAllNotSupport
        {
            get
            {
                return IsSupportFps144 != SUPPORTED && IsSupportFps120 != SUPPORTED &&
                       IsSupportFps60 != SUPPORTED && IsSupportFps30 != SUPPORTED;
            }
        }
    }
}
