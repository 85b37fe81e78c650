using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Closes the communication with the device on the NFC reader.
    /// </summary>
    public class FinalizeNfcCommunicationActivity : FinalizeCommunicationActivity
    {
        public FinalizeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        public override string Name => DeviceActivitiesStrings.FinalizeNfcCommunicationActivity_Name;
    }
}
