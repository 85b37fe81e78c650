using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Ends the work on a device: waits until it has left the reader or bus, so the next device
    /// can come.
    /// </summary>
    public class DoneAndWaitForDeviceLeaveActivity : WaitForDeviceActivity
    {
        public DoneAndWaitForDeviceLeaveActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        public override string Name => DeviceActivitiesStrings.DoneAndWaitForDeviceLeaveActivity_Name;

        protected override bool WaitForPresence => false;

        protected override WaitForDeviceActivityStep Step => WaitForDeviceActivityStep.WaitForDeviceLeave;
    }
}
