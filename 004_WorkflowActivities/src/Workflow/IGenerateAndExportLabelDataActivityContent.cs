/*
 * Declares steps and content for generating and exporting label data. The content holds label data
 * switches and locations, the two specific label values, and the written device with its written
 * features. It also holds the device-to-feature-handler map, node info, the communication manager,
 * the configuration mode and batch progress. Progress and errors go out through a GUI step/message
 * pair and a string step setter.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using FeaturesHandler.MasterFeatureHandler;
using WorkflowActivities.Storage;
using NetworkLayout;
using CommLayer;

namespace WorkflowActivities.Workflow
{
    /// <summary>
    /// One normal step, then separate error steps for generating and for exporting the label data.
    /// </summary>
    public enum GenerateAndExportLabelDataStep
    {
        GenerateAndExportLabelData,
        GenerateLabelDataError,
        ExportLabelDataError
    }

    public interface IGenerateAndExportLabelDataActivityContent : IActivityContent
    {
        bool                    LabelPrintingSpecificData           { get; set; }
        bool                    LabelPrintingIncludeUniqueIdOfDevice { get; set; }
        bool                    LabelDataEnabled                    { get; set; }
        string                  LabelDataLocation                   { get; set; }
        string                  FileLocation                        { get; set; }
        IDevice                 WriteDevice                         { get; set; }
        string                  SpecificLabelDataValue1             { get; set; }
        string                  SpecificLabelDataValue2             { get; set; }
        /// <summary>
        /// Mode and batch progress sit next to the device data in this contract.
        /// </summary>
        DeviceConfigurationMode ConfigurationMode                   { get; set; }
        uint                    BatchProgress                       { get; set; }
        /// <summary>
        /// Maps each device to a linked list of master feature handlers, the same shape as in the
        /// view model and exporter contents.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }
        List<IFeatureInfo>      FeaturesWrittenToDevice             { get; set; }
        INodeInfo               NodeInfo                            { get; set; }
        ICommunicationManager   CommunicationManager                { get; set; }
        Tuple<string, string>   StepAndGuiMessage                   { get; set; }

        void SetCurrentStep(string step);
    }
}
