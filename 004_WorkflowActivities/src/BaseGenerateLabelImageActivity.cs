/*
 * Base class for activities that render a label image when label printing is enabled. A subclass
 * supplies the label settings and, through DetermineLabelContent, the items to show and their
 * texts. RunActivity builds a LabelModule from those settings. For custom settings it first
 * replaces the width and height with the computed minimum size, then creates the image. A null
 * image logs an error, sets the error step with its code and finishes unsuccessfully; any other
 * outcome finishes as success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ActivitiesInterface;
using Languages.Resources;
using LblModule;
using WorkflowActivities.Exceptions;

namespace WorkflowActivities
{
    public abstract class BaseGenerateLabelImageActivity : Activity
    {
        private const int NUMBER_OF_CHARACTERS_TO_CLIP_FROM_CUSTOM_FIELDS = 18;
        private readonly IGenerateLabelImageActivityContent _activityContent;

        protected BaseGenerateLabelImageActivity(IGenerateLabelImageActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText21678;

        protected abstract LabelSettings LabelSettings { get; }

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(GenerateLabelImageActivityStep), GenerateLabelImageActivityStep.GenerateLabelImage));
        }

        protected override void RunActivity()
        {
            // With printing disabled no image is made and the activity still succeeds; LabelImage
            // keeps whatever it held before.
            if (_activityContent.LabelPrintingEnablePrinter)
            {
                DetermineLabelContent(out List<LabelContentItem> itemsToDisplay, out Dictionary<LabelContentItem, string> itemContent);
                ILabelModule labelModule = new LabelModule(LabelSettings);

                // Resizing happens after the module is created but before CreateLabel, and
                // overwrites the settings' configured width and height with the measured minimum.
                if (LabelSettings is CustomLabelSettings customLabelSettings)
                {
                    SizeF minimumLabelSize = labelModule.CalculateMinimumLabelSize(CommonStrings.NominalLightLevelLabel, itemsToDisplay, itemContent);

                    customLabelSettings.LabelWidth = minimumLabelSize.Width;
                    customLabelSettings.LabelHeight = minimumLabelSize.Height;
                }

                _activityContent.LabelImage = labelModule.CreateLabel(CommonStrings.NominalLightLevelLabel, itemsToDisplay, itemContent);

                if (_activityContent.LabelImage == null)
                {
                    InvokeLoggableEvent(ComponentStrings.GenerateLabelImageActivity_LabelCannotBeCreated, LoggableEventArgs.Levels.Error);

                    // Pairs the error step's name with the numeric error code written as text.
                    _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(GenerateLabelImageActivityStep), GenerateLabelImageActivityStep.LabelCreationError), ((int)ErrorCode.LabelImageCouldNotBeCreated).ToString());
                    FinishAsUnsuccessful();

                    return;
                }
            }

            InvokeDone(new SuccessPurpose());
        }

        protected abstract void DetermineLabelContent(out List<LabelContentItem> itemsToDisplay, out Dictionary<LabelContentItem, string> itemContent);

        /// <summary>
        /// Keeps at most the first 18 characters: a 25-character value is cut to 18, while a
        /// 10-character one is returned unchanged.
        /// </summary>
        protected string ClipCustomFieldData(string input)
        {
            return input.Substring(0, Math.Min(input.Length, NUMBER_OF_CHARACTERS_TO_CLIP_FROM_CUSTOM_FIELDS));
        }
    }
}
