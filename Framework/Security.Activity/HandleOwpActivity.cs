/*
 * RunActivity settles the shared OEM write protection state in a fixed order: it makes sure the
 * content holds a protection object and clears its flag, passes at once when there is no converted
 * feature data, needs a write device, reads the security field through DeviceAccess and judges its
 * first byte. Every failure goes through Fail, which logs the formatted message, sets the exit
 * code and the step and message for the GUI, and only then finishes unsuccessfully. ResetActivity
 * puts the step name back to HandleOemWriteProtection before a new run.
 */
using System;
using ActivitiesInterface;
using DevLayer.Activity;
using FeatureGenerics.DataHandler;
using Languages;
using Languages.Resources;

namespace Security.Activity
{
    /// <summary>
    /// Reads whether the device to write is OEM write protected and keeps it in the OEM write
    /// protection configuration, so the access level is raised before writing. A protected device
    /// for which the feature data gives no OEM password cannot be written: that ends
    /// unsuccessfully. Feature data with nothing to write needs no protection handled.
    /// </summary>
    public class HandleOwpActivity : ActivitiesInterface.Activity
    {
        private readonly IHandleOwpActivityContent _activityContent;

        public HandleOwpActivity(IHandleOwpActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.HandleOwpActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(HandleOwpActivityStep), HandleOwpActivityStep.HandleOemWriteProtection));
        }

        protected override void RunActivity()
        {
            // Reusing the object already in the content keeps a Password set on it, which the
            // check below needs.
            var oemWriteProtection = _activityContent.OemWriteProtection ?? new OemWriteProtection();
            _activityContent.OemWriteProtection = oemWriteProtection;
            // Cleared before any early return, so a protected result from an earlier device cannot
            // carry over to a run that ends without reading.
            oemWriteProtection.DeviceWriteProtected = false;

            // Null and an empty list both end successfully, with DeviceWriteProtected left false.
            if (_activityContent.ConvertedFeatureConfigFileData == null || _activityContent.ConvertedFeatureConfigFileData.Count == 0)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var device = _activityContent.WriteDevice;
            if (device == null)
            {
                Fail(HandleOwpActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            var protection = DeviceAccess.ReadField(_activityContent.DevLayer, device.Node, DeviceAccess.SECURITY, DeviceAccess.OEM_WRITE_PROTECTION);
            // A read that returns nothing is a communication error, not an unprotected device.
            if (protection == null || protection.Length == 0)
            {
                Fail(HandleOwpActivityStep.OemWriteProtectionError, ExitCode.DeviceCommunicationError, DeviceActivitiesStrings.OemWriteProtectionNotRead);
                return;
            }

            // Only byte 0 counts and any nonzero value means protected: 0x00 gives false, 0x01 or
            // 0xFF gives true.
            oemWriteProtection.DeviceWriteProtected = protection[0] != 0;
            // A protected device with a password passes, leaving DeviceWriteProtected true in the
            // content.
            if (oemWriteProtection.DeviceWriteProtected && oemWriteProtection.Password == null)
            {
                Fail(HandleOwpActivityStep.OemWriteProtectionError, ExitCode.OemWriteProtected, DeviceActivitiesStrings.OemWriteProtected, device.DisplayName);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(HandleOwpActivityStep step, ExitCode exitCode, string message, params object[] messageParams)
        {
            InvokeLoggableEvent(string.Format(message, messageParams), LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            // The message keeps its placeholders here, with the parameters beside it, while the
            // log line above gets them filled in.
            _activityContent.StepAndGuiMessageParams = new Tuple<string, string, object[]>(Enum.GetName(typeof(HandleOwpActivityStep), step), message.PrefixWithErrorNumber(), messageParams);
            FinishAsUnsuccessful();
        }
    }
}
