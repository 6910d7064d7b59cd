// Stand-in for the drawing and the clicks of the WebBrowser control's HTML renderer (Internet Explorer
// on Windows; Mono's WebBrowser has none here, so the control stays blank). The page is shown plainly
// in the control, with no styling or layout: its text in document order (one line per block element,
// <br> or table row; head, script and style left out, and elements hidden by their style attribute,
// display:none or visibility:hidden, since the program shows and hides parts of the page that way),
// drawn again whenever the program changes the page. Each element whose onclick is
// window.external.Name(literal arguments) - numbers, 'strings' or "strings", true/false - is shown as
// a plain button: pressing it is a user's click in the page, which calls Name on the control's
// ObjectForScripting (by reflection, the name matched without case as the control's COM dispatch
// does, the arguments converted to the method's parameter types). An exception thrown by that method
// is written to standard error, as a page's script error would be reported, and does not stop the program.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Forms = System.Windows.Forms;

namespace Mono.WebKit
{
    sealed class PageView
    {
        static readonly HashSet<string> Skipped = new HashSet<string> { "head", "script", "style", "title", "noscript", "template" };
        static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "address", "article", "aside", "blockquote", "body", "caption", "center", "dd", "div", "dl", "dt", "fieldset",
            "footer", "form", "h1", "h2", "h3", "h4", "h5", "h6", "header", "hr", "html", "li", "main", "nav", "ol", "p",
            "pre", "section", "table", "tbody", "tfoot", "thead", "tr", "ul",
        };
        static readonly Regex Hidden = new Regex(@"display\s*:\s*none|visibility\s*:\s*hidden", RegexOptions.IgnoreCase);
        static readonly Regex External = new Regex(
            @"^\s*(?:javascript\s*:\s*)?window\s*\.\s*external\s*\.\s*([A-Za-z_$][\w$]*)\s*\((.*)\)\s*;?\s*(?:return\s+(?:true|false)\s*;?\s*)?$",
            RegexOptions.Singleline);
        static readonly Regex Literal = new Regex(
            @"\G\s*(?:'((?:\\.|[^'\\])*)'|""((?:\\.|[^""\\])*)""|(-?(?:\d+\.?\d*|\.\d+))|(true|false))\s*(,|$)");

        Forms.Panel panel;

        /// <summary>A button of the page: the element and the window.external call of its onclick.</summary>
        sealed class Call
        {
            internal Element Element;
            internal string Name, Text;
            internal object[] Args;
        }

        internal void Show(Forms.WebBrowser host, Document page)
        {
            if (panel == null || panel.IsDisposed)
            {
                panel = new Forms.Panel { Dock = Forms.DockStyle.Fill, AutoScroll = true, BackColor = Color.White };
                host.Controls.Add(panel);
            }
            var items = new List<object>();
            var line = new StringBuilder();
            Walk((Node)page.DocumentElement, items, line);
            Flush(items, line);

            panel.SuspendLayout();
            panel.AutoScrollPosition = Point.Empty;
            while (panel.Controls.Count > 0) panel.Controls[0].Dispose();
            int width = Math.Max(100, panel.ClientSize.Width - 24), y = 8;
            foreach (var item in items)
            {
                Forms.Control control;
                if (item is string text)
                {
                    var size = Forms.TextRenderer.MeasureText(text, panel.Font, new Size(width, int.MaxValue), Forms.TextFormatFlags.WordBreak);
                    control = new Forms.Label { Text = text, UseMnemonic = false, AutoSize = false, Size = new Size(width, size.Height + 2) };
                }
                else
                {
                    var call = (Call)item;
                    var size = Forms.TextRenderer.MeasureText(call.Text, panel.Font);
                    control = new Forms.Button { Text = call.Text, UseMnemonic = false, Size = new Size(Math.Min(width, size.Width + 24), size.Height + 10) };
                    control.Click += (s, e) => Click(host, call);
                }
                control.Location = new Point(8, y);
                y += control.Height + 6;
                panel.Controls.Add(control);
            }
            panel.ResumeLayout();
        }

