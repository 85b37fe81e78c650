using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    public enum SetFeatureWriteFlagsActivityStep
    {
        SetFeatureWriteFlags
    }

    /// <summary>
    /// Marks the features of the device that are to be written.
    /// </summary>
    public interface ISetFeatureWriteFlagsActivityContent : IActivityContent
    {
        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        void SetCurrentStep(string step);
    }
}
