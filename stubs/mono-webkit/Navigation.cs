// Stand-in for the navigation of the WebBrowser control's HTML renderer (Internet Explorer on
// Windows; Mono's WebBrowser has none here). Written from Mono.WebBrowser's INavigation, which
// System.Windows.Forms' WebBrowser calls for Navigate, Url, DocumentStream (it goes to about:blank
// first), Refresh and GoHome: a file: address loads that file, any other address an empty page;
// Reload reads the current page's text again. There is no history: Back/Forward do nothing.
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public sealed class Navigation : INavigation
    {
        readonly WebBrowser browser;

        internal Navigation(WebBrowser browser) { this.browser = browser; }

        public void Go(string url) => browser.Navigate(url);
        public void Go(string url, LoadFlags flags) => browser.Navigate(url);
        public void Home() => browser.Navigate("about:blank");
        public void Reload() => browser.Reload();
        public void Reload(ReloadOption option) => browser.Reload();

        public bool Back() => false;
        public bool Forward() => false;
        public void Stop() { }
        public void Go(int index) { }
        public void Go(int index, bool relative) { }
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;
    }
}
