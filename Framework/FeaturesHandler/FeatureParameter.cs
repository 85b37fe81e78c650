namespace FeaturesHandler
{
    /// <summary>
    /// A parameter of a feature view model: its value with its unit, both as text.
    /// </summary>
    public class FeatureParameter
    {
        public string Value { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;
    }
}
