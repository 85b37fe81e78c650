using System.Collections.Generic;
using System.Linq;
using DeviceLayerInterface;
using DevLayer;
using FeatureAoc;
using FeatureEcoFactoryLink;
using FeatureMinDimLevel1To10V;
using FeaturesHandler.MasterFeatureHandler;
using Utility;

namespace FeaturesHandler
{
    /// <summary>
    /// What the feature handlers of a device are initialised with; set up once when the system is
    /// prepared. The features are those of the device's type in the device database.
    /// </summary>
    public class FeaturesHandlerInitializers : IFeaturesHandlerInitializers
    {
        public LinkedList<IMasterFeatureHandler> CreateFeatureHandlers(IDeviceLayer deviceLayer, IDevice device)
        {
            var handlers = new LinkedList<IMasterFeatureHandler>();
            var description = (device as Device)?.Description;
            if (description != null)
            {
                var featureInfos = description.Features
                    .Select(feature => new { Feature = feature, ViewModel = CreateViewModel(feature.Id) })
                    .Where(feature => feature.ViewModel != null)
                    .Select(feature => new FeatureInfo(feature.Feature, description, feature.ViewModel));
                handlers.AddLast(new DeviceFeatureHandler(deviceLayer, device, featureInfos));
            }

            return handlers;
        }

        /// <summary>
        /// A new view model of a feature the program knows, or null for any other feature id.
        /// </summary>
        public static FeatureViewModelData CreateViewModel(string featureId)
        {
            switch (featureId)
            {
                case FeatureSet.Aoc.FeatureId:
                    return new AocViewModelData();
                case FeatureSet.MinDimLevelOneToTenVolt.FeatureId:
                    return new MinDimLevel1To10VViewModelData();
                case FeatureSet.EcoFactoryLink.FeatureId:
                    return new FactoryLinkViewModelData();
                default:
                    return null;
            }
        }
    }
}
