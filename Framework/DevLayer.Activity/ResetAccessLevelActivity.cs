/*
 * Keeps the set-access-level run with its protection and device checks, and swaps in a password of
 * zero bytes as long as the OEM password. ResetActivity shows the reset step through the Step
 * override.
 */
using ActivitiesInterface;
using FeatureGenerics.DataHandler;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Drops the access level that SetAccessLevelActivity raised, by entering a password that is
    /// not the OEM password, so the device leaves protected again.
    /// </summary>
    public class ResetAccessLevelActivity : SetAccessLevelActivity
    {
        private readonly IAccessLevelActivityContent _activityContent;

        public ResetAccessLevelActivity(IAccessLevelActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.ResetAccessLevelActivity_Name;

        protected override AccessLevelActivityStep Step => AccessLevelActivityStep.ResetAccessLevel;

        protected override bool ChangeAccessLevel(OemWriteProtection oemWriteProtection)
        {
            // A null password gives an empty array. Only a reported level of 0 counts as reset; a
            // null result also fails, since null compares unequal to 0.
            var accessLevel = DeviceAccess.EnterPassword(_activityContent.DevLayer, _activityContent.WriteDevice.Node,
                new byte[oemWriteProtection.Password?.Length ?? 0]);
            if (accessLevel != 0)
            {
                // The exit code is a communication error here, where a refused raise in the base
                // gives AccessDenied.
                Fail(AccessLevelActivityStep.AccessLevelError, ExitCode.DeviceCommunicationError, DeviceActivitiesStrings.AccessLevelNotReset);
                return false;
            }

            return true;
        }
    }
}
