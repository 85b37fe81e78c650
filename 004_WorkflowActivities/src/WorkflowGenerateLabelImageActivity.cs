/*
 * Generates the label image for the workflow, using custom settings built from the content's font
 * size, width and height. DetermineLabelContent fills the item list in a fixed order: feature 1,
 * feature 2, custom field 1, custom field 2, date, id, version, QR code. Each enabled flag adds
 * its item. The feature items may end up with no text when the matching feature was not written to
 * the device. The id and QR texts both come from DetermineUniqueIdentifierNumber.
 */
using System;
using System.Collections.Generic;
using Languages.Resources;
using LblModule;
using System.Linq;
using NetworkLayout;
using Utility;

namespace WorkflowActivities
{
    public class WorkflowGenerateLabelImageActivity : BaseGenerateLabelImageActivity
    {
        /// <summary>
        /// An id of 16 characters is printed as is; one of 17 is replaced by a localized
        /// placeholder text.
        /// </summary>
        private const int IDENTIFIER_MAX_LENGTH = 16;
        private readonly IGenerateLabelImageActivityContent _activityContent;

        public WorkflowGenerateLabelImageActivity(IGenerateLabelImageActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
            // The settings are always CustomLabelSettings, so the base class's resize branch
            // applies on every run.
            LabelSettings = new CustomLabelSettings(activityContent.LabelFontSize, (float)activityContent.LabelWidth, (float)activityContent.LabelHeight);
        }

        public override string Name => Strings.LocalizedText23198;

        protected override LabelSettings LabelSettings { get; }

        protected override void DetermineLabelContent(out List<LabelContentItem> itemsToDisplay, out Dictionary<LabelContentItem, string> itemContent)
        {
            itemsToDisplay = new List<LabelContentItem>();

            // Keyed by item, so each item may be added once; every item below is added at most
            // once per call.
            itemContent = new Dictionary<LabelContentItem, string>();

            DetermineLabelFeatureContent(itemsToDisplay, itemContent);
            DeterminePrintCustomFieldContent(itemsToDisplay, itemContent);
            DeterminePrintDateContent(itemsToDisplay, itemContent);
        }

        private void DetermineLabelFeatureContent(List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            if (_activityContent.LabelPrintingPrintFeature1)
            {
                // The item is listed for display even if the switch below adds no text for it.
                itemsToDisplay.Add(LabelContentItem.LampPower1);

                DetermineLabelFeatureContent(LabelContentItem.LampPower1, _activityContent.LabelFeature1, itemContent);
            }

            if (!_activityContent.LabelPrintingPrintFeature2)
            {
                return;
            }

            itemsToDisplay.Add(LabelContentItem.LampPower2);

            DetermineLabelFeatureContent(LabelContentItem.LampPower2, _activityContent.LabelFeature2, itemContent);
        }

        private void DeterminePrintCustomFieldContent(List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            if (_activityContent.LabelPrintingPrintCustomField1)
            {
                itemsToDisplay.Add(LabelContentItem.Device1);

                // Custom field texts are clipped to 18 characters by the base class.
                itemContent.Add(LabelContentItem.Device1,
                    ClipCustomFieldData(_activityContent.SpecificLabelDataValue1));
            }

            if (!_activityContent.LabelPrintingPrintCustomField2)
            {
                return;
            }

            itemsToDisplay.Add(LabelContentItem.Device2);

            itemContent.Add(LabelContentItem.Device2, ClipCustomFieldData(_activityContent.SpecificLabelDataValue2));
        }

