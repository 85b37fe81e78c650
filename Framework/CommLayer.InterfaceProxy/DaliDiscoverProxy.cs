using System;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer.InterfaceProxy
{
    /// <summary>
    /// Works on every device of the DALI bus at once.
    /// </summary>
    public class DaliDiscoverProxy
    {
        private readonly ICommunicationManager _communicationManager;

        public DaliDiscoverProxy(ICommunicationManager communicationManager)
        {
            _communicationManager = communicationManager;
        }

        /// <summary>
        /// Raised when CompleteReset is done; Success tells whether the bus took the reset.
        /// </summary>
        public event EventHandler<BooleanResultEventArgs> CompleteResetDone;

        /// <summary>
        /// Broadcasts RESET, which puts every device's settings back to their reset values. DALI
        /// takes a configuration command only when it comes twice in a row, so it is sent twice.
        /// </summary>
        public void CompleteReset()
        {
            var everyDevice = new NetworkNode(CommType.Dali, new NetworkAddress(AddressType.Broadcast, 0));
            _communicationManager.CmdWrite(everyDevice, new[] { DaliCommands.RESET, DaliCommands.RESET }, new byte[0],
                response => CompleteResetDone?.Invoke(this, new BooleanResultEventArgs(response.Result == Result.OK)), null);
        }
    }
}
