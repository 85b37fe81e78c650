/*
 * Declares default-printer selection steps, including an error step, and content with the printer
 * switch, the chosen printer name and a step/message pair.
 */
using System;
using ActivitiesInterface;

namespace WorkflowActivities
{
    public enum SelectDefaultPrinterStep
    {
        SelectDefaultPrinter,
        SelectDefaultPrinterError
    }

    public interface ISelectDefaultPrinterActivity : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }

        string LabelPrintingSelectedPrinter { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
