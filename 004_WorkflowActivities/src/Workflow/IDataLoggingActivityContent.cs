/*
 * Collects everything the data logging activity can draw on into one content contract. It holds
 * feature infos and written features, the write and read devices, and batch progress and size. It
 * also holds configuration type and result, the communication manager and type, and the workflow
 * configuration with its file. Logging is steered by the enable flag, output folder, batch file
 * name, file generation frequency and flags for device properties and specific data. A
 * step/message pair and a string step setter report progress and the DataLoggingError step.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.Activity;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using ConfigurationResult = DevLayer.Activity.ConfigurationResult;

namespace WorkflowActivities.Workflow
{
    public enum DataLoggingActivityStep
    {
        DataLogging,
        DataLoggingError
    }

    public interface IDataLoggingActivityContent : IActivityContent
    {
        /// <summary>
        /// FeatureInfos has only a getter, while FeaturesWrittenToDevice can be replaced.
        /// </summary>
        List<IFeatureInfo> FeatureInfos                        { get; }
        string                                      FileLocation                         { get; set; }
        /// <summary>
        /// Two scheduler file locations, one named for single-shot runs.
        /// </summary>
        string                                      SingleShotSchedulerFileLocation      { get; set; }
        string                                      SchedulerFileLocation                { get; set; }
        string                                      SpecificLabelDataValue1              { get; set; }
        string                                      SpecificLabelDataValue2              { get; set; }
        string                                      WorkflowConfigurationFileLocation    { get; set; }
        CommType                                    CommunicationType                    { get; set; }
        WorkflowConfiguration                       WorkflowConfiguration                { get; set; }
        Tuple<string, string>                       StepAndGuiMessage                    { get; set; }
        /// <summary>
        /// Both the written and the read device are exposed to the logging activity.
        /// </summary>
        IDevice                                     WriteDevice                          { get; set; }
        IDevice                                     ReadDevice                           { get; set; }
        uint                                        BatchProgress                        { get; set; }
        uint                                        BatchSize                            { get; set; }
        bool                                        DataLoggingEnabled                   { get; set; }
        string                                      DataLoggingFileLocation              { get; set; }
        /// <summary>
        /// Chooses one output file per device, batch, day, week or month.
        /// </summary>
        DataLoggingFileGenerationFrequency           DataLoggingFileGenerationFrequency   { get; set;}
        ICommunicationManager                       CommunicationManager                 { get; set; }

        string                                      DataLoggingBatchFileName             { get; set; }
        bool                                        DataLoggingReadDevicePropertiesEnabled { get; set; }

        bool                                        DataLoggingSpecificData              { get; set; }
        ConfigurationResult                         ConfigurationResult                  { get; set; }
        List<IFeatureInfo>                          FeaturesWrittenToDevice              { get; set; }
        /// <summary>
        /// A DeviceConfigurationType, a separate type from the DeviceConfigurationMode enum in
        /// Storage.
        /// </summary>
        DeviceConfigurationType                     ConfigurationType                    { get; set; }

        void SetCurrentStep(string step);
    }
}
