/*
 * Hosts a CefSharp browser window that takes the user through a streaming service's sign-in page
 * and pulls the resulting access token or code out of the browser's address or title.
 * Window_Loaded sizes the window, clears cookies, wires the display, load and life-span handlers
 * to this window's methods and builds the start URL for the service given to the constructor. As
 * the page moves on, OnAddressChanged and OnTitleChanged parse a token or code into
 * m_strAccessToken or m_strUserCode, then set DialogResult to true and close the window on the UI
 * thread; the caller reads AccessToken or UserCode afterwards. For YOUTUBE, OnFrameLoadEnd instead
 * types UserCode into the page and submits it.
 */
using DorteRo.UTIL;
using Controllayer;
using CefSharp;
using CefSharp.Wpf;

using System;
using System.Windows;
using WebDllLibrary;
using RECentral;
using System.Windows.Controls;
using System.Globalization;
using System.Web;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Microsoft.Win32;
using WebSocketSharp;

namespace VIEW.WINDOW
{
    public partial class StreamOauthWebbroser : Window
    {
        /// <summary>
        /// Set only by the second constructor; the parameterless one leaves the enum default, which
        /// then selects the URL and parsing branch.
        /// </summary>
        private Controllayer.STREAM_SERVICE m_eStreamService;
        /// <summary>
        /// Created in Window_Loaded and assigned to the browser; their delegate properties route
        /// CefSharp callbacks to this window's methods.
        /// </summary>
        private LoadHandler oLoadHandler;
        private DisplayHandler oDisplayHandler;
        private LifeSpanHandler oLifeSpanHandler;

        /// <summary>
        /// Start URL for the chosen service; the NEXUS branch of OnAddressChanged also compares
        /// against it so the first navigation does not count as completion.
        /// </summary>
        private string m_strNagtiveURL = string.Empty;
        /// <summary>
        /// Filled by OnAddressChanged for TWITCH, SMASHCAST and MIXER; stays empty until a token is
        /// found.
        /// </summary>
        private string m_strAccessToken = string.Empty;

        /// <summary>
        /// For YOUTUBE, set by the caller before loading and typed into the page, or replaced from
        /// the page title; for SOOP and KUAI_SHOU, set from the redirect's code parameter.
        /// </summary>
        private string m_strUserCode = string.Empty;

        /// <summary>
        /// Needed for NEXUS before the window loads; if it is empty, Window_Loaded closes the
        /// window without navigating.
        /// </summary>
        public String strRequestId = "";


        #region --------size----------

        // these fields always same size value
        double CurrentSizeX = 800;
        /// <summary>
        /// Base height in unscaled units; together with CurrentSizeX it is multiplied by the screen
        /// scale factor, e.g. a factor of 1.5 gives 1200 by 900.
        /// </summary>
        double CurrentSizeY = 600;
    

        #endregion


        #region -------init-----------
        public StreamOauthWebbroser()
        {
            InitializeComponent();
            // Subscribed in both constructors, so the window rescales on display changes however
            // it was created.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            // SystemEvents is static, so without this removal a closed window would stay
            // referenced and keep being resized.
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }

        public StreamOauthWebbroser(STREAM_SERVICE eServiceType)
        {
            InitializeComponent();
            m_eStreamService = eServiceType;
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            this.Closed += (o, s) => Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
        }
       
        /// <summary>
        /// Always recomputes from the fixed base size, so repeated display changes do not compound
        /// the scaling.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            var scaleFactor = CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            this.Width = CurrentSizeX * scaleFactor; 
            this.Height = CurrentSizeY * scaleFactor; 
        }
        #endregion


        #region -----Get UI Value---------

        public string AccessToken
        {
            get { return m_strAccessToken; }
        }


        /// <summary>
        /// Written by the caller before the window loads (YOUTUBE) and read after it closes; the
        /// SOOP and KUAI_SHOU branches also write through this setter.
        /// </summary>
        public string UserCode
        {
            get { return m_strUserCode; }
            set { m_strUserCode = value; }
        }

        #endregion


        #region-----window event----

        /// <summary>
        /// Runs once the window has loaded. The handlers are attached before Address is set, so the
        /// first navigation already reaches OnAddressChanged and the other callbacks.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //if scaled based on monitor size.
            var scaleFactor = CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            this.Width = CurrentSizeX * scaleFactor;
            this.Height = CurrentSizeY * scaleFactor;

