using FeatureGenerics.FileHandler;

namespace FeatureGenerics.DataHandler
{
    /// <summary>
    /// Moves the data of a feature between feature file data and the feature's view model.
    /// </summary>
    public interface IDataHandlerFacade
    {
        /// <summary>
        /// Sets the feature's values from the feature file data; false when the data does not fit
        /// the feature.
        /// </summary>
        bool SetFeatureData(SaveDataFeature featureData, bool updateViewModel);
    }
}
