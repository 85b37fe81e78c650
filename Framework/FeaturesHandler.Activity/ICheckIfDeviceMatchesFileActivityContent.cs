using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Checks that the connected device is the one the feature file was made for.
    /// </summary>
    public interface ICheckIfDeviceMatchesFileActivityContent : IActivityContent
    {
        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        ProjectFile ProjectFile { get; set; }

        bool DeviceInfoInFile { get; set; }

        bool CheckDeviceModel { get; }

        bool CheckdevicemodelConfig { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        SupportedDevicesCollection SupportedDevicesCollection { get; set; }

        Dictionary<string, string> UnsupportedDevices { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
