/*
 * When label printing is enabled, stores the system default printer name in the content's
 * LabelPrintingSelectedPrinter and finishes with success. If that name equals a resource string,
 * it sets an error step instead and finishes unsuccessfully. With printing disabled it finishes at
 * once and leaves the selected printer unchanged.
 */
using System;
using System.Diagnostics.Contracts;
using ActivitiesInterface;
using Languages;
using Utility;

namespace WorkflowActivities
{
    public class SelectDefaultPrinterActivity : Activity
    {
        #region Member variables

        private readonly ISelectDefaultPrinterActivity _activityContent;

        #endregion Member variables

        #region Constructors

        public SelectDefaultPrinterActivity(ISelectDefaultPrinterActivity activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
            _activityContent = activityContent;
        }

        #endregion Constructors

        #region Implements Activity (public)

        public override string Name => Strings.SelectDefaultPrinterActivityName;

        #endregion Implements Activity (public)

        #region Implements Activity (protected)

        protected override void ResetActivity()
        {
            _activityContent.SetCurrentStep(Enum.GetName(typeof(SelectDefaultPrinterStep), SelectDefaultPrinterStep.SelectDefaultPrinter));
        }

        protected override void RunActivity()
        {
            if (!_activityContent.LabelPrintingEnablePrinter)
            {
                InvokeDone(new SuccessPurpose());

                return;
            }

            // The name is written before the check, so even on the error path the selected printer
            // holds the string that was compared.
            _activityContent.LabelPrintingSelectedPrinter = PrinterModule.PrinterUtility.DefaultPrinterName();

            // A match with this resource string is treated as "no printer found", giving the
            // SelectDefaultPrinterError step and an unsuccessful finish.
            if (_activityContent.LabelPrintingSelectedPrinter == ResourceKeyLookup.sp(20604))
            {
                _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(SelectDefaultPrinterStep), SelectDefaultPrinterStep.SelectDefaultPrinterError), StepCodes.ss(24).ToString());

                // Unlike the other paths, this one ends through FinishAsUnsuccessful rather than
                // InvokeDone.
                FinishAsUnsuccessful();

                return;
            }

            InvokeDone(new SuccessPurpose());
        }

        #endregion Implements Activity (protected)
    }
}
