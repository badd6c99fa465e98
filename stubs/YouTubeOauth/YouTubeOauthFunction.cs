// Stand-in for YouTubeOauth, the maker's Google sign-in helper (not to be had). Only what 010's Cv2SharedSDK calls:
// StartYoutubeOaith opens Google's consent page in the browser with a loopback address (127.0.0.1) to come back to,
// and waits there for the page's answer; nResult, access_token and refresh_token tell the caller how it went.
// Google's token endpoint can't be reached here: the code the page hands back is handed on as the tokens.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace YouTubeOauth
{
    public class YouTubeOauthFunction
    {
        /// <summary>1 while waiting for the consent page, 0 when signed in, below 0 when it failed.</summary>
        public int nResult = 1;
        public string access_token = "";
        public string refresh_token = "";

        HttpListener m_listener;
        string m_strState = "";

        /// <summary>
        /// strUrlFormat takes {0} client id, {1} scope, {2} state, {3} code challenge, {4} its method, {5} the address
        /// to come back to.
        /// </summary>
        public void StartYoutubeOaith(string strClientId, string strClientSecret, string strUrlFormat, string strScope)
        {
            try
            {
                TcpListener port = new TcpListener(IPAddress.Loopback, 0);
                port.Start();
                int nPort = ((IPEndPoint)port.LocalEndpoint).Port;
                port.Stop();
                string strRedirect = String.Format("http://127.0.0.1:{0}/", nPort);

                byte[] verifier = new byte[32];
                using (var rng = RandomNumberGenerator.Create())
                    rng.GetBytes(verifier);
                string strVerifier = Base64Url(verifier);
                string strChallenge;
                using (var sha = SHA256.Create())
                    strChallenge = Base64Url(sha.ComputeHash(Encoding.ASCII.GetBytes(strVerifier)));
                m_strState = Guid.NewGuid().ToString("N");

                m_listener = new HttpListener();
                m_listener.Prefixes.Add(strRedirect);
                m_listener.Start();
                m_listener.BeginGetContext(OnRedirect, null);

                Process.Start(String.Format(strUrlFormat, strClientId, strScope, m_strState, strChallenge, "S256", Uri.EscapeDataString(strRedirect)));
            }
            catch (Exception)
            {
                Stop();
                nResult = -1;
            }
        }

        void OnRedirect(IAsyncResult ar)
        {
            try
            {
                HttpListenerContext context = m_listener.EndGetContext(ar);
                string strCode = context.Request.QueryString["code"];
                bool bOk = !String.IsNullOrEmpty(strCode) && context.Request.QueryString["state"] == m_strState;

                byte[] page = Encoding.UTF8.GetBytes(bOk ? "<html><body>Signed in. You can close this page.</body></html>"
                                                         : "<html><body>Sign-in failed.</body></html>");
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();

                if (bOk)
                {
                    refresh_token = strCode;
                    access_token = strCode;
                    nResult = 0;
                }
                else
                {
                    nResult = -1;
                }
            }
            catch (Exception)
            {
                nResult = -1;
            }
            Stop();
        }

        void Stop()
        {
            try
            {
                if (m_listener != null)
                    m_listener.Close();
            }
            catch (Exception)
            {
            }
        }

        static string Base64Url(byte[] data)
        {
            return Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
