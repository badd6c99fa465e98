/*
 * Fetches OAuth credentials for Facebook, YouTube or Twitter through the control-layer singleton
 * and stores them under that service's UploadFileProfile registry key. Each service path requests
 * tokens with GetCommand, then writes them and a screen name only when the required token came
 * back non-empty. The YouTube path also opens a loading MessageWindow in the shared oWaitingWindow
 * field before its token requests and closes it afterwards, so those two steps must stay around
 * the requests in that order.
 */
namespace VIEW.PAGE
{
    using MgrControllayer;
    using MgrControllayer.SharedSDKParam;
    using Microsoft.Win32;
    using RECentral;
    using RECentral.REGISTRY;
    using System;
    using System.IO.Ports;
    using System.Windows;
    using System.Windows.Controls;
    using VIEW.WINDOW;

    public partial class CSettingsPage : Page
    {
        /// <summary>
        /// Returns true only when a case wrote its tokens. An empty result skips the writes for
        /// that service and returns false, and so does any enum value without a case.
        /// </summary>
        private bool GetOauthFromWeb(GARVIDEX_SHARED_WEB _emWeb)
        {
            bool result = false;
            switch (_emWeb)
            {
                case GARVIDEX_SHARED_WEB.FACEBOOK:
                    {
                        // Starts as an empty string, so if GetCommand leaves it unchanged, the
                        // IsNullOrEmpty check sees "" and the case fails. Because accessTkn is
                        // dynamic, that check is bound at run time against whatever value
                        // GetCommand put there.
                        dynamic accessTkn = "";

                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_OAUTH, ref accessTkn);
                        if (!string.IsNullOrEmpty(accessTkn))
                        {
                            CRegistryManager.Singleton.RegConfig.Write(@"\UploadFileProfile\Facebook", "AccessToken", accessTkn);

                            dynamic screenName = "";
                            // The user-info request runs only after an access token exists, and
                            // its result is written even if it comes back empty.
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_USERINFO, ref screenName);
                            CRegistryManager.Singleton.RegConfig.Write(@"\UploadFileProfile\Facebook", "ScreenName", screenName);
                            result = true;
                        }
                    }
                    break;

                case GARVIDEX_SHARED_WEB.YOUTUBE:
                    {
                        // The waiting window is built and shown through InvokeIfNecessary. Any
                        // exception there is swallowed, so the token requests below still run.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            try
                            {
                                oWaitingWindow = new MessageWindow(MessageWindow.MessageType.LOADING);
                                oWaitingWindow.SetTitle(Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as string);
                                oWaitingWindow.SetMessageContent(Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as string, "");
                                oWaitingWindow.SetLoadingAnimation(true);
                                oWaitingWindow.SetBtn(MessageWindow.ButtonNum.ONE, (Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as string), "", "");
                                oWaitingWindow.Owner = Application.Current.MainWindow;
                                oWaitingWindow.Topmost = true;
                                oWaitingWindow.Show();
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        });

                        dynamic accessTkn = "";
                        dynamic refreshTkn = "";

                        // Both tokens are requested one after the other. The refresh token matters
                        // as much as the access token, because the check below requires both.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_OAUTH, ref accessTkn);
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_REFRESH_TOKEN, ref refreshTkn);

                        // Closes the same oWaitingWindow instance shown above. If showing it
                        // failed, the exception from this close is caught and ignored, so the flow
                        // continues to the token check.
                        CRecMain.Singleton.InvokeIfNecessary(true, () =>
                        {
                            try
                            {
                                oWaitingWindow.Close();
                            }
                            catch (Exception)
                            {
                                return;
                            }
                        });

                        // Example: a non-empty access token with an empty refresh token writes
                        // nothing and leaves result false.
                        if (!string.IsNullOrEmpty(accessTkn) && !string.IsNullOrEmpty(refreshTkn))
                        {
                            CRegistryManager.Singleton.RegConfig.Write(@"\UploadFileProfile\Youtube", "AccessToken", accessTkn);
                            CRegistryManager.Singleton.RegConfig.Write(@"\UploadFileProfile\Youtube", "RefreshToken", refreshTkn);

                            dynamic screenName = "";
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_USERINFO, ref screenName);
                            CRegistryManager.Singleton.RegConfig.Write(@"\UploadFileProfile\Youtube", "ScreenName", screenName);
                            result = true;
                        }
                    }
                    break;
                case GARVIDEX_SHARED_WEB.TWITTER:
                    {
                        // Starts as a fresh TwitterOauthInfo, but GetCommand may replace it
                        // through the ref argument, so the null check below guards against a null
                        // result.
                        dynamic objOauthInfo = new TwitterOauthInfo();
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_TWITTER_OAUTH, ref objOauthInfo);
                        // Only strOauthToken is checked. Once it is non-empty, all six fields are
                        // written to the Twitter key, including any that are empty.
                        if (null != objOauthInfo && !string.IsNullOrEmpty(objOauthInfo.strOauthToken))
                        {
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "AccessToken",
                                objOauthInfo.strAccessToken);
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "AccessTokenSecret",
                                objOauthInfo.strAccessTokenSecret);
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "OauthToken",
                                objOauthInfo.strOauthToken);
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "OauthVerifier",
                                objOauthInfo.strOauthVerifier);
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "ScreenName",
                                objOauthInfo.strScreenName);
                            CRegistryManager.Singleton.RegConfig.Write(
                                @"\UploadFileProfile\Twitter",
                                "UserId",
                                objOauthInfo.strUserId);
                            result = true;

                        }
                    }
                    break;
            }
            // False unless the matching case passed its token check and finished its registry
            // writes.
            return result;
        }
    }
}
