/*
 * Pairs an address type with a number. ToString shows a Broadcast address by its type name and
 * ignores the value; any other type shows the number in invariant culture, e.g. ShortAddress 12
 * gives "12".
 */
using System.Globalization;

namespace NetworkLayout
{
    /// <summary>
    /// The address of a node on its bus.
    /// </summary>
    public class NetworkAddress
    {
        public NetworkAddress(AddressType type, int value)
        {
            Type = type;
            Value = value;
        }

        public AddressType Type { get; }

        public int Value { get; }

        public override string ToString()
        {
            return Type == AddressType.Broadcast ? Type.ToString() : Value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
