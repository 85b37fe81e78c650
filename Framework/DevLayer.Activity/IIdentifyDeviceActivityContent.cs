/*
 * Declares the steps and the shared state that identifying a device works on.
 * IdentifyDeviceActivity sets the current step on reset and reads the configured unique ids. It
 * writes the connection flag, the node info, the read and write device and the feature handlers.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using NetworkLayout;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of identifying the connected device.
    /// </summary>
    public enum IdentifyDeviceActivityStep
    {
        /// <summary>
        /// ResetActivity sets this step before each run; the other three are only named in
        /// StepAndGuiMessage when the run fails.
        /// </summary>
        IdentifyDevice,
        NoDeviceFound,
        UnknownDevice,
        MultipleDevicesFound
    }

    /// <summary>
    /// Identifies the connected device against the supported devices and sets up its features.
    /// </summary>
    public interface IIdentifyDeviceActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        /// <summary>
        /// Holds the identified device, the same object as WriteDevice; both become null when the
        /// device is unknown.
        /// </summary>
        IDevice ReadDevice { get; set; }

        IDevice WriteDevice { get; set; }

        INodeInfo NodeInfo { get; set; }

        /// <summary>
        /// Replaced on each successful identification with one entry, for the identified device.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        IFeaturesHandlerInitializers FeaturesHandlerInitializers { get; set; }

        SupportedDevicesCollection SupportedDevicesCollection { get; set; }

        Dictionary<string, string> UnsupportedDevices { get; set; }

        /// <summary>
        /// May be null, which counts as empty when choosing among several DALI devices.
        /// </summary>
        List<string> UniqueDeviceIds { get; set; }

        bool CommissionAll { get; }

        /// <summary>
        /// False makes several DALI devices at the broadcast address a failure unless warnings are
        /// ignored.
        /// </summary>
        bool MultipleDeviceConfiguring { get; }

        bool CheckdevicemodelConfig { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        bool DeviceConnected { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        Tuple<string, string, object[]> StepAndGuiMessageParams { get; set; }

        void SetCurrentStep(string step);
    }
}
