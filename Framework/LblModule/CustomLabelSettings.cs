using System.Drawing;

namespace LblModule
{
    /// <summary>
    /// Label settings with a free width and height in pixels, e.g. set to the minimum size that
    /// fits the content.
    /// </summary>
    public class CustomLabelSettings : LabelSettings
    {
        public CustomLabelSettings(int fontSize, float width, float height) : base(fontSize)
        {
            LabelWidth = width;
            LabelHeight = height;
        }

        public float LabelWidth { get; set; }

        public float LabelHeight { get; set; }

        public override SizeF LabelSize => new SizeF(LabelWidth, LabelHeight);
    }
}
