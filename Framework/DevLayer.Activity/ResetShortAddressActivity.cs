/*
 * Clears the DALI short address of the write device by sending DTR0 with NO_SHORT_ADDRESS as data,
 * then the set-short-address command twice. A missing device or a failed send ends unsuccessfully,
 * with the step name, exit code and error message left in the shared content. When all devices are
 * commissioned it succeeds without sending anything.
 */
using System;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using Languages;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Deletes the DALI short address of the device written to, so it leaves the station as it
    /// came. When all devices are commissioned the addresses are what was configured, so they
    /// stay.
    /// </summary>
    public class ResetShortAddressActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// The set-short-address command takes its value from DTR0, and this value leaves the
        /// device with no short address.
        /// </summary>
        private const byte NO_SHORT_ADDRESS = 0xFF;

        private readonly IResetShortAddressActivityContent _activityContent;

        public ResetShortAddressActivity(IResetShortAddressActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.ResetShortAddressActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ResetShortAddressActivityStep), ResetShortAddressActivityStep.ResetShortAddress));
        }

        protected override void RunActivity()
        {
            // Checked before CommissionAll, so a missing device fails even when the addresses
            // would be kept.
            if (_activityContent.WriteDevice == null)
            {
                Fail(ResetShortAddressActivityStep.NoDeviceFound, ExitCode.NoDeviceDetected, DeviceActivitiesStrings.NoDeviceDetected);
                return;
            }

            // Ends successfully with no DALI traffic.
            if (_activityContent.CommissionAll)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // DALI takes a configuration command only when it comes twice in a row.
            var response = DeviceAccess.Send(_activityContent.CommunicationManager, _activityContent.WriteDevice.Node,
                new[] { DaliCommands.DTR0, DaliCommands.SET_SHORT_ADDRESS, DaliCommands.SET_SHORT_ADDRESS }, new[] { NO_SHORT_ADDRESS });
            // Only Result.OK counts; any other result fails with a communication error exit code.
            if (response.Result != Result.OK)
            {
                Fail(ResetShortAddressActivityStep.ResetShortAddressError, ExitCode.DeviceCommunicationError, DeviceActivitiesStrings.ShortAddressNotReset);
                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(ResetShortAddressActivityStep step, ExitCode exitCode, string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = exitCode;
            // The GUI message gets the error number prefix; the log entry above does not.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ResetShortAddressActivityStep), step), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
