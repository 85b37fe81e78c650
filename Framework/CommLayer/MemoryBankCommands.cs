using System.Linq;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// The transactions that read and write bytes of a device's memory bank, per protocol. Over
    /// DALI, DTR1 selects the bank, DTR0 the offset, and each read or write of a memory location
    /// moves DTR0 on by one; a bank is written after ENABLE WRITE MEMORY and unlocking its lock
    /// byte. Over NFC the reader reads and writes the bank directly.
    /// </summary>
    internal static class MemoryBankCommands
    {
        private const byte UNLOCK = 0x55;
        private const byte LOCK_BYTE_OFFSET = 2;

        /// <summary>
        /// The commands and data bytes that read size bytes of the bank from offset on; the
        /// answer holds them in memory order.
        /// </summary>
        public static int[] Read(CommType commType, int bank, int offset, int size, out byte[] data)
        {
            if (commType == CommType.Nfc)
            {
                data = new[] { (byte)bank, (byte)offset, (byte)size };
                return new[] { NfcCommands.READ_MEMORY };
            }

            data = new[] { (byte)bank, (byte)offset };
            return new[] { DaliCommands.DTR1, DaliCommands.DTR0 }
                .Concat(Enumerable.Repeat(DaliCommands.READ_MEMORY_LOCATION, size)).ToArray();
        }

        /// <summary>
        /// The commands and data bytes that write the bytes into the bank from offset on; written
        /// is what the device answers when it took every byte.
        /// </summary>
        public static int[] Write(CommType commType, int bank, int offset, byte[] bytes, out byte[] data, out byte[] written)
        {
            if (commType == CommType.Nfc)
            {
                data = new[] { (byte)bank, (byte)offset }.Concat(bytes).ToArray();
                written = bytes;
                return new[] { NfcCommands.WRITE_MEMORY };
            }

            // Unlock the bank, then write; the device answers every byte it wrote.
            data = new[] { (byte)bank, LOCK_BYTE_OFFSET, UNLOCK, (byte)offset }.Concat(bytes).ToArray();
            written = new[] { UNLOCK }.Concat(bytes).ToArray();
            return new[] { DaliCommands.ENABLE_WRITE_MEMORY, DaliCommands.DTR1, DaliCommands.DTR0, DaliCommands.WRITE_MEMORY_LOCATION, DaliCommands.DTR0 }
                .Concat(Enumerable.Repeat(DaliCommands.WRITE_MEMORY_LOCATION, bytes.Length)).ToArray();
        }
    }
}