            try
            {

                // Clears the global CefSharp cookie store (null URL and name mean every cookie) so
                // an earlier sign-in session is not reused; any failure is ignored.
                Cef.GetGlobalCookieManager().DeleteCookiesAsync(null, null);
            }
            catch (Exception)
            {
            }
                

            // handler linking
            oDisplayHandler = new DisplayHandler();
            oLoadHandler = new LoadHandler();
            oLifeSpanHandler = new LifeSpanHandler();

            oWebBrowser.DisplayHandler = oDisplayHandler;
            oWebBrowser.LoadHandler = oLoadHandler;
            oWebBrowser.LifeSpanHandler = oLifeSpanHandler;

            oDisplayHandler.OnAddressChanged = OnAddressChanged; // webbrowser url changed
            oDisplayHandler.OnTitleChanged = OnTitleChanged; // webbrowser title changed

            oLoadHandler.OnFrameLoadEnd = OnFrameLoadEnd; // webbrowser frame load end

            oLifeSpanHandler.OnBeforePopup = BeforePopupEventHandler; // popup event

            oWebBrowser.Focus();

            // Fills each service's URL template with its client id, plus a second value for
            // KUAI_SHOU and MIXER; a service without a case leaves the URL empty, and nothing
            // loads.
            switch (m_eStreamService)
            {
                case STREAM_SERVICE.TWITCH:
                    m_strNagtiveURL = string.Format(ControllayerConstance.TWITCH_API_GET_TOKEN_URL, ControllayerConstance.TWITCH_CLIENT_ID);
                    break;
                case STREAM_SERVICE.SOOP:
                    m_strNagtiveURL = string.Format(ControllayerConstance.SOOP_API_GET_CODE_URL, ControllayerConstance.SOOP_CLIENT_ID);
                    break;
                case STREAM_SERVICE.KUAI_SHOU:
                    bool isChinese = false;
                    try
                    {
                        // A missing key leaves isChinese false; a missing value or a bad culture
                        // name throws, is swallowed, and also leaves it false.
                        RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\DorteRo\RECentral 3\Setting\Culture\");
                        if( reg != null)
                        {
                            var cult = reg.GetValue("UserCulture");
                            CultureInfo culinfoA = CultureInfo.CreateSpecificCulture(cult.ToString());
                            // Only zh-CN, compared without regard to case, selects the CN
                            // template; other Chinese cultures such as zh-TW do not.
                            isChinese = (culinfoA != null && culinfoA.Name.Equals("zh-cn", StringComparison.InvariantCultureIgnoreCase));
                        }

                    }
                    catch
                    {

                    }
                    if (isChinese)
                    {
                        m_strNagtiveURL = string.Format(ControllayerConstance.KUAI_SHOU_API_GET_CODE_URL_CN, ControllayerConstance.KUAI_SHOU_CLIENT_ID, ControllayerConstance.KUAI_SHOU_CLIENT_SECRET);
                    }
                    else
                    {
                        m_strNagtiveURL = string.Format(ControllayerConstance.KUAI_SHOU_API_GET_CODE_URL, ControllayerConstance.KUAI_SHOU_CLIENT_ID, ControllayerConstance.KUAI_SHOU_CLIENT_SECRET);
                    }
                    break;
                case STREAM_SERVICE.YOUTUBE:
                    m_strNagtiveURL = string.Format(ControllayerConstance.YOUTUBE_API_GET_TOKEN_URL, ControllayerConstance.YOUTUBE_CLIENT_ID);
                    break;
                case STREAM_SERVICE.SMASHCAST:
                    m_strNagtiveURL = string.Format(ControllayerConstance.SMASHCAST_API_GET_TOKEN_URL, ControllayerConstance.SMASHCAST_CLIENT_ID);
                    break;
                case STREAM_SERVICE.NEXUS: //NEXUS_FB
                    // Close ends the window here, and the empty URL below keeps anything from
                    // loading.
                    if (strRequestId.IsNullOrEmpty())
                    {
                        Close();
                    }
                    else
                    {
                      
                        // Template appended to the configured API base; {0} takes the client id
                        // and {1} the request id.
                        string strNagtiveURL =  CControllayer.Singleton.StreamManager.NexusApiUrl + "garvidex/authorize?client_id={0}&request_type=garvidex_facebook_login&request_id={1}";
                        m_strNagtiveURL = string.Format(strNagtiveURL, CControllayer.Singleton.StreamManager.NexusClientId,  strRequestId);
                    }
                    break;
                case STREAM_SERVICE.MIXER:
                    m_strNagtiveURL = string.Format(ControllayerConstance.MIXER_OAUTH_URL, ControllayerConstance.MIXER_CLIENT_ID, ControllayerConstance.MIXER_SECRET);
                    break;
            }

