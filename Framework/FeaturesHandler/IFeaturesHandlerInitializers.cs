using System.Collections.Generic;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler
{
    /// <summary>
    /// What the feature handlers of a device are initialised with; set up once when the system is
    /// prepared.
    /// </summary>
    public interface IFeaturesHandlerInitializers
    {
        /// <summary>
        /// The feature handlers of an identified device, for DeviceFeatures: the features its type
        /// has in the device database and the program knows, with empty values. Empty for a device
        /// of an unknown type.
        /// </summary>
        LinkedList<IMasterFeatureHandler> CreateFeatureHandlers(IDeviceLayer deviceLayer, IDevice device);
    }
}
