/*
 * Takes the handlers of WriteDevice from DeviceFeatures and calls
 * IMasterFeatureHandler.WriteFeature for each feature whose WriteFlag is set, as left by
 * ConvertFeatureDataActivity or SetFeatureWriteFlagsActivity. Writing stops at the first failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using CommLayerInterface;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Writes the features flagged for writing into the memory banks of the device, one after the
    /// other; FeaturesWrittenToDevice lists those written, also when a write fails and ends the
    /// activity unsuccessfully.
    /// </summary>
    public class WriteFeatureDataActivity : ActivitiesInterface.Activity
    {
        private readonly IWriteFeatureDataActivityContent _activityContent;

        public WriteFeatureDataActivity(IWriteFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.WriteFeatureDataActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(WriteFeatureDataActivityStep), WriteFeatureDataActivityStep.WriteFeatureData));
        }

        protected override void RunActivity()
        {
            var written = new List<IFeatureInfo>();
            // The list is handed to the content before writing, so after a failure it already
            // holds the features written until then, which is what VerifyFeatureDataActivity
            // reads.
            _activityContent.FeaturesWrittenToDevice = written;

            // Needs handlers for WriteDevice already in DeviceFeatures; the indexer throws
            // otherwise.
            foreach (var handler in _activityContent.DeviceFeatures[_activityContent.WriteDevice])
            {
                foreach (var featureInfo in handler.FeatureInfos.Where(feature => feature.WriteFlag))
                {
                    // With DeviceFeatureHandler a failing feature may already have some of its
                    // parameters written; it is still not added to the list.
                    var result = handler.WriteFeature(featureInfo);
                    if (result != Result.OK)
                    {
                        var message = string.Format(FeaturesHandlerStrings.WriteFeatureDataActivity_WriteFailed, featureInfo.Feature.FeatureId, result);
                        InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                        _activityContent.LastExitCode = ExitCode.WriteFeatureDataFailed;
                        _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(WriteFeatureDataActivityStep), WriteFeatureDataActivityStep.WriteFeatureDataError), message.PrefixWithErrorNumber());
                        FinishAsUnsuccessful();
                        return;
                    }

                    // Added only after Result.OK, so the list never holds a feature whose write
                    // failed.
                    written.Add(featureInfo);
                    InvokeLoggableEvent(string.Format(FeaturesHandlerStrings.WriteFeatureDataActivity_FeatureWritten, featureInfo.Feature.FeatureId, featureInfo.ViewModel), LoggableEventArgs.Levels.Info);
                }
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
