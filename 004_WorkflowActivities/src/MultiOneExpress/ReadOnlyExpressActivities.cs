/*
 * Holds two express-workflow activities. ExpressGenerateLabelImageActivity fills label content for
 * its base class. Each enabled print option adds a label item. Its value comes from the features
 * already written to the device, or from today's date. DetermineFeaturesToReadActivity sets read
 * flags from the features the read device lists. It fails the activity when the device lists
 * neither the AOC feature nor the 1-10V minimum dim level feature.
 */
using ActivitiesInterface;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using DatabaseHandler;
using DeviceLayer;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureMinDimLevel1To10V;
using FeatureAoc;
using FeaturesHandler;
using System;
using WorkflowDataHandler;
using WorkflowActivities.MultiOne;

using LblModule;
using Utility;

namespace WorkflowActivities.MultiOneExpress
{
    public class ExpressGenerateLabelImageActivity : BaseGenerateLabelImageActivity
    {
        private readonly IGenerateLabelImageActivityContent _activityContent;


        public ExpressGenerateLabelImageActivity(IGenerateLabelImageActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            // Font size, width and height are taken from the activity content once, at
            // construction; the get-only LabelSettings property keeps that object.
            LabelSettings = new CustomLabelSettings(activityContent.LabelFontSize, activityContent.LabelWidth, activityContent.LabelHeight);
        }

        public override string Name => Strings.LocalizedText21978;

        protected override LabelSettings LabelSettings { get; }

        /// <summary>
        /// Each enabled option adds its item to itemsToDisplay even when no value is found. This
        /// means itemContent can lack keys that the list contains. With all three options off, both
        /// collections are returned empty.
        /// </summary>
        protected override void DetermineLabelContent(out List<LabelContentItem> itemsToDisplay, out Dictionary<LabelContentItem, string> itemContent)
        {
            itemsToDisplay = new List<LabelContentItem>();
            itemContent = new Dictionary<LabelContentItem, string>();

            
            if (_activityContent.LabelPrintingPrintFeature1)
            {
                itemsToDisplay.Add(LabelContentItem.AocParameter);
                // Only the first written feature with the AOC id is used. A view model of another
                // type leaves the item without content.
                if (_activityContent.FeaturesWrittenToDevice.Any(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.Aoc.FeatureId)))
                {
                    var aoc = _activityContent.FeaturesWrittenToDevice.First(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.Aoc.FeatureId)).ViewModel as AocViewModelData;
                    if(aoc != null)
                    {
                        // Value and unit are joined by one space; for example, value 500 with unit
                        // mA gives "500 mA".
                        itemContent.Add(LabelContentItem.AocParameter, $"{aoc.AocValue.Value} {aoc.AocValue.Unit}");
                    }
                }
            }

            if (_activityContent.LabelPrintingPrintFeature2)
            {
                itemsToDisplay.Add(LabelContentItem.MinDimParameter);
                // This is the same first-match lookup as for AOC, with the type test folded into
                // the condition through a pattern variable.
                if (_activityContent.FeaturesWrittenToDevice.Any(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId)) &&
                    _activityContent.FeaturesWrittenToDevice.First(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId)).ViewModel is MinDimLevel1To10VViewModelData data)
                {
                    itemContent.Add(LabelContentItem.MinDimParameter, $"{data.LightLevel.Value} {data.LightLevel.Unit}");
                }
            }

            if (_activityContent.LabelPrintingPrintDate)
            {
                itemsToDisplay.Add(LabelContentItem.Date);
                // Uses the local current date, formatted as year-month-day with dashes.
                itemContent.Add(LabelContentItem.Date, DateTime.Today.ToString("yyyy-MM-dd"));
            }
        }
    }
    public class DetermineFeaturesToReadActivity : Activity
    {
        private readonly IDetermineFeaturesToRead _activityContent;

        public DetermineFeaturesToReadActivity(IDetermineFeaturesToRead activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        public override string Name => Strings.LocalizedText21780;

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(System.Enum.GetName(typeof(DetermineFeaturesToReadStep), DetermineFeaturesToReadStep.DetermineFeaturesToRead));
        }

        protected override void RunActivity()
        {

            // Each flag is true when the read device lists a feature with the matching id. Both
            // flags can be true, and later activities read them from the shared content.
            _activityContent.ShouldReadAocValue = _activityContent.ReadDevice.Features.Exists(x => x.FeatureId == FeatureSet.Aoc.FeatureId);
            _activityContent.ShouldReadMinDimLevel1To10V = _activityContent.ReadDevice.Features.Exists(x => x.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId);


            // With neither feature present there is nothing to read. The error step name is then
            // paired with a numeric message code, and the activity ends unsuccessful instead of
            // calling InvokeDone.
            if (!_activityContent.ShouldReadAocValue && !_activityContent.ShouldReadMinDimLevel1To10V)
            {
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(System.Enum.GetName(typeof(DetermineFeaturesToReadStep), DetermineFeaturesToReadStep.DetermineFeaturesToReadError), 42.ToString());

                FinishAsUnsuccessful();
                return;
            }
            InvokeDone(new SuccessPurpose());
        }
    }
}
