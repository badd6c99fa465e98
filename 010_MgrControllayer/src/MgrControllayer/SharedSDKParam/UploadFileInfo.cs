using System;

namespace MgrControllayer.SharedSDKParam
{
    /// <summary>
    /// One upload task of Cv2SharedSDK's list: the site, its uploader, its state and the file's details for that site.
    /// </summary>
    public class UploadFileInfo
    {
        public UploadFileInfo(GARVIDEX_SHARED_WEB _web, IntPtr _pUploader)
        {
            Web = _web;
            Uploader = _pUploader;
        }

        public GARVIDEX_SHARED_WEB Web;
        public IntPtr Uploader;
        public FILE_UPLOAD_STATE FileState = FILE_UPLOAD_STATE.PREPARE;
        public bool Ingore;
        public GARVIDEX_FILE_UPLOAD_ERROR ErrorCode = GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;

        public _FacebookFileInfo FacebookFileInfo;
        public _YoutubeFileInfo YoutubeFileInfo;
        public _TwitterFileInfo TwitterFileInfo;

        public class _FacebookFileInfo
        {
            public GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE SharedType;
            public string FileName;
            public string Title;
            public string Description;
            public string Privacy;
            public string UrlLink;
        }

        public class _YoutubeFileInfo
        {
            public string FileName;
            public string Title;
            public string Description;
            public string CategoryId;
            public string Tags;
            public string Privacy;
        }

        public class _TwitterFileInfo
        {
            public string FileName;
            public string FilePath;
            public string Message;
        }
    }

    /// <summary>A Twitter sign-in: the request token and verifier of the sign-in page and the access token they gave.</summary>
    public class TwitterOauthInfo
    {
        public string strAccessToken = "";
        public string strAccessTokenSecret = "";
        public string strOauthToken = "";
        public string strOauthVerifier = "";
        public string strScreenName = "";
        public string strUserId = "";
    }
}
