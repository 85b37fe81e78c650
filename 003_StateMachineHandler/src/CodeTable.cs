/// <summary>
/// Looks up the hidden numbers of this part; the key is returned unchanged.
/// </summary>
internal static class CodeTable
{
    internal static int kt(int id)
    {
        return id;
    }
}
