using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// What an activity needs to find the feature handlers of a device, or to set them up when
    /// the device has none yet.
    /// </summary>
    public interface IDeviceFeaturesActivityContent : IActivityContent
    {
        IDeviceLayer DevLayer { get; set; }

        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }
    }
}
