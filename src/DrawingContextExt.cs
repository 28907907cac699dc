using System.Globalization;
using System.Windows.Media;
using System.Windows;

namespace Fenbera.Applications.DrawAnywhere
{
    public static class DrawingContextExt
    {
        /// <summary>
        /// Draws the text with its top left corner at the point, in the system's message font.
        /// </summary>
        public static void DrawTextKaks(this DrawingContext dc, string text, Point p)
        {
            dc.DrawText(new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                SystemFonts.MessageFontSize, Brushes.Black, 1.0), p);
        }

        public static void TestingKaks(this object dc, string text, Point p)
        {
        }
    }
}
