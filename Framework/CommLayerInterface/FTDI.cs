using System.Collections.Generic;

namespace CommLayerInterface
{
    /// <summary>
    /// The USB chips of the DALI interfaces the program works with.
    /// </summary>
    public static class FTDI
    {
        /// <summary>
        /// The interface type names, as an interface's Value in the communication settings.
        /// </summary>
        public static IEnumerable<string> SupportedInterfaces { get; } = new[] { "FT232R", "FT230X" };
    }
}
