/*
 * Turns DALI commands into two-byte forward frames and sends them one at a time through the base
 * layer's SendFrame, gathering the one-byte answers of a transaction in order. The constructor
 * fixes the layout root, a short address or broadcast. DeviceAddresses scans every short address
 * with Transmit, and the command table decides which ids Transmit accepts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// DALI over an interface on the bus: each command goes out as a forward frame of an address
    /// byte and an opcode (or, for a special command, its address byte and a data byte); a query
    /// is answered in a backward frame of one byte.
    /// </summary>
    internal class DaliCommunicationLayer : CommunicationLayer
    {
        private const byte BROADCAST_COMMAND = 0xFF;

        private readonly Commands _commands;

        public DaliCommunicationLayer(CommType commType, ICommHandler handler, byte? address, Commands commands)
            : base(handler)
        {
            _commands = commands;
            // Without an address the root is a broadcast node, so transactions sent to it reach
            // every device on the bus.
            var rootAddress = address.HasValue
                ? new NetworkAddress(AddressType.ShortAddress, address.Value)
                : new NetworkAddress(AddressType.Broadcast, 0);
            Layout = new NetworkTree(new NetworkNode(commType, rootAddress));
        }

        internal override NetworkTree Layout { get; }

        protected override Version MinimumFirmwareVersion { get; } = new Version(2, 0);

        public override Commands GetCommands()
        {
            return _commands;
        }

        /// <summary>
        /// Asks every short address whether a device is there.
        /// </summary>
        public override IEnumerable<string> DeviceAddresses()
        {
            var addresses = new List<string>();
            for (var shortAddress = 0; shortAddress <= NetworkAddressFactory.MAX_SHORT_ADDRESS; shortAddress++)
            {
                var node = new NetworkNode(Layout.Root.Type, new NetworkAddress(AddressType.ShortAddress, shortAddress));
                byte[] answers;
                // A collision also tells that a device is there.
                var result = Transmit(node, new[] { DaliCommands.QUERY_CONTROL_GEAR_PRESENT }, new byte[0], out answers);
                // ERROR counts as present because the handler reports colliding answers that way;
                // OK with no answer byte means no device at this address.
                if (result == Result.ERROR || answers.Length > 0)
                {
                    addresses.Add(shortAddress.ToString(CultureInfo.InvariantCulture));
                }
            }

            return addresses;
        }

        internal override Result Transmit(NetworkNode node, int[] cmdIds, byte[] data, out byte[] answers)
        {
            var answered = new List<byte>();
            var result = Result.OK;
            var dataIndex = 0;
            answers = new byte[0];

            // The address is checked before any command goes out, so an invalid node fails with
            // FAIL_INVALID_ARG even when every command is special and ignores it.
            byte addressByte;
            if (!TryGetAddressByte(node.Address, out addressByte))
            {
                return Result.FAIL_INVALID_ARG;
            }

            foreach (var cmdId in cmdIds)
            {
                var type = _commands.GetCommandType(cmdId);
                if (type == null)
                {
                    return Result.FAIL_INVALID_ARG;
                }

                byte[] frame;
                if (cmdId >= DaliCommands.FIRST_SPECIAL_COMMAND)
                {
                    // Each special command takes the next unused data byte in order; when the data
                    // runs out it sends 0.
                    var dataByte = data != null && dataIndex < data.Length ? data[dataIndex++] : (byte)0;
                    // Special commands carry their own address byte: DTR0 (257) gives 0xA1 + 2*1 =
                    // 0xA3, and DTR1 (273) gives 0xA1 + 2*17 = 0xC3.
                    frame = new[] { (byte)(DaliCommands.FIRST_SPECIAL_ADDRESS_BYTE + 2 * (cmdId - DaliCommands.FIRST_SPECIAL_COMMAND)), dataByte };
                }
                else
                {
                    frame = new[] { addressByte, (byte)cmdId };
                }

                // A false return stops the transaction; the answers gathered so far are still
                // handed back with the result.
                if (!SendFrame(frame, type, answered, ref result))
                {
                    answers = answered.ToArray();
                    return result;
                }
            }

            answers = answered.ToArray();
            return result;
        }

        private static bool TryGetAddressByte(NetworkAddress address, out byte addressByte)
        {
            addressByte = BROADCAST_COMMAND;
            if (address == null)
            {
                return false;
            }

            switch (address.Type)
            {
                case AddressType.ShortAddress when address.Value >= 0 && address.Value <= NetworkAddressFactory.MAX_SHORT_ADDRESS:
                    // A short address is shifted left with the low bit set, so address 5 gives
                    // 0x0B.
                    addressByte = (byte)((address.Value << 1) | 1);
                    return true;
                case AddressType.Broadcast:
                    return true;
                default:
                    return false;
            }
        }
    }
}
