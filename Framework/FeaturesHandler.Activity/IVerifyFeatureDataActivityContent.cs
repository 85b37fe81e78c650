using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Verifies the feature data written to the device.
    /// </summary>
    public interface IVerifyFeatureDataActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

        bool WriteAndVerify { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
