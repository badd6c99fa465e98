/*
 * Gets sign-in credentials for one sharing site through the control layer's GetCommand calls and
 * saves them under that site's key in the UploadFileProfile registry config. Each case passes a
 * dynamic local by ref so the control layer can fill it, and writes to the registry only when the
 * result passes a check. For YouTube, the class field oWaitingWindow holds a loading window that
 * is shown before the token requests and closed after them. The method returns true only when
 * credentials were written.
 */
using System;
using System.Windows;
using System.Windows.Threading;

using MgrControllayer;

namespace RECentral
{
    internal sealed partial class CRecMain
    {
        /// <summary>
        /// Returns true once the chosen site's tokens are stored; a failed fetch or an unhandled
        /// site value returns false and writes nothing.
        /// </summary>
        bool GetOauthFromWeb(MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB _emWeb)
        {
            bool ret = false;

            switch (_emWeb)
            {
                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.FACEBOOK:
                    {
                        //Facebook
                        dynamic strAccessToken = "";
                        // The local starts as "", so if GetCommand leaves it unchanged the empty
                        // check below treats the sign-in as failed.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_OAUTH, ref strAccessToken);
                        if (!string.IsNullOrEmpty(strAccessToken))
                        {
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Facebook", "AccessToken", strAccessToken);

                            dynamic strScreenName = "";
                            // Only the access token is checked, so the screen name is written
                            // whatever GetCommand returns, empty included.
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_FACEBOOK_USERINFO, ref strScreenName);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Facebook", "ScreenName", strScreenName);

                            ret = true;
                        }
                    }
                    break;

                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.YOUTUBE:
                    {
                        //Youtube
                        dynamic strAccessToken = "";
                        // Both tokens must come back non-empty before anything is stored.
                        dynamic strRefreshToken = "";
                        {
                            // The window is built inside the delegate passed to InvokeIfNecessary.
                            // Exceptions are swallowed so that a failure to show it never stops
                            // the token requests.
                            Singleton.InvokeIfNecessary(true, () =>
                            {
                                try
                                {
                                    oWaitingWindow = new VIEW.WINDOW.MessageWindow(VIEW.WINDOW.MessageWindow.MessageType.LOADING);
                                    oWaitingWindow.SetTitle(System.Windows.Application.Current.TryFindResource("LAB_CDN_BROWSER_TITLE") as string);
                                    oWaitingWindow.SetMessageContent(System.Windows.Application.Current.TryFindResource("LAB_CDN_BROWSER_DES") as string, "");
                                    oWaitingWindow.SetLoadingAnimation(true);
                                    oWaitingWindow.SetBtn(VIEW.WINDOW.MessageWindow.ButtonNum.ONE, System.Windows.Application.Current.TryFindResource("LAB_MULTI_PROFILE_TITLE_CANCEL") as string, "", "");
                                    oWaitingWindow.Owner = System.Windows.Application.Current.MainWindow;
                                    oWaitingWindow.Topmost = true;
                                    oWaitingWindow.Show();
                                }
                                catch (Exception)
                                {
                                }
                            });

                            // Both requests run between showing and closing the window, which
                            // stays on screen meanwhile with a single cancel-labelled button.
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_OAUTH, ref strAccessToken);
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_REFRESH_TOKEN, ref strRefreshToken);

                            // Any exception from Close, such as when the window was never created,
                            // is ignored so that the result check still runs.
                            Singleton.InvokeIfNecessary(true, () =>
                            {
                                try
                                {
                                    oWaitingWindow.Close();
                                }
                                catch (Exception) { }
                            });
                        }

                        // For example, access token "abc" with refresh token "" fails this test,
                        // so nothing is written and the method returns false.
                        if (!string.IsNullOrEmpty(strAccessToken) && !string.IsNullOrEmpty(strRefreshToken))
                        {
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "AccessToken", strAccessToken);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "RefreshToken", strRefreshToken);

                            dynamic strScreenName = "";
                            // The user info is requested only after both tokens are saved.
                            CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_YOUTUBE_USERINFO, ref strScreenName);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Youtube", "ScreenName", strScreenName);

                            ret = true;
                        }
                    }
                    break;

                case MgrControllayer.SharedSDKParam.GARVIDEX_SHARED_WEB.TWITTER:
                    {
                        //Twitter
                        dynamic kOauthInfo = new MgrControllayer.SharedSDKParam.TwitterOauthInfo();
                        // kOauthInfo starts as a new object, so the null check below fails only if
                        // GetCommand sets it to null.
                        CMgrControllayer.Singleton.GetCommand(MGR_CTRL_CMD.GET_TWITTER_OAUTH, ref kOauthInfo);

                        // Its fields are not checked one by one, so empty values can still be
                        // written to the registry.
                        if (kOauthInfo != null)
                        {
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessToken", kOauthInfo.strAccessToken);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "AccessTokenSecret", kOauthInfo.strAccessTokenSecret);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthToken", kOauthInfo.strOauthToken);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "OauthVerifier", kOauthInfo.strOauthVerifier);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "ScreenName", kOauthInfo.strScreenName);
                            RECentral.REGISTRY.CRegistryManager.Singleton.RegConfig.Write("\\UploadFileProfile\\Twitter", "UserId", kOauthInfo.strUserId);

                            ret = true;
                        }
                    }
                    break;

                // Any other site value leaves the registry untouched and returns false.
                default:
                    break;
            }

            return ret;
        }
    }
}
