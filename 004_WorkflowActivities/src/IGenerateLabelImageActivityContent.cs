/*
 * Describes what label image generation works with: label size and font size, the two feature
 * slots, one print toggle per label field, two custom text values, and the written device with its
 * unique ids and written features. The rendered Bitmap is held in LabelImage. No step enum is
 * declared here, so SetCurrentStep takes a plain string.
 */
using System.Collections.Generic;
using System.Drawing;
using ActivitiesInterface;
using DeviceLayerInterface;
using FeaturesHandler;
using WorkflowActivities.Storage;
using WorkflowDataHandler;
using System;

namespace WorkflowActivities
{
    public interface IGenerateLabelImageActivityContent : IActivityContent
    {
        int      LabelFontSize                  { get; set; }
        /// <summary>
        /// Width and height are decimals with no unit stated in this contract.
        /// </summary>
        decimal  LabelWidth                     { get; set; }
        decimal  LabelHeight                    { get; set; }
        /// <summary>
        /// Each slot takes a LabelFeature value, and that enum includes None, so a slot can be left
        /// empty.
        /// </summary>
        LabelFeature LabelFeature1              { get; set; }
        LabelFeature LabelFeature2              { get; set; }
        bool     LabelPrintingEnablePrinter     { get; set; }
        bool     LabelPrintingPrintFeature1     { get; set; }
        bool     LabelPrintingPrintFeature2     { get; set; }
        bool     LabelPrintingPrintCustomField1 { get; set; }
        bool     LabelPrintingPrintCustomField2 { get; set; }
        bool     LabelPrintingPrintDate         { get; set; }
        bool     LabelPrintingPrintDeviceUniqueId { get; set; }
        bool     LabelPrintingPrintVersion      { get; set; }
        bool     LabelPrintingPrintQrCode       { get; set; }
        string   SpecificLabelDataValue1        { get; set; }
        string   SpecificLabelDataValue2        { get; set; }
        IDevice  WriteDevice                    { get; set; }
        List<string> UniqueDeviceIds            { get; set; }
        List<IFeatureInfo> FeaturesWrittenToDevice { get; set; }

        Bitmap LabelImage { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
