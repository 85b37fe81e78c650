// Stand-in for the printer module's printer look-up (hardware/host printers): the only printer
// is a simulated label printer, the folder named by the environment variable SIMULATED_PRINTER.
// Its name is the folder's name; no such folder (variable unset or folder missing) means no
// printer is connected.

using System;
using System.IO;

namespace PrinterModule
{
    public static class PrinterUtility
    {
        private const string SIMULATED_PRINTER_VARIABLE = "SIMULATED_PRINTER";

        /// <summary>
        /// The name returned when there is no printer. The program compares it with its hidden
        /// string ResourceKeyLookup.sp(20604), which in this build returns its key as text.
        /// </summary>
        private const string NO_PRINTER_NAME = "20604";

        /// <summary>
        /// The folder of the simulated printer, or null when it is not connected.
        /// </summary>
        internal static string PrinterFolder()
        {
            string folder = Environment.GetEnvironmentVariable(SIMULATED_PRINTER_VARIABLE);

            return string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? null : Path.GetFullPath(folder);
        }

        /// <summary>
        /// The connected printer's name, or NO_PRINTER_NAME when none is connected.
        /// </summary>
        public static string DefaultPrinterName()
        {
            string folder = PrinterFolder();

            return folder == null ? NO_PRINTER_NAME : new DirectoryInfo(folder).Name;
        }

        public static bool PrinterIsConnected(string printerName)
        {
            return PrinterFolder() != null && string.Equals(printerName, DefaultPrinterName(), StringComparison.OrdinalIgnoreCase);
        }

        public static PrinterType GetPrinterType(string printerName)
        {
            return PrinterIsConnected(printerName) ? PrinterType.Simulated : PrinterType.None;
        }
    }
}
