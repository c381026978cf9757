using System.Net;
using System.Text.RegularExpressions;

/// <summary>
/// Turns the HTML of the account API's news into the rich text a UI Text shows: bold and italic
/// stay, line and paragraph breaks become new lines, other tags go, entities are decoded.
/// </summary>
public static class RichText
{
    public static string FromHtml(string html)
    {
        if (string.IsNullOrEmpty(html))
            return string.Empty;

        var text = Regex.Replace(html, @"<\s*br\s*/?\s*>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<\s*/\s*(p|div|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<\s*(/?)\s*(strong|b)\b[^>]*>", "<$1b>", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<\s*(/?)\s*(em|i)\b[^>]*>", "<$1i>", RegexOptions.IgnoreCase);
        text = Regex.Replace(text, @"<(?!/?[bi]>)[^>]*>", string.Empty);
        return WebUtility.HtmlDecode(text).Trim();
    }
}
