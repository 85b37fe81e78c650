namespace FeatureGenerics
{
    /// <summary>
    /// Constants shared by the feature data handling.
    /// </summary>
    public static class Constants
    {
        public static class FileExtensionConstants
        {
            public const string Xml = ".xml";

            /// <summary>
            /// A file that holds the XML encrypted with the program's file key.
            /// </summary>
            public const string Mos = ".mos";
        }

        /// <summary>
        /// Characters used to turn feature item names into XML element names.
        /// </summary>
        public static class XmlDataConstants
        {
            /// <summary>
            /// Separates the words of an item name; each word becomes one capitalised part of the
            /// element name.
            /// </summary>
            public const char XmlDataSeperator = ' ';

            /// <summary>
            /// Marks a place in an item name that the placeholder replaces.
            /// </summary>
            public const string TemporaryXmlDataSeperator = "|";

            /// <summary>
            /// Stands in for a character that may not start or appear in an element name.
            /// </summary>
            public const string XmlPlaceholderForInvalidFirstCharacter = "_";
        }
    }
}
