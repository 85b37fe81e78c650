// Stand-in for the printer module's printer types (hardware): the simulated label printer is the
// only kind there is.

namespace PrinterModule
{
    public enum PrinterType
    {
        /// <summary>
        /// No printer of that name is connected.
        /// </summary>
        None,

        /// <summary>
        /// The simulated label printer that saves each label as a PNG file in its folder.
        /// </summary>
        Simulated
    }
}
