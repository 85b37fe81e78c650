using System;
using ActivitiesInterface;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Drops the access level that SetAccessLevelActivity raised, by entering a password that is
    /// not the OEM password, so the device leaves protected again.
    /// </summary>
    public class ResetAccessLevelActivity : ActivitiesInterface.Activity
    {
        private readonly IAccessLevelActivityContent _activityContent;

        public ResetAccessLevelActivity(IAccessLevelActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.ResetAccessLevelActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AccessLevelActivityStep), AccessLevelActivityStep.ResetAccessLevel));
        }

        protected override void RunActivity()
        {
            var oemWriteProtection = _activityContent.OemWriteProtection;
            if (oemWriteProtection == null || oemWriteProtection.DeviceWriteProtected == false)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            if (_activityContent.WriteDevice == null)
            {
                Fail(AccessLevelActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            var accessLevel = DeviceAccess.EnterPassword(_activityContent.DevLayer, _activityContent.WriteDevice.Node,
                new byte[oemWriteProtection.Password?.Length ?? 0]);
            if (accessLevel != 0)
            {
                Fail(AccessLevelActivityStep.AccessLevelError, ExitCode.DeviceCommunicationError, DeviceActivitiesStrings.AccessLevelNotReset);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(AccessLevelActivityStep step, ExitCode exitCode, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(AccessLevelActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
