namespace FeaturesHandler
{
    /// <summary>
    /// A feature a device supports, by its id.
    /// </summary>
    public class Feature : IFeature
    {
        public Feature(string featureId)
        {
            FeatureId = featureId;
        }

        public string FeatureId { get; }
    }
}
