using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler.FileHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Opens the feature file, or project file, to configure the devices with.
    /// </summary>
    public interface IOpenFileActivityContent : IActivityContent
    {
        string FileLocation { get; set; }

        bool FileIsSelected();

        string BarcodeReadingFeaturesFilesLocation { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        ProjectFile ProjectFile { get; set; }

        string EncryptedProjectFile { get; set; }

        bool SkipReloadingFile { get; set; }

        CommType CommunicationType { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
