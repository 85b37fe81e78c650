/*
 * Declares the steps and state of VerifyFeatureDataActivity, which reads the handlers of
 * WriteDevice from DeviceFeatures.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    public enum VerifyFeatureDataActivityStep
    {
        VerifyFeatureData,
        VerifyFeatureDataError
    }

    /// <summary>
    /// Verifies the feature data written to the device.
    /// </summary>
    public interface IVerifyFeatureDataActivityContent : IActivityContent
    {
        IDevice WriteDevice { get; set; }

        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        /// <summary>
        /// Filled by WriteFeatureDataActivity; only these features are verified.
        /// </summary>
        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        /// <summary>
        /// When false, verification succeeds at once without reading the device.
        /// </summary>
        bool WriteAndVerify { get; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
