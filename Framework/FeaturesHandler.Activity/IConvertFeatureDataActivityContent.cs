using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Converts the feature file data into the feature settings of the connected device.
    /// </summary>
    public interface IConvertFeatureDataActivityContent : IActivityContent
    {
        SaveData FeatureConfigFileData { get; set; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<string> UnsupportedFeatures { get; set; }

        List<IFeatureInfo> UnmappedFeatures { get; set; }

        List<IFeatureSettings> UnknownFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
