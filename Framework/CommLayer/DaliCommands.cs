using System;
using System.IO;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// The DALI command set (file CommLayer/DaliCommands.csv beside the program) and the command
    /// numbers the program sends itself. Numbers from 256 on are the special commands, which
    /// address every device and carry a data byte.
    /// </summary>
    public static class DaliCommands
    {
        public const int RESET = 32;
        public const int SET_SHORT_ADDRESS = 128;
        public const int ENABLE_WRITE_MEMORY = 129;
        public const int QUERY_CONTROL_GEAR_PRESENT = 145;
        public const int READ_MEMORY_LOCATION = 197;
        public const int FIRST_SPECIAL_COMMAND = 256;
        public const int DTR0 = 257;
        public const int DTR1 = 273;
        public const int WRITE_MEMORY_LOCATION = 275;

        /// <summary>
        /// The first address byte of the special commands; each next command adds 2.
        /// </summary>
        public const byte FIRST_SPECIAL_ADDRESS_BYTE = 0xA1;

        public static string FilePath =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommLayer", "DaliCommands.csv");

        public static Commands Load()
        {
            return Commands.Load(FilePath);
        }
    }
}
