/*
 * Wraps the native sharing libraries for Facebook, YouTube and Twitter behind one process-wide
 * object that handles OAuth sign-in and background file uploads. Each service has an account
 * object, created on first sign-in, that holds client credentials and tokens. Each service also
 * has a dictionary that maps a file name to a native uploader handle. A public upload call first
 * gets a token, opening a sign-in window on the WPF dispatcher when the stored token does not
 * validate. It then registers an uploader handle and queues a thread-pool work item that runs the
 * upload and unregisters the handle when the upload returns. Progress and cancel calls find the
 * handle by the same file name, so they only act while that entry exists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;

using Oauth2_0;
using AVerFile;
using System.Threading;
using System.Windows.Controls;
using System.Runtime.InteropServices;

namespace SHAREDSDK
{
    /// <summary>
    /// The constructor is private, so the static field below is the only instance, and every caller
    /// shares the same account objects and uploader dictionaries.
    /// </summary>
    class CSharedSDK
    {
        #region singleton
        /// <summary>
        /// Created by the static initializer before the first access through Singleton.
        /// </summary>
        static CSharedSDK m_Instance = new CSharedSDK();
        public static CSharedSDK Singleton
        {
            get { return m_Instance; }
        }
        #endregion

        /// <summary>
        /// Stays null until FacebookAccessToken creates it. GetFacebookUserInfo,
        /// PostFacebookComment and the other token readers dereference it directly, so
        /// FacebookOauth or FacebookUploadFile has to run before them.
        /// </summary>
        private CFacebook m_fb = null;
        /// <summary>
        /// Key is the file name given to FacebookUploadFile, and value is the native uploader
        /// handle. While a key is present, that file counts as in progress, and a second upload of
        /// the same name is refused.
        /// </summary>
        private Dictionary<string, IntPtr> m_dicFBUploader = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Serializes adding and removing handles in m_dicFBUploader between the calling thread and
        /// the upload worker. Lookups elsewhere read the dictionary without taking it.
        /// </summary>
        private object m_lockFb = new object();

        /// <summary>
        /// Stays null until YoutubeAccessToken creates it. YoutubeLogout, GetYoutubeUserInfo and
        /// GetYoutubeCategoryList read it without a null check.
        /// </summary>
        private CYoutube m_youtube = null;
        /// <summary>
        /// Maps a file name to its native YouTube uploader handle. An entry exists from
        /// InitYoutubeFileUploder until a successful UninitYoutubeFileUploder.
        /// </summary>
        private Dictionary<string, IntPtr> m_dicYoutubeUploader = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Guards only the init and uninit of YouTube handles, as m_lockFb does for Facebook.
        /// </summary>
        private object m_lockYoutube = new object();

        /// <summary>
        /// Created by TwitterAccessToken. GetTwitterUserInfo and StartTwitterUploadPhoto read its
        /// fields afterwards.
        /// </summary>
        private CTwitter m_twitter = null;
        /// <summary>
        /// File name to native Twitter uploader handle, with the same in-progress meaning as the
        /// other two dictionaries.
        /// </summary>
        private Dictionary<string, IntPtr> m_dicTwitterUploader = new Dictionary<string, IntPtr>();
        /// <summary>
        /// Guards InitTwitterFileUploder and UninitTwitterFileUploder.
        /// </summary>
        private object m_lockTwitter = new object();

        /// <summary>
        /// Nothing to set up here, because every field is initialized where it is declared.
        /// </summary>
        CSharedSDK()
        {
        }

        #region Common
        /// <summary>
        /// Returns true only when the native check succeeds and also reports the token as valid
        /// (flag equal to 1). The caller must already have created the matching account object. For
        /// TWITTER and any other value, nothing is checked and false is returned, so
        /// TwitterAccessToken runs its full sign-in on every call.
        /// </summary>
        private bool CheckAccessTokenIsValid(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB _web)
        {
            bool bRet = false;
            if (MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK == _web)
            {

                // Starts as an error so that an empty stored token gives false without calling the
                // library.
                int intResult = (int)GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

                int isValid = 0;
                // An empty long-lived token means no earlier sign-in succeeded, so the network
                // check is skipped.
                if (string.Compare(m_fb.LongLivedToken, "") != 0)
                {
                    // The library writes the validity flag through the ref argument.
                    intResult = CFacebook.CheckFacebookAccessTokenValid(m_fb.ClientID, m_fb.LongLivedToken, ref isValid);
                }
                // Both tests are needed: the call can succeed and still report the token as
                // invalid (flag 0).
                if (((int)GARVIDEX_SDK_ERROR.GARVIDEX_SDK_ERROR_SUCCESS == intResult) && (1 == isValid))
                {
                    bRet = true;
                }
            }
            else if (MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE == _web)
            {
                // The YouTube check takes a pointer rather than a ref int, so four bytes of
                // unmanaged memory hold the flag. The memory is zeroed so that a skipped call
                // reads as invalid.
                IntPtr isValid = Marshal.AllocHGlobal(sizeof(int));
                Marshal.WriteInt32(isValid, 0);
                int result = (int)GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;
                if (string.Compare(m_youtube.LongLivedToken, "") != 0)
                {
                    CYoutube.CGoogleDeveloperInfo objInfo = new CYoutube.CGoogleDeveloperInfo();
                    // The token is checked as a web client here, while YoutubeAccessToken requests
                    // its device code as a limited-input app type.
                    objInfo.SetAppType((int)CYoutube.GARVIDEX_GOOGLE_APP_TYPE.GARVIDEX_GOOGLE_WEB);
                    objInfo.SetClientId(m_youtube.ClientID);
                    objInfo.SetClientSecret(m_youtube.ClientSecret);
                    result = CYoutube.CheckYoutubeAccessTokenValid(objInfo, m_youtube.LongLivedToken, isValid);
                }
                // The flag is read before the memory is released a few lines below.
                if (((int)GARVIDEX_SDK_ERROR.GARVIDEX_SDK_ERROR_SUCCESS == result) && (1 == Marshal.ReadInt32(isValid)))
                {
                    bRet = true;
                }
                // Releases the flag's memory on both the valid and the invalid path.
                Marshal.FreeHGlobal(isValid);
            }
            else if (MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER == _web)
            {
            }
            else
            {
            }

            return bRet;
        }
        #endregion Common

        #region Facebook
        /// <summary>
        /// Hands out the raw handle registered for a file, reading the dictionary without the lock.
        /// Returns false, leaving _intPtr unchanged, when no upload of that name is registered.
        /// </summary>
        public bool FacebookGetUploader(string _strFileName, ref IntPtr _intPtr)
        {
            bool bRet = false;

            if(true == m_dicFBUploader.ContainsKey(_strFileName))
            {
                bRet = true;
                _intPtr = m_dicFBUploader[_strFileName];
            }
            return bRet;
        }

        /// <summary>
        /// Returns false when the file is already registered or the token cannot be obtained. It
        /// also returns false when the type matches no branch. For VIDEO it returns true only after
        /// a handle is registered. For PHOTO and URLLINK it returns true as soon as the token is
        /// obtained, even if the PHOTO handle fails to register. The upload's own result is not
        /// returned; callers follow it only through FacebookGetFileUploadProgress.
        /// </summary>
        public bool FacebookUploadFile(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE _sharedType, string _strFileName, string _strTitle, string _strDescription, string _strPrivacy, string _strUrlLink)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            //check file is not in progress
            if(true == m_dicFBUploader.ContainsKey(_strFileName))
                return bRet;

            //accesstoken
            retErr = FacebookAccessToken();

            #region video
            // Each branch needs a successful token and a matching type, so a token failure skips
            // all three branches and the method returns false.
            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr &&
                MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.VIDEO == _sharedType)
            {
                bool bRetInit = false;

                // The handle is registered before the work is queued. A progress or cancel call
                // made right after this method returns can then find it, and a repeat call for the
                // same file is refused.
                bRetInit = InitFacebookFileUploder(_strFileName);
                if(true == bRetInit)
                {
                    bRet = true;

                    // The worker runs the upload on a pool thread and then unregisters the handle.
                    // The dictionary entry therefore lasts exactly as long as the native upload
                    // call.
                    WaitCallback waitCallback = delegate (object o)
                    {
                        string strVideoId = "";
                        StartFacebookUploadVideo(_strFileName, _strTitle, _strDescription, _strPrivacy, ref strVideoId);
                        UninitFacebookFileUploder(_strFileName);
                    };

                    // The lambda captures the method's parameters, which carry the file name and
                    // metadata to the pool thread.
                    ThreadPool.QueueUserWorkItem(waitCallback);
                }

            }
            #endregion
            #region Photo
            else if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr &&
                MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.PHOTO == _sharedType)
            {
                bRet = true;
                bool bRetInit = false;

                bRetInit = InitFacebookFileUploder(_strFileName);
                if (true == bRetInit)
                {
                    // Same pattern as the video branch, but with the photo upload call.
                    WaitCallback waitCallback = new WaitCallback((object o) =>
                    {
                        string strPhotoUrl = "";
                        StartFacebookUploadPhoto(_strFileName, _strTitle, _strDescription, _strPrivacy, ref strPhotoUrl);
                        UninitFacebookFileUploder(_strFileName);
                    });

                    ThreadPool.QueueUserWorkItem(waitCallback);
                }
            }
            #endregion
            #region URL link
            else if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr &&
                MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_FACEBOOK_UPLOAD_TYPE.URLLINK == _sharedType)
            {
                // A link post uses no uploader handle and adds nothing to m_dicFBUploader. It has
                // no progress or cancel, and repeated calls are not refused.
                bRet = true;

                WaitCallback waitCallback = new WaitCallback((object o) =>
                {
                    // The description, privacy and link are passed on, and the post's status code
                    // is dropped.
                    PostFacebookComment(_strDescription,_strPrivacy, _strUrlLink);
                });

                ThreadPool.QueueUserWorkItem(waitCallback);
            }
            #endregion
            return bRet;
        }

        /// <summary>
        /// Reports byte progress for any registered Facebook upload, photo or video. pdNow and
        /// pdTotal are left untouched and false is returned when the file name has no handle.
        /// </summary>
        public bool FacebookGetFileUploadProgress(string _strFileName, ref double pdNow, ref double pdTotal)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = GetFacebookUploadVideoProgress(_strFileName, ref pdNow, ref pdTotal);
            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }
            return bRet;
        }


        /// <summary>
        /// Cancels first, then unregisters. It returns true only when both steps succeed, and a
        /// failed cancel leaves the handle registered. The worker calls uninit as well once its
        /// upload call returns. Whichever of the two runs second finds no entry and gets the
        /// unknown error.
        /// </summary>
        public bool FacebookCancelUploadFile(string _strFileName)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = CancelFacebookUploadFile(_strFileName);
            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                retErr = UninitFacebookFileUploder(_strFileName);
                if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                {
                    bRet = true;
                }
            }
            return bRet;
        }


        /// <summary>
        /// Signs in, or confirms the stored token, without uploading anything.
        /// </summary>
        public bool FacebookOauth()
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = FacebookAccessToken();

            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Creates m_fb on first use. When the stored token still validates, it returns success
        /// without any UI. Otherwise it shows the sign-in window on the UI thread, takes the
        /// short-lived token from it, and exchanges that for a long-lived token. If the window
        /// yields no token, the result stays the unknown error.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR FacebookAccessToken()
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            bool bShortLivedToken = false;
            if (m_fb == null)
            {
                m_fb = new CFacebook();
            }

            if (CheckAccessTokenIsValid(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK) == false)
            {
                // Dispatcher.Invoke blocks this thread until the window code finishes, so
                // bShortLivedToken is already set when the exchange step reads it.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    #region Oauth Page
                    MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK);
                    OauthWebWindow.Owner = Application.Current.MainWindow;
                    // OauthAccessToken is read straight after RequrestOauth returns, so the
                    // sign-in has to be complete by the time that call returns.
                    OauthWebWindow.RequrestOauth(m_fb.URL);
                    m_fb.ShortLivedToken = OauthWebWindow.OauthAccessToken;  // short-lived-token                    
                    // An empty token means the user signed in with no result. The exchange is then
                    // skipped and the unknown error is returned.
                    if (string.Compare(m_fb.ShortLivedToken, "") != 0)
                    {
                        bShortLivedToken = true;
                    }
                    OauthWebWindow.Close();
                    OauthWebWindow = null;
                    #endregion
                }));

                #region exanging accesstoken
                if (true == bShortLivedToken)
                {
                    // The library fills this buffer and updates the length through ref. The length
                    // starts at the buffer size, 1024.
                    Byte[] LongLivedToken = new Byte[1024];
                    int nLongLivedTokenLength = 1024;
                    int nExpiresSec = 0;
                    // The library's int result is cast straight to the upload error enum, so the
                    // success test below compares raw numeric codes.
                    retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.ExangeFacebookAccessToken(m_fb.ClientID,
                        m_fb.ClientSecret,
                        m_fb.ShortLivedToken,
                        LongLivedToken,
                        ref nLongLivedTokenLength,
                        ref nExpiresSec);

                    if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                    {
                        // The whole 1024-byte buffer is decoded and the trailing NULs are trimmed,
                        // instead of slicing by the returned length. For example, a 200-byte token
                        // leaves 824 NUL characters that Trim removes.
                        string strTemp = System.Text.Encoding.ASCII.GetString(LongLivedToken);
                        m_fb.LongLivedToken = strTemp.Trim('\0');
                    }
                    else
                    {
                        // A failed exchange clears the stored OAuth data, so the next call starts
                        // a fresh sign-in.
                        m_fb.InitOauthData();
                    }
                }
                #endregion
            }
            else
            {
                // accesstoken test
                if (string.Compare("", m_fb.LongLivedToken) != 0)
                {
                    // The valid-token path succeeds without contacting the service again.
                    retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }

            return retErr;
        }


        /// <summary>
        /// Loads the site's start page in a hidden logout-mode window on the UI thread, and returns
        /// true once that code finishes. The tokens in m_fb are left as they are, so a stored token
        /// that still validates is reused by the next FacebookAccessToken.
        /// </summary>
        public bool FacebookLogout()
        {
            bool bRet = false;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //-----Facebook logout.-----
                MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOKLOGOUT);
                OauthWebWindow.Owner = Application.Current.MainWindow;
                // Hidden, so the page load that signs the user out shows nothing on screen.
                OauthWebWindow.Visibility = System.Windows.Visibility.Hidden;
                OauthWebWindow.RequrestOauth(string.Format("https://www.facebook.com/"));
                bRet = true;
                OauthWebWindow.Close();
                OauthWebWindow = null;
            }));
            return bRet;
        }

        /// <summary>
        /// Puts the account's email, or its name when the email is blank, into _UserEmail as a
        /// string. Returns false, leaving _UserEmail unchanged, when no long-lived token is stored
        /// or the library call fails. m_fb must already exist.
        /// </summary>
        public bool GetFacebookUserInfo(ref object _UserEmail)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            // Both buffers are 256 bytes, and their lengths are passed by ref for the library to
            // update.
            Byte[] UserName = new Byte[256];
            int nUserNameLength = 256;
            Byte[] UserEmail = new Byte[256];
            int nUserEmailLength = 256;


            if (!String.IsNullOrEmpty(m_fb.LongLivedToken))
            {
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.GetFacebookUserNameEmail(m_fb.LongLivedToken, UserName, ref nUserNameLength, UserEmail, ref nUserEmailLength);

                if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                {
                    // The bytes are decoded as UTF-8 and trimmed of NULs, then passed through
                    // CFacebook.ConverUnicodeToString.
                    _UserEmail = CFacebook.ConverUnicodeToString(System.Text.Encoding.UTF8.GetString(UserEmail).Trim('\0'));
                    // An account whose email comes back empty or whitespace is shown by its name
                    // instead.
                    if (String.IsNullOrWhiteSpace((string)_UserEmail))
                    {
                        _UserEmail = CFacebook.ConverUnicodeToString(System.Text.Encoding.UTF8.GetString(UserName).Trim('\0'));
                    }
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Runs on the pool thread queued by FacebookUploadFile. Returns the unknown error when the
        /// file has no registered handle. The 256-byte id buffer receives the video id, and
        /// _strUrlLink is not written here.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartFacebookUploadVideo(string _strFileName, string _strTitle, string _strDescription, string _strPrivacy, ref string _strUrlLink)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if(true == m_dicFBUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicFBUploader[_strFileName];
                Byte[] VideoID = new Byte[256];

                CFacebook.CFacebookFileUpLoadInfo fileUploadInfo = new CFacebook.CFacebookFileUpLoadInfo();
                fileUploadInfo.SetType((int)CFacebook.GARVIDEX_FB_UPLOAD_TYPE.GARVIDEX_FB_UPLOAD_TYPE_VIDEO);
                fileUploadInfo.SetTitle(_strTitle);
                fileUploadInfo.SetDescription(_strDescription);
                fileUploadInfo.SetFileNameAndPath(_strFileName);
                fileUploadInfo.SetPrivacy(_strPrivacy);
                
                // The worker unregisters the handle as soon as this call returns, so progress
                // polling only sees the upload while this call is running.
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.StartFacebookUploadVideo(pVoid, m_fb.LongLivedToken, fileUploadInfo, VideoID);
            }
            return retErr;
        }

        /// <summary>
        /// Posts a comment-type item carrying the description, privacy and link, using the
        /// long-lived token with no uploader handle. The 1024-byte buffer receives an id that is
        /// not passed back.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR PostFacebookComment(string _strDescription, string _strPrivacy, string _strUrlLink)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            Byte[] VideoID = new Byte[1024];

            CFacebook.CFacebookFileUpLoadInfo fileUploadInfo = new CFacebook.CFacebookFileUpLoadInfo();
            fileUploadInfo.SetType((int)CFacebook.GARVIDEX_FB_UPLOAD_TYPE.GARVIDEX_FB_UPLOAD_TYPE_COMMENT);
            fileUploadInfo.SetDescription(_strDescription);
            fileUploadInfo.SetPrivacy(_strPrivacy);
            fileUploadInfo.SetUrlLink(_strUrlLink);

            retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.PostFacebookComment(m_fb.LongLivedToken, fileUploadInfo, VideoID);

            return retErr;
        }

        /// <summary>
        /// Same steps as StartFacebookUploadVideo, but with the photo upload type and the photo
        /// upload call.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartFacebookUploadPhoto(string _strFileName, string _strTitle, string _strDescription, string _strPrivacy, ref string _strUrlLink)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if (true == m_dicFBUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicFBUploader[_strFileName];
                byte[] VideoID = new byte[256];
                
                CFacebook.CFacebookFileUpLoadInfo fileUploadInfo = new CFacebook.CFacebookFileUpLoadInfo();
                fileUploadInfo.SetType((int)CFacebook.GARVIDEX_FB_UPLOAD_TYPE.GARVIDEX_FB_UPLOAD_TYPE_PHOTO);
                fileUploadInfo.SetTitle(_strTitle);
                fileUploadInfo.SetDescription(_strDescription);
                fileUploadInfo.SetFileNameAndPath(_strFileName);
                fileUploadInfo.SetPrivacy(_strPrivacy);
                // Like the video call, this one keeps the handle in use until it returns, and the
                // worker unregisters the handle right after.
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.StartFacebookUploadPhoto(pVoid, m_fb.LongLivedToken, fileUploadInfo, VideoID);
            }
            return retErr;
        }

        /// <summary>
        /// Looks the handle up without the lock and queries its progress. A file with no handle
        /// gets the unknown error and its outputs are left untouched.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetFacebookUploadVideoProgress(string _strFileName, ref double _dNow, ref double _dTotal)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if (true == m_dicFBUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicFBUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.GetFacebookUploadFileProgress(pVoid, ref _dNow, ref _dTotal);
            }
            return retErr;
        }

        /// <summary>
        /// Asks the library to stop the upload on this handle. Unregistering is left to the caller.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR CancelFacebookUploadFile(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if(true == m_dicFBUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicFBUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.CancelFacebookUploadFile(pVoid);
            }
            return retErr;
        }

        /// <summary>
        /// Under the lock, releases the native handle and removes the entry only if the release
        /// succeeds. A failed release leaves the entry in place, and every later FacebookUploadFile
        /// for that file name is refused.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR UninitFacebookFileUploder(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            lock(m_lockFb)
            {
                if(true == m_dicFBUploader.ContainsKey(_strFileName))
                {
                    IntPtr pVoid = m_dicFBUploader[_strFileName];
                    retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.UninitFacebookFileUploder(pVoid);
                    if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                    {
                        m_dicFBUploader.Remove(_strFileName);
                    }
                }
            }
            return retErr;
        }

        /// <summary>
        /// Under the lock, creates a native uploader and registers it under the file name. A zero
        /// handle registers nothing and returns false. Dictionary.Add throws if the name is already
        /// present, because the caller's ContainsKey check runs outside this lock.
        /// </summary>
        bool InitFacebookFileUploder(string _strFileName)
        {
            bool bRet = false;
            lock (m_lockFb)
            {
                IntPtr value = IntPtr.Zero;
                value = CFacebook.InitFacebookFileUploder();
                if (IntPtr.Zero != value)
                {
                    bRet = true;
                    m_dicFBUploader.Add(_strFileName, value);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Sends title, description, file path and privacy with the photo upload type and an empty
        /// video id to the library's update-info call, using the long-lived token.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR SetFacebookUpdateInfo(string _strFileName, string _strTitle, string _strDescription, string _strPrivacy)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            string strVideoId = "";
            
            CFacebook.CFacebookFileUpLoadInfo fileUploadInfo = new CFacebook.CFacebookFileUpLoadInfo();
            fileUploadInfo.SetType((int)CFacebook.GARVIDEX_FB_UPLOAD_TYPE.GARVIDEX_FB_UPLOAD_TYPE_PHOTO);
            fileUploadInfo.SetTitle(_strTitle);
            fileUploadInfo.SetDescription(_strDescription);
            fileUploadInfo.SetFileNameAndPath(_strFileName);
            fileUploadInfo.SetPrivacy(_strPrivacy);
            retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.SetFacebookUpdateInfo(m_fb.LongLivedToken, strVideoId, fileUploadInfo);
            return retErr;
        }



        /// <summary>
        /// The page count of 5 and the info object are passed by ref. Only the call's success is
        /// returned, and the object is dropped.
        /// </summary>
        bool FacebookGetUserPagesList()
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            CFacebook.CFacebookPagesInfo objPagesInfo = new CFacebook.CFacebookPagesInfo();
            int nPagesInfoUnit = 5;

            retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.GetFacebookUserPagesList(m_fb.LongLivedToken, ref objPagesInfo, ref nPagesInfoUnit);
            if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }

            return bRet;
        }


        /// <summary>
        /// Passes a fresh, empty info object to the library's free call and reports whether that
        /// call succeeded.
        /// </summary>
        bool FacebookFreeUserPagesList()
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            CFacebook.CFacebookPagesInfo objPagesInfo = new CFacebook.CFacebookPagesInfo();
            retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CFacebook.FreeFacebookUserPagesList(ref objPagesInfo);
            if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }
            return bRet;
        }
        #endregion Facebook

        #region Youtube
        /// <summary>
        /// Same as FacebookGetUploader, for the YouTube dictionary.
        /// </summary>
        public bool YoutubeGetUploader(string _strFileName, ref IntPtr _intPtr)
        {
            bool bRet = false;

            if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
            {
                bRet = true;
                _intPtr = m_dicYoutubeUploader[_strFileName];
            }
            return bRet;
        }

        /// <summary>
        /// Returns true only when the token is available and a handle has been registered and its
        /// work queued. Returns false when the file is already in progress. The result of the
        /// upload itself never reaches the caller.
        /// </summary>
        public bool YoutubeUploadFile(string _strFileName, string _strTitle, string _strDescription, string _strCategoryId, string _strTags, string _strPrivacy)
        {
            bool bRet = false;
            GARVIDEX_LIB_STREAM_ERROR retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

            //check file is not in progress
            if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
                return bRet;

            //accesstoken
            retErr = YoutubeAccessToken();

            #region Video Upload
            if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS == retErr)
            {
                bool bRetInit = false;

                // The handle is registered before queuing, for the same reason as in
                // FacebookUploadFile.
                bRetInit = InitYoutubeFileUploder(_strFileName);
                if (true == bRetInit)
                {
                    bRet = true;

                    // The worker uploads the file and sets its metadata, then unregisters the
                    // handle whatever the result.
                    WaitCallback waitCallback = delegate (object o)
                    {
                        StartYoutubeUploadFile(_strFileName, _strTitle, _strDescription, _strCategoryId, _strTags, _strPrivacy);
                        UninitYoutubeFileUploder(_strFileName);
                    };
                    
                    ThreadPool.QueueUserWorkItem(waitCallback);

                }
            }
            #endregion
            return bRet;
        }

        /// <summary>
        /// Cancel then unregister, returning true only when both succeed. The worker's own uninit
        /// then finds no entry.
        /// </summary>
        public bool YoutubeCancelUploadFile(string _strFileName)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = CancelYoutubeUploadFile(_strFileName);
            if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                retErr = UninitYoutubeFileUploder(_strFileName);
                if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                {
                    bRet = true;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns false, with pdNow and pdTotal untouched, when the file name has no registered
        /// handle.
        /// </summary>
        public bool YoutubeGetFileUploadProgress(string _strFileName, ref double pdNow, ref double pdTotal)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = GetYoutubeUploadFileProgress(_strFileName, ref pdNow, ref pdTotal);
            if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Makes sure a token exists, which can open the sign-in window, before fetching the
        /// category list. pCategoryList is replaced only on success.
        /// </summary>
        public bool YoutubeGetCategoryList(string szRegin, string szLang, ref CYoutube.CYoutubeCategoryInfo[] pCategoryList)
        {
            bool bRet = false;
            GARVIDEX_LIB_STREAM_ERROR retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

            retErr = YoutubeAccessToken();
            if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS == retErr)
            {
                bRet = GetYoutubeCategoryList(szRegin, szLang, ref pCategoryList);
            }

            return bRet;
        }

        /// <summary>
        /// Signs in, or confirms the stored token, without uploading anything.
        /// </summary>
        public bool YoutubeOauth()
        {
            bool bRet = false;
            GARVIDEX_LIB_STREAM_ERROR retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

            retErr = YoutubeAccessToken();
            if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS == retErr)
            {
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Creates m_youtube on first use. When the stored token does not validate, it runs a
        /// device-code sign-in: it requests a user code and device code, shows the user code in the
        /// sign-in window, then polls for the access token. The return value is the last library
        /// status: the poll result, or the code request's error if no codes came back.
        /// </summary>
        GARVIDEX_LIB_STREAM_ERROR YoutubeAccessToken()
        {
            GARVIDEX_LIB_STREAM_ERROR retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

            string strOauthUserCode = "";
            string code = "";

            if (m_youtube == null)
            {
                m_youtube = new CYoutube();
            }

            if (CheckAccessTokenIsValid(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE) == false)
            {
                CYoutube.CGoogleDeveloperInfo objInfo = new CYoutube.CGoogleDeveloperInfo();
                // The device-code request uses the limited-input app type. objInfo is reused by
                // the token polling below.
                objInfo.SetAppType((int)CYoutube.GARVIDEX_GOOGLE_APP_TYPE.GARVIDEX_GOOGLE_TV_LIMITEDINPUT);
                objInfo.SetClientId(m_youtube.ClientID);
                objInfo.SetClientSecret(m_youtube.ClientSecret);

                CYoutube.CYoutubeDeviceOauth2Data objDeviceData = new CYoutube.CYoutubeDeviceOauth2Data();
                // If this request fails, the codes below decode as empty, the exchange is skipped,
                // and this error is returned.
                retErr = (GARVIDEX_LIB_STREAM_ERROR)CYoutube.SendYoutubeOauth2Request(objInfo, ref objDeviceData);

                // Each byte field is decoded with the system default encoding and trimmed of NULs.
                strOauthUserCode = System.Text.Encoding.Default.GetString(objDeviceData.szUserCode).Trim('\0');
                code = System.Text.Encoding.Default.GetString(objDeviceData.szCode).Trim('\0');
                string szVerificationUrl = System.Text.Encoding.Default.GetString(objDeviceData.szVerificationUrl).Trim('\0');

                // Blocks until the window code on the UI thread finishes. The window shows
                // strOauthUserCode for the user to enter.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    #region Oauth Page
                    MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE);
                    OauthWebWindow.Owner = Application.Current.MainWindow;
                    OauthWebWindow.OauthUserCode = strOauthUserCode;
                    OauthWebWindow.RequrestOauth(m_youtube.URL);
                    OauthWebWindow.Close();
                    OauthWebWindow = null;
                    #endregion
                }));

                #region exanging accesstoken
                // Both the user code and the device code are needed to poll. Without them, retErr
                // keeps the request's status.
                if (!string.IsNullOrEmpty(strOauthUserCode) && !string.IsNullOrEmpty(code))
                {
                    Byte[] LongLivedToken = new Byte[1024];
                    Byte[] RefreshToken = new Byte[1024];
                    
                    int nExpiresSec = 0;
                    System.Text.Encoding.Default.GetBytes(m_youtube.ShortLivedToken);
                    int nLongLivedTokenLength = 1024;
                    int nRefreshTokenLength = 1024;

                    // Each AUTH_WAIT result sleeps nInterval seconds before asking again. For
                    // example, nInterval 5 gives a 5000 ms pause. The loop ends on any other
                    // status, success or error, and blocks the calling thread until then.
                    do
                    {
                        retErr = (GARVIDEX_LIB_STREAM_ERROR)CYoutube.GetYoutubeAccessToken(objInfo, objDeviceData.szCode, LongLivedToken,
                             ref nLongLivedTokenLength, ref nExpiresSec, RefreshToken, ref nRefreshTokenLength);
                        if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_GOOGLE_AUTH_WAIT == retErr)
                        {
                            Thread.Sleep(objDeviceData.nInterval * 1000);
                        }
                    } while (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_GOOGLE_AUTH_WAIT == retErr);

                    // On success, the access and refresh tokens are decoded from their 1024-byte
                    // buffers into m_youtube.
                    if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS == retErr)
                    {
                        m_youtube.LongLivedToken = System.Text.Encoding.Default.GetString(LongLivedToken);
                        m_youtube.RefreshToken = System.Text.Encoding.Default.GetString(RefreshToken).Trim('\0');
                    }
                    else
                    {
                        // Any final status other than success clears the stored OAuth data, so the
                        // next call signs in again.
                        m_youtube.InitOauthData();
                    }
                }
                #endregion
            }
            else
            {
                // accesstoken test
                if (string.Compare(m_youtube.LongLivedToken, "") != 0)
                {
                    // A stored token that passed validation gives success with no network
                    // exchange.
                    retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS;
                }
            }

            return retErr;
        }

        /// <summary>
        /// Loads m_youtube.URL in a hidden logout-mode window on the UI thread, and returns true
        /// once that code finishes. m_youtube must exist, and its tokens are not cleared here.
        /// </summary>
        public bool YoutubeLogout()
        {
            bool bRet = false;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //-----Youtube logout.-----
                MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBELOGOUT);
                OauthWebWindow.Owner = Application.Current.MainWindow;
                OauthWebWindow.Visibility = System.Windows.Visibility.Hidden;
                OauthWebWindow.RequrestOauth(m_youtube.URL);
                bRet = true;
                OauthWebWindow.Close();
                OauthWebWindow = null;
            }));
            return bRet;
        }

        /// <summary>
        /// Fetches the channel user name with the stored long-lived token and puts it into
        /// _UserName as a UTF-8 decoded, NUL-trimmed string. Returns false without a call when no
        /// token is stored.
        /// </summary>
        public bool GetYoutubeUserInfo(ref object _UserName)
        {
            bool bRet = false;
            GARVIDEX_LIB_STREAM_ERROR retErr = GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_ERROR_UNKNOWN;

            // An empty builder with room for 256 characters is handed to the proxy setter.
            StringBuilder proxy = new StringBuilder(256); // http proxy
            Byte[] szUserName = new Byte[1024];
            int nUserNameLength = 1024;
            if (!String.IsNullOrEmpty(m_youtube.LongLivedToken))
            {
                // This status is overwritten by the user name call on the next line, so only the
                // user name call decides the result.
                retErr = (GARVIDEX_LIB_STREAM_ERROR)COauth.SetLibStreamAuthProxy(proxy);
                retErr = (GARVIDEX_LIB_STREAM_ERROR)CYoutube.GetYoutubeUserName(m_youtube.LongLivedToken, szUserName, ref nUserNameLength);
                if (GARVIDEX_LIB_STREAM_ERROR.GARVIDEX_LIB_STREAM_SUCCESS == retErr)
                {
                    _UserName = System.Text.Encoding.GetEncoding("UTF-8").GetString(szUserName).Trim('\0');
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Runs on the pool thread. It uploads the file, and only if that succeeds, sends the same
        /// metadata again against the returned video id. The unknown error is returned when the
        /// file has no registered handle.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartYoutubeUploadFile(string _strFileName, string _strTitle, string _strDescription, string _strCategoryId, string _strTags, string _strPrivacy)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicYoutubeUploader[_strFileName];
                byte[] VideoId = new byte[256];

                CYoutube.CYoutubeFileUpLoadInfo uploadInfo = new CYoutube.CYoutubeFileUpLoadInfo();
                uploadInfo.SetFileName(_strFileName);
                uploadInfo.SetTitle(_strTitle);
                uploadInfo.SetDescription(_strDescription);
                uploadInfo.SetTags(_strTags);
                uploadInfo.SetPrivacy(_strPrivacy);
                uploadInfo.SetCategoryId(_strCategoryId);
                
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CYoutube.StartYoutubeUploadFile(pVoid, m_youtube.LongLivedToken, uploadInfo, VideoId);
                if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                {
                    // VideoId is the 256-byte buffer that the upload filled in, passed here as raw
                    // bytes.
                    retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CYoutube.SetYoutubeUploadFileUpdateInfo(m_youtube.LongLivedToken, VideoId, uploadInfo);
                }
            }
            
            return retErr;
        }

        /// <summary>
        /// Looks the handle up without the lock and queries its progress. A file with no handle
        /// gets the unknown error.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetYoutubeUploadFileProgress(string _strFileName, ref double _dNow, ref double _dTotal)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicYoutubeUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CYoutube.GetYoutubeUploadFileProgress(pVoid, ref _dNow, ref _dTotal);
            }
            return retErr;
        }

        /// <summary>
        /// Asks the library to stop the upload. YoutubeCancelUploadFile handles unregistering.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR CancelYoutubeUploadFile(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicYoutubeUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CYoutube.CancelYoutubeUploadFile(pVoid);
            }
            return retErr;
        }

        /// <summary>
        /// Under the lock, releases the native handle and drops the entry only on success. A failed
        /// release keeps the entry, so the file name stays blocked for new uploads.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR UninitYoutubeFileUploder(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            lock (m_lockYoutube)
            {
                if (true == m_dicYoutubeUploader.ContainsKey(_strFileName))
                {
                    IntPtr pVoid = m_dicYoutubeUploader[_strFileName];
                    retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CYoutube.UninitYoutubeFileUploder(pVoid);
                    if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                    {
                        m_dicYoutubeUploader.Remove(_strFileName);
                    }
                }
            }
            return retErr;
        }

        /// <summary>
        /// Under the lock, creates and registers a native uploader. A zero handle returns false
        /// with nothing registered, and a duplicate name makes Add throw.
        /// </summary>
        bool InitYoutubeFileUploder(string _strFileName)
        {
            bool bRet = false;
            lock (m_lockYoutube)
            {
                IntPtr value = IntPtr.Zero;
                value = CYoutube.InitYoutubeFileUploder();
                if (IntPtr.Zero != value)
                {
                    bRet = true;
                    m_dicYoutubeUploader.Add(_strFileName, value);
                }
            }
            return bRet;
        }
        
        /// <summary>
        /// Queries the categories into a fixed 50-slot array, with nCategoryCnt passed in as the
        /// capacity and updated by ref. A return value of 0 counts as success. The whole 50-slot
        /// array is handed back, and the updated count is not passed to the caller.
        /// </summary>
        bool GetYoutubeCategoryList(string szRegin, string szLang,
            ref CYoutube.CYoutubeCategoryInfo[] pCategoryList)
        {
            bool bRet = false;
            CYoutube.CGoogleDeveloperInfo objInfo = new CYoutube.CGoogleDeveloperInfo();
            objInfo.SetAppType((int)CYoutube.GARVIDEX_GOOGLE_APP_TYPE.GARVIDEX_GOOGLE_WEB);
            objInfo.SetClientId(m_youtube.ClientID);
            objInfo.SetClientSecret(m_youtube.ClientSecret);

            CYoutube.CYoutubeCategoryInfo[] refCategoryInfo = new CYoutube.CYoutubeCategoryInfo[50];
            int nCategoryCnt = refCategoryInfo.Length;
            int nRet = CYoutube.GetYoutubeCategoryList(objInfo, m_youtube.LongLivedToken, szRegin, szLang, refCategoryInfo, ref nCategoryCnt);

            if (0 == nRet)
            {
                pCategoryList = refCategoryInfo;
                bRet = true;
            }

            return bRet;
        }
        #endregion Youtube

        #region Twitter
        /// <summary>
        /// Runs the Twitter sign-in and returns true if the token exchange succeeds.
        /// </summary>
        public bool TwitterOauth()
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = TwitterAccessToken();

            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }

            return bRet;
        }


        /// <summary>
        /// CheckAccessTokenIsValid returns false for Twitter, so every call takes the first branch.
        /// It fetches an authorization URL, shows it in the sign-in window, and exchanges the
        /// returned token and verifier for an access token. Each TwitterUploadFile therefore opens
        /// the sign-in window again.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR TwitterAccessToken()
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            bool bShortLivedToken = false;

            if(m_twitter == null)
            {
                m_twitter = new CTwitter();
            }

            if (CheckAccessTokenIsValid(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER) == false)
            {
                Byte[] szATokenURL = new Byte[1024];
                int nATokenURLLen = 1024;
                // The library writes the URL into the 1024-byte buffer and updates its length by
                // ref.
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.GetTwitterOauthUrl(m_twitter.ClientID, m_twitter.ClientSecret, ref nATokenURLLen, szATokenURL);
                string strTwitterURL = "";
                if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                {
                    strTwitterURL = System.Text.Encoding.Default.GetString(szATokenURL).Trim('\0');
                }

                
                // With no URL there is nothing to show, so the method returns a connection
                // failure.
                if (!String.IsNullOrEmpty(strTwitterURL))
                {
                    // Blocks until the window code finishes on the UI thread. The lambda stores
                    // the token and verifier in m_twitter and sets bShortLivedToken.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        #region Oauth Page
                        MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER);
                        OauthWebWindow.Owner = Application.Current.MainWindow;
                        OauthWebWindow.RequrestOauth(strTwitterURL);
                        m_twitter.strOauthToken = OauthWebWindow.OauthAccessToken;
                        m_twitter.strOauthVerifier = OauthWebWindow.OauthVerifier;
                        // Only a non-empty verifier moves on to the exchange. An empty one leaves
                        // retErr at the URL request's status.
                        if (string.Compare(m_twitter.strOauthVerifier, "") != 0)
                        {
                            bShortLivedToken = true;
                        }
                        OauthWebWindow.Close();
                        OauthWebWindow = null;
                        #endregion
                    }));

                    #region exanging accesstoken
                    if (true == bShortLivedToken)
                    {
                        // The exchange needs the app key and secret together with the token and
                        // verifier from the window.
                        CTwitter.CTwitterOauthInfo objOauthInfo = new CTwitter.CTwitterOauthInfo();
                        objOauthInfo.SetApiKey(m_twitter.ClientID);
                        objOauthInfo.SetApiSecret(m_twitter.ClientSecret);
                        objOauthInfo.SetOauthToken(m_twitter.strOauthToken);
                        objOauthInfo.SetOauthVerifier(m_twitter.strOauthVerifier);

                        CTwitter.CTwitterAccessTokenInfo objAccessTokenInfo = new CTwitter.CTwitterAccessTokenInfo();
                        // On success, the four byte fields are decoded with the default encoding
                        // into m_twitter. StartTwitterUploadPhoto and GetTwitterUserInfo read them
                        // later.
                        retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.GetTwitterAccessToken(objOauthInfo, ref objAccessTokenInfo);
                        if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                        {
                            m_twitter.strAccessToken = System.Text.Encoding.Default.GetString(objAccessTokenInfo.szAccessToken);
                            m_twitter.strAccessTokenSecret = System.Text.Encoding.Default.GetString(objAccessTokenInfo.szAccessTokenSecret);
                            m_twitter.strScreenName = System.Text.Encoding.Default.GetString(objAccessTokenInfo.szScreenName);
                            m_twitter.strUserId = System.Text.Encoding.Default.GetString(objAccessTokenInfo.szUserId);
                        }
                        else
                        {
                            // A failed exchange clears the stored OAuth data.
                            m_twitter.InitOauthData();
                        }
                    }
                    #endregion
                }
                else
                {
                    // Reported when the authorization URL could not be fetched or came back empty.
                    retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_CONNECT_FAIL;
                }
            }
            else
            {
                //accesstoken test
                if(string.Compare(m_youtube.LongLivedToken, "") != 0)
                {
                    retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS;
                }
            }

            return retErr;
        }

        /// <summary>
        /// Loads the site's start page in a hidden logout-mode window on the UI thread, and returns
        /// true once that code finishes. The fields in m_twitter are left as they are.
        /// </summary>
        public bool TwitterLogout()
        {
            bool bRet = false;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                //-----Twitter logout.-----
                MgrControllayer.SharedSDK.OauthWnd OauthWebWindow = new MgrControllayer.SharedSDK.OauthWnd(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTERLOGOUT);
                OauthWebWindow.Owner = Application.Current.MainWindow;
                OauthWebWindow.Visibility = System.Windows.Visibility.Hidden;
                OauthWebWindow.RequrestOauth(string.Format("https://twitter.com/"));
                bRet = true;
                OauthWebWindow.Close();
                OauthWebWindow = null;
            }));
            return bRet;
        }

        /// <summary>
        /// Returns the screen name cached by the last successful exchange, with no network call.
        /// m_twitter must already exist.
        /// </summary>
        public bool GetTwitterUserInfo(ref object _UserScreenName)
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(m_twitter.strScreenName) == false)
            {
                _UserScreenName = m_twitter.strScreenName;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Returns false, with pdNow and pdTotal untouched, when the file name has no registered
        /// Twitter handle.
        /// </summary>
        public bool TwitterGetFileUploadProgress(string _strFileName, ref double pdNow, ref double pdTotal)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            retErr = GetTwitterUploadVideoProgress(_strFileName, ref pdNow, ref pdTotal);
            if(MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Looks the handle up without the lock and queries its progress through the Twitter
        /// library.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR GetTwitterUploadVideoProgress(string _strFileName, ref double _dNow, ref double _dTotal)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if (true == m_dicTwitterUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicTwitterUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.GetTwitterUploadFileProgress(pVoid, ref _dNow, ref _dTotal);
            }
            return retErr;
        }

        /// <summary>
        /// Returns false when the file is already in progress or sign-in fails. Once the token is
        /// obtained it returns true, even if the uploader handle then fails to register and nothing
        /// is queued.
        /// </summary>
        public bool TwitterUploadFile(string _strFileName, string _strFilePath, string _strMessage)
        {
            bool bRet = false;
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            //check file is not in progress
            if (true == m_dicTwitterUploader.ContainsKey(_strFileName))
                return bRet;

            //accesstoken
            retErr = TwitterAccessToken();

            #region Photo
            if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
            {
                bRet = true;
                bool bRetInit = false;

                bRetInit = InitTwitterFileUploder(_strFileName);
                if (true == bRetInit)
                {
                    // The worker posts the photo, then unregisters its handle whatever the result.
                    WaitCallback waitCallback = new WaitCallback((object o) =>
                    {
                        StartTwitterUploadPhoto(_strFileName, _strFilePath, _strMessage);
                        UninitTwitterFileUploder(_strFileName);
                    });

                    ThreadPool.QueueUserWorkItem(waitCallback);
                }
            }
            #endregion

            return bRet;
        }

        /// <summary>
        /// Builds three inputs from m_twitter: the file and message, the app key with the OAuth
        /// token and verifier, and the access token, secret, user id and screen name. It then calls
        /// the library. The unknown error is returned when the file has no handle.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR StartTwitterUploadPhoto(string _strFileName, string _strFilePath, string _strMessage)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;

            if (true == m_dicTwitterUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicTwitterUploader[_strFileName];

                // The library returns the posted message id here, with its length updated by ref.
                // The id is not passed back to the caller.
                Byte[] szMessageId = new Byte[1024];
                int nMessageIdLen = 1024;
                CTwitter.CTwitterFileUpLoadInfo fileUploadInfo = new CTwitter.CTwitterFileUpLoadInfo();
                fileUploadInfo.SetFileName(_strFileName);
                fileUploadInfo.SetFilePath(_strFilePath);
                fileUploadInfo.SetMessage(_strMessage);

                CTwitter.CTwitterOauthInfo oauthInfo = new CTwitter.CTwitterOauthInfo();
                oauthInfo.SetApiKey(m_twitter.ClientID);
                oauthInfo.SetApiSecret(m_twitter.ClientSecret);
                oauthInfo.SetOauthToken(m_twitter.strOauthToken);
                oauthInfo.SetOauthVerifier(m_twitter.strOauthVerifier);

                CTwitter.CTwitterAccessTokenInfo2 tokenInfo = new CTwitter.CTwitterAccessTokenInfo2();
                tokenInfo.SetAccessToken(m_twitter.strAccessToken);
                tokenInfo.SetAccessTokenSecret(m_twitter.strAccessTokenSecret);
                tokenInfo.SetUserId(m_twitter.strUserId);
                tokenInfo.SetScreenName(m_twitter.strScreenName);
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.StartTwitterUploadPhoto(pVoid, oauthInfo, tokenInfo, fileUploadInfo, szMessageId, ref nMessageIdLen);
            }

            return retErr;
        }

        /// <summary>
        /// Under the lock, creates and registers a native uploader. A zero handle returns false
        /// with nothing registered.
        /// </summary>
        bool InitTwitterFileUploder(string _strFileName)
        {
            bool bRet = false;
            lock (m_lockTwitter)
            {
                IntPtr value = IntPtr.Zero;
                value = CTwitter.InitTwitterFileUploder();
                if (IntPtr.Zero != value)
                {
                    bRet = true;
                    m_dicTwitterUploader.Add(_strFileName, value);
                }
            }
            return bRet;
        }

        /// <summary>
        /// Under the lock, releases the native handle and drops the entry only if the release
        /// succeeds.
        /// </summary>
        MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR UninitTwitterFileUploder(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            lock (m_lockTwitter)
            {
                if (true == m_dicTwitterUploader.ContainsKey(_strFileName))
                {
                    IntPtr pVoid = m_dicTwitterUploader[_strFileName];
                    retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.UninitTwitterFileUploder(pVoid);
                    if (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_SUCCESS == retErr)
                    {
                        m_dicTwitterUploader.Remove(_strFileName);
                    }
                }
            }
            return retErr;
        }

        /// <summary>
        /// Unlike the Facebook and YouTube cancel methods, this returns the raw status and does not
        /// unregister the handle. The handle is removed only when the worker's upload call returns
        /// and the worker runs UninitTwitterFileUploder.
        /// </summary>
        public MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR CancelTwitterUploadFile(string _strFileName)
        {
            MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR retErr = MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR.GARVIDEX_FILE_UPLOAD_ERROR_UNKNOWN;
            if (true == m_dicTwitterUploader.ContainsKey(_strFileName))
            {
                IntPtr pVoid = m_dicTwitterUploader[_strFileName];
                retErr = (MgrControllayer.SharedSDKParam.GARVIDEX_FILE_UPLOAD_ERROR)CTwitter.CancelTwitterUploadFile(pVoid);
            }
            return retErr;
        }

        #endregion Twitter
    }
}
