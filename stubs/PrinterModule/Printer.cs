// Stand-in for a label printer (hardware): "prints" a label by saving it as a numbered PNG file
// (label-1.png, label-2.png, ...) in the simulated printer's folder (see PrinterUtility), and
// reports the result afterwards from another thread, as a print spooler does.

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace PrinterModule
{
    public class Printer
    {
        public Printer(string name, PrinterType type)
        {
            Name = name;
            Type = type;
        }

        /// <summary>
        /// Raised once per Print call with its result.
        /// </summary>
        public event EventHandler<PrinterEventArgs> PrintCommandIssued;

        public string Name { get; }

        public PrinterType Type { get; }

        /// <summary>
        /// Saves the label into the printer's folder; the caller may dispose it once this returns.
        /// </summary>
        public void Print(Bitmap label)
        {
            PrinterEventArgs result;

            if (Type == PrinterType.None || !PrinterUtility.PrinterIsConnected(Name))
            {
                result = new PrinterEventArgs(Name, PrintExitCode.PrinterNotConnected, "printer not connected");
            }
            else if (label == null)
            {
                result = new PrinterEventArgs(Name, PrintExitCode.PrintFailed, "no label image");
            }
            else
            {
                result = SaveLabel(label);
            }

            Task.Run(() => PrintCommandIssued?.Invoke(this, result));
        }

        private PrinterEventArgs SaveLabel(Bitmap label)
        {
            string folder = PrinterUtility.PrinterFolder();
            int number = 1;

            while (File.Exists(Path.Combine(folder, $"label-{number}.png")))
            {
                number++;
            }

            string file = Path.Combine(folder, $"label-{number}.png");

            try
            {
                label.Save(file, ImageFormat.Png);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException || exception is ExternalException)
            {
                return new PrinterEventArgs(Name, PrintExitCode.PrintFailed, exception.Message);
            }

            return new PrinterEventArgs(Name, PrintExitCode.Success, file);
        }
    }
}
