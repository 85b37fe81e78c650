/*
 * Reads the current values from the read device, handler by handler and feature by feature,
 * through IMasterFeatureHandler.ReadFeature. The handlers come from
 * DeviceFeatureHandlers.GetFeatureHandlers, which replaces DeviceFeatures with a dictionary
 * holding only ReadDevice when that device has no entry yet. The loop stops at the first result
 * other than Result.OK.
 */
using System;
using ActivitiesInterface;
using CommLayerInterface;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Reads every feature of the device from its memory banks into the view models of
    /// DeviceFeatures and logs the values; a feature that cannot be read ends the activity
    /// unsuccessfully.
    /// </summary>
    public class ReadFeatureDataActivity : ActivitiesInterface.Activity
    {
        private readonly IReadFeatureDataActivityContent _activityContent;

        public ReadFeatureDataActivity(IReadFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.ReadFeatureDataActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ReadFeatureDataActivityStep), ReadFeatureDataActivityStep.ReadFeatureData));
        }

        protected override void RunActivity()
        {
            foreach (var handler in DeviceFeatureHandlers.GetFeatureHandlers(_activityContent, _activityContent.ReadDevice))
            {
                foreach (var featureInfo in handler.FeatureInfos)
                {
                    // Features read before a failure keep their new values; with
                    // DeviceFeatureHandler the failing feature's view model stays unchanged.
                    var result = handler.ReadFeature(featureInfo);
                    if (result != Result.OK)
                    {
                        var message = string.Format(FeaturesHandlerStrings.ReadFeatureDataActivity_ReadFailed, featureInfo.Feature.FeatureId, result);
                        InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                        // The result code goes into the message; the exit code is the same
                        // whichever feature fails.
                        _activityContent.LastExitCode = ExitCode.ReadFeatureDataFailed;
                        _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ReadFeatureDataActivityStep), ReadFeatureDataActivityStep.ReadFeatureDataError), message.PrefixWithErrorNumber());
                        FinishAsUnsuccessful();
                        return;
                    }

                    // The view model is formatted into the log after its values were updated by
                    // the read.
                    InvokeLoggableEvent(string.Format(FeaturesHandlerStrings.ReadFeatureDataActivity_FeatureRead, featureInfo.Feature.FeatureId, featureInfo.ViewModel), LoggableEventArgs.Levels.Info);
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
