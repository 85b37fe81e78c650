using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// The commands of the NFC reader. The reader reads and writes the memory banks of the device
    /// in its field directly; each command goes out as one frame of its number and its data bytes.
    /// </summary>
    public static class NfcCommands
    {
        /// <summary>
        /// Answers the unique id of the device in the field.
        /// </summary>
        public const int INVENTORY = 1;

        /// <summary>
        /// Data: bank, offset, length. Answers the bytes read.
        /// </summary>
        public const int READ_MEMORY = 2;

        /// <summary>
        /// Data: bank, offset, the bytes. Answers the bytes written, up to the first one refused.
        /// </summary>
        public const int WRITE_MEMORY = 3;

        public static Commands Load()
        {
            return Commands.Parse(new[]
            {
                "CMD_ID,CMD_NAME,CMD_TYPE",
                INVENTORY + ",INVENTORY,Query",
                READ_MEMORY + ",READ MEMORY (bank offset length),Query",
                WRITE_MEMORY + ",WRITE MEMORY (bank offset data),Command"
            });
        }
    }
}
