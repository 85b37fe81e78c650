namespace FeaturesHandler
{
    /// <summary>
    /// The settings that tell one feature from another.
    /// </summary>
    public interface IFeatureSettings
    {
        string FeatureId { get; }
    }
}
