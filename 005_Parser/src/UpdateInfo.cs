/*
 * Holds one update's details as a plain record of public fields with no logic; its ShowType field
 * takes one of three UpdateShowType values.
 */
using System;

namespace Parser
{
    public enum UpdateShowType
    {
        NOT_SHOW,
        SHOW_AND_SELECT,
        SHOW_NOT_SELECT
    }

    public class UpdateInfo
    {
        public string Type;
        public string Version;
        public string DownloadName;
        public string ReleaseNote;
        public string Link;
        public bool IsBeta;
        public bool ShowDownload;
        public string DownloadLinkGlobal;
        public string DownloadLinkFtp;
        public string Platform;
        public UpdateShowType ShowType;
    }
}
