using System;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler.Activity
{
    public enum CheckIfDeviceMatchesFileActivityStep
    {
        CheckIfDeviceMatchesFile,
        DeviceDoesNotMatchFile
    }

    /// <summary>
    /// Checks that the connected device is the one the feature file was made for.
    /// </summary>
    public interface ICheckIfDeviceMatchesFileActivityContent : IActivityContent
    {
        IDevice WriteDevice { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        bool DeviceInfoInFile { get; set; }

        bool CheckDeviceModel { get; }

        bool CheckdevicemodelConfig { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
