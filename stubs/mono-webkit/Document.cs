// Stand-in for the document object of the WebBrowser control's HTML renderer (Internet Explorer on
// Windows; Mono's WebBrowser has none here, so its Document stays null). Written from
// Mono.WebBrowser's IDocument, which System.Windows.Forms' HtmlDocument calls: the page read by
// HtmlParser.cs, with GetElementById, GetElementsByTagName, CreateElement, Body, DocumentElement,
// Title and the element lists. InvokeScript runs no script and returns null. A change anywhere in
// the page is passed to the engine (WebBrowser.cs), which draws the page again.
using System;
using System.Linq;
using System.Text;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public sealed class Document : Node, IDocument
    {
        internal readonly WebBrowser browser;
        internal readonly string source;
        internal readonly string url;

        internal Document(WebBrowser browser, string html, string url) : base(null)
        {
            owner = this;
            this.browser = browser;
            this.source = html ?? "";
            this.url = url;
            HtmlParser.Parse(source, this);
            if (DocumentElement == null)
            {
                var root = new Element(this, "html");
                foreach (var k in kids.ToList()) root.Adopt(k);
                Adopt(root);
            }
        }

        internal new void Changed() => browser?.PageChanged(this);

        public IElement DocumentElement => kids.OfType<Element>().FirstOrDefault(e => e.tag == "html");
        public IElement Body => Descendants().FirstOrDefault(e => e.tag == "body") ?? DocumentElement;
        public IElement GetElementById(string id) => id == null ? null : Descendants().FirstOrDefault(e => e.GetAttribute("id") == id);
        public IElementCollection GetElementsByTagName(string tagName) => ByTag(tagName);
        public IElement CreateElement(string tagName) => new Element(this, tagName.ToLowerInvariant());
        public string InvokeScript(string script) => null;
        public string Title { get => Descendants().FirstOrDefault(e => e.tag == "title")?.InnerText ?? ""; set { } }
        public string Url => url;
        public IWindow Window => browser.Window;
        public IElementCollection Anchors => ByTag("a");
        public IElementCollection Applets => ByTag("applet");
        public IElementCollection Forms => ByTag("form");
        public IElementCollection Images => ByTag("img");
        public IElementCollection Links => ByTag("a");
        public override string LocalName => "#document";
        public override NodeType Type => NodeType.Document;

        internal override void WriteHtml(StringBuilder html) { foreach (var k in kids) k.WriteHtml(html); }
        internal override void WriteText(StringBuilder text) { foreach (var k in kids) k.WriteText(text); }

        // Not needed by the program: defaults.
        public IAttribute CreateAttribute(string name) => null;
        public IElement GetElement(int x, int y) => null;
        public void Write(string text) { }
        public IElement Active => null;
        public string ActiveLinkColor { get => null; set { } }
        public string Background { get => null; set { } }
        public string BackColor { get => null; set { } }
        public string ForeColor { get => null; set { } }
        public string LinkColor { get => null; set { } }
        public string VisitedLinkColor { get => null; set { } }
        public string Charset { get => "utf-8"; set { } }
        public string Cookie { get; set; } = "";
        public IDocumentType DocType => null;
        public string Domain => "";
        public IDOMImplementation Implementation => null;
        public IStylesheetList Stylesheets => null;
        public event EventHandler LoadStopped;
    }
}
