namespace Temple.Ext
{
    /// <summary>
    /// String helpers.
    /// </summary>
    public static class StringExt
    {
        /// <summary>
        /// The text cut to at most maxLength characters; a shorter text, or null, is returned as it is.
        /// </summary>
        public static string MaxLength(this string text, int maxLength)
        {
            if (text == null || text.Length <= maxLength)
            {
                return text;
            }
            return text.Substring(0, maxLength);
        }
    }
}
