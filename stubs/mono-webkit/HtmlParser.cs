// Stand-in for the HTML parser of the WebBrowser control's renderer (Internet Explorer on Windows;
// Mono's WebBrowser has none here). A small, forgiving reader of plain HTML into the tree of Dom.cs:
// tags, attributes (quoted or not), text with its entities decoded, comments and <!...> skipped,
// void elements (br, img, input, ...) and self-closed tags without children, the text of script and
// style kept as it is, an end tag closing the nearest open element of its name, and the few implied
// ends of lists, paragraphs and table cells. Nothing else of the HTML standard is done.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mono.WebKit
{
    static class HtmlParser
    {
        internal static readonly HashSet<string> Void = new HashSet<string>
            { "area", "base", "br", "col", "embed", "hr", "img", "input", "link", "meta", "param", "source", "track", "wbr" };

        /// <summary>Elements whose content is text up to their end tag (kept raw for script and style).</summary>
        internal static readonly HashSet<string> Raw = new HashSet<string> { "script", "style", "textarea", "title" };

        /// <summary>An opening tag that ends an open element of the listed names first.</summary>
        static readonly Dictionary<string, string[]> Ends = new Dictionary<string, string[]>
        {
            { "li", new[] { "li" } }, { "option", new[] { "option" } }, { "p", new[] { "p" } },
            { "dt", new[] { "dt", "dd" } }, { "dd", new[] { "dt", "dd" } },
            { "td", new[] { "td", "th" } }, { "th", new[] { "td", "th" } }, { "tr", new[] { "td", "th", "tr" } },
        };

        internal static string Escape(string s, bool attribute)
        {
            s = s.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            return attribute ? s.Replace("\"", "&quot;") : s;
        }

        /// <summary>Nodes of <paramref name="html"/> for the inside of <paramref name="context"/> (not yet attached).</summary>
        internal static List<Node> ParseFragment(string html, Document doc, Element context)
        {
            if (context != null && (context.tag == "script" || context.tag == "style"))
                return new List<Node> { new TextNode(doc, html ?? "") };
            var holder = new Element(doc, "#fragment");
            Parse(html, holder);
            var nodes = holder.kids.ToList();
            foreach (var n in nodes) n.parent = null;
            return nodes;
        }

        /// <summary>Reads <paramref name="html"/> into new children of <paramref name="root"/>.</summary>
        internal static void Parse(string html, Node root)
        {
            html = html ?? "";
            var doc = root.owner;
            var open = new List<Element>();
            Node Current() => open.Count > 0 ? (Node)open[open.Count - 1] : root;
            int i = 0, n = html.Length;
            while (i < n)
            {
                int lt = html.IndexOf('<', i);
                if (lt != i)
                {
                    int end = lt < 0 ? n : lt;
                    Current().Adopt(new TextNode(doc, WebUtility.HtmlDecode(html.Substring(i, end - i))));
                    i = end;
                    continue;
                }
                char next = i + 1 < n ? html[i + 1] : '\0';
                if (string.CompareOrdinal(html, i, "<!--", 0, 4) == 0)
                {
                    int close = html.IndexOf("-->", i + 4, StringComparison.Ordinal);
                    i = close < 0 ? n : close + 3;
                }
                else if (next == '!' || next == '?')
                {
                    i = After(html, '>', i);
                }
                else if (next == '/')
                {
                    int j = i + 2;
                    string name = ReadName(html, ref j);
                    int at = open.FindLastIndex(e => e.tag == name);
                    if (at >= 0) open.RemoveRange(at, open.Count - at);
                    i = After(html, '>', j);
                }
                else if (char.IsLetter(next))
                {
                    int j = i + 1;
                    var element = new Element(doc, ReadName(html, ref j));
                    bool selfClosed = ReadAttributes(html, ref j, element);
                    if (Ends.TryGetValue(element.tag, out var ended))
                        while (open.Count > 0 && ended.Contains(open[open.Count - 1].tag)) open.RemoveAt(open.Count - 1);
                    Current().Adopt(element);
                    if (selfClosed || Void.Contains(element.tag))
                    {
                        i = j;
                    }
                    else if (Raw.Contains(element.tag))
                    {
                        int close = html.IndexOf("</" + element.tag, j, StringComparison.OrdinalIgnoreCase);
                        if (close < 0) close = n;
                        string text = html.Substring(j, close - j);
                        bool keep = element.tag == "script" || element.tag == "style";
                        if (text.Length > 0) element.Adopt(new TextNode(doc, keep ? text : WebUtility.HtmlDecode(text)));
                        i = close < n ? After(html, '>', close) : n;
                    }
                    else
                    {
                        open.Add(element);
                        i = j;
                    }
                }
                else
                {
                    Current().Adopt(new TextNode(doc, "<"));
                    i++;
                }
            }
        }

        static int After(string html, char c, int from)
        {
            int at = html.IndexOf(c, from);
            return at < 0 ? html.Length : at + 1;
        }

        static string ReadName(string html, ref int j)
        {
            int start = j;
            while (j < html.Length && (char.IsLetterOrDigit(html[j]) || html[j] == '-' || html[j] == ':' || html[j] == '_')) j++;
            return html.Substring(start, j - start).ToLowerInvariant();
        }

        /// <summary>Reads attributes up to and past the tag's '&gt;'; true when the tag ends with "/&gt;".</summary>
        static bool ReadAttributes(string html, ref int j, Element element)
        {
            int n = html.Length;
            bool selfClosed = false;
            while (j < n)
            {
                char c = html[j];
                if (char.IsWhiteSpace(c)) { j++; continue; }
                if (c == '>') { j++; break; }
                if (c == '/') { selfClosed = true; j++; continue; }
                selfClosed = false;
                int start = j;
                while (j < n && !char.IsWhiteSpace(html[j]) && html[j] != '=' && html[j] != '>' && html[j] != '/') j++;
                if (j == start) { j++; continue; }
                string name = html.Substring(start, j - start).ToLowerInvariant();
                while (j < n && char.IsWhiteSpace(html[j])) j++;
                string value = "";
                if (j < n && html[j] == '=')
                {
                    j++;
                    while (j < n && char.IsWhiteSpace(html[j])) j++;
                    if (j < n && (html[j] == '"' || html[j] == '\''))
                    {
                        int close = html.IndexOf(html[j], j + 1);
                        if (close < 0) close = n;
                        value = html.Substring(j + 1, close - j - 1);
                        j = Math.Min(n, close + 1);
                    }
                    else
                    {
                        start = j;
                        while (j < n && !char.IsWhiteSpace(html[j]) && html[j] != '>') j++;
                        value = html.Substring(start, j - start);
                    }
                }
                if (!element.HasAttribute(name))
                    element.attributes.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(value)));
            }
            return selfClosed;
        }
    }
}