        static void Walk(Node node, List<object> items, StringBuilder line)
        {
            if (node is TextNode text)
            {
                foreach (char c in text.text)
                    if (!char.IsWhiteSpace(c)) line.Append(c);
                    else if (line.Length > 0 && line[line.Length - 1] != ' ') line.Append(' ');
                return;
            }
            var element = node as Element;
            if (element == null || Skipped.Contains(element.tag) || Hidden.IsMatch(element.GetAttribute("style"))) return;
            if (element.tag == "br") { Flush(items, line); return; }
            var call = ParseCall(element);
            if (call != null) { Flush(items, line); items.Add(call); return; }
            bool block = Blocks.Contains(element.tag);
            if (block) Flush(items, line);
            else if (element.tag == "td" || element.tag == "th") line.Append(' ');
            foreach (var kid in element.kids) Walk(kid, items, line);
            if (block) Flush(items, line);
        }

        static void Flush(List<object> items, StringBuilder line)
        {
            string text = line.ToString().Trim();
            if (text.Length > 0) items.Add(text);
            line.Clear();
        }

        /// <summary>The element's onclick as a window.external call with literal arguments, or null.</summary>
        static Call ParseCall(Element element)
        {
            var match = External.Match(element.GetAttribute("onclick"));
            if (!match.Success) return null;
            var args = new List<object>();
            string list = match.Groups[2].Value;
            for (int at = 0; list.Trim().Length > 0 && at < list.Length;)
            {
                var literal = Literal.Match(list, at);
                if (!literal.Success) return null;
                if (literal.Groups[1].Success || literal.Groups[2].Success)
                    args.Add(Regex.Unescape(literal.Groups[1].Success ? literal.Groups[1].Value : literal.Groups[2].Value));
                else if (literal.Groups[3].Success)
                    args.Add(int.TryParse(literal.Groups[3].Value, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out int number)
                        ? (object)number : double.Parse(literal.Groups[3].Value, CultureInfo.InvariantCulture));
                else
                    args.Add(literal.Groups[4].Value == "true");
                at = literal.Index + literal.Length;
                if (literal.Groups[5].Value == "") break;
            }
            string text = Regex.Replace(element.InnerText, @"\s+", " ").Trim();
            foreach (var attribute in new[] { "value", "title", "alt" })
                if (text.Length == 0) text = element.GetAttribute(attribute);
            string name = match.Groups[1].Value;
            return new Call { Element = element, Name = name, Args = args.ToArray(), Text = text.Length > 0 ? text : name };
        }

        /// <summary>A click on a page button: the element's Click event, then window.external.Name(args).</summary>
        static void Click(Forms.WebBrowser host, Call call)
        {
            call.Element.RaiseClick();
            object target = host.ObjectForScripting;
            if (target == null) return;
            var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => string.Equals(m.Name, call.Name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == call.Args.Length)
                .OrderBy(m => m.Name == call.Name ? 0 : 1);
            foreach (var method in methods)
            {
                var parameters = method.GetParameters();
                var values = new object[parameters.Length];
                try
                {
                    for (int i = 0; i < values.Length; i++) values[i] = Coerce(call.Args[i], parameters[i].ParameterType);
                }
                catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
                {
                    continue;
                }
                try { method.Invoke(target, values); }
                catch (TargetInvocationException e) { Console.Error.WriteLine("mono-webkit: window.external." + call.Name + ": " + e.InnerException); }
                return;
            }
            Console.Error.WriteLine("mono-webkit: window.external." + call.Name + " with " + call.Args.Length + " argument(s) not found on " + target.GetType());
        }

        static object Coerce(object value, Type type)
        {
            if (type == typeof(object) || type.IsInstanceOfType(value)) return value;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }
}
