/*
 * First step of a write run: fills FeatureConfigFileData from the chosen file and clears
 * DeviceFeatures, so that later activities, through DeviceFeatureHandlers.GetFeatureHandlers,
 * build fresh handlers for the new data. Both failure paths go through Fail, which logs, sets the
 * exit code and error step and finishes unsuccessfully. On any failure the previous file data and
 * handlers stay as they were.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.FileHandler;
using FeaturesHandler.MasterFeatureHandler;
using FileHandler;
using Languages;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Loads the feature file at FileLocation (XML, or a .mos file holding it encrypted) into
    /// FeatureConfigFileData; the features of devices handled before are dropped. With
    /// SkipReloadingFile the file loaded before is kept. A file that is not selected or cannot be
    /// read ends the activity unsuccessfully.
    /// </summary>
    public class OpenFileActivity : ActivitiesInterface.Activity
    {
        private readonly IOpenFileActivityContent _activityContent;

        public OpenFileActivity(IOpenFileActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => FeaturesHandlerStrings.OpenFileActivity_Name;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.OpenFile));
        }

        protected override void RunActivity()
        {
            // Skipping needs data already loaded; SkipReloadingFile with FeatureConfigFileData
            // still null loads the file anyway.
            if (_activityContent.SkipReloadingFile && _activityContent.FeatureConfigFileData != null)
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            if (!_activityContent.FileIsSelected())
            {
                Fail(FeaturesHandlerStrings.OpenFileActivity_NoFileSelected);
                return;
            }

            SaveData featureData;
            try
            {
                var fileAccessor = new NonStaticFileAccessor();
                // The extension is compared with the constant ignoring case, so upper and lower
                // case take the decrypting path alike; any other extension is loaded directly.
                featureData = string.Equals(Path.GetExtension(_activityContent.FileLocation), Constants.FileExtensionConstants.Mos, StringComparison.OrdinalIgnoreCase)
                    ? (SaveData)fileAccessor.DecryptAndDeserializeObject(_activityContent.FileLocation, typeof(SaveData))
                    : (SaveData)fileAccessor.Load(_activityContent.FileLocation, typeof(SaveData));
            }
            catch (Exception e)
            {
                // Shows the inner exception's message when there is one, otherwise the exception's
                // own message.
                Fail(string.Format(FeaturesHandlerStrings.OpenFileActivity_FileCouldNotBeLoaded, _activityContent.FileLocation,
                    (e.InnerException ?? e).Message));
                return;
            }

            _activityContent.FeatureConfigFileData = featureData;
            // Cleared only after a successful load, so handlers built for the previous file are
            // not reused with the new data.
            _activityContent.DeviceFeatures = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>();
            LogTextToDebugTextEvent(_activityContent.FileLocation);
            InvokeDone(new SuccessPurpose());
        }

        private void Fail(string message)
        {
            InvokeLoggableEvent(message, LoggableEventArgs.Levels.Error);
            // A missing selection and a failed load both end with FeatureFileCouldNotBeLoaded.
            _activityContent.LastExitCode = ExitCode.FeatureFileCouldNotBeLoaded;
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(OpenFileActivityStep), OpenFileActivityStep.OpenFileError), message.PrefixWithErrorNumber());
            FinishAsUnsuccessful();
        }
    }
}
