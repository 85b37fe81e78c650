namespace Languages
{
    /// <summary>
    /// Helpers for the texts of the resource classes in Languages.Resources.
    /// </summary>
    public static class Languages
    {
        /// <summary>
        /// Prefixes an error text with its error number. The resource sets of this build assign no
        /// error numbers, so the text is returned as it is, format placeholders included.
        /// </summary>
        public static string PrefixWithErrorNumber(this string text)
        {
            return text;
        }
    }
}
