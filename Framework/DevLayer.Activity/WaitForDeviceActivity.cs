using System;
using System.Threading;
using ActivitiesInterface;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Waits until a device is on the reader or bus of the chosen protocol, asking again at a
    /// fixed interval. The user ends the wait with Cancel (or Quit); a termination ends it too.
    /// </summary>
    public class WaitForDeviceActivity : ActivitiesInterface.Activity
    {
        private readonly IWaitForDeviceActivityBaseContent _activityContent;

        public WaitForDeviceActivity(IWaitForDeviceActivityBaseContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.WaitForDeviceActivity_Name;

        /// <summary>
        /// True to wait for a device to come, false to wait for it to leave.
        /// </summary>
        protected virtual bool WaitForPresence => true;

        protected virtual WaitForDeviceActivityStep Step => WaitForDeviceActivityStep.WaitForDevice;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(WaitForDeviceActivityStep), Step));
        }

        protected override void RunActivity()
        {
            var communicationManager = _activityContent.CommunicationManager;
            var node = DeviceAccess.GetNode(communicationManager, _activityContent.CommunicationType);

            while (DeviceAccess.IsDevicePresent(communicationManager, node) != WaitForPresence)
            {
                if (Terminating)
                {
                    InvokeDone(new TerminatedPurpose());
                    return;
                }

                if (_activityContent.UserAction == UserAction.Cancel || _activityContent.UserAction == UserAction.QuitButtonPressed)
                {
                    InvokeDone(new CancelPurpose());
                    return;
                }

                Thread.Sleep(DeviceAccess.POLL_INTERVAL_MS);
            }

            _activityContent.DeviceConnected = WaitForPresence;
            InvokeDone(new SuccessPurpose());
        }
    }
}
