/*
 * Declares the step names and shared state of ConvertFeatureDataActivity; the enum members are
 * passed by name through Enum.GetName to SetCurrentStep and StepAndGuiMessage.
 */
using System;
using System.Collections.Generic;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler.Activity
{
    public enum ConvertFeatureDataActivityStep
    {
        ConvertFeatureData,
        ConvertFeatureDataError
    }

    /// <summary>
    /// Converts the feature file data into the feature settings of the connected device.
    /// </summary>
    public interface IConvertFeatureDataActivityContent : IDeviceFeaturesActivityContent
    {
        SaveData FeatureConfigFileData { get; set; }

        /// <summary>
        /// Holds the settings of the file's features that the write device took;
        /// SetFeatureWriteFlagsActivity sets write flags from it.
        /// </summary>
        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        IDevice WriteDevice { get; set; }

        List<string> UnsupportedFeatures { get; set; }

        List<IFeatureInfo> UnmappedFeatures { get; set; }

        List<IFeatureSettings> UnknownFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
