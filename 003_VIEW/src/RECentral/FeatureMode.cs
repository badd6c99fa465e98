namespace RECentral
{
    /// <summary>
    /// The three pages of the main window (0: Capture, 1: MGMT, 2: Setting).
    /// </summary>
    public enum FeatureMode
    {
        Capture = 0,
        Media = 1,
        Settings = 2
    }
}
