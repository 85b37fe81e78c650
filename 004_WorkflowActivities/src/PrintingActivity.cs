/*
 * Prints the label image held by the activity content on the selected printer and turns the
 * printer's completion event into the activity's result. RunActivity starts the print and returns.
 * Printer_PrintCommandIssued finishes the activity later, either with success or through
 * HandlePrintFailure, which may wait for the user before choosing the outcome. The content object
 * is shared state: it supplies the printer name and the image, and it receives the step and the
 * GUI message. Once printing has started, every finish path disposes the label image except a
 * Retry chosen by the user.
 */
using System;
using System.Linq;
using ActivitiesInterface;
using Languages;
using PrinterModule;

namespace WorkflowActivities
{
    public class PrintingActivity : Activity
    {
        #region Member variables

        private readonly IPrintingActivityContent _activityContent;

        #endregion Member variables

        #region Constructors

        public PrintingActivity(IPrintingActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        #endregion Constructors

        #region Implements Activity (public)

        public override string Name => Strings.PrintingActivityName;

        #endregion Implements Activity (public)

        #region Implements Activity (protected)

        /// <summary>
        /// Puts the content back on the Printing step; in this class, only the failure handler sets
        /// the PrintingError step.
        /// </summary>
        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(PrintingActivityStep), PrintingActivityStep.Printing));
        }

        protected override void RunActivity()
        {
            // With label printing disabled no label image was generated, so the step succeeds at
            // once with nothing to dispose.
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());

                return;
            }

            var printerName = _activityContent.LabelPrintingSelectedPrinter;
            var type = PrinterUtility.GetPrinterType(printerName);
            var printer = PrinterFactory.CreatePrinter(printerName, type);

            // The handler is subscribed before Print is called, so a completion raised during the
            // Print call itself is not missed.
            printer.PrintCommandIssued += Printer_PrintCommandIssued;
            printer.Print(_activityContent.LabelImage);
        }

        #endregion Implements Activity (protected)

        #region Private member methods

        private void Printer_PrintCommandIssued(object sender, PrinterEventArgs e)
        {
            if (e.ExitCode == PrintExitCode.Success)
            {
                DisposeLabelImage();

                InvokeDone(new SuccessPurpose());
            }
            else
            {
                InvokeLoggableEvent(Languages.Languages.GetEnglishResourceTextFromResource(ResourceKeyLookup.sp(20517)), LoggableEventArgs.Levels.Error);
                InvokeLoggableEvent(string.Format(Strings.PrintingLogMessage, e.ToStringCustom()), LoggableEventArgs.Levels.Error, LoggableEventArgs.Type.Error);

                // The PrintingError step and GUI message are set before HandlePrintFailure runs,
                // so they are already in place while the user is asked to respond.
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(PrintingActivityStep), PrintingActivityStep.PrintingError), StepCodes.ss(23).ToString());

                HandlePrintFailure();
            }
        }

        private void HandlePrintFailure()
        {
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();

                // Termination takes precedence over any user action: the image is disposed and the
                // activity ends as terminated.
                if (Terminating)
                {
                    DisposeLabelImage();

                    InvokeDone(new TerminatedPurpose());

                    return;
                }

                // WaitForUserInput is read again after the wait; if it is false by then, control
                // falls through to the plain failure at the end.
                if (WaitForUserInput)
                {
                    // The user's action maps to the purpose of the same name; any action other
                    // than Skip, Retry or Cancel gives a failure.
                    var purpose = (_activityContent.UserAction == UserAction.Skip) ? (IMessagePurpose)new SkipPurpose() :
                                  (_activityContent.UserAction == UserAction.Retry) ? new RetryPurpose() :
                                  (_activityContent.UserAction == UserAction.Cancel) ? new CancelPurpose() : (IMessagePurpose)new FailurePurpose();

                    // On Retry the image is left undisposed, because a new run of RunActivity
                    // prints the same LabelImage again.
                    if (_activityContent.UserAction != UserAction.Retry)
                        DisposeLabelImage();

                    InvokeDone(purpose);

                    return;
                }
            }

            DisposeLabelImage();

            InvokeDone(new FailurePurpose());
        }

        private void DisposeLabelImage()
        {
            _activityContent.LabelImage.Dispose();
        }

        #endregion Private member methods
    }
}
