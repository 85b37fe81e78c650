/*
 * Compares the device about to be written with the device that a feature file names. The activity
 * succeeds when the check is off, when the file names no device, or when name and version agree. A
 * mismatch is logged as an error, recorded as an exit code and step message, and ends the activity
 * unsuccessfully.
 */
using System;
using ActivitiesInterface;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// With the device model check on (workflow setting or configuration) and a feature file that
    /// names its device, the device to write must be of that name and, where the file gives one,
    /// that version; otherwise the activity ends unsuccessfully.
    /// </summary>
    public class CheckIfDeviceMatchesFileActivity : ActivitiesInterface.Activity
    {
        private readonly ICheckIfDeviceMatchesFileActivityContent _activityContent;

        public CheckIfDeviceMatchesFileActivity(ICheckIfDeviceMatchesFileActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.CheckIfDeviceMatchesFileActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CheckIfDeviceMatchesFileActivityStep), CheckIfDeviceMatchesFileActivityStep.CheckIfDeviceMatchesFile));
        }

        protected override void RunActivity()
        {
            // Either the workflow flag or the configuration flag turns the check on; with both
            // off, or with no device info in the file, nothing is compared.
            if (!(_activityContent.CheckDeviceModel || _activityContent.CheckdevicemodelConfig) || !_activityContent.DeviceInfoInFile)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            var device = _activityContent.WriteDevice;
            var deviceInfo = _activityContent.FeatureConfigFileData.ProjectDatabase.DeviceInfoFromDataFile;
            // Names must match exactly, case included. A file version of null accepts any device
            // version, so a file naming "X" with no version passes a device "X" of version 1.2,
            // while a file version "1.1" would not.
            if (deviceInfo.DeviceName == device.DisplayName && (deviceInfo.Version == null || deviceInfo.Version == device.Version))
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // The message gives the device's name and version first, then the file's.
            var message = string.Format(FeaturesHandlerStrings.CheckIfDeviceMatchesFileActivity_DeviceDoesNotMatch,
                device.DisplayName, device.Version, deviceInfo.DeviceName, deviceInfo.Version);
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = ExitCode.DeviceDoesNotMatchFile;
            // The exit code and step message are set before FinishAsUnsuccessful so they are in
            // place when the activity ends. Only the GUI text carries the error number prefix; the
            // logged text does not.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CheckIfDeviceMatchesFileActivityStep), CheckIfDeviceMatchesFileActivityStep.DeviceDoesNotMatchFile), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
