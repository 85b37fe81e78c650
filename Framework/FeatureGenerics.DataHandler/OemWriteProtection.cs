namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// The OEM write protection configuration that goes with the feature data.
    /// </summary>
    public class OemWriteProtection
    {
    }
}
