/*
 * Fits a label's text to its current size by changing FontSize one point at a time, the same way
 * as the scalable button but with a floor of 12. A string-typed Content hides Label.Content and
 * copies each value into it, and the fitting reads the base property. On the first Loaded event
 * the authored FontSize becomes the ceiling and a SizeChanged handler is attached, and each load
 * or resize reruns the search over the longest line.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CalleNia
{
    public class ZentevikScalableContentLabel : Label
    {
        /// <summary>
        /// Once a step reaches 12 or goes below it, the search returns 12 even if the text still
        /// overflows.
        /// </summary>
        private const int MINIMUM_FONTSIZE = 12;

        /// <summary>
        /// Ceiling captured from the authored FontSize on first load; zero means not yet captured.
        /// </summary>
        private double _maxFontSize;

        /// <summary>
        /// A private string property registered under the name Content for this class, separate
        /// from ContentControl's own content property; it defaults to an empty string.
        /// </summary>
        private static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(string),
                typeof(ZentevikScalableContentLabel),
                new UIPropertyMetadata(string.Empty));

        public ZentevikScalableContentLabel()
        {
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Hides Label.Content, so only assignments through a reference of this type pass through
        /// this setter; assignments through a Label or ContentControl reference skip it.
        /// </summary>
        public new string Content
        {
            get { return (string)GetValue(ContentProperty); }
            set
            {
                SetValue(ContentProperty, value);
                // Copies the stored string into the inherited Content so the label displays it and
                // GetMaximalFontSize can measure it.
                base.Content = Content;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Captured on the first load only, before FontSize is reassigned below, so the ceiling
            // is the authored size and not a scaled one; a later load (e.g. after switching tabs)
            // keeps it and the one size handler.
            if (_maxFontSize == 0)
            {
                _maxFontSize = FontSize;

                SizeChanged += OnSizeChanged;
            }

            FontSize = GetMaximalFontSize(ActualWidth, ActualHeight);
        }

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            FontSize = GetMaximalFontSize(ActualWidth, ActualHeight);
        }

        private double GetMaximalFontSize(double width, double height)
        {
            // Reads the inherited Content, which the hiding setter keeps filled.
            if (base.Content == null)
                return FontSize;

            string suiteText = base.Content.ToString();

            // CR and LF are separate split characters, so a CR LF pair yields an empty part that
            // is never the longest.
            string[] parts = suiteText.Split(Environment.NewLine.ToCharArray());
            string longestPart = string.Empty;

            for (int i = 0; i < parts.Length; ++i)
            {
                string part = parts[i];

                if (part.Length > longestPart.Length)
                    longestPart = part;
            }

            suiteText = longestPart;

            bool widthReached = false;
            bool minimumFontReached = false;
            double fontSize = FontSize;

            // With FontSize 14, a ceiling of 18 and text fitting up to 15: 14 fits and grows to
            // 15; 16 fails, drops to 15 and sets the flag; 15 fits and the loop stops at 15.
            while (!widthReached && !string.IsNullOrEmpty(suiteText))
            {
                if (IsTextFittingTheInput(suiteText, fontSize, width,
                        height))
                {
                    if (minimumFontReached)
                        widthReached = true;
                    else
                        fontSize += 1;
                }
                else
                {
                    fontSize -= 1;
                    minimumFontReached = true;
                }

                if (fontSize <= MINIMUM_FONTSIZE)
                    return MINIMUM_FONTSIZE;
            }

            if (fontSize.Equals(FontSize))
            {
                return FontSize;
            }

            return fontSize;
        }

        private bool IsTextFittingTheInput(string text, double fontSize,
            double maxWidth, double maxHeight)
        {
            if (string.IsNullOrEmpty(text))
                return false;

            var formattedText = new FormattedText(
                text,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                FontFamily.GetTypefaces().First(),
                fontSize,
                Foreground);

            if (formattedText.Width >= maxWidth)
            {
                return false;
            }

            if (formattedText.Height >= maxHeight)
            {
                return false;
            }

            // Fitting text is still rejected at or above the ceiling, so growth stays below the
            // authored size.
            return fontSize < _maxFontSize;
        }
    }
}
