using System.Collections.Generic;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    internal static class DeviceFeatureHandlers
    {
        /// <summary>
        /// The feature handlers of the device. A device that DeviceFeatures does not hold (one
        /// identified anew) gets its handlers from the device database, and DeviceFeatures then
        /// holds that device alone.
        /// </summary>
        public static LinkedList<IMasterFeatureHandler> GetFeatureHandlers(IDeviceFeaturesActivityContent content, IDevice device)
        {
            if (content.DeviceFeatures == null || !content.DeviceFeatures.ContainsKey(device))
            {
                content.DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>
                {
                    { device, content.FeaturesHandlerInitializers.CreateFeatureHandlers(content.DevLayer, device) }
                };
            }

            return content.DeviceFeatures[device];
        }
    }
}
