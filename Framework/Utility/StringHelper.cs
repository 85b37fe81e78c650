using System.IO;

namespace Utility
{
    /// <summary>
    /// Checks and conversions on text.
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// True when the text can name a file: not empty, and without characters that a path or a
        /// file name may not hold.
        /// </summary>
        public static bool IsValidFilePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return false;
            }

            string fileName = Path.GetFileName(path);
            return fileName.Length > 0 && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Returns the text with its first letter in upper case, e.g. "level" becomes "Level".
        /// </summary>
        public static string ToUpperFirstLetter(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpperInvariant(text[0]) + text.Substring(1);
        }
    }
}
