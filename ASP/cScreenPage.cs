using System;
using System.Globalization;
using System.Net;
using System.Text;

namespace ASP
{
    /// <summary>
    /// Builds the pages the screens and dialogs show: the screen's page from the program's
    /// resources, with the screen's own details (a fragment of HTML made by the screen) put in at
    /// the end of its body. A page that is missing from the resources becomes a bare page holding
    /// only the details.
    /// </summary>
    internal static class cScreenPage
    {
        /// <summary>
        /// The page with sDetails put in before its closing body tag (or at its end when it has
        /// none).
        /// </summary>
        internal static string Fill(string sPage, string sDetails)
        {
            if (string.IsNullOrEmpty(sPage))
            {
                return "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/></head><body>" + sDetails + "</body></html>";
            }

            int nBodyEnd = sPage.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            if (nBodyEnd < 0)
            {
                return sPage + sDetails;
            }
            return sPage.Substring(0, nBodyEnd) + sDetails + sPage.Substring(nBodyEnd);
        }

        /// <summary>
        /// The value as text safe to put in a page.
        /// </summary>
        internal static string Encode(object oValue)
        {
            return WebUtility.HtmlEncode(Convert.ToString(oValue, CultureInfo.CurrentCulture) ?? string.Empty);
        }

        /// <summary>
        /// A table row of a caption and a value; the value's cell carries sId when one is given,
        /// so the program can find it in the page again.
        /// </summary>
        internal static string Row(string sCaption, object oValue, string sId = null)
        {
            StringBuilder sbRow = new StringBuilder();
            sbRow.Append("<tr><td class=\"caption\">").Append(Encode(sCaption)).Append("</td><td");
            if (!string.IsNullOrEmpty(sId))
            {
                sbRow.Append(" id=\"").Append(sId).Append("\"");
            }
            sbRow.Append(">").Append(Encode(oValue)).Append("</td></tr>");
            return sbRow.ToString();
        }
    }
}
