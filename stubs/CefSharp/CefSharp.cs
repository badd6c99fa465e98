// Stand-in for CefSharp (the Chromium Embedded Framework wrapper that 003 embeds as its browser), which is not
// served here and is a renderer: no page is rendered and no script is run. It holds the members 003 calls:
// the global state (Cef), the browser interface its handlers receive, and the handler interfaces and event
// arguments through which a browser reports a changed address, a changed title, a finished load and a popup.
using System;
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        private static readonly CookieManager s_cookieManager = new CookieManager();

        // Nothing here starts Chromium: it is a renderer, not rebuilt.
        public static bool IsInitialized { get; private set; }

        public static ICookieManager GetGlobalCookieManager()
        {
            return s_cookieManager;
        }
    }

    public interface ICookieManager
    {
        Task<int> DeleteCookiesAsync(string url = null, string name = null);
    }

    // No page is rendered, so no page ever sets a cookie: the store is empty and a delete removes nothing.
    internal class CookieManager : ICookieManager
    {
        public Task<int> DeleteCookiesAsync(string url = null, string name = null)
        {
            return Task.FromResult(0);
        }
    }

    public interface IBrowser { }

    public interface IFrame
    {
        string Url { get; }
    }

    public interface IPopupFeatures { }

    public interface IBrowserSettings { }

    public interface IWindowInfo
    {
        int X { get; set; }
        int Y { get; set; }
    }

    public enum WindowOpenDisposition
    {
        Unknown,
        CurrentTab,
        SingletonTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }

    public interface IWebBrowser
    {
        string Address { get; }
        ILoadHandler LoadHandler { get; set; }
        IDisplayHandler DisplayHandler { get; set; }
        ILifeSpanHandler LifeSpanHandler { get; set; }
    }

    public interface ILoadHandler
    {
        void OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs);
    }

    public interface IDisplayHandler
    {
        void OnAddressChanged(IWebBrowser chromiumWebBrowser, AddressChangedEventArgs addressChangedArgs);
        void OnTitleChanged(IWebBrowser chromiumWebBrowser, TitleChangedEventArgs titleChangedArgs);
    }

    public interface ILifeSpanHandler
    {
        bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);
    }

    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(IBrowser browser, string address)
        {
            Browser = browser;
            Address = address;
        }

        public IBrowser Browser { get; private set; }
        public string Address { get; private set; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(IBrowser browser, string title)
        {
            Browser = browser;
            Title = title;
        }

        public IBrowser Browser { get; private set; }
        public string Title { get; private set; }
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IBrowser browser, IFrame frame)
        {
            Browser = browser;
            Frame = frame;
            Url = frame != null ? frame.Url : null;
        }

        public IBrowser Browser { get; private set; }
        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
    }

    public static class WebBrowserExtensions
    {
        // No script engine stands behind the stand-in: the script is not run.
        public static void ExecuteScriptAsync(this IWebBrowser browser, string script)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");
        }

        // Nothing is rendered, so the page holds no source.
        public static Task<string> GetSourceAsync(this IWebBrowser browser)
        {
            if (browser == null)
                throw new ArgumentNullException("browser");
            return Task.FromResult(string.Empty);
        }
    }
}
