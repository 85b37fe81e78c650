/*
 * Decides whether the results of the feature conversion allow writing. It reads the three lists
 * that ConvertFeatureDataActivity fills, logs unmapped features at Info level and fails on the
 * other two kinds. Messages for unsupported and unknown features are gathered first so that one
 * error carries both, and only then are the exit code and the error step set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Ends unsuccessfully when the conversion left features of the feature file that the device
    /// does not support or that are unknown. Features of the device the file sets no values for
    /// keep theirs; they are only logged.
    /// </summary>
    public class FeatureCompletenessValidationActivity : ActivitiesInterface.Activity
    {
        private readonly IFeatureCompletenessValidationActivityContent _activityContent;

        public FeatureCompletenessValidationActivity(IFeatureCompletenessValidationActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.FeatureCompletenessValidationActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(FeatureCompletenessValidationActivityStep), FeatureCompletenessValidationActivityStep.FeatureCompletenessValidation));
        }

        protected override void RunActivity()
        {
            // All three lists are read with Any, so each must have been set, not null, before the
            // activity runs.
            if (_activityContent.UnmappedFeatures.Any())
            {
                InvokeLoggableEvent(string.Format(FeaturesHandlerStrings.FeatureCompletenessValidationActivity_UnmappedFeatures,
                    string.Join(", ", _activityContent.UnmappedFeatures.Select(feature => feature.FeatureSettings.FeatureId))), LoggableEventArgs.Levels.Info);
            }

            // Unsupported features come first and unknown ones second; with UnsupportedFeatures
            // ["A", "B"] the first message lists "A, B".
            var messages = new List<string>();
            if (_activityContent.UnsupportedFeatures.Any())
            {
                messages.Add(string.Format(FeaturesHandlerStrings.FeatureCompletenessValidationActivity_UnsupportedFeatures,
                    string.Join(", ", _activityContent.UnsupportedFeatures)));
            }

            if (_activityContent.UnknownFeatures.Any())
            {
                // Unknown features are settings objects, so only their ids are shown.
                messages.Add(string.Format(FeaturesHandlerStrings.FeatureCompletenessValidationActivity_UnknownFeatures,
                    string.Join(", ", _activityContent.UnknownFeatures.Select(feature => feature.FeatureId))));
            }

            if (messages.Any())
            {
                var message = string.Join(Environment.NewLine, messages);
                InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                // Both kinds of failure share FeatureDataIncomplete; only the message text tells
                // them apart.
                _activityContent.LastExitCode = ExitCode.FeatureDataIncomplete;
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(FeatureCompletenessValidationActivityStep), FeatureCompletenessValidationActivityStep.FeatureCompletenessValidationError), message.PrefixWithErrorNumber());
                FinishAsUnsuccessful();
                return;
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
