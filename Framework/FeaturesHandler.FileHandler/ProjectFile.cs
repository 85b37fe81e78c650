using FeatureGenerics.FileHandler;

namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// A project file: the order it belongs to and the feature data to write.
    /// </summary>
    public class ProjectFile
    {
        public OrderSettings OrderSettings { get; set; } = new OrderSettings();

        public SaveData SaveData { get; set; }
    }

    /// <summary>
    /// The order of a project file: how many devices, the two custom label fields and the
    /// protocol (a CommType member name).
    /// </summary>
    public class OrderSettings
    {
        public uint Quantity { get; set; }

        public string CustomField1 { get; set; }

        public string CustomField2 { get; set; }

        public string Protocol { get; set; }
    }
}
