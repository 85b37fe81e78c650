namespace ActivitiesInterface
{
    /// <summary>
    /// Why an activity is done; the executor follows the transition that belongs to it.
    /// </summary>
    public interface IMessagePurpose
    {
    }

    /// <summary>
    /// Done as intended; follows OnSuccess.
    /// </summary>
    public class SuccessPurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// Done without success; follows OnFailure.
    /// </summary>
    public class FailurePurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// The user cancelled; follows OnCancel.
    /// </summary>
    public class CancelPurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// The user skipped the activity; follows OnSkip.
    /// </summary>
    public class SkipPurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// The user asked for another try; follows OnRetry.
    /// </summary>
    public class RetryPurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// The batch is complete; follows OnBatchSuccess.
    /// </summary>
    public class BatchSuccessPurpose : IMessagePurpose
    {
    }

    /// <summary>
    /// The activity ended because the run is being terminated; the executor goes on with the
    /// shutdown activity.
    /// </summary>
    public class TerminatedPurpose : IMessagePurpose
    {
    }
}
