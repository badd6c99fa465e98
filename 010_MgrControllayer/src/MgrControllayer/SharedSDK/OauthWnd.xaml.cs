using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using MgrControllayer.SharedSDKParam;

namespace MgrControllayer.SharedSDK
{
    /// <summary>
    /// The sites' sign-in page in a browser window: RequrestOauth shows the page and returns when the page has ended on
    /// the address that carries what the sign-in gave (Facebook's access token, Twitter's request token and verifier),
    /// when a sign-out page has loaded, or when the user closes the window.
    /// </summary>
    public partial class OauthWnd : Window
    {
        readonly GARVIDEX_SHARED_WEB m_eWeb;
        bool m_bWaiting = false;

        public OauthWnd(GARVIDEX_SHARED_WEB eWeb)
        {
            InitializeComponent();
            m_eWeb = eWeb;
        }

        public string OauthAccessToken { get; private set; } = "";

        public string OauthVerifier { get; private set; } = "";

        public void RequrestOauth(string strUrl)
        {
            m_bWaiting = true;
            Browser.Navigate(new Uri(strUrl));
            ShowDialog();
        }

        void Done()
        {
            if (!m_bWaiting)
                return;
            m_bWaiting = false;
            Hide();
        }

        void Browser_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Uri == null)
                return;

            string strParams = (e.Uri.Query.TrimStart('?') + "&" + e.Uri.Fragment.TrimStart('#')).Trim('&');
            string strToken = null, strOauthToken = null, strVerifier = null, strError = null;
            foreach (string strPair in strParams.Split('&'))
            {
                int nEqual = strPair.IndexOf('=');
                if (nEqual <= 0)
                    continue;
                string strValue = Uri.UnescapeDataString(strPair.Substring(nEqual + 1));
                switch (strPair.Substring(0, nEqual))
                {
                    case "access_token": strToken = strValue; break;
                    case "oauth_token": strOauthToken = strValue; break;
                    case "oauth_verifier": strVerifier = strValue; break;
                    case "error":
                    case "denied": strError = strValue; break;
                }
            }

            if (GARVIDEX_SHARED_WEB.FACEBOOK == m_eWeb && (strToken != null || strError != null))
            {
                OauthAccessToken = strToken ?? "";
                Done();
            }
            else if (GARVIDEX_SHARED_WEB.TWITTER == m_eWeb && (strVerifier != null || strError != null))
            {
                OauthAccessToken = strOauthToken ?? "";
                OauthVerifier = strVerifier ?? "";
                Done();
            }
        }

        void Browser_LoadCompleted(object sender, NavigationEventArgs e)
        {
            if (GARVIDEX_SHARED_WEB.FACEBOOKLOGOUT == m_eWeb || GARVIDEX_SHARED_WEB.YOUTUBELOGOUT == m_eWeb || GARVIDEX_SHARED_WEB.TWITTERLOGOUT == m_eWeb)
                Done();
        }

        void Window_Closing(object sender, CancelEventArgs e)
        {
            // closed by the user while waiting: end the wait; the caller closes the window
            if (m_bWaiting)
            {
                e.Cancel = true;
                Done();
            }
        }
    }
}
