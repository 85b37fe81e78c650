using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace Security.Activity
{
    /// <summary>
    /// The steps of handling the OEM write protection.
    /// </summary>
    public enum HandleOwpActivityStep
    {
        HandleOemWriteProtection,
        OemWriteProtectionError,
        NoDeviceFound
    }

    /// <summary>
    /// Handles the OEM write protection of the device written to before its features are written.
    /// </summary>
    public interface IHandleOwpActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        IDevice WriteDevice { get; set; }

        OemWriteProtection OemWriteProtection { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        List<IFeatureSettings> ConvertedFeatureConfigFileData { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
