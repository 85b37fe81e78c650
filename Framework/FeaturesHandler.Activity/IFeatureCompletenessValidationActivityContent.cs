using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Checks that every feature of the feature file can be written to the device.
    /// </summary>
    public interface IFeatureCompletenessValidationActivityContent : IActivityContent
    {
        List<string> UnsupportedFeatures { get; set; }

        List<IFeatureInfo> UnmappedFeatures { get; set; }

        List<IFeatureSettings> UnknownFeatures { get; set; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        IDevice WriteDevice { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