        private void DeterminePrintDateContent(List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            if (_activityContent.LabelPrintingPrintDate)
            {
                itemsToDisplay.Add(LabelContentItem.DateOfManufacture);

                DateTime todaysDate = DateTime.Today;
                // Local date as day, month and four-digit year separated by dots.
                itemContent.Add(LabelContentItem.DateOfManufacture, todaysDate.ToString(@"dd.MM.yyyy"));
            }

            if (_activityContent.LabelPrintingPrintDeviceUniqueId)
            {
                itemsToDisplay.Add(LabelContentItem.Id);

                string uniqueIdentifierNumber = DetermineUniqueIdentifierNumber();

                // The check needs a non-null id, which DetermineUniqueIdentifierNumber guarantees.
                itemContent.Add(LabelContentItem.Id, uniqueIdentifierNumber.Length <= IDENTIFIER_MAX_LENGTH ? uniqueIdentifierNumber : Strings.LocalizedText21856);
            }

            if (_activityContent.LabelPrintingPrintVersion)
            {
                itemsToDisplay.Add(LabelContentItem.Version);

                // The version text is taken straight from the write device.
                itemContent.Add(LabelContentItem.Version, _activityContent.WriteDevice.Version);
            }

            if (!_activityContent.LabelPrintingPrintQrCode)
            {
                return;
            }

            itemsToDisplay.Add(LabelContentItem.QrCode);

            // The QR value is the id that the id line is chosen from; an empty one gives no QR code.
            itemContent.Add(LabelContentItem.QrCode, DetermineUniqueIdentifierNumber());
        }

        /// <summary>
        /// The device id of the label, empty when there is none.
        /// </summary>
        private string DetermineUniqueIdentifierNumber()
        {
            // With zero or one entry in UniqueDeviceIds the first entry is used; with two or more
            // the index becomes 1 and the write device node's DeviceIdentifier is used instead.
            // For example, a list of three ids yields the node's identifier, not any list entry.
            int itemNumber = 0;

            if (_activityContent.UniqueDeviceIds.Count > 1)
            {
                itemNumber = 1;
            }

            string uniqueIdentifierNumber = itemNumber.Equals(0)
                ? _activityContent.UniqueDeviceIds.FirstOrDefault()
                : ((NodeInfo)_activityContent.WriteDevice.Node.NodeInfo).DeviceIdentifier;

            // FirstOrDefault yields null on an empty list; an empty string keeps the length
            // check of the id line from throwing.
            if (uniqueIdentifierNumber == null)
            {
                uniqueIdentifierNumber = string.Empty;
            }

            return uniqueIdentifierNumber;
        }
        /// <summary>
        /// Only Aoc and Dali1To10 produce text; any other feature value adds nothing to
        /// itemContent.
        /// </summary>
        private void DetermineLabelFeatureContent(LabelContentItem contentFeature, Storage.LabelFeature labelFeature,
            Dictionary<LabelContentItem, string> itemContent)
        {
            switch (labelFeature)
            {
                case Storage.LabelFeature.Aoc:
                    {
                        // Any guards the First call below, so First cannot throw for lack of a
                        // match.
                        bool aocFeatureIsPresent = _activityContent.FeaturesWrittenToDevice.Any(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.Aoc.FeatureId));
                        if (!aocFeatureIsPresent)
                        {
                            break;
                        }
                        FeatureAoc.AocViewModelData aocFeature = _activityContent.FeaturesWrittenToDevice.First(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.Aoc.FeatureId)).ViewModel as FeatureAoc.AocViewModelData;
                        // The cast yields null when the view model is of another type, and then no
                        // text is added.
                        if (aocFeature == null)
                        {
                            break;
                        }

                        // The value and unit are placed into the shared number-with-unit format
                        // string.
                        itemContent.Add(contentFeature, string.Format(CommonStrings.NumberUnit,
                            aocFeature.AocValue.Value, aocFeature.AocValue.Unit));
                        break;
                    }

                case Storage.LabelFeature.Dali1To10:
                    {
                        // Dali1To10 is filled from the minimum dim level 1 to 10 V feature's light
                        // level, looked up the same way as Aoc.
                        bool minDimLevel1To10VFeatureIsPresent =
                           _activityContent.FeaturesWrittenToDevice.Any(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId));
                        if (minDimLevel1To10VFeatureIsPresent)
                        {
                            FeatureMinDimLevel1To10V.MinDimLevel1To10VViewModelData lightLevelFeature =
                            _activityContent.FeaturesWrittenToDevice.First(f => f.FeatureSettings.FeatureId.Equals(Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId)).ViewModel as FeatureMinDimLevel1To10V.MinDimLevel1To10VViewModelData;
                            if (lightLevelFeature == null)
                            {
                                break;
                            }

                            itemContent.Add(contentFeature, string.Format(CommonStrings.NumberUnit,
                            lightLevelFeature.LightLevel.Value, lightLevelFeature.LightLevel.Unit));
                        }

                        break;
                    }
            }
        }
    }
}
