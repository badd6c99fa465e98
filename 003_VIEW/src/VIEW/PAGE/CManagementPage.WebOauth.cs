/*
 * Runs the sign-in step for one sharing service and saves what comes back under that service's key
 * in the registry config. The method asks the control layer singleton for tokens by command,
 * writes them only when a token came back, and then stores the user's screen name (Twitter's
 * arrives in the same result). For YouTube it shows a loading message window before the token
 * requests and closes it afterwards, keeping it in the shared field oWaitingWindow. The returned
 * flag tells the caller whether anything was stored.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Automation;

using RECentral;
using RECentral.REGISTRY;
using MgrControllayer;
using MgrControllayer.SharedSDKParam;
using VIEW.WINDOW;

namespace VIEW.PAGE
{
    public partial class CManagementPage : Page
    {
        #region Shared


        /// <summary>
        /// Returns true only when the chosen service gave a usable token; any other enum value
        /// matches no case and falls through to return false.
        /// </summary>
        private bool GetOauthFromWeb(GARVIDEX_SHARED_WEB _emWeb)
        {
            bool retFlag = false;
            switch (_emWeb)
            {
                case GARVIDEX_SHARED_WEB.FACEBOOK:
                    {
                        // Starts as an empty string, so if the command leaves it unchanged, the
                        // IsNullOrEmpty check below treats it as no token.
                        dynamic FBToken = "";
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_OAUTH, ref FBToken);
                        if (!string.IsNullOrEmpty(FBToken))
                        {
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Facebook", "AccessToken", FBToken);
                            // The screen name is requested only after the token has been written,
                            // and it is stored even if it comes back empty.
                            dynamic FBScreenName = "";
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_USERINFO, ref FBScreenName);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Facebook", "ScreenName", FBScreenName);
                            retFlag = true;
                        }
                        break;
                    }
                case GARVIDEX_SHARED_WEB.YOUTUBE:
                    {
                        dynamic strAccessToken = "";
                        dynamic YtRefToken = "";
                        // Window setup is handed to CRecMain.InvokeIfNecessary, and any exception
                        // is swallowed so a failure to show the window does not stop the sign-in.
                        CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                        {
                            try
                            {
                                oWaitingWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
                                oWaitingWindow.SetTitle(Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as String);
                                oWaitingWindow.SetMessageContent(Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as String, "");
                                oWaitingWindow.SetLoadingAnimation(true);
                                oWaitingWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as String, "", "");
                                // Owning it to the main window and setting Topmost keeps the
                                // loading message above the application while the tokens are
                                // fetched.
                                oWaitingWindow.Owner = Application.Current.MainWindow;
                                oWaitingWindow.Topmost = true;
                                oWaitingWindow.Show();
                            }
                            catch (Exception)
                            {
                            }
                        }));
                        // Both tokens are requested in turn, access token first, while the waiting
                        // window stays open.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_OAUTH, ref strAccessToken);
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_REFRESH_TOKEN, ref YtRefToken);
                        CRecMain.Singleton.InvokeIfNecessary(true, new Action(() =>
                        {
                            try
                            {
                                // Closes whatever oWaitingWindow holds; if the earlier setup
                                // failed, the exception here is swallowed as well.
                                oWaitingWindow.Close();
                            }
                            catch (Exception)
                            {
                            }
                        }));
                        // Either token is enough, and both values are written as they are; for
                        // example, an empty access token with a non-empty refresh token overwrites
                        // the stored AccessToken with an empty string.
                        if (!string.IsNullOrEmpty(strAccessToken) || !string.IsNullOrEmpty(YtRefToken))
                        {
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "AccessToken", strAccessToken);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "RefreshToken", YtRefToken);
                            dynamic YtScreenName = "";
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_USERINFO, ref YtScreenName);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "ScreenName", YtScreenName);
                            retFlag = true;
                        }
                        break;
                    }
                case GARVIDEX_SHARED_WEB.TWITTER:
                    {
                        // The check below gates on strOauthToken, not strAccessToken, so all six
                        // fields are written whenever an OAuth token is present.
                        dynamic _Twitter = new TwitterOauthInfo();
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_TWITTER_OAUTH, ref _Twitter);
                        if (_Twitter != null && !string.IsNullOrEmpty(_Twitter.strOauthToken))
                        {
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessToken", _Twitter.strAccessToken);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessTokenSecret", _Twitter.strAccessTokenSecret);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthToken", _Twitter.strOauthToken);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthVerifier", _Twitter.strOauthVerifier);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "ScreenName", _Twitter.strScreenName);
                            CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "UserId", _Twitter.strUserId);
                            retFlag = true;
                        }
                        break;
                    }
            }
            // False means the service was not handled or no token came back, so nothing was
            // written.
            return retFlag;
        }
        #endregion
    }
}
