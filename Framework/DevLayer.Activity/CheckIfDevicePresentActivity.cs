/*
 * Queries the device at the root node of the current protocol's layout once and records the
 * outcome in DeviceConnected. With no device it sets the NoDeviceDetected exit code, the
 * NoDeviceFound step and an error message, then finishes unsuccessfully; otherwise it completes
 * with a success purpose.
 */
using System;
using ActivitiesInterface;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Asks once whether a device answers over the current protocol. Without one it ends
    /// unsuccessfully, so the user can retry or cancel.
    /// </summary>
    public class CheckIfDevicePresentActivity : ActivitiesInterface.Activity
    {
        private readonly ICheckIfDevicePresentActivityContent _activityContent;

        public CheckIfDevicePresentActivity(ICheckIfDevicePresentActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.CheckIfDevicePresentActivity_Name;

        protected override void ResetActivity()
        {
            // Each reset puts the shown step back to CheckDevicePresent, since a failed run leaves
            // it at NoDeviceFound.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckIfDevicePresentActivityStep), CheckIfDevicePresentActivityStep.CheckDevicePresent));
        }

        protected override void RunActivity()
        {
            var communicationManager = _activityContent.CommunicationManager;
            // The node is taken from the protocol that is current at run time, so switching
            // protocols between runs changes which device is asked.
            _activityContent.DeviceConnected = DeviceAccess.IsDevicePresent(communicationManager,
                DeviceAccess.GetNode(communicationManager, communicationManager.CurrentCommType));

            if (_activityContent.DeviceConnected == false)
            {
                _activityContent.LastExitCode = ExitCode.NoDeviceDetected;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(
                    Enum.GetName(typeof(CheckIfDevicePresentActivityStep), CheckIfDevicePresentActivityStep.NoDeviceFound),
                    DeviceActivitiesStrings.NoDeviceDetected.PrefixWithErrorNumber());
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
