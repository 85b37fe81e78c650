using System.Globalization;

/// <summary>
/// Looks up the hidden strings of this part; the key is returned unchanged as invariant text.
/// </summary>
internal static class StringTable
{
    internal static string kq(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
