using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using NetworkLayout;

namespace Traceability.Activity
{
    /// <summary>
    /// Records the device and the configuration written to it for traceability.
    /// </summary>
    public interface ITraceabilityActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        bool DataLoggingReadDevicePropertiesEnabled { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
