// Stand-in for CefSharp.Wpf's ChromiumWebBrowser, the Chromium browser control that 003's sign-in window
// (StreamOauthWebbroser) hosts. Chromium is a renderer and is not here: the control draws nothing and sends no
// request. It keeps the address it is given and, as a browser does when it navigates, reports the new address
// and the page's title to its display handler (a page without a title is titled with its address, as Chromium
// titles it) and then the finished load of its main frame to its load handler.
using System.Windows.Controls;
using System.Windows.Threading;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly StandInBrowser m_browser = new StandInBrowser();
        private string m_strAddress;

        public ILoadHandler LoadHandler { get; set; }
        public IDisplayHandler DisplayHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public string Address
        {
            get { return m_strAddress; }
            set
            {
                if (m_strAddress == value)
                    return;
                m_strAddress = value;
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() => OnNavigated(value)));
            }
        }

        private void OnNavigated(string strAddress)
        {
            DisplayHandler?.OnAddressChanged(this, new AddressChangedEventArgs(m_browser, strAddress));
            DisplayHandler?.OnTitleChanged(this, new TitleChangedEventArgs(m_browser, strAddress));
            LoadHandler?.OnFrameLoadEnd(this, new FrameLoadEndEventArgs(m_browser, new MainFrame(strAddress)));
        }

        private class StandInBrowser : IBrowser { }

        private class MainFrame : IFrame
        {
            public MainFrame(string strUrl)
            {
                Url = strUrl;
            }

            public string Url { get; private set; }
        }
    }
}
