/*
 * Declares steps and content for exporting input data. The content holds the
 * device-to-feature-handler map, the feature config file data, node info and configuration result,
 * with a GUI step/message pair and a failure step.
 */
using System;
using ActivitiesInterface;
using FeaturesHandler.Activity;
using FeatureGenerics.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using DeviceLayerInterface;
using NetworkLayout;
using System.Collections.Generic;
using ConfigurationResult = DevLayer.Activity.ConfigurationResult;

namespace WorkflowActivities.Workflow
{
    public enum EcoFactorylinkDatabaseInputExporterActivityStep
    {
        EcoFactorylinkExportingDataFailed,
        EcoFactorylinkStartGeneratingExportData
    }

    public interface IEcoFactorylinkInputExporterActivityContent : IActivityContent
    {
        Tuple<string, string> StepAndGuiMessage { get; set; }

        /// <summary>
        /// Only a getter, as in the device-properties content.
        /// </summary>
        string EcoFactoryLinkOutputLocation { get; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        INodeInfo NodeInfo { get; set; }

        ConfigurationResult ConfigurationResult { get; set; }

        void SetCurrentStep(string step);
    }
}
