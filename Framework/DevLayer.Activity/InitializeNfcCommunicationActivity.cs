/*
 * Reuses the DALI opening sequence for the NFC reader by overriding only the name and the
 * protocol.
 */
using CommLayerInterface;
using Languages.Resources;

namespace DevLayer.Activity
{
    /// <summary>
    /// Opens the communication with the device on the NFC reader.
    /// </summary>
    public class InitializeNfcCommunicationActivity : InitializeCommunicationActivity
    {
        public InitializeNfcCommunicationActivity(IInitializeFinalizeCommunicationActivityContent activityContent, bool waitForUserInput)
            : base(activityContent, waitForUserInput)
        {
        }

        public override string Name => DeviceActivitiesStrings.InitializeNfcCommunicationActivity_Name;

        /// <summary>
        /// The base switches to this protocol, looks for a device over it and names it when
        /// switching throws.
        /// </summary>
        protected override CommType CommunicationType => CommType.Nfc;
    }
}
