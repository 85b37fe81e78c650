using FeatureGenerics.DataHandler;

namespace FeaturesHandler
{
    /// <summary>
    /// One feature of a device: the feature, its settings, its values as a view model and the data
    /// handler that fills them from feature file data.
    /// </summary>
    public interface IFeatureInfo
    {
        IFeature Feature { get; }

        IFeatureSettings FeatureSettings { get; }

        FeatureViewModelData ViewModel { get; }

        IDataHandlerFacade DataHandlerFacade { get; }

        /// <summary>
        /// True when the values of the view model are to be written to the device.
        /// </summary>
        bool WriteFlag { get; set; }
    }
}
