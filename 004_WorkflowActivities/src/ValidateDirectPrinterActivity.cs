/*
 * Checks that the printer already named in the content's LabelPrintingSelectedPrinter is still
 * connected, without changing that selection. With label printing disabled it succeeds at once.
 * When the printer is not connected, it logs an error, sets the PrinterError step and GUI message,
 * and finishes unsuccessfully; otherwise it finishes with success.
 */
using System;
using System.Diagnostics.Contracts;
using ActivitiesInterface;
using Languages;
using Languages.Resources;
using Utility;

namespace WorkflowActivities
{
    public class ValidateDirectPrinterActivity : Activity
    {
        #region Member variables

        private readonly IValidateDirectPrinterActivityContent _activityContent;

        #endregion Member variables

        #region Constructors

        public ValidateDirectPrinterActivity(IValidateDirectPrinterActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        #endregion Constructors

        #region Implements Activity (public)

        public override string Name => Strings.ValidateDirectPrinterActivityName;

        #endregion Implements Activity (public)

        #region Implements Activity (protected)

        protected override void ResetActivity()
        {
            // Resetting puts the step back to ValidateDirectPrinter, replacing a PrinterError step
            // left by an earlier failed check.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ValidateDirectPrinterActivityStep), ValidateDirectPrinterActivityStep.ValidateDirectPrinter));
        }

        protected override void RunActivity()
        {
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());

                return;
            }

            // The name is only read here; this activity never sets or corrects it, so a
            // disconnected printer is reported rather than replaced.
            var printer = _activityContent.LabelPrintingSelectedPrinter;

            if (!PrinterModule.PrinterUtility.PrinterIsConnected(printer))
            {
                // The error is logged and the PrinterError step and GUI message are set
                // before finishing unsuccessfully, so both the log and the GUI show the cause.
                InvokeLoggableEvent(ComponentStrings.ValidateDirectPrinterActivity_PrinterIsNoLongerConnected, LoggableEventArgs.Levels.Error);
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ValidateDirectPrinterActivityStep), ValidateDirectPrinterActivityStep.PrinterError), StepCodes.ss(25).ToString());
                FinishAsUnsuccessful();

                return;
            }

            // While printing is enabled, a connected printer is the only way to reach success.
            InvokeDone(new SuccessPurpose());
        }

        #endregion Implements Activity (protected)
    }
}
