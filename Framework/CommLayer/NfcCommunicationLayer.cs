using System;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// NFC over a reader: the reader talks to the one device in its field, so every node reaches
    /// that device. Each command goes out as a frame of its number followed by the data bytes.
    /// </summary>
    internal class NfcCommunicationLayer : CommunicationLayer
    {
        private readonly Commands _commands;

        public NfcCommunicationLayer(ICommHandler handler, Commands commands)
            : base(handler)
        {
            _commands = commands;
            Layout = new NetworkTree(new NetworkNode(CommType.Nfc, new NetworkAddress(AddressType.Broadcast, 0)));
        }

        internal override NetworkTree Layout { get; }

        protected override Version MinimumFirmwareVersion { get; } = new Version(1, 0);

        public override Commands GetCommands()
        {
            return _commands;
        }

        /// <summary>
        /// The address of the device in the field, when one answers.
        /// </summary>
        public override IEnumerable<string> DeviceAddresses()
        {
            byte[] answers;
            var result = Transmit(Layout.Root, new[] { NfcCommands.INVENTORY }, new byte[0], out answers);
            return result == Result.OK ? new[] { Layout.Root.Address.ToString() } : new string[0];
        }

        internal override Result Transmit(NetworkNode node, int[] cmdIds, byte[] data, out byte[] answers)
        {
            var answered = new List<byte>();
            var result = Result.OK;
            answers = new byte[0];

            foreach (var cmdId in cmdIds)
            {
                var type = _commands.GetCommandType(cmdId);
                if (type == null)
                {
                    return Result.FAIL_INVALID_ARG;
                }

                var frame = new[] { (byte)cmdId }.Concat(data ?? new byte[0]).ToArray();
                if (!SendFrame(frame, type, answered, ref result))
                {
                    answers = answered.ToArray();
                    return result;
                }
            }

            answers = answered.ToArray();
            return result;
        }
    }
}
