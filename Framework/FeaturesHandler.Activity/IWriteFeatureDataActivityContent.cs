/*
 * Declares the steps and state of WriteFeatureDataActivity, which writes the flagged features of
 * WriteDevice.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    public enum WriteFeatureDataActivityStep
    {
        WriteFeatureData,
        WriteFeatureDataError
    }

    /// <summary>
    /// Writes the feature data to the device.
    /// </summary>
    public interface IWriteFeatureDataActivityContent : IActivityContent
    {
        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        /// <summary>
        /// Set to a new list at the start of each write run, before any feature is written.
        /// </summary>
        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
