using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Writes the feature data to the device.
    /// </summary>
    public interface IWriteFeatureDataActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

        bool WriteAndVerify { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
