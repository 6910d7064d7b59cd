// Stand-in for the HTML renderer of the WebBrowser control: Internet Explorer on Windows. Mono's
// System.Windows.Forms.WebBrowser takes its engine from Mono.WebBrowser.dll, whose Manager loads,
// when MONO_BROWSER_ENGINE=webkit, the assembly "mono-webkit" (Assembly.LoadWithPartialName) and
// creates its class Mono.WebKit.WebBrowser as an IWebBrowser. No such engine is installed on these
// machines, so without this one the control's Document stays null and ReadyState never completes.
// Written from Mono.WebBrowser's IWebBrowser and the calls System.Windows.Forms makes on it:
// - Load(handle, ...) in the control's constructor: the handle finds the control again (Control.FromHandle);
// - Document.DocumentElement.OuterHTML = text for DocumentText, Navigation.Go for Navigate/Url, Render for
//   DocumentStream: the page is read into a plain element tree (Dom.cs, HtmlParser.cs);
// - the LoadStarted, LoadCommited, ProgressChanged and LoadFinished events, through which the control
//   sets ReadyState (Loading, Loaded, Interactive, Complete), makes Document available and raises
//   Navigating, Navigated and DocumentCompleted. LoadStarted is raised at once; the rest once the message
//   loop runs, as a navigation completes later on Windows too.
// The page is drawn plainly in the control (PageView.cs); no script runs (ExecuteScript, InvokeScript do nothing).
using System;
using System.IO;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;
using Forms = System.Windows.Forms;

namespace Mono.WebKit
{
    public sealed class WebBrowser : IWebBrowser
    {
        IntPtr handle;
        Document document;
        readonly Window window;
        readonly Navigation navigation;
        PageView view;
        int generation;
        bool loaded, renderPending;

        public WebBrowser()
        {
            window = new Window(this);
            navigation = new Navigation(this);
            // An empty page before the first load, so that DocumentText can be set (the control writes it
            // into Document.DocumentElement).
            document = new Document(this, "<html><head></head><body></body></html>", "about:blank");
        }

        /// <summary>The WinForms control this engine draws in.</summary>
        internal Forms.WebBrowser Host => handle == IntPtr.Zero ? null : Forms.Control.FromHandle(handle) as Forms.WebBrowser;

        public bool Load(IntPtr handle, int width, int height)
        {
            this.handle = handle;
            Initialized = true;
            return true;
        }

        public bool Initialized { get; private set; }
        public IWindow Window => window;
        public IDocument Document => document;
        public INavigation Navigation => navigation;
        public bool Offline { get; set; }

        public void Render(byte[] data)
        {
            using (var reader = new StreamReader(new MemoryStream(data ?? new byte[0]), true))
                LoadHtml(reader.ReadToEnd(), "about:blank");
        }

        public void Render(string html) => LoadHtml(html, "about:blank");
        public void Render(string html, string uri, string contentType) => LoadHtml(html, uri ?? "about:blank");
        public void Resize(int width, int height) { if (loaded) ScheduleRender(); }

        internal void Navigate(string url)
        {
            string html = "";
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile && File.Exists(uri.LocalPath)) html = File.ReadAllText(uri.LocalPath);
            }
            catch (UriFormatException) { url = "about:blank"; }
            LoadHtml(html, url);
        }

        internal void Reload() => LoadHtml(document.source, document.url);

        /// <summary>Replaces the page and raises the load events (see the top of this file).</summary>
        internal void LoadHtml(string html, string url)
        {
            int load = ++generation;
            loaded = false;
            document = new Document(this, html, url);
            LoadStarted?.Invoke(this, new LoadStartedEventArgs(url, ""));
            Post(() =>
            {
                if (load != generation) return; // a newer page replaced this one
                LoadCommited?.Invoke(this, new LoadCommitedEventArgs(url));
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(1, 1));
                loaded = true;
                LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url));
                ScheduleRender();
            });
        }

        /// <summary>Something in the page changed: draw it again (once, when the message loop runs).</summary>
        internal void PageChanged(Document changed)
        {
            if (changed == document && loaded) ScheduleRender();
        }

        void ScheduleRender()
        {
            if (renderPending) return;
            renderPending = true;
            Post(() =>
            {
                renderPending = false;
                var host = Host;
                if (host != null && !host.IsDisposed) (view ?? (view = new PageView())).Show(host, document);
            });
        }

        void Post(Action action)
        {
            var host = Host;
            if (host != null && host.IsHandleCreated && !host.IsDisposed) host.BeginInvoke(action);
            else action();
        }

        // Not needed: no script engine, focus handling or dialogs.
        public void ExecuteScript(string script) { }
        public void Shutdown() { }
        public void FocusIn(FocusOption focus) { }
        public void FocusOut() { }
        public void Activate() { }
        public void Deactivate() { }

        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
    }
}
