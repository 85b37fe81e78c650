// Stand-in for the printer module's printer factory (hardware).

namespace PrinterModule
{
    public static class PrinterFactory
    {
        public static Printer CreatePrinter(string printerName, PrinterType printerType)
        {
            return new Printer(printerName, printerType);
        }
    }
}
