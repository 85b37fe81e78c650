namespace FeaturesHandler
{
    /// <summary>
    /// A feature a device supports.
    /// </summary>
    public interface IFeature
    {
        string FeatureId { get; }
    }
}
