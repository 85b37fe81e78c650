using System.Globalization;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// The value of a feature parameter as text (an unsigned decimal number) and as the bytes of
    /// the field that keeps it, most significant first.
    /// </summary>
    public static class ParameterData
    {
        /// <summary>
        /// The bytes of the value in a field of size bytes, or null when the text is no number or
        /// the number does not fit.
        /// </summary>
        public static byte[] ToBytes(string value, int size)
        {
            ulong number;
            if (!ulong.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number)
                || (size < sizeof(ulong) && number >> (8 * size) != 0))
            {
                return null;
            }

            var data = new byte[size];
            for (var i = size - 1; i >= 0; i--)
            {
                data[i] = (byte)number;
                number >>= 8;
            }

            return data;
        }

        /// <summary>
        /// The value the bytes of a field hold.
        /// </summary>
        public static string ToValue(byte[] data)
        {
            ulong number = 0;
            foreach (var b in data)
            {
                number = (number << 8) | b;
            }

            return number.ToString(CultureInfo.InvariantCulture);
        }
    }
}
