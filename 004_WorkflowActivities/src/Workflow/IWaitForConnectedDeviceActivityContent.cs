using ActivitiesInterface;
using System;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// This class holds the responsible activity content for waiting a new device to be connected.
    /// </summary>
    public enum WaitForConnectedDeviceActivityStep
    {
        WaitForConnectedDevice
    }

    /// <summary>
    /// DeviceConfigurationType is set once a device is detected, so the workflow can go on.
    /// </summary>
    public interface IWaitForConnectedDeviceActivityContent : IActivityContent
    {
        /// <summary>
        /// Set once a device is detected, so the workflow can go on.
        /// </summary>
        bool DeviceConnected { get; set; }

        void SetCurrentStep(String step);
    }
}
