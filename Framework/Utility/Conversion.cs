using System;

namespace Utility
{
    /// <summary>
    /// Conversions between raw device bytes and text.
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// Writes the bytes as upper-case hex text without separators, e.g. 01 AB becomes "01AB".
        /// </summary>
        public static string ParseByteArrayToHexString(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }
    }
}
