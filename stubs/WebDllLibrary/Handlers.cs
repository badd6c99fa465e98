// Stand-in for WebDllLibrary, the maker's browser-handler library (not in this repository and not to be had):
// the CefSharp handlers that 003's sign-in window (StreamOauthWebbroser) hands to its browser, each passing the
// browser's callback on to the delegate the window assigned to it.
using CefSharp;

namespace WebDllLibrary
{
    public delegate void BeforePopupHandler(IWebBrowser browserControl, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser);

    public class LoadHandler : ILoadHandler
    {
        public System.Action<IWebBrowser, FrameLoadEndEventArgs> OnFrameLoadEnd;

        void ILoadHandler.OnFrameLoadEnd(IWebBrowser chromiumWebBrowser, FrameLoadEndEventArgs frameLoadEndArgs)
        {
            OnFrameLoadEnd?.Invoke(chromiumWebBrowser, frameLoadEndArgs);
        }
    }

    public class DisplayHandler : IDisplayHandler
    {
        public System.Action<IWebBrowser, AddressChangedEventArgs> OnAddressChanged;
        public System.Action<IWebBrowser, TitleChangedEventArgs> OnTitleChanged;

        void IDisplayHandler.OnAddressChanged(IWebBrowser chromiumWebBrowser, AddressChangedEventArgs addressChangedArgs)
        {
            OnAddressChanged?.Invoke(chromiumWebBrowser, addressChangedArgs);
        }

        void IDisplayHandler.OnTitleChanged(IWebBrowser chromiumWebBrowser, TitleChangedEventArgs titleChangedArgs)
        {
            OnTitleChanged?.Invoke(chromiumWebBrowser, titleChangedArgs);
        }
    }

    public class LifeSpanHandler : ILifeSpanHandler
    {
        public BeforePopupHandler OnBeforePopup;

        // returns false: the popup opens (the window only places it)
        bool ILifeSpanHandler.OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
        {
            newBrowser = null;
            OnBeforePopup?.Invoke(chromiumWebBrowser, browser, frame, targetUrl, targetFrameName, targetDisposition, userGesture, popupFeatures, windowInfo, browserSettings, ref noJavascriptAccess, out newBrowser);
            return false;
        }
    }
}
