namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// The devices the feature data can be written to.
    /// </summary>
    public class SupportedDevicesCollection
    {
    }
}
