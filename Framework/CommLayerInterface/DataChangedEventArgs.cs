using System;

namespace CommLayerInterface
{
    /// <summary>
    /// Carries the response of a read from a device.
    /// </summary>
    public class DataChangedEventArgs : EventArgs
    {
        public DataChangedEventArgs(CommunicationMessage communicationMessage)
        {
            CommunicationMessage = communicationMessage;
        }

        public CommunicationMessage CommunicationMessage { get; }
    }
}
