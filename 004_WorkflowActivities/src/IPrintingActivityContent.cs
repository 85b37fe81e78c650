/*
 * Printing step enum plus content that carries the printer switch, the selected printer name, the
 * label Bitmap to print and a step/message pair for the GUI.
 */
using ActivitiesInterface;
using System;
using System.Drawing;

namespace WorkflowActivities
{
    public enum PrintingActivityStep
    {
        Printing,
        PrintingError
    }

    public interface IPrintingActivityContent : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }

        string LabelPrintingSelectedPrinter { get; set; }

        Bitmap LabelImage { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
