using System.Drawing;

namespace LblModule
{
    /// <summary>
    /// Font and size of a label; the label module lays out and renders with them.
    /// </summary>
    public abstract class LabelSettings
    {
        protected LabelSettings(int fontSize)
        {
            FontSize = fontSize;
        }

        /// <summary>
        /// Font size of the label text in points.
        /// </summary>
        public int FontSize { get; }

        /// <summary>
        /// Size of the rendered label in pixels.
        /// </summary>
        public abstract SizeF LabelSize { get; }
    }
}
