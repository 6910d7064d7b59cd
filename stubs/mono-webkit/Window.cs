// Stand-in for the window object of the WebBrowser control's HTML renderer (Internet Explorer on
// Windows; Mono's WebBrowser has none here). Written from Mono.WebBrowser's IWindow: the one window
// of the page, whose Document is the engine's current page (System.Windows.Forms' HtmlWindow and
// HtmlDocument.Window use it). There are no frames, history or scrolling: defaults.
using System;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public sealed class Window : IWindow
    {
        readonly WebBrowser browser;

        internal Window(WebBrowser browser) { this.browser = browser; }

        public IDocument Document => browser.Document;
        public IWindow Top => this;
        public string Name { get; set; } = "";

        public void AttachEventHandler(string eventName, EventHandler handler) { }
        public void DetachEventHandler(string eventName, EventHandler handler) { }
        public void Focus() { }
        public void Open(string url) { }
        public void ScrollTo(int x, int y) { }
        public IWindowCollection Frames => null;
        public IWindow Parent => null;
        public string StatusText => "";
        public IHistory History => null;

        public event EventHandler Load;
        public event EventHandler Unload;
        public event EventHandler OnFocus;
        public event EventHandler OnBlur;
        public event EventHandler Error;
        public event EventHandler Scroll;
    }
}
