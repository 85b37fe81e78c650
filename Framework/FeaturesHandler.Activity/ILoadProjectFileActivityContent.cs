/*
 * Declares the state for loading a project file; FeatureConfigFileData and SkipReloadingFile carry
 * the same names that OpenFileActivity works with, and no step enum is declared beside it.
 */
using System;
using ActivitiesInterface;
using FeatureGenerics.FileHandler;
using FeaturesHandler.FileHandler;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Loads a project file and the feature data it holds.
    /// </summary>
    public interface ILoadProjectFileActivityContent : IActivityContent
    {
        ProjectFile ProjectFile { get; set; }

        string FileLocation { get; set; }

        string EncryptedProjectFile { get; set; }

        /// <summary>
        /// Under the same name, OpenFileActivity keeps already loaded data instead of reading the
        /// file again.
        /// </summary>
        bool SkipReloadingFile { get; set; }

        SaveData FeatureConfigFileData { get; set; }

        bool BatchSizeLoadedFromProjectFile { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
