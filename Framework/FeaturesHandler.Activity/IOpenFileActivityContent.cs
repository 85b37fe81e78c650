/*
 * Declares the steps and state of OpenFileActivity: OpenFile is set on reset, and OpenFileError
 * goes with the failure message in StepAndGuiMessage.
 */
using System;
using System.Collections.Generic;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler.MasterFeatureHandler;

namespace FeaturesHandler.Activity
{
    public enum OpenFileActivityStep
    {
        OpenFile,
        OpenFileError
    }

    /// <summary>
    /// Opens the feature file to configure the devices with.
    /// </summary>
    public interface IOpenFileActivityContent : IActivityContent
    {
        string FileLocation { get; set; }

        /// <summary>
        /// OpenFileActivity calls this before loading and fails with the no-file message when it
        /// returns false.
        /// </summary>
        bool FileIsSelected();

        SaveData FeatureConfigFileData { get; set; }

        bool SkipReloadingFile { get; set; }

        /// <summary>
        /// Replaced by an empty dictionary after each successful load, so handlers are built again
        /// for the new file.
        /// </summary>
        Dictionary<IDevice, LinkedList<IMasterFeatureHandler>> DeviceFeatures { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
