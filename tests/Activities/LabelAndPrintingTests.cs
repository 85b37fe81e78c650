/*
 * Drives the label activities against a DALI driver from Identify, using a printer that is only a
 * folder under the temporary Folder. That folder's path goes into SIMULATED_PRINTER, which the
 * base Dispose clears again. LabelContent derives from the label image activity to reach
 * DetermineLabelContent directly, without building a workflow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using CommLayerInterface;
using LblModule;
using NetworkLayout;
using WorkflowActivities;
using WorkflowActivities.Exceptions;
using WorkflowActivities.Storage;
using Xunit;

namespace Tests.Activities
{
    /// <summary>
    /// The label image of a simulated driver, printing it on the printer stand-in (a folder named
    /// by SIMULATED_PRINTER) and checking that printer.
    /// </summary>
    [Collection("SIMULATED_DEVICES")]
    public class LabelAndPrintingTests : ActivityTestBase
    {
        /// <summary>
        /// The name selected as printer, and the subfolder where printed labels are expected.
        /// </summary>
        private const string PRINTER = "labels";

        [Theory]
        [InlineData(10, "OnSuccess")]
        [InlineData(0, "OnFailure")]
        public void LabelImageIsRenderedFromTheDeviceOrTheErrorIsReported(int fontSize, string expected)
        {
            var device = Identify(CommType.Dali);
            // Lists the driver's identifier as the unique id the label prints.
            Storage.UniqueDeviceIds.Add(((NodeInfo)device.Node.NodeInfo).DeviceIdentifier);
            Storage.LabelPrintingEnablePrinter = true;
            // Font size 10 is expected to render an image wider than it is tall. Font size 0 is
            // expected to fail, leaving LabelImage null and reporting LabelImageCouldNotBeCreated
            // as the message.
            Storage.LabelFontSize = fontSize;
            Written(FileFeature("Aoc", "AocValue", "350"));
            Storage.LabelPrintingPrintFeature1 = true;
            Storage.LabelFeature1 = LabelFeature.Aoc;
            Storage.LabelPrintingPrintCustomField1 = true;
            Storage.SpecificLabelDataValue1 = "Order 2024-000123-XYZ";
            Storage.LabelPrintingPrintDate = true;
            Storage.LabelPrintingPrintDeviceUniqueId = true;
            Storage.LabelPrintingPrintVersion = true;
            Storage.LabelPrintingPrintQrCode = true;

            Assert.Equal(expected, Run(new WorkflowGenerateLabelImageActivity(Storage, false)));

            if (fontSize > 0)
            {
                Assert.True(Storage.LabelImage.Width > Storage.LabelImage.Height);
            }
            else
            {
                Assert.Null(Storage.LabelImage);
                Assert.Equal(Tuple.Create("LabelCreationError", ((int)ErrorCode.LabelImageCouldNotBeCreated).ToString()), Storage.StepAndGuiMessage);
            }
        }

        [Fact]
        public void WithMoreIdsTheQrCodeCarriesTheWriteDevicesId()
        {
            var id = ((NodeInfo)Identify(CommType.Dali).Node.NodeInfo).DeviceIdentifier;
            // With two ids listed, the QR code is expected to carry the write device's identifier,
            // not the first entry in the list.
            Storage.UniqueDeviceIds.AddRange(new[] { "00172A3B4C5D6E99", id });
            Storage.LabelPrintingPrintQrCode = true;

            Assert.Equal(id, LabelContent.Of(Storage)[LabelContentItem.QrCode]);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PrintingSavesTheLabelOnTheConnectedPrinterOrFails(bool connected)
        {
            ConnectPrinter(connected);
            Storage.LabelImage = new Bitmap(40, 20);

            var outcome = Run(new PrintingActivity(Storage, false));

            // The first print is expected as label-1.png in the printer folder, keeping the 40 by
            // 20 size of the bitmap.
            var printed = Path.Combine(Folder, PRINTER, "label-1.png");
            if (connected)
            {
                Assert.Equal("OnSuccess", outcome);
                using (var image = Image.FromFile(printed))
                {
                    Assert.Equal(new Size(40, 20), image.Size);
                }
            }
            else
            {
                Assert.Equal("OnFailure", outcome);
                Assert.False(File.Exists(printed));
                // Without the folder, printing is expected to fail with step PrintingError and
                // message "23".
                Assert.Equal(Tuple.Create("PrintingError", "23"), Storage.StepAndGuiMessage);
            }
        }

        [Theory]
        [InlineData(true, "OnSuccess")]
        [InlineData(false, "OnFailure")]
        public void ValidatingThePrinterTellsWhetherItIsStillConnected(bool connected, string expected)
        {
            ConnectPrinter(connected);

            Assert.Equal(expected, Run(new ValidateDirectPrinterActivity(Storage, false)));

            Assert.Equal(connected ? "ValidateDirectPrinter" : "PrinterError", Storage.StepAndGuiMessage.Item1);
        }

        /// <summary>
        /// Printing is on with the stand-in printer selected; its folder exists only when connected.
        /// </summary>
        private void ConnectPrinter(bool connected)
        {
            // The folder exists only when connected; otherwise the activities see a selected
            // printer whose folder is absent.
            var folder = Path.Combine(Folder, PRINTER);
            if (connected)
            {
                Directory.CreateDirectory(folder);
            }

            // The variable is set in both cases, so a disconnected run still names a printer.
            Environment.SetEnvironmentVariable(PRINTER_VARIABLE, folder);
            Storage.LabelPrintingEnablePrinter = true;
            Storage.LabelPrintingSelectedPrinter = PRINTER;
        }
    }

    /// <summary>
    /// The label content that the workflow's label image step determines from a storage.
    /// </summary>
    internal class LabelContent : WorkflowGenerateLabelImageActivity
    {
        private LabelContent(IGenerateLabelImageActivityContent content) : base(content, false)
        {
        }

        /// <summary>
        /// Builds a throwaway activity over the given content only to call DetermineLabelContent.
        /// </summary>
        public static Dictionary<LabelContentItem, string> Of(IGenerateLabelImageActivityContent content)
        {
            // The first output is discarded; only the per-item strings, keyed by LabelContentItem,
            // are returned.
            new LabelContent(content).DetermineLabelContent(out _, out var itemContent);
            return itemContent;
        }
    }
}
