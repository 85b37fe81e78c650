using System.Globalization;

namespace WorkflowActivities
{
    /// <summary>
    /// Looks up the hidden resource keys and strings of this part; the key is returned unchanged as
    /// invariant text.
    /// </summary>
    internal static class ResourceKeyLookup
    {
        internal static string sp(int id)
        {
            return id.ToString(CultureInfo.InvariantCulture);
        }
    }
}
