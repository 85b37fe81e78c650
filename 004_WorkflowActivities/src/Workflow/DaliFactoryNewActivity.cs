/*
 * Optionally performs a complete DALI reset through a discover proxy before letting the workflow
 * continue. When the content's DaliFactoryNew flag is set, RunActivity creates a proxy, subscribes
 * to its completion event and starts the reset. The event handler then either finishes the
 * activity as unsuccessful or falls through to the shared success path. When the flag is clear,
 * the success path runs at once.
 */
using ActivitiesInterface;
using CommLayer.InterfaceProxy;
using CommLayerInterface;
using System;

namespace WorkflowActivities.Workflow
{
	public class DaliFactoryNewActivity : Activity
	{
		#region Member variables

		private readonly IDaliFactoryNewActivityContent _activityContent;
		/// <summary>
		/// This is assigned only when a reset is requested. The event handler relies on it to
		/// unsubscribe.
		/// </summary>
		private DaliDiscoverProxy _daliDiscoverProxy;

		#endregion

		#region Construction and finalization

		public DaliFactoryNewActivity(IDaliFactoryNewActivityContent activityContent, bool waitForUserInput)
			: base(activityContent, waitForUserInput)
		{
			_activityContent = activityContent;
		}
		#endregion

		#region Public methods

		public override string Name
		{
			get
			{
				return Strings.LocalizedText21065;
			}
		}

		#endregion

		#region Protected methods

		protected override void ResetActivity()
		{
			_activityContent.SetCurrentStep(Enum.GetName(typeof(DaliFactoryNewActivityStep), DaliFactoryNewActivityStep.DaliFactoryNew));
		}

		protected override void RunActivity()
		{
			// If no factory reset is requested, the activity succeeds at once and no proxy is
			// created.
			if (_activityContent.DaliFactoryNew)
			{
				_daliDiscoverProxy = new DaliDiscoverProxy(_activityContent.CommunicationManager);

				// Trigger DALIFactoryReset
				_daliDiscoverProxy.CompleteResetDone += Completereset_Done;
				// Completion is reported asynchronously through CompleteResetDone, which is
				// subscribed just above so the result reaches the two-argument handler.
				_daliDiscoverProxy.CompleteReset();
            }
            else
			{
                Completereset_Done();
            }
		}

		private void Completereset_Done(object sender, BooleanResultEventArgs e)
		{
			// The handler unsubscribes first, so each proxy's completion is handled at most once.
			_daliDiscoverProxy.CompleteResetDone -= Completereset_Done;
			if (e.Success == false)
			{
				// The failure is always reported against the DaliFactoryNew step, with an unknown-error
				// exit code.
				Fail(DaliFactoryNewActivityStep.DaliFactoryNew, ExitCode.UnknownError,
					Languages.Languages.PrefixWithErrorNumber(Languages.Resources.ComponentStrings.WorkflowCore_Activity_DaliFactoryNewActivity_ResetFailure));
			}
			else
			{
				// A successful reset shares the same completion path as the skipped reset.
				Completereset_Done();
			}
		}


		private void Completereset_Done()
		{
			InvokeDone(new SuccessPurpose());
		}

		/// <summary>
		/// Helper method that reports an error and finishes the activity as unsuccessful.
		/// </summary>
		/// <param name="step">The activity step that failed.</param>
		/// <param name="exitCode">The exit code to report.</param>
		/// <param name="message">The message to show.</param>
		private void Fail(DaliFactoryNewActivityStep step, ExitCode exitCode, string message)
		{
			_activityContent.LastExitCode = exitCode;
			// The failed step's enum name is stored together with the message, so the GUI can
			// attribute the error to that step.
			_activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(DaliFactoryNewActivityStep), step), message);

			FinishAsUnsuccessful();
		}

		#endregion
		
	}
}
