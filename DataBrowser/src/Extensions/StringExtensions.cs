namespace DataBrowser.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for the text a bool prints as, "True" in any case; anything else, null included,
        /// is false.
        /// </summary>
        public static bool IsTrue(this string text)
        {
            return bool.TryParse(text?.Trim(), out var value) && value;
        }

        /// <summary>
        /// Drops one pair of double quotes around the trimmed text; text without them is only
        /// trimmed.
        /// </summary>
        public static string UnQuote(this string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
                text = text.Substring(1, text.Length - 2);
            return text;
        }

        /// <summary>
        /// Flattens text to one line: each line break and tab becomes a space.
        /// </summary>
        public static string NoBreakNoTab(this string text)
        {
            return text.Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
        }
    }
}
