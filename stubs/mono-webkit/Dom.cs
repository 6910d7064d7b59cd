// Stand-in for the DOM nodes of the WebBrowser control's HTML renderer (Internet Explorer on Windows;
// Mono's WebBrowser has no renderer on these machines, so its Document stays null). Written from
// Mono.WebBrowser's INode, IElement, INodeList and IElementCollection interfaces, which
// System.Windows.Forms' HtmlDocument and HtmlElement call: the page is a plain tree of elements
// (tag, attributes in their order, id, style) and text, read and changed through GetElementById,
// GetAttribute/SetAttribute, Style, InnerText/InnerHtml, OuterHtml, AppendChild. No script runs and
// nothing is laid out, so layout numbers (offsets, sizes, scroll) are 0. A change to the tree tells
// the document, which has the page drawn again (PageView.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    /// <summary>What elements, text and the document share: their place in the tree.</summary>
    public abstract class Node : INode
    {
        internal Node parent;
        internal readonly List<Node> kids = new List<Node>();
        internal Document owner;

        internal Node(Document owner) { this.owner = owner; }

        /// <summary>Adds a child at the end while building, without telling anyone.</summary>
        internal void Adopt(Node child)
        {
            child.parent?.kids.Remove(child);
            child.parent = this;
            kids.Add(child);
        }

        internal IEnumerable<Element> Descendants()
        {
            foreach (var element in kids.OfType<Element>())
            {
                yield return element;
                foreach (var inner in element.Descendants()) yield return inner;
            }
        }

        internal ElementCollection ByTag(string tag) =>
            new ElementCollection(Descendants().Where(e => tag == "*" || string.Equals(e.tag, tag, StringComparison.OrdinalIgnoreCase)));

        internal void Changed() => owner?.Changed();
        internal void RaiseClick() => Click?.Invoke(this, new NodeEventArgs(this));
        internal abstract void WriteHtml(StringBuilder html);
        internal abstract void WriteText(StringBuilder text);

        public INode InsertBefore(INode newChild, INode refChild)
        {
            var child = (Node)newChild;
            child.parent?.kids.Remove(child);
            int at = refChild == null ? -1 : kids.IndexOf((Node)refChild);
            kids.Insert(at < 0 ? kids.Count : at, child);
            child.parent = this;
            Changed();
            return newChild;
        }

        public INode ReplaceChild(INode newChild, INode oldChild)
        {
            if (!kids.Contains((Node)oldChild)) return null;
            InsertBefore(newChild, oldChild);
            return RemoveChild(oldChild);
        }

        public INode RemoveChild(INode child)
        {
            if (!kids.Remove((Node)child)) return null;
            ((Node)child).parent = null;
            Changed();
            return child;
        }

        public INode AppendChild(INode child) => InsertBefore(child, null);

        public INodeList ChildNodes => new NodeList(kids);
        public INode FirstChild => kids.FirstOrDefault();
        public INode LastChild => kids.LastOrDefault();
        public INode Next => Sibling(+1);
        public INode Previous => Sibling(-1);
        public INode Parent => parent;
        public IDocument Owner => owner == this ? null : owner;
        public abstract string LocalName { get; }
        public abstract NodeType Type { get; }
        public virtual string Value { get => null; set { } }

        INode Sibling(int step)
        {
            if (parent == null) return null;
            int at = parent.kids.IndexOf(this) + step;
            return at >= 0 && at < parent.kids.Count ? parent.kids[at] : null;
        }

        // Not needed by the program: defaults.
        public void FireEvent(string eventName) { }
        public void AttachEventHandler(string eventName, EventHandler handler) { }
        public void DetachEventHandler(string eventName, EventHandler handler) { }
        public void AttachEventHandler(string eventName, Delegate handler) { }
        public void DetachEventHandler(string eventName, Delegate handler) { }
        public IAttributeCollection Attributes => null;
        public IntPtr AccessibleObject => IntPtr.Zero;

        public event NodeEventHandler Click;
        public event NodeEventHandler DoubleClick;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseOver;
        public event NodeEventHandler MouseUp;
        public event NodeEventHandler OnFocus;
        public event NodeEventHandler OnBlur;
    }

    /// <summary>A run of text (entities already decoded).</summary>
    public sealed class TextNode : Node
    {
        internal string text;

        internal TextNode(Document owner, string text) : base(owner) { this.text = text; }

        public override string LocalName => "#text";
        public override NodeType Type => NodeType.Text;
        public override string Value { get => text; set { text = value ?? ""; Changed(); } }

        internal override void WriteHtml(StringBuilder html) =>
            html.Append(parent is Element e && HtmlParser.Raw.Contains(e.tag) ? text : HtmlParser.Escape(text, false));

        internal override void WriteText(StringBuilder sb) => sb.Append(text);
    }

    /// <summary>An element: lower-case tag, attributes (lower-case names) and children.</summary>
    public sealed class Element : Node, IElement
    {
        internal readonly string tag;
        internal readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();

        internal Element(Document owner, string tag) : base(owner) { this.tag = tag; }

        int Find(string name) => attributes.FindIndex(a => string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase));

        public bool HasAttribute(string name) => Find(name) >= 0;

        /// <summary>The attribute's value, or "" when it is missing (as the WebBrowser control gives it).</summary>
        public string GetAttribute(string name)
        {
            int at = Find(name);
            return at < 0 ? "" : attributes[at].Value;
        }

        public void SetAttribute(string name, string value)
        {
            int at = Find(name);
            var pair = new KeyValuePair<string, string>(at < 0 ? name.ToLowerInvariant() : attributes[at].Key, value ?? "");
            if (at < 0) attributes.Add(pair); else attributes[at] = pair;
            Changed();
        }

        public string Style { get => GetAttribute("style"); set => SetAttribute("style", value); }
        public string TagName => tag.ToUpperInvariant();
        public override string LocalName => tag;
        public override NodeType Type => NodeType.Element;

        public IElement AppendChild(IElement child) => (IElement)AppendChild((INode)child);
        public IElementCollection GetElementsByTagName(string tagName) => ByTag(tagName);
        public IElementCollection All => ByTag("*");
        public IElementCollection Children => new ElementCollection(kids.OfType<Element>());

        public string InnerText
        {
            get { var sb = new StringBuilder(); foreach (var k in kids) k.WriteText(sb); return sb.ToString(); }
            set { Replace(kids.ToList(), new[] { new TextNode(owner, value ?? "") }); }
        }

        public string InnerHTML
        {
            get { var sb = new StringBuilder(); foreach (var k in kids) k.WriteHtml(sb); return sb.ToString(); }
            set { Replace(kids.ToList(), HtmlParser.ParseFragment(value, owner, this)); }
        }

        public string OuterText
        {
            get => InnerText;
            set => parent?.ReplaceWith(this, new[] { new TextNode(owner, value ?? "") });
        }

        public string OuterHTML
        {
            get { var sb = new StringBuilder(); WriteHtml(sb); return sb.ToString(); }
            set
            {
                // The page's root: WebBrowser.DocumentText sets the whole page through here.
                if (parent == owner && owner?.browser != null) owner.browser.LoadHtml(value, "about:blank");
                else parent?.ReplaceWith(this, HtmlParser.ParseFragment(value, owner, parent as Element));
            }
        }

        void Replace(List<Node> old, IEnumerable<Node> added)
        {
            foreach (var k in old) { kids.Remove(k); k.parent = null; }
            foreach (var k in added) Adopt(k);
            Changed();
        }

        internal override void WriteHtml(StringBuilder html)
        {
            html.Append('<').Append(tag);
            foreach (var a in attributes) html.Append(' ').Append(a.Key).Append("=\"").Append(HtmlParser.Escape(a.Value, true)).Append('"');
            html.Append('>');
            if (HtmlParser.Void.Contains(tag)) return;
            foreach (var k in kids) k.WriteHtml(html);
            html.Append("</").Append(tag).Append('>');
        }

        internal override void WriteText(StringBuilder text)
        {
            if (tag == "script" || tag == "style") return;
            foreach (var k in kids) k.WriteText(text);
        }

        // Not needed by the program (no layout, focus or forms): defaults.
        public void Blur() { }
        public void Focus() { }
        public void ScrollIntoView(bool alignWithTop) { }
        public int ClientWidth => 0;
        public int ClientHeight => 0;
        public int ScrollHeight => 0;
        public int ScrollWidth => 0;
        public int ScrollLeft { get => 0; set { } }
        public int ScrollTop { get => 0; set { } }
        public int OffsetHeight => 0;
        public int OffsetWidth => 0;
        public int OffsetLeft => 0;
        public int OffsetTop => 0;
        public IElement OffsetParent => null;
        public int TabIndex { get => 0; set { } }
        public bool Disabled { get => false; set { } }
        public System.IO.Stream ContentStream => null;
    }

    static class NodeExtensions
    {
        /// <summary>Puts <paramref name="added"/> where <paramref name="old"/> was.</summary>
        internal static void ReplaceWith(this Node parent, Node old, IEnumerable<Node> added)
        {
            int at = parent.kids.IndexOf(old);
            if (at < 0) return;
            parent.kids.RemoveAt(at);
            old.parent = null;
            foreach (var k in added.ToList())
            {
                k.parent?.kids.Remove(k);
                k.parent = parent;
                parent.kids.Insert(at++, k);
            }
            parent.Changed();
        }
    }

    /// <summary>A list of nodes, as the collection interfaces want it.</summary>
    public class NodeList : ArrayList, INodeList
    {
        internal NodeList(IEnumerable items) { foreach (var item in items) Add(item); }
        INode INodeList.this[int index] { get => (INode)this[index]; set => this[index] = value; }
    }

    public sealed class ElementCollection : NodeList, IElementCollection
    {
        internal ElementCollection(IEnumerable<Element> items) : base(items) { }
        IElement IElementCollection.this[int index] { get => (IElement)this[index]; set => this[index] = value; }
    }
}
