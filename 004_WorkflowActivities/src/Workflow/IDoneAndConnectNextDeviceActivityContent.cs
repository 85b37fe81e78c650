using System;
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// This class holds the responsible activity content for finishing the current configuration process for one device, and 
    /// displaying to user a popup message that the user can connect the next device.
    /// </summary>
    public enum DoneAndConnectNextDeviceActivityStep
    {
        DoneAndConnectNextDevice
    }

    /// <summary>
    /// Ends configuration of one device and asks the user to connect the next one.
    /// </summary>
    public interface IDoneAndConnectNextDeviceActivityContent : IActivityContent
    {
        void SetCurrentStep(String step);
    }
}
