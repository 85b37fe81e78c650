/*
 * Keeps one communication layer per protocol, DALI or NFC, and passes each command to the layer
 * that matches the node's type. InitProtocol builds and stores a layer, SwitchToProtocol marks one
 * as current, and CmdWrite numbers a transaction, sends it while holding the bus lock and then
 * passes the result to the caller's callback on the same thread. The layer map, the current layer
 * and every transmission share one lock, so transmissions never overlap.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// The communication manager of the program. One transaction is on the bus at a time; its
    /// transaction id and then its response are reported on the caller's thread.
    /// </summary>
    public class CommunicationManager : ICommunicationManager
    {
        /// <summary>
        /// Created on first access; Lazy's default thread-safe mode gives concurrent first callers
        /// the same object.
        /// </summary>
        private static readonly Lazy<ICommunicationManager> _instance =
            new Lazy<ICommunicationManager>(() => new CommunicationManager());

        private readonly Dictionary<CommType, CommunicationLayer> _layers = new Dictionary<CommType, CommunicationLayer>();
        private readonly object _bus = new object();
        private CommunicationLayer _currentLayer;
        /// <summary>
        /// Incremented with Interlocked outside the lock, so ids are unique and start at 1, but two
        /// callers may reach the bus in a different order than their ids.
        /// </summary>
        private int _lastTransactionId;

        public static ICommunicationManager Instance => _instance.Value;

        public event EventHandler CommunicationTypeChanged;

        public CommType CurrentCommType { get; private set; }

        public ICommunicationLayer GetCurrentCommunicationLayer => _currentLayer;

        public void InitProtocol(CommType commType, ICommHandler handler, byte? address = null)
        {
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }

            if (commType != CommType.Dali && commType != CommType.Nfc)
            {
                throw new ArgumentException(commType.ToString(), nameof(commType));
            }

            // A null address makes this comparison false, so it passes; an address above the
            // maximum short address throws.
            if (address > NetworkAddressFactory.MAX_SHORT_ADDRESS)
            {
                throw new ArgumentException(address.ToString(), nameof(address));
            }

            lock (_bus)
            {
                // The NFC reader reaches the one device in its field, so it takes no address.
                _layers[commType] = commType == CommType.Nfc
                    ? (CommunicationLayer)new NfcCommunicationLayer(handler, NfcCommands.Load())
                    : new DaliCommunicationLayer(commType, handler, address, DaliCommands.Load());
            }
        }

        public ICommunicationLayer SwitchToProtocol(CommType commType)
        {
            CommunicationLayer layer;
            lock (_bus)
            {
                if (!_layers.TryGetValue(commType, out layer))
                {
                    throw new ArgumentException(commType.ToString(), nameof(commType));
                }

                // Switching to the layer that is already current returns it without raising
                // CommunicationTypeChanged.
                if (_currentLayer == layer)
                {
                    return layer;
                }

                _currentLayer = layer;
                CurrentCommType = commType;
            }

            // Raised after the lock is released, so handlers do not run while holding the bus.
            CommunicationTypeChanged?.Invoke(this, EventArgs.Empty);
            return layer;
        }

        public NetworkTree GetNetworkLayout(CommType commType)
        {
            lock (_bus)
            {
                CommunicationLayer layer;
                if (!_layers.TryGetValue(commType, out layer))
                {
                    throw new ArgumentException(commType.ToString(), nameof(commType));
                }

                return layer.Layout;
            }
        }

        public void CmdWrite(NetworkNode node, int[] cmdIds, byte[] data, Action<CommunicationMessage> onResponse,
            Action<int> onTransactionIdAssigned)
        {
            var transactionId = Interlocked.Increment(ref _lastTransactionId);
            // The caller learns the id before the call waits for the bus.
            onTransactionIdAssigned?.Invoke(transactionId);

            Result result;
            byte[] answers;
            lock (_bus)
            {
                CommunicationLayer layer;
                // The layer is chosen by the node's type, not by the current layer. A null node or
                // a type that was never initialised answers NO_SUCH_DEVICE with empty data.
                if (node == null || !_layers.TryGetValue(node.Type, out layer))
                {
                    result = Result.NO_SUCH_DEVICE;
                    answers = new byte[0];
                }
                else
                {
                    try
                    {
                        result = layer.Transmit(node, cmdIds, data, out answers);
                    }
                    catch (Exception)
                    {
                        // The interface failed; what it answered is lost.
                        result = Result.FAIL_CAUGHT_EXCEPTION;
                        answers = new byte[0];
                    }
                }
            }

            // Runs synchronously on the caller's thread once the lock is released, for failed
            // results as well.
            onResponse?.Invoke(new CommunicationMessage(transactionId, cmdIds, answers, result));
        }

        public void StopServices()
        {
            lock (_bus)
            {
                // Afterwards CmdWrite answers NO_SUCH_DEVICE and SwitchToProtocol throws until
                // InitProtocol runs again.
                _layers.Clear();
                _currentLayer = null;
            }
        }
    }
}