            // Navigation starts only once a URL exists, so unknown services and a NEXUS window
            // without a request id load nothing.
            if (!string.IsNullOrEmpty(m_strNagtiveURL))
            {
                oWebBrowser.Address = m_strNagtiveURL;
            }

        }
        #endregion

        #region -------Web Browser event---------

        /// <summary>
        /// Called after each frame load on a CefSharp thread; only YOUTUBE reacts, and its work is
        /// sent to the UI thread.
        /// </summary>
        public async void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            switch(m_eStreamService)
            {
                case STREAM_SERVICE.YOUTUBE:

                    if (browserControl == null)
                        return;

                        
                    CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                    {
                        try
                        {
                            //YouTube mark usercode page as nonindexable. Need to manual enter usercode to account page.  
                            string url = browserControl.Address;
                            // On a page whose URL contains usercode, fills the user_code field
                            // with m_strUserCode, JavaScript-string-encoded so quotes in it cannot
                            // break the script, then clicks submit; each load of such a page
                            // repeats this.
                            if (url.Contains("usercode"))
                            {
                                string js = " document.getElementById(\"user_code\").value = \"" + HttpUtility.JavaScriptStringEncode(m_strUserCode) + "\";";
                                browserControl.ExecuteScriptAsync(js);

                                js = " document.getElementById(\"submit_user_code\").click()";
                                browserControl.ExecuteScriptAsync(js);
                            }
                            
                        }
                        catch (Exception)
                        {

                        }

                        return;
                    }); 
                    break;

            }

        }

        #region---KSCORE - Get Real Code----
        /// <summary>
        /// Fetches the main frame's HTML source asynchronously and returns it unchanged.
        /// </summary>
        public async Task<string> GetHtmlResource(IWebBrowser browserControl)
        {
            var source = await browserControl.GetSourceAsync();

            return source;
        }
        #endregion

        public void OnTitleChanged(IWebBrowser browserControl, TitleChangedEventArgs titleChangedArgs)
        {
            try
            {
                switch (m_eStreamService)
                {
                    case STREAM_SERVICE.YOUTUBE:
                        // Reads the page title as a query string and takes the Success code key,
                        // e.g. the title "Success code=ABC" gives ABC; a title without that key
                        // gives null and nothing happens.
                        string sUserCode = HttpUtility.ParseQueryString(titleChangedArgs.Title).Get("Success code");


                        if (!String.IsNullOrWhiteSpace(sUserCode))
                        {
                            m_strUserCode = sUserCode;

                            // Closing has to run on the UI thread; DialogResult true tells the
                            // caller that a code was found.
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                            {
                                try
                                {
                                 
                                    this.DialogResult = true;
                                    this.Close();

                                }
                                catch(Exception)
                                {

                                }
                                return;
                            });

                          
                        }
                        break;
                   
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Last address seen; it is only written here.
        /// </summary>
        string m_oldAddress = "";
        public void OnAddressChanged(IWebBrowser browserControl, AddressChangedEventArgs addressChangedArgs)
        {

            if (!addressChangedArgs.Address.Equals(m_oldAddress))
            {
                m_oldAddress = addressChangedArgs.Address;
            }

            // Key searched for in the address: #access_token, including the fragment marker, for
            // TWITCH and MIXER; request_token for SMASHCAST.
            string sSetValue = "#access_token";
            if (m_eStreamService == STREAM_SERVICE.SMASHCAST)
                sSetValue ="request_token";

            switch (m_eStreamService)
            {
                case STREAM_SERVICE.NEXUS:
                    // Any navigation under the Nexus API URL other than the start URL itself
                    // counts as completion; no value is parsed from it.
                    if (addressChangedArgs.Address.Contains(CControllayer.Singleton.StreamManager.NexusApiUrl) && !addressChangedArgs.Address.Equals(m_strNagtiveURL))
                    {
                        CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                        {
                            try
                            {
                                //Delay response of user click oauth login button.
                                this.DialogResult = true;
                                this.Close();
                            }
                            catch (Exception)
                            {

                            }
                        });

                    }
                    break;
                case STREAM_SERVICE.TWITCH:
                case STREAM_SERVICE.SMASHCAST:
                    if (addressChangedArgs.Address.Contains(sSetValue))
                    {
                        try
                        {
                            // First attempt parses only the text after the last '/' as a query.
                            // ParseQueryString drops a leading '?', so an address ending in
                            // /?request_token=abc yields abc.
                            int iTokenStart = addressChangedArgs.Address.LastIndexOf('/') + 1;
                            string strUri = addressChangedArgs.Address.Substring(iTokenStart);
                            m_strAccessToken = HttpUtility.ParseQueryString(strUri).Get(sSetValue);
                            if (string.IsNullOrWhiteSpace(m_strAccessToken))
                            {
                                // Second attempt starts at the last '#', so the fragment's own key
                                // matches. For .../auth#access_token=abc&scope=x the first attempt
                                // saw the key auth#access_token and failed; this one yields abc.
                                iTokenStart = addressChangedArgs.Address.LastIndexOf('#');
                                strUri = addressChangedArgs.Address.Substring(iTokenStart);
                                m_strAccessToken = HttpUtility.ParseQueryString(strUri).Get(sSetValue);
                            }

                            // Last resort: whatever follows the first occurrence of the key, cut
                            // at the next '&'; the Contains check above ensures the key is
                            // present.
                            if (string.IsNullOrWhiteSpace(m_strAccessToken))
                            {
                                //0923 Added address parser fix
                                m_strAccessToken = addressChangedArgs.Address.Split(new string[] { sSetValue }, StringSplitOptions.None)[1];
                                m_strAccessToken = m_strAccessToken.Split('&')[0];
                            }

                            // Completion runs on the UI thread; an exception in the parsing above
                            // is swallowed, and the window stays open on that page.
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                            {
                                try
                                {
                                    //Delay response of user click oauth login button.
                                    this.DialogResult = true;
                                    this.Close();
                                }
                                catch (Exception)
                                {

                                }
                            });

                        }
                        catch (Exception)
                        { }
                    }
                    break;

                case STREAM_SERVICE.SOOP:
                    string sSetValue1 = "code";
                    // Counts only an address that carries code= and the redirect host, so other
                    // pages with a code= parameter are ignored.
                    if (addressChangedArgs.Address.Contains(sSetValue1 + "=") && addressChangedArgs.Address.Contains("www.redirect-site.example"))
                    {
                        try
                        {
                            int iTokenStart = addressChangedArgs.Address.LastIndexOf('/') + 1;
                            string strUri = addressChangedArgs.Address.Substring(iTokenStart);
                            UserCode = HttpUtility.ParseQueryString(strUri).Get(sSetValue1); 
                            if (string.IsNullOrWhiteSpace(UserCode))
                            {
                                iTokenStart = addressChangedArgs.Address.LastIndexOf('#');
                                strUri = addressChangedArgs.Address.Substring(iTokenStart);
                                UserCode = HttpUtility.ParseQueryString(strUri).Get(sSetValue1); 
                            }
                            if (string.IsNullOrWhiteSpace(UserCode))
                            {
                                //0923 Added address parser fix
                                UserCode = addressChangedArgs.Address.Split(new string[] { sSetValue1 }, StringSplitOptions.None)[1];
                                UserCode = UserCode.Split('&')[0];
                            }
                        
                            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                            {
                                try
                                {
                                    this.DialogResult = true;
                                    this.Close();
                                }
                                catch (Exception)
                                {

                                }
                            });
                        }
                        catch (Exception)
                        { }
                    }
                    break;

                case STREAM_SERVICE.KUAI_SHOU:
                    string sSetValue2 = "code";
                    // Accepts code= on either of two redirect hosts; otherwise it is the same
                    // parse as SOOP.
                    if (addressChangedArgs.Address.Contains(sSetValue2 + "=") && (addressChangedArgs.Address.Contains("www.redirect-site.example") || addressChangedArgs.Address.Contains("www.redirect-site-cn.example")))
                    {
                        try
                        {
                            int iTokenStart = addressChangedArgs.Address.LastIndexOf('/') + 1;
                            string strUri = addressChangedArgs.Address.Substring(iTokenStart);
                            UserCode = HttpUtility.ParseQueryString(strUri).Get(sSetValue2);
                            if (string.IsNullOrWhiteSpace(UserCode))
                            {
                                iTokenStart = addressChangedArgs.Address.LastIndexOf('#');
                                strUri = addressChangedArgs.Address.Substring(iTokenStart);
                                UserCode = HttpUtility.ParseQueryString(strUri).Get(sSetValue2);
                            }
                            if (string.IsNullOrWhiteSpace(UserCode))
                            {
                                //0923 Added address parser fix
                                UserCode = addressChangedArgs.Address.Split(new string[] { sSetValue2 }, StringSplitOptions.None)[1];
                                UserCode = UserCode.Split('&')[0];
                            }

                            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                            {
                                try
                                {
                                    this.DialogResult = true;
                                    this.Close();
                                }
                                catch (Exception)
                                {

                                }
                            });
                        }
                        catch (Exception)
                        { }
                    }

                    break;
                case STREAM_SERVICE.MIXER:
                    // MIXER uses the #access_token key and also requires the redirect host before
                    // parsing.
                    if (addressChangedArgs.Address.Contains(sSetValue) && addressChangedArgs.Address.Contains("www.redirect-site.example"))
                    {
                        try
                        {
                            int iTokenStart = addressChangedArgs.Address.LastIndexOf('/') + 1;
                            string strUri = addressChangedArgs.Address.Substring(iTokenStart);
                            m_strAccessToken = HttpUtility.ParseQueryString(strUri).Get(sSetValue);
                            if (string.IsNullOrWhiteSpace(m_strAccessToken))
                            {
                                iTokenStart = addressChangedArgs.Address.LastIndexOf('#');
                                strUri = addressChangedArgs.Address.Substring(iTokenStart);
                                m_strAccessToken = HttpUtility.ParseQueryString(strUri).Get(sSetValue);
                            }

                            if (string.IsNullOrWhiteSpace(m_strAccessToken))
                            {
                                //0923 Added address parser fix
                                m_strAccessToken = addressChangedArgs.Address.Split(new string[] { sSetValue }, StringSplitOptions.None)[1];
                                m_strAccessToken = m_strAccessToken.Split('&')[0];
                            }

                            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
                            {
                                try
                                {
                                    //Delay response of user click oauth login button.
                                    this.DialogResult = true;
                                    this.Close();
                                }
                                catch (Exception)
                                {

                                }
                            });

                        }
                        catch (Exception)
                        { }
                    }

                    break;
            }

        }


        /// <summary>
        /// 此事件使chromium在彈出視窗前顯示預設位置
        /// </summary>
        public void BeforePopupEventHandler(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            var X = windowInfo.X;
            var Y = windowInfo.Y;

            // Places each popup 100 right of and 50 below the main window's top-left corner, e.g.
            // a main window at (200, 150) opens popups at (300, 200).
            CRecMain.Singleton.InvokeIfNecessary(true, delegate ()
            {
                try
                {
                    //weird design in cefsharp. must set this on a ui thread or UI app will crash
                    windowInfo.X = (int)Application.Current.MainWindow.Left + 100;
                    windowInfo.Y = (int)Application.Current.MainWindow.Top + 50;
                }
                catch(Exception)
                {
                }

            });

            // No browser control is supplied for the popup.
            newBrowser = null;
        }

        #endregion

        /// <summary>
        /// Rescales on every move, so a window dragged onto another screen gets the base size times
        /// the factor returned for its new position.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            var scaleFactor = CRecMain.Singleton.ScaleAccordingScreen(this, Layout);
            this.Width = CurrentSizeX * scaleFactor;
            this.Height = CurrentSizeY * scaleFactor;
        }

     
    }
}
