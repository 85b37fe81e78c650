using System;
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Raises the access level of an OEM write protected device with the OEM password, so its
    /// protected memory can be written. A device that is not protected is left as it is; a
    /// password the device does not accept ends unsuccessfully.
    /// </summary>
    public class SetAccessLevelActivity : ActivitiesInterface.Activity
    {
        private readonly IAccessLevelActivityContent _activityContent;

        public SetAccessLevelActivity(IAccessLevelActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.SetAccessLevelActivity_Name;

        protected virtual AccessLevelActivityStep Step => AccessLevelActivityStep.SetAccessLevel;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(AccessLevelActivityStep), Step));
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

            if (ChangeAccessLevel(oemWriteProtection))
            {
                InvokeDone(new SuccessPurpose());
            }
        }

        /// <summary>
        /// Enters the password of this step on the write device; false, after failing the step,
        /// when the device did not change its access level.
        /// </summary>
        protected virtual bool ChangeAccessLevel(OemWriteProtection oemWriteProtection)
        {
            var accessLevel = DeviceAccess.EnterPassword(_activityContent.DevLayer, _activityContent.WriteDevice.Node, oemWriteProtection.Password);
            if (accessLevel.GetValueOrDefault() == 0)
            {
                Fail(AccessLevelActivityStep.AccessLevelError, ExitCode.AccessDenied, DeviceActivitiesStrings.AccessLevelNotRaised);
                return false;
            }

            return true;
        }

        protected void Fail(AccessLevelActivityStep step, ExitCode exitCode, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(AccessLevelActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
