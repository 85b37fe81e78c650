/*
 * Runs after WriteFeatureDataActivity and checks only the features it recorded in
 * FeaturesWrittenToDevice, comparing what the device now holds with each view model through
 * IMasterFeatureHandler.VerifyFeature. Handlers are taken straight from DeviceFeatures for
 * WriteDevice.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// With WriteAndVerify, reads the features written to the device back and ends unsuccessfully
    /// when one cannot be read or does not hold the values written; without it, does nothing.
    /// </summary>
    public class VerifyFeatureDataActivity : ActivitiesInterface.Activity
    {
        private readonly IVerifyFeatureDataActivityContent _activityContent;

        public VerifyFeatureDataActivity(IVerifyFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.VerifyFeatureDataActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(VerifyFeatureDataActivityStep), VerifyFeatureDataActivityStep.VerifyFeatureData));
        }

        protected override void RunActivity()
        {
            // Verification turned off counts as success, so the run goes on without reading the
            // device.
            if (!_activityContent.WriteAndVerify)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // The indexer needs WriteDevice in DeviceFeatures; no handlers are built here.
            foreach (var handler in _activityContent.DeviceFeatures[_activityContent.WriteDevice])
            {
                // Flagged features whose write was never reached are not in the list and are
                // skipped.
                foreach (var featureInfo in handler.FeatureInfos.Where(_activityContent.FeaturesWrittenToDevice.Contains))
                {
                    // The first mismatch or read error ends the check; with DeviceFeatureHandler a
                    // differing value gives Result.ERROR, which the message shows.
                    var result = handler.VerifyFeature(featureInfo);
                    if (result != Result.OK)
                    {
                        var message = string.Format(FeaturesHandlerStrings.VerifyFeatureDataActivity_VerifyFailed, featureInfo.Feature.FeatureId, result);
                        InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                        _activityContent.LastExitCode = ExitCode.VerifyFeatureDataFailed;
                        _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(VerifyFeatureDataActivityStep), VerifyFeatureDataActivityStep.VerifyFeatureDataError), message.PrefixWithErrorNumber());
                        FinishAsUnsuccessful();
                        return;
                    }
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
