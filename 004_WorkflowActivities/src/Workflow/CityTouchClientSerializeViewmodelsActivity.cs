/*
 * Collects the serialized data of every view model belonging to the first device's feature
 * handlers and writes it as XML to a location taken from the activity content. A missing location
 * or an empty device set ends the activity as a success without writing anything. Export errors go
 * through Fail, which records an exit code and a step/message pair on the content. When user input
 * is enabled, Fail then waits for the user and turns their answer into a retry, cancel or failure
 * outcome.
 */
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler.MasterFeatureHandler;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using WorkflowDataHandler;

namespace WorkflowActivities.Workflow
{
    public class CityTouchClientSerializeViewmodelsActivity : Activity
    {

        #region Member variables

        private readonly ICityTouchClientSerializeViewmodelsActivityContent _activityContent;

        #endregion


        #region Construction and finalization

        public CityTouchClientSerializeViewmodelsActivity(ICityTouchClientSerializeViewmodelsActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        #endregion Construction and finalization

        #region Public methods

        /// <summary>
        /// Gets an English resource text of the activity name. This can be localized and presented in the GUI.
        /// </summary>
        public override string Name { get { return Strings.LocalizedText21324; } }

        #endregion Public methods


        #region Protected methods

        protected override void ResetActivity()
        {
            // Every run starts in the serialization step. Fail later replaces this with the error
            // step.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(CityTouchClientSerializeViewmodelsActivityStep), CityTouchClientSerializeViewmodelsActivityStep.CityTouchClientSerializeViewModelData));
        }

        /// <summary>
        /// Implements the actual activity
        /// </summary>
        protected override void RunActivity()
        {
            // A missing location is logged as an error, but the activity still completes as a
            // success, so the workflow continues without writing any file.
            if (string.IsNullOrEmpty(_activityContent.CityTouchClientSerializedViewmodelsLocation)) {
                string logMessage = Languages.Languages.GetEnglishResourceTextFromResource(Languages.Resources.ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_NoLocationSpecified);
                InvokeLoggableEvent(logMessage, LoggableEventArgs.Levels.Error);
                InvokeDone(new SuccessPurpose());
                return;
            }

            List<SerializedFeatureItemData> featureData = new List<SerializedFeatureItemData>();
            // With no devices there is nothing to serialize, so the activity succeeds without
            // calling the exporter.
            if (!_activityContent.DeviceFeatures.Any())
            {
                InvokeDone(new SuccessPurpose());
                return;
            }

            // Only the first device in DeviceFeatures is used. Handlers of any further devices are
            // not serialized.
            KeyValuePair<IDevice, LinkedList<IMasterFeatureHandler>> pair = _activityContent.DeviceFeatures.First();
            LinkedList<IMasterFeatureHandler> featureHandlers = pair.Value;
            // This flattens the FeatureInfos of each handler in linked-list order and appends each
            // view model's serialized items, so the exported list follows handler order and then
            // feature order.
            foreach (var viewModelFeatureInfo in featureHandlers.SelectMany(df => df.FeatureInfos))
            {
                featureData.AddRange(viewModelFeatureInfo.ViewModel.Serialize());
            }

            try
            {
                // The XML exporter is created inside the try block, so failures from the factory
                // are handled the same way as failures during export.
                ISerializedFeatureItemDataExporter serializedFeatureItemDataExporter = SerializedFeatureItemDataExporterFactory.CreateExporter(FileFormat.Xml);
                serializedFeatureItemDataExporter.Export(featureData, _activityContent.CityTouchClientSerializedViewmodelsLocation);
            }
            catch (FormatException exception)
            {
                // FormatException is the only case that also logs the exception's own message.
                // Other exceptions log just the generic serialization error.
                InvokeLoggableEvent(Languages.Languages.GetEnglishResourceTextFromResource(Languages.Resources.ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError), LoggableEventArgs.Levels.Error);
                InvokeLoggableEvent(exception.Message, LoggableEventArgs.Levels.Error);
                Fail(ExitCode.CityTouchClientSerializeViewmodelsError,
                     Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError));
                return;
            }
            catch (Exception )
            {
                // Both catch blocks return after Fail, so the success completion below is never
                // reached once an error has been reported.
                InvokeLoggableEvent(Languages.Languages.GetEnglishResourceTextFromResource(Languages.Resources.ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError), LoggableEventArgs.Levels.Error);
                Fail(ExitCode.CityTouchClientSerializeViewmodelsError,
                     Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.WorkflowCore_Activity_CityTouchClientSerializeViewmodelsActivity_SerializationError));
                return;
            }
            // This point is reached only when the export finished without throwing.
            InvokeDone(new SuccessPurpose());
        }

		/// <summary>
		/// Helper method that reports an error and, in the case of a user-visible problem, waits for the user to acknowledge the
		/// error before terminating the workflow.
		/// </summary>
		/// <param name="exitCode">The exit code to report.</param>
		/// <param name="message">The message to show.</param>
		private void Fail(ExitCode exitCode, string message)
        {
            // The exit code and the step/message pair are stored before any waiting, so the GUI
            // can show the error while the user decides.
            _activityContent.LastExitCode = exitCode;
            // This marks the CityTouchClientSerializationError step and pairs its name with the
            // prefixed error message for display.
            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(CityTouchClientSerializeViewmodelsActivityStep), CityTouchClientSerializeViewmodelsActivityStep.CityTouchClientSerializationError), message);

            // Should we wait for user?
            if (WaitForUserInput)
            {
                // This blocks until the user finishes the interaction. The user's choice is read
                // afterwards from UserAction.
                WaitForUserToCompleteInteraction();

                // Keep track of activity flow
                if (Terminating)
                {
                    // Termination is checked first, so it overrides whatever answer the user gave.
                    InvokeDone(new TerminatedPurpose());
                }
                else if (_activityContent.UserAction == UserAction.Yes) // retry
                {
                    InvokeDone(new RetryPurpose());
                }
                else if (_activityContent.UserAction == UserAction.No) // cancel
                {
                    InvokeDone(new CancelPurpose());
                }
                else // Skip, failure
                {
                    // Any answer other than Yes or No ends in failure.
                    InvokeDone(new FailurePurpose());                    
                }
            }
            else // Failure
            {
                // Without user interaction, every export error ends the activity as a failure.
                InvokeDone(new FailurePurpose());
            }
        }

        #endregion Protected methods
    }
}
