/*
 * Writes the identified device's name, version, address and node info to the log at Info level,
 * and adds the minimum dim level when the device properties carry one. Unless quiet, it then waits
 * for the user before finishing. ReadDevice and NodeInfo come from the shared content: a missing
 * device fails the step, while a missing node info only leaves its values empty.
 */
using System;
using System.Globalization;
using ActivitiesInterface;
using DeviceLayerInterface.FeatureProperties;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Logs the properties of the identified device: its type, its address and what it told about
    /// itself. A quiet run only logs them; otherwise the user acknowledges them. Without an
    /// identified device it ends unsuccessfully.
    /// </summary>
    public class LogDevicePropertiesActivity : ActivitiesInterface.Activity
    {
        private readonly ILogDevicePropertiesActivityContent _activityContent;

        /// <summary>
        /// Quiet is inverted into the base's wait flag, which RunActivity reads back through
        /// WaitForUserInput.
        /// </summary>
        public LogDevicePropertiesActivity(ILogDevicePropertiesActivityContent activityContent, bool quiet)
            : base(activityContent, quiet == false)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.LogDevicePropertiesActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(LogDevicePropertiesActivityStep), LogDevicePropertiesActivityStep.LogDeviceProperties));
        }

        protected override void RunActivity()
        {
            var device = _activityContent.ReadDevice;
            if (device == null)
            {
                // This failure is shown through the current step and an Error log entry;
                // StepAndGuiMessage keeps whatever it held.
                _activityContent.SetCurrentStep(Enum.GetName(typeof(LogDevicePropertiesActivityStep), LogDevicePropertiesActivityStep.NoDeviceFound));
                _activityContent.LastExitCode = ExitCode.NoDeviceDetected;
                InvokeLoggableEvent(DeviceActivitiesStrings.NoDeviceDetected, LoggableEventArgs.Levels.Error);
                FinishAsUnsuccessful();
                return;
            }

            // NodeInfo may be null; each displayable value then formats as an empty string.
            var info = _activityContent.NodeInfo;
            InvokeLoggableEvent(string.Format(DeviceActivitiesStrings.DeviceProperties, device.DisplayName, device.Version, device.Node.Address,
                info?.GetDisplayableDeviceIdentifier(), info?.GetDisplayableTwelveNumberedCode(),
                info?.GetDisplayableFirmwareVersion(), info?.GetDisplayableHardwareVersion()), LoggableEventArgs.Levels.Info);

            // Only properties implementing IPropertiesMinDimLevel carry the level; any other type,
            // or a null level, skips the extra line.
            var minimumDimLevel = (device.DeviceProperties as IPropertiesMinDimLevel)?.MinimumDimLevel;
            if (minimumDimLevel.HasValue)
            {
                // Invariant culture keeps the number format the same whatever the UI language.
                InvokeLoggableEvent(string.Format(CultureInfo.InvariantCulture, DeviceActivitiesStrings.DevicePropertiesMinimumDimLevel, minimumDimLevel.Value),
                    LoggableEventArgs.Levels.Info);
            }

            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();
                // A termination during the wait ends with TerminatedPurpose instead of success.
                if (Terminating)
                {
                    InvokeDone(new TerminatedPurpose());
                    return;
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
