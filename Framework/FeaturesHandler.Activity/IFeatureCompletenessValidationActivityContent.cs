using System;
using System.Collections.Generic;
using ActivitiesInterface;

namespace FeaturesHandler.Activity
{
    public enum FeatureCompletenessValidationActivityStep
    {
        FeatureCompletenessValidation,
        FeatureCompletenessValidationError
    }

    /// <summary>
    /// Checks that every feature of the feature file can be written to the device.
    /// </summary>
    public interface IFeatureCompletenessValidationActivityContent : IActivityContent
    {
        List<string> UnsupportedFeatures { get; set; }

        List<IFeatureInfo> UnmappedFeatures { get; set; }

        List<IFeatureSettings> UnknownFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
