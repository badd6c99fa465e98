// Stand-in for Oauth2_0, the maker's .NET wrappers (CFacebook, CYoutube, CTwitter, COauth) of its native sign-in
// and upload SDK, which is not to be had. Only the members that 010's Cv2SharedSDK calls.
// - The uploader does the work that can be done here: a handle per task, the file read to its end in chunks with
//   the byte progress, cancel, and the error codes the caller checks (no token, file not found, not started, ...).
//   There is no site to send the bytes to: they are read and counted, not sent.
// - Sign-in has no site to ask either: it answers from what it is given (a token is valid when there is one, an
//   exchanged or refreshed token is the one handed in) and where only the site could answer (user names, Twitter's
//   request and access tokens) it says it could not connect. It never makes up a token.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Oauth2_0
{
    /// <summary>Return codes of the native SDK (GARVIDEX_FILE_UPLOAD_ERROR / GARVIDEX_LIB_STREAM_ERROR on the caller's side).</summary>
    static class SdkError
    {
        public const int SUCCESS = 0;
        public const int INVAILD = -2;
        public const int CONNECT_FAIL = -3;
        public const int ACCESS_TOKEN_ERROR = -5;
        public const int BUFFER_NOT_ENOUGH = -6;
        public const int FILE_UPLOAD_CANCEL = -10;
        public const int FILE_UPLOAD_NOT_START = -11;
        public const int FILE_UPLOAD_NEED_TO_CANCEL = -12;
        public const int FILE_NOT_EXIST = -19;
        public const int PIONTER_INCORRECT = -1234;

        /// <summary>A native string: the bytes up to the first NUL.</summary>
        public static string CString(string str)
        {
            if (str == null)
                return "";
            int nEnd = str.IndexOf('\0');
            return nEnd < 0 ? str : str.Substring(0, nEnd);
        }

        public static string CString(byte[] buffer)
        {
            return CString(Encoding.UTF8.GetString(buffer ?? new byte[0]));
        }

        /// <summary>Copies str into a caller's buffer, NUL-terminated; nLength gets the length the string needs.</summary>
        public static int Copy(string str, byte[] buffer, ref int nLength)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(str);
            if (buffer == null || bytes.Length >= buffer.Length || bytes.Length >= nLength)
            {
                nLength = bytes.Length + 1;
                return BUFFER_NOT_ENOUGH;
            }
            Array.Clear(buffer, 0, buffer.Length);
            Array.Copy(bytes, buffer, bytes.Length);
            nLength = bytes.Length;
            return SUCCESS;
        }
    }

    /// <summary>
    /// One upload: made by Init*FileUploder, run by Start* (which returns when the file is read to its end, the upload
    /// is cancelled or fails), watched from other threads through its progress, released by Uninit*FileUploder.
    /// </summary>
    sealed class CUploader
    {
        static readonly Dictionary<IntPtr, CUploader> s_dicUploaders = new Dictionary<IntPtr, CUploader>();
        static int s_nNextHandle = 0;

        long m_lNow;
        long m_lTotal;
        bool m_bRunning;
        bool m_bCancel;
        bool m_bReleased;

        public static IntPtr Create()
        {
            lock (s_dicUploaders)
            {
                IntPtr pHandle = new IntPtr(++s_nNextHandle);
                s_dicUploaders.Add(pHandle, new CUploader());
                return pHandle;
            }
        }

        static CUploader Find(IntPtr pHandle)
        {
            lock (s_dicUploaders)
            {
                CUploader uploader;
                s_dicUploaders.TryGetValue(pHandle, out uploader);
                return uploader;
            }
        }

        public static int Release(IntPtr pHandle)
        {
            CUploader uploader = Find(pHandle);
            if (uploader == null)
                return SdkError.PIONTER_INCORRECT;

            lock (s_dicUploaders)
            {
                s_dicUploaders.Remove(pHandle);
                lock (uploader)
                {
                    uploader.m_bReleased = true;
                    if (!uploader.m_bRunning)
                        return SdkError.SUCCESS;
                    // still sending: it is stopped, and the handle is gone once it has
                    uploader.m_bCancel = true;
                    return SdkError.FILE_UPLOAD_NEED_TO_CANCEL;
                }
            }
        }

        public static int GetProgress(IntPtr pHandle, ref double dNow, ref double dTotal)
        {
            CUploader uploader = Find(pHandle);
            if (uploader == null)
                return SdkError.PIONTER_INCORRECT;

            lock (uploader)
            {
                dNow = uploader.m_lNow;
                dTotal = uploader.m_lTotal;
            }
            return SdkError.SUCCESS;
        }

        public static int Cancel(IntPtr pHandle)
        {
            CUploader uploader = Find(pHandle);
            if (uploader == null)
                return SdkError.PIONTER_INCORRECT;

            lock (uploader)
            {
                if (!uploader.m_bRunning)
                    return SdkError.FILE_UPLOAD_NOT_START;
                uploader.m_bCancel = true;
            }
            return SdkError.SUCCESS;
        }

        public static int Upload(IntPtr pHandle, string strAccessToken, string strFilePath)
        {
            CUploader uploader = Find(pHandle);
            if (uploader == null)
                return SdkError.PIONTER_INCORRECT;
            if (String.IsNullOrEmpty(SdkError.CString(strAccessToken)))
                return SdkError.ACCESS_TOKEN_ERROR;
            if (String.IsNullOrEmpty(strFilePath) || !File.Exists(strFilePath))
                return SdkError.FILE_NOT_EXIST;

            lock (uploader)
            {
                if (uploader.m_bRunning || uploader.m_bReleased)
                    return SdkError.INVAILD;
                uploader.m_bRunning = true;
                uploader.m_bCancel = false;
                uploader.m_lNow = 0;
            }

            int nResult = SdkError.SUCCESS;
            try
            {
                using (FileStream stream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    lock (uploader)
                        uploader.m_lTotal = stream.Length;

                    byte[] buffer = new byte[64 * 1024];
                    int nRead;
                    while ((nRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        lock (uploader)
                        {
                            if (uploader.m_bCancel)
                            {
                                nResult = SdkError.FILE_UPLOAD_CANCEL;
                                break;
                            }
                            uploader.m_lNow += nRead;
                        }
                    }
                }
            }
            catch (IOException)
            {
                nResult = SdkError.CONNECT_FAIL;
            }
            catch (UnauthorizedAccessException)
            {
                nResult = SdkError.FILE_NOT_EXIST;
            }

            lock (uploader)
                uploader.m_bRunning = false;
            return nResult;
        }
    }

    public class COauth
    {
        static string s_strUploadProxy = "";
        static string s_strStreamAuthProxy = "";

        /// <summary>The system's HTTP proxy for the sites' address, or null when they are reached directly.</summary>
        public static Uri GetDefaultProxy()
        {
            Uri site = new Uri("https://www.googleapis.com/");
            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            if (proxy == null || proxy.IsBypassed(site))
                return null;
            Uri uriProxy = proxy.GetProxy(site);
            return uriProxy == site ? null : uriProxy;
        }

        public static int SetLibAVerUploadProxy(StringBuilder strProxy)
        {
            s_strUploadProxy = strProxy.ToString();
            return SdkError.SUCCESS;
        }

        public static int SetLibStreamAuthProxy(StringBuilder strProxy)
        {
            s_strStreamAuthProxy = strProxy.ToString();
            return SdkError.SUCCESS;
        }
    }

    public class CFacebook
    {
        public string ClientID = "";
        public string ClientSecret = "";
        public string ShortLivedToken = "";
        public string LongLivedToken = "";

        /// <summary>Facebook's sign-in page for this app; it ends on the success page with the token in the address.</summary>
        public string URL
        {
            get { return "https://www.facebook.com/dialog/oauth?client_id=" + ClientID + "&redirect_uri=https://www.facebook.com/connect/login_success.html&response_type=token&scope=publish_video,user_videos,user_photos,email"; }
        }

        public void InitOauthData()
        {
            ShortLivedToken = "";
            LongLivedToken = "";
        }

        public class CFacebookFileUpLoadInfo
        {
            public int nType;
            public string strTitle = "";
            public string strDescription = "";
            public string strFileNameAndPath = "";
            public string strPrivacy = "";

            public void SetType(int _nType) { nType = _nType; }
            public void SetTitle(string _str) { strTitle = _str; }
            public void SetDescription(string _str) { strDescription = _str; }
            public void SetFileNameAndPath(string _str) { strFileNameAndPath = _str; }
            public void SetPrivacy(string _str) { strPrivacy = _str; }
        }

        public static int CheckFacebookAccessTokenValid(string strClientId, string strAccessToken, ref int nValid)
        {
            nValid = String.IsNullOrEmpty(SdkError.CString(strAccessToken)) ? 0 : 1;
            return SdkError.SUCCESS;
        }

        /// <summary>Exchanges the sign-in page's short-lived token for a long-lived one: here the token handed in.</summary>
        public static int ExangeFacebookAccessToken(string strClientId, string strClientSecret, string strShortLivedToken, byte[] out_string, ref int nLength, ref int nExpireTime)
        {
            string strToken = SdkError.CString(strShortLivedToken);
            if (String.IsNullOrEmpty(strToken))
                return SdkError.INVAILD;

            int nRet = SdkError.Copy(strToken, out_string, ref nLength);
            if (nRet == SdkError.SUCCESS)
                nExpireTime = 60 * 24 * 60 * 60;
            return nRet;
        }

        /// <summary>Only the site knows the account's name and e-mail.</summary>
        public static int GetFacebookUserNameEmail(string strAccessToken, byte[] userName, ref int nUserNameLen, byte[] userEmail, ref int nUserEmailLen)
        {
            return String.IsNullOrEmpty(SdkError.CString(strAccessToken)) ? SdkError.ACCESS_TOKEN_ERROR : SdkError.CONNECT_FAIL;
        }

        /// <summary>Turns the \uXXXX escapes of the site's JSON answers into their characters.</summary>
        public static string ConverUnicodeToString(string str)
        {
            return System.Text.RegularExpressions.Regex.Unescape(str ?? "");
        }

        public static IntPtr InitFacebookFileUploder() { return CUploader.Create(); }
        public static int UninitFacebookFileUploder(IntPtr pUploader) { return CUploader.Release(pUploader); }
        public static int CancelFacebookUploadFile(IntPtr pUploader) { return CUploader.Cancel(pUploader); }

        public static int GetFacebookUploadFileProgress(IntPtr pUploader, ref double dNow, ref double dTotal)
        {
            return CUploader.GetProgress(pUploader, ref dNow, ref dTotal);
        }

        public static int StartFacebookUploadVideo(IntPtr pUploader, string strAccessToken, CFacebookFileUpLoadInfo info, byte[] out_string)
        {
            return CUploader.Upload(pUploader, strAccessToken, info.strFileNameAndPath);
        }

        public static int StartFacebookUploadPhoto(IntPtr pUploader, string strAccessToken, CFacebookFileUpLoadInfo info, byte[] out_string)
        {
            return CUploader.Upload(pUploader, strAccessToken, info.strFileNameAndPath);
        }
    }

    public class CYoutube
    {
        public string ClientID = "";
        public string ClientSecret = "";
        public string LongLivedToken = "";
        public string RefreshToken = "";

        public void InitOauthData()
        {
            LongLivedToken = "";
            RefreshToken = "";
        }

        public class CGoogleDeveloperInfo
        {
            public int nAppType;
            public string strClientId = "";
            public string strClientSecret = "";

            public void SetAppType(int _nType) { nAppType = _nType; }
            public void SetClientId(string _str) { strClientId = _str; }
            public void SetClientSecret(string _str) { strClientSecret = _str; }
        }

        public class CYoutubeFileUpLoadInfo
        {
            public string strFileName = "";
            public string strTitle = "";
            public string strDescription = "";
            public string strTags = "";
            public string strPrivacy = "";
            public string strCategoryId = "";

            public void SetFileName(string _str) { strFileName = _str; }
            public void SetTitle(string _str) { strTitle = _str; }
            public void SetDescription(string _str) { strDescription = _str; }
            public void SetTags(string _str) { strTags = _str; }
            public void SetPrivacy(string _str) { strPrivacy = _str; }
            public void SetCategoryId(string _str) { strCategoryId = _str; }
        }

        /// <summary>Gets an access token for a refresh token: here the token handed in.</summary>
        public static int RefreshYoutubeAccessToken(CGoogleDeveloperInfo info, byte[] refreshToken, byte[] accessToken, ref int nSize, ref int nExpireTime)
        {
            string strToken = SdkError.CString(refreshToken);
            if (String.IsNullOrEmpty(strToken))
                return SdkError.INVAILD;
            return SdkError.Copy(strToken, accessToken, ref nSize);
        }

        /// <summary>Only the site knows the channel's name.</summary>
        public static int GetYoutubeUserName(string strAccessToken, byte[] userName, ref int nUserNameLen)
        {
            return String.IsNullOrEmpty(SdkError.CString(strAccessToken)) ? SdkError.ACCESS_TOKEN_ERROR : SdkError.CONNECT_FAIL;
        }

        public static IntPtr InitYoutubeFileUploder() { return CUploader.Create(); }
        public static int UninitYoutubeFileUploder(IntPtr pUploader) { return CUploader.Release(pUploader); }
        public static int CancelYoutubeUploadFile(IntPtr pUploader) { return CUploader.Cancel(pUploader); }

        public static int GetYoutubeUploadFileProgress(IntPtr pUploader, ref double dNow, ref double dTotal)
        {
            return CUploader.GetProgress(pUploader, ref dNow, ref dTotal);
        }

        public static int StartYoutubeUploadFile(IntPtr pUploader, string strAccessToken, CYoutubeFileUpLoadInfo info, byte[] out_string)
        {
            return CUploader.Upload(pUploader, strAccessToken, info.strFileName);
        }
    }

    public class CTwitter
    {
        public string ClientID = "";
        public string ClientSecret = "";
        public string strOauthToken = "";
        public string strOauthVerifier = "";
        public string strAccessToken = "";
        public string strAccessTokenSecret = "";
        public string strUserId = "";
        public string strScreenName = "";

        public void InitOauthData()
        {
            strOauthToken = "";
            strOauthVerifier = "";
            strAccessToken = "";
            strAccessTokenSecret = "";
            strUserId = "";
            strScreenName = "";
        }

        public class CTwitterOauthInfo
        {
            public string strApiKey = "";
            public string strApiSecret = "";
            public string strOauthToken = "";
            public string strOauthVerifier = "";

            public void SetApiKey(string _str) { strApiKey = _str; }
            public void SetApiSecret(string _str) { strApiSecret = _str; }
            public void SetOauthToken(string _str) { strOauthToken = _str; }
            public void SetOauthVerifier(string _str) { strOauthVerifier = _str; }
        }

        public class CTwitterAccessTokenInfo
        {
            public byte[] szAccessToken = new byte[256];
            public byte[] szAccessTokenSecret = new byte[256];
            public byte[] szUserId = new byte[256];
            public byte[] szScreenName = new byte[256];
        }

        public class CTwitterAccessTokenInfo2
        {
            public string strAccessToken = "";
            public string strAccessTokenSecret = "";
            public string strUserId = "";
            public string strScreenName = "";

            public void SetAccessToken(string _str) { strAccessToken = _str; }
            public void SetAccessTokenSecret(string _str) { strAccessTokenSecret = _str; }
            public void SetUserId(string _str) { strUserId = _str; }
            public void SetScreenName(string _str) { strScreenName = _str; }
        }

        public class CTwitterFileUpLoadInfo
        {
            public string strFileName = "";
            public string strFilePath = "";
            public string strMessage = "";

            public void SetFileName(string _str) { strFileName = _str; }
            public void SetFilePath(string _str) { strFilePath = _str; }
            public void SetMessage(string _str) { strMessage = _str; }
        }

        /// <summary>The sign-in page's address needs a request token from the site.</summary>
        public static int GetTwitterOauthUrl(string strApiKey, string strApiSecret, ref int nLength, byte[] url)
        {
            return SdkError.CONNECT_FAIL;
        }

        /// <summary>The access token for a signed-in request token comes from the site.</summary>
        public static int GetTwitterAccessToken(CTwitterOauthInfo info, ref CTwitterAccessTokenInfo accessToken)
        {
            return String.IsNullOrEmpty(info.strOauthVerifier) ? SdkError.INVAILD : SdkError.CONNECT_FAIL;
        }

        public static IntPtr InitTwitterFileUploder() { return CUploader.Create(); }
        public static int UninitTwitterFileUploder(IntPtr pUploader) { return CUploader.Release(pUploader); }
        public static int CancelTwitterUploadFile(IntPtr pUploader) { return CUploader.Cancel(pUploader); }

        public static int GetTwitterUploadFileProgress(IntPtr pUploader, ref double dNow, ref double dTotal)
        {
            return CUploader.GetProgress(pUploader, ref dNow, ref dTotal);
        }

        public static int StartTwitterUploadPhoto(IntPtr pUploader, CTwitterOauthInfo oauthInfo, CTwitterAccessTokenInfo2 accessToken, CTwitterFileUpLoadInfo info, byte[] out_string, ref int nLength)
        {
            if (String.IsNullOrEmpty(accessToken.strAccessTokenSecret))
                return SdkError.ACCESS_TOKEN_ERROR;
            return CUploader.Upload(pUploader, accessToken.strAccessToken, Path.Combine(info.strFilePath, info.strFileName));
        }
    }
}
