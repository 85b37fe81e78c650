using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The steps of checking that the device is connected.
    /// </summary>
    public enum CheckIfDevicePresentActivityStep
    {
        CheckDevicePresent,
        NoDeviceFound
    }

    /// <summary>
    /// Checks that the device is still connected.
    /// </summary>
    public interface ICheckIfDevicePresentActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        bool DeviceConnected { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
