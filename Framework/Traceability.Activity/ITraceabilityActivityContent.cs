using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using NetworkLayout;

namespace Traceability.Activity
{
    /// <summary>
    /// The steps of recording the device for traceability.
    /// </summary>
    public enum TraceabilityActivityStep
    {
        Traceability,
        TraceabilityError
    }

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

        /// <summary>
        /// The controller of the traceability server; null when no server is set.
        /// </summary>
        ITraceabilityController TraceabilityController { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
