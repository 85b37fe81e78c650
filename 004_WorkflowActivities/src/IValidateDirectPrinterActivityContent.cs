/*
 * Declares direct-printer validation steps, including PrinterError, and content with the printer
 * switch, the selected printer name and a GUI step/message pair.
 */
using ActivitiesInterface;
using System;

namespace WorkflowActivities
{
    public enum ValidateDirectPrinterActivityStep
    {
        ValidateDirectPrinter,
        PrinterError
    }

    public interface IValidateDirectPrinterActivityContent : IActivityContent
    {
        bool LabelPrintingEnablePrinter { get; set; }

        string LabelPrintingSelectedPrinter { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
