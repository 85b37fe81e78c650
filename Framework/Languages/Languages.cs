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

        /// <summary>
        /// Gives the English text of a resource text, for logs that are read in English whatever
        /// the user's language. The resource sets of this build are English only, so the text is
        /// already English.
        /// </summary>
        public static string GetEnglishResourceTextFromResource(this string text)
        {
            return text;
        }
    }
}
