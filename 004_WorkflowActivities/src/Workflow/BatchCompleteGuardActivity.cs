/*
 * Checks whether a batch has reached its configured size and picks the workflow's next path from
 * that result. RunActivity logs the current progress against the size, then ends with a
 * batch-complete outcome or an ordinary success.
 */
using ActivitiesInterface;

namespace WorkflowActivities.Workflow
{
	public class BatchCompleteGuardActivity : Activity
	{

		#region Member variables

		private readonly IBatchCompletedGuardActivityContent _activityContent;

		#endregion

		#region Construction and finalization

		public BatchCompleteGuardActivity(IBatchCompletedGuardActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput)
		{
			_activityContent = activityContent;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Gets an English resource text of the activity name. This can be localized and presented in the GUI.
		/// </summary>
		public override string Name { get { return Strings.LocalizedText20697; } }

		#endregion

		#region Protected methods

		/// <summary>
		/// This activity keeps no state of its own beyond the content it was given, so there is
		/// nothing to reset.
		/// </summary>
		protected override void ResetActivity()
		{

		}

		/// <summary>
		/// Implements the actual activity
		/// </summary>
		protected override void RunActivity()
		{
			InvokeLoggableEvent(string.Format(Languages.Languages.GetEnglishResourceTextFromResource(Languages.Resources.ComponentStrings.WorkflowCore_Activity_BatchCompleteGuardActivity_BatchProgressLogMessage), Strings.LocalizedText22282, _activityContent.BatchProgress, _activityContent.BatchSize), LoggableEventArgs.Levels.Info);

			// An exact match is required. Progress 5 of size 5 yields BatchSuccessPurpose, while 3
			// of 5, or any progress above the size, yields SuccessPurpose.
			if (_activityContent.BatchProgress == _activityContent.BatchSize)
			{
				InvokeDone(new BatchSuccessPurpose());
			}
			else
			{
				InvokeDone(new SuccessPurpose());
			}
		}

		#endregion
	}
}
