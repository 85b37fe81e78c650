/*
 * RunActivity first stores a controller in the content, a NullTraceabilityController when none is
 * set, so later steps find the same one. It logs the record, then subscribes to SessionStarted,
 * calls StartSession and waits on an event for up to SESSION_TIMEOUT_MS. An exception from
 * StartSession and a timeout take the same path to Fail, which sets the TraceabilityError exit
 * code and step. The handler is removed in every case before the wait event is disposed.
 */
using System;
using System.Threading;
using ActivitiesInterface;
using Languages;
using Languages.Resources;

namespace Traceability.Activity
{
    /// <summary>
    /// Opens the traceability session of the device about to be written and logs its record:
    /// the device, its identification and the feature file written to it. Without a traceability
    /// server the null controller opens every session at once. A session that does not open ends
    /// unsuccessfully.
    /// </summary>
    public class TraceabilityActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// 10000 ms, so a session that has not signalled within 10 seconds fails.
        /// </summary>
        private const int SESSION_TIMEOUT_MS = 10000;

        private readonly ITraceabilityActivityContent _activityContent;

        public TraceabilityActivity(ITraceabilityActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => DeviceActivitiesStrings.TraceabilityActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(TraceabilityActivityStep), TraceabilityActivityStep.Traceability));
        }

        protected override void RunActivity()
        {
            var controller = _activityContent.TraceabilityController ?? new NullTraceabilityController();
            _activityContent.TraceabilityController = controller;

            // The schedule flow writes over the bus without identifying a device first.
            var device = _activityContent.WriteDevice ?? _activityContent.ReadDevice;
            var info = _activityContent.NodeInfo;
            // Each null part of the record becomes empty text, as string.Format writes null
            // arguments as nothing.
            InvokeLoggableEvent(string.Format(DeviceActivitiesStrings.TraceabilityRecord, device?.DisplayName,
                info?.GetDisplayableDeviceIdentifier(), info?.GetDisplayableTwelveNumberedCode(),
                _activityContent.FeatureConfigFileData?.ProjectDatabase?.DeviceInfoFromDataFile?.DeviceName), LoggableEventArgs.Levels.Verbose);

            using (var sessionStarted = new ManualResetEventSlim(false))
            {
                EventHandler onSessionStarted = (sender, e) => sessionStarted.Set();
                // Subscribing before StartSession matters: NullTraceabilityController raises
                // SessionStarted inside StartSession, and the manual-reset event stays set until
                // Wait sees it.
                controller.SessionStarted += onSessionStarted;
                try
                {
                    // forceNewSession false leaves it to the controller whether an open session is
                    // reused.
                    controller.StartSession(device, TraceabilityProgrammerType.TestJig, false);
                    if (sessionStarted.Wait(SESSION_TIMEOUT_MS) == false)
                    {
                        // Turning the timeout into an exception lets the catch below report it
                        // like any other start failure, with the TimeoutException message as the
                        // reason.
                        throw new TimeoutException();
                    }
                }
                catch (Exception e)
                {
                    Fail(e.Message);
                    return;
                }
                finally
                {
                    // Runs before the using block disposes the event, so the controller, which
                    // outlives this run in the content, cannot later set a disposed event.
                    controller.SessionStarted -= onSessionStarted;
                }
            }

            InvokeDone(new SuccessPurpose());
        }

        private void Fail(string reason)
        {
            var message = string.Format(DeviceActivitiesStrings.TraceabilitySessionNotStarted, reason);
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            _activityContent.LastExitCode = ExitCode.TraceabilityError;
            // The reason is already in the message, so the tuple carries no separate parameters.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(TraceabilityActivityStep), TraceabilityActivityStep.TraceabilityError), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
