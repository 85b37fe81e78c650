using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using FeaturesHandler.MasterFeatureHandler;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Turns the features of the feature file into the settings of the device to write: each
    /// feature the device has (same id, version and id extension) takes the file's values into its
    /// view model and is flagged for writing. A feature the program does not know goes to
    /// UnknownFeatures, one the device lacks to UnsupportedFeatures, and the device's features the
    /// file leaves out to UnmappedFeatures. Values the device cannot take end the activity
    /// unsuccessfully.
    /// </summary>
    public class ConvertFeatureDataActivity : ActivitiesInterface.Activity
    {
        private readonly IConvertFeatureDataActivityContent _activityContent;

        public ConvertFeatureDataActivity(IConvertFeatureDataActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.ConvertFeatureDataActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ConvertFeatureDataActivityStep), ConvertFeatureDataActivityStep.ConvertFeatureData));
        }

        protected override void RunActivity()
        {
            var featureInfos = DeviceFeatureHandlers.GetFeatureHandlers(_activityContent, _activityContent.WriteDevice)
                .SelectMany(handler => handler.FeatureInfos).ToList();
            var converted = new List<IFeatureSettings>();
            var unsupported = new List<string>();
            var unknown = new List<IFeatureSettings>();

            foreach (var featureData in _activityContent.FeatureConfigFileData.Features)
            {
                var settings = new FeatureSettings(featureData.FeatureId, featureData.FeatureVersion, featureData.FeatureIdExtension);
                var featureInfo = featureInfos.FirstOrDefault(info => info.FeatureSettings.Equals(settings));
                if (featureInfo == null)
                {
                    if (FeaturesHandlerInitializers.CreateViewModel(featureData.FeatureId) == null)
                    {
                        unknown.Add(settings);
                    }
                    else
                    {
                        unsupported.Add(featureData.FeatureId);
                    }

                    continue;
                }

                if (!featureInfo.DataHandlerFacade.SetFeatureData(featureData, true))
                {
                    var message = string.Format(FeaturesHandlerStrings.ConvertFeatureDataActivity_InvalidFeatureData, featureData.FeatureId);
                    InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
                    _activityContent.LastExitCode = ExitCode.InvalidData;
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ConvertFeatureDataActivityStep), ConvertFeatureDataActivityStep.ConvertFeatureDataError), message.PrefixWithErrorNumber());
                    FinishAsUnsuccessful();
                    return;
                }

                converted.Add(settings);
            }

            foreach (var featureInfo in featureInfos)
            {
                featureInfo.WriteFlag = converted.Contains(featureInfo.FeatureSettings);
            }

            _activityContent.ConvertedFeatureConfigFileData = converted;
            _activityContent.UnsupportedFeatures = unsupported;
            _activityContent.UnknownFeatures = unknown;
            _activityContent.UnmappedFeatures = featureInfos.Where(featureInfo => !featureInfo.WriteFlag).ToList();
            InvokeDone(new SuccessPurpose());
        }
    }
}
