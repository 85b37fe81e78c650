/*
 * Recomputes the WriteFlag of every feature of WriteDevice from ConvertedFeatureConfigFileData,
 * the same test ConvertFeatureDataActivity applies, so the flags can be set again from the stored
 * list.
 */
using System;
using System.Linq;
using ActivitiesInterface;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Flags for writing the features of the device that the converted feature data holds, and
    /// only those.
    /// </summary>
    public class SetFeatureWriteFlagsActivity : ActivitiesInterface.Activity
    {
        private readonly ISetFeatureWriteFlagsActivityContent _activityContent;

        public SetFeatureWriteFlagsActivity(ISetFeatureWriteFlagsActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.SetFeatureWriteFlagsActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(SetFeatureWriteFlagsActivityStep), SetFeatureWriteFlagsActivityStep.SetFeatureWriteFlags));
        }

        protected override void RunActivity()
        {
            // Indexes DeviceFeatures directly instead of calling GetFeatureHandlers, so
            // WriteDevice must already have handlers; otherwise the indexer throws.
            foreach (var featureInfo in _activityContent.DeviceFeatures[_activityContent.WriteDevice].SelectMany(handler => handler.FeatureInfos))
            {
                // A feature missing from the list is cleared, not left as it was.
                featureInfo.WriteFlag = _activityContent.ConvertedFeatureConfigFileData.Contains(featureInfo.FeatureSettings);
            }

            InvokeDone(new SuccessPurpose());
        }
    }
}
