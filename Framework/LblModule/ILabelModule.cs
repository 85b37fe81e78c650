using System.Collections.Generic;
using System.Drawing;

namespace LblModule
{
    /// <summary>
    /// Lays out and renders a label: a title, then one line for each listed item that has a
    /// value, and the QR code item as a QR code beside the lines.
    /// </summary>
    public interface ILabelModule
    {
        /// <summary>
        /// The smallest label size in pixels that holds the title and the items; empty when the
        /// settings give no usable font size.
        /// </summary>
        SizeF CalculateMinimumLabelSize(string title, List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent);

        /// <summary>
        /// Renders the label at the size of the settings; null when it cannot be created.
        /// </summary>
        Bitmap CreateLabel(string title, List<LabelContentItem> itemsToDisplay, Dictionary<LabelContentItem, string> itemContent);
    }
}
