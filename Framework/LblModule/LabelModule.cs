using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using QRCoder;

namespace LblModule
{
    /// <summary>
    /// Lays out and renders labels with System.Drawing: the bold title and one text line per item
    /// in a column on the left, the QR code on the right, and a margin of half a text line around
    /// both.
    /// </summary>
    public class LabelModule : ILabelModule
    {
        /// <summary>
        /// Smallest side of one QR code module in pixels, so the code stays readable.
        /// </summary>
        private const int MINIMUM_QR_MODULE_SIZE = 3;

        private readonly LabelSettings _labelSettings;

        public LabelModule(LabelSettings labelSettings)
        {
            _labelSettings = labelSettings;
        }

        public SizeF CalculateMinimumLabelSize(string title, List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            if (_labelSettings.FontSize <= 0)
            {
                return SizeF.Empty;
            }

            using (var measureImage = new Bitmap(1, 1))
            using (Graphics graphics = Graphics.FromImage(measureImage))
            using (var titleFont = new Font(FontFamily.GenericSansSerif, _labelSettings.FontSize, FontStyle.Bold, GraphicsUnit.Point))
            using (var textFont = new Font(FontFamily.GenericSansSerif, _labelSettings.FontSize, FontStyle.Regular, GraphicsUnit.Point))
            using (QRCodeData qrCode = CreateQrCode(itemsToDisplay, itemContent))
            {
                int margin = GetMargin(graphics, textFont);
                SizeF textSize = MeasureText(graphics, titleFont, textFont, title, GetTextLines(itemsToDisplay, itemContent));
                int qrCodeSide = qrCode == null ? 0 : GetQrModuleSize(textSize.Height, qrCode) * qrCode.ModuleMatrix.Count;

                float width = margin + textSize.Width + (qrCode == null ? 0 : margin + qrCodeSide) + margin;
                float height = margin + Math.Max(textSize.Height, qrCodeSide) + margin;

                return new SizeF((float)Math.Ceiling(width), (float)Math.Ceiling(height));
            }
        }

        public Bitmap CreateLabel(string title, List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            Size labelSize = Size.Ceiling(_labelSettings.LabelSize);

            if (_labelSettings.FontSize <= 0 || labelSize.Width < 1 || labelSize.Height < 1)
            {
                return null;
            }

            var label = new Bitmap(labelSize.Width, labelSize.Height);

            using (Graphics graphics = Graphics.FromImage(label))
            using (var titleFont = new Font(FontFamily.GenericSansSerif, _labelSettings.FontSize, FontStyle.Bold, GraphicsUnit.Point))
            using (var textFont = new Font(FontFamily.GenericSansSerif, _labelSettings.FontSize, FontStyle.Regular, GraphicsUnit.Point))
            using (QRCodeData qrCode = CreateQrCode(itemsToDisplay, itemContent))
            {
                graphics.Clear(Color.White);
                graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

                List<string> lines = GetTextLines(itemsToDisplay, itemContent);
                int margin = GetMargin(graphics, textFont);
                float y = margin;

                if (!string.IsNullOrEmpty(title))
                {
                    graphics.DrawString(title, titleFont, Brushes.Black, margin, y);
                    y += titleFont.GetHeight(graphics);
                }

                foreach (string line in lines)
                {
                    graphics.DrawString(line, textFont, Brushes.Black, margin, y);
                    y += textFont.GetHeight(graphics);
                }

                if (qrCode != null)
                {
                    SizeF textSize = MeasureText(graphics, titleFont, textFont, title, lines);
                    DrawQrCode(graphics, qrCode, GetQrModuleSize(textSize.Height, qrCode), margin + (int)Math.Ceiling(textSize.Width) + margin, margin);
                }
            }

            return label;
        }

        /// <summary>
        /// The values of the listed text items in list order; the QR code item and items without
        /// a value give no line.
        /// </summary>
        private static List<string> GetTextLines(List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            return itemsToDisplay
                .Where(item => item != LabelContentItem.QrCode)
                .Select(item => itemContent.TryGetValue(item, out string value) ? value : null)
                .Where(value => !string.IsNullOrEmpty(value))
                .ToList();
        }

        /// <summary>
        /// The QR code of the QR code item's value, quiet zone included; null when the item is
        /// not listed or has no value.
        /// </summary>
        private static QRCodeData CreateQrCode(List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent)
        {
            if (!itemsToDisplay.Contains(LabelContentItem.QrCode)
                || !itemContent.TryGetValue(LabelContentItem.QrCode, out string value)
                || string.IsNullOrEmpty(value))
            {
                return null;
            }

            using (var generator = new QRCodeGenerator())
            {
                return generator.CreateQrCode(value, QRCodeGenerator.ECCLevel.M);
            }
        }

        private static int GetMargin(Graphics graphics, Font textFont)
        {
            return (int)Math.Ceiling(textFont.GetHeight(graphics) / 2);
        }

        /// <summary>
        /// Width of the widest line and height of all lines, the title included when it has text.
        /// </summary>
        private static SizeF MeasureText(Graphics graphics, Font titleFont, Font textFont, string title, List<string> lines)
        {
            float width = 0;
            float height = 0;

            if (!string.IsNullOrEmpty(title))
            {
                width = graphics.MeasureString(title, titleFont).Width;
                height = titleFont.GetHeight(graphics);
            }

            foreach (string line in lines)
            {
                width = Math.Max(width, graphics.MeasureString(line, textFont).Width);
                height += textFont.GetHeight(graphics);
            }

            return new SizeF(width, height);
        }

        /// <summary>
        /// Module size that makes the QR code at least as high as the text beside it.
        /// </summary>
        private static int GetQrModuleSize(float textHeight, QRCodeData qrCode)
        {
            return Math.Max(MINIMUM_QR_MODULE_SIZE, (int)Math.Ceiling(textHeight / qrCode.ModuleMatrix.Count));
        }

        private static void DrawQrCode(Graphics graphics, QRCodeData qrCode, int moduleSize, int left, int top)
        {
            for (int row = 0; row < qrCode.ModuleMatrix.Count; row++)
            {
                for (int column = 0; column < qrCode.ModuleMatrix[row].Length; column++)
                {
                    if (qrCode.ModuleMatrix[row][column])
                    {
                        graphics.FillRectangle(Brushes.Black, left + column * moduleSize, top + row * moduleSize, moduleSize, moduleSize);
                    }
                }
            }
        }
    }
}
