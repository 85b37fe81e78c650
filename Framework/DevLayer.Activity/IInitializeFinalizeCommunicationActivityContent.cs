using System;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of opening and closing the communication.
    /// </summary>
    public enum InitializeFinalizeCommunicationActivityStep
    {
        InitializeCommunication,
        FinalizeCommunication,
        CommunicationError,
        NoDeviceFound
    }

    /// <summary>
    /// Opens and closes the communication with the devices over the chosen interface and port.
    /// </summary>
    public interface IInitializeFinalizeCommunicationActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        CommType CommunicationType { get; set; }

        string SelectedInterface { get; set; }

        string SelectedPort { get; set; }

        byte? CommunicationAddress { get; set; }

        IDeviceLayer DevLayer { get; set; }

        bool DeviceConnected { get; set; }

        bool CommissionAll { get; }

        bool MultipleDeviceConfiguring { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
