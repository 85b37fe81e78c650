// Stand-in for the printer module's print result (hardware): what the simulated printer reports
// after a print command.

using System;

namespace PrinterModule
{
    public class PrinterEventArgs : EventArgs
    {
        public PrinterEventArgs(string printerName, PrintExitCode exitCode, string detail)
        {
            PrinterName = printerName;
            ExitCode = exitCode;
            Detail = detail;
        }

        public string PrinterName { get; }

        public PrintExitCode ExitCode { get; }

        /// <summary>
        /// The file written on success, the cause otherwise.
        /// </summary>
        public string Detail { get; }

        /// <summary>
        /// One line for the log, e.g. "Printer 'labels': PrintFailed (disk full)".
        /// </summary>
        public string ToStringCustom()
        {
            return $"Printer '{PrinterName}': {ExitCode} ({Detail})";
        }
    }
}
