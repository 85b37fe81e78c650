using System.Collections.Generic;
using CommLayerInterface;

namespace FeaturesHandler.MasterFeatureHandler
{
    /// <summary>
    /// Handles a group of features of a device: their values on the device.
    /// </summary>
    public interface IMasterFeatureHandler
    {
        IEnumerable<IFeatureInfo> FeatureInfos { get; }

        /// <summary>
        /// Writes the values of the feature's view model to the device.
        /// </summary>
        Result WriteFeature(IFeatureInfo featureInfo);

        /// <summary>
        /// Reads the values of the feature from the device; ERROR when one differs from the view
        /// model's.
        /// </summary>
        Result VerifyFeature(IFeatureInfo featureInfo);

        /// <summary>
        /// Reads the values of the feature from the device into its view model.
        /// </summary>
        Result ReadFeature(IFeatureInfo featureInfo);
    }
}
