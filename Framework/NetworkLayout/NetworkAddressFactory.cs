using System;
using System.Globalization;
using CommLayerInterface;

namespace NetworkLayout
{
    /// <summary>
    /// Builds the address of a node from the text a user entered.
    /// </summary>
    public static class NetworkAddressFactory
    {
        public const int MAX_SHORT_ADDRESS = 63;

        /// <summary>
        /// Creates the address of the given type for a node reached over the given protocol. A short
        /// address is a number from 0 to 63; a broadcast ignores the text.
        /// </summary>
        public static NetworkAddress Create(CommType nodeType, AddressType addressType, string address)
        {
            if (nodeType != CommType.Dali)
            {
                throw new ArgumentException(nodeType.ToString(), nameof(nodeType));
            }

            switch (addressType)
            {
                case AddressType.ShortAddress:
                    int value;
                    if (!int.TryParse(address, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)
                        || value < 0 || value > MAX_SHORT_ADDRESS)
                    {
                        throw new ArgumentException(address, nameof(address));
                    }

                    return new NetworkAddress(AddressType.ShortAddress, value);
                case AddressType.Broadcast:
                    return new NetworkAddress(AddressType.Broadcast, 0);
                default:
                    throw new ArgumentException(addressType.ToString(), nameof(addressType));
            }
        }
    }
}
