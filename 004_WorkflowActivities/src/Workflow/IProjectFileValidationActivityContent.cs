using System;
using ActivitiesInterface;
using FeaturesHandler.FileHandler;
using FeaturesHandler.Activity;
using CommLayerInterface;
using FeatureGenerics.FileHandler;
using WorkflowActivities.Storage;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// This enumeration holds the steps available for the project file validation activity. 
    /// 
    /// ValidateProjectFile - The activity will validate the current project file.
    /// ProjectFileValidationError - There was an error in the project file validation.
    /// </summary>
    public enum ProjectFileValidationActivityStep
    {
        ValidateProjectFile,

        ProjectFileValidationError
    }

    public interface IProjectFileValidationActivityContent : IActivityContent
    {
        /// <summary>
        /// Loaded project file. Validation copies its settings, such as batch size, label options
        /// and mode, into the properties below.
        /// </summary>
        ProjectFile ProjectFile { get; set; }

        DeviceConfigurationType ConfigurationType { get; set; }

        bool LabelPrintingSpecificData { get; set; }      
        bool BatchSizeLoadedFromProjectFile { get; set; }
        bool LabelPrintingEnablePrinter { get; set; }
        bool LabelDataEnabled { get; set; }

        /// <summary>
        /// Set when the project file is already loaded, so it is not read again.
        /// </summary>
        bool SkipReloadingFile { get; set; }

        CommType CommunicationType { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        /// <summary>
        /// For saving the batch size loaded from a valid project file.
        /// </summary>
        uint BatchSize { get; set; }

        DeviceConfigurationMode ConfigurationMode { get; set; }

        string SpecificLabelDataValue1 { get; set; }
        string SpecificLabelDataValue2 { get; set; }
        SaveData FeatureConfigFileData { get; set; }

        void SetCurrentStep(string step);
    }
}
