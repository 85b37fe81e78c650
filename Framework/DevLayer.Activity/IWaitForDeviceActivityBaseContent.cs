using System;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of waiting for a device to come or to leave.
    /// </summary>
    public enum WaitForDeviceActivityStep
    {
        WaitForDevice,
        WaitForDeviceLeave
    }

    /// <summary>
    /// Waits until a device is connected, or has left.
    /// </summary>
    public interface IWaitForDeviceActivityBaseContent : IActivityContent
    {
        bool DeviceConnected { get; set; }

        ICommunicationManager CommunicationManager { get; set; }

        CommType CommunicationType { get; set; }

        IDeviceLayer DevLayer { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
