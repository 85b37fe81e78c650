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
    /// Reads the feature data back from the device.
    /// </summary>
    public interface IReadFeatureDataActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDevice ReadDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        List<IFeatureInfo> FeatureInfos { get; }

        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        bool DisplayFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
