// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System.Collections.Generic;
using System.Drawing;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    /// <summary>
    /// Text placed in an area: broken at '\n' and, when the wrapped lines still fit the area's
    /// height, wrapped at spaces to the area's width; then aligned in the area as the
    /// ContentAlignment says.
    /// </summary>
    public class PdfTextArea
    {
        private readonly Font font;
        private readonly Color color;
        private readonly PdfArea area;
        private readonly ContentAlignment alignment;
        private readonly string text;

        public PdfTextArea(Font font, Color color, PdfArea area, ContentAlignment alignment, string text)
        {
            this.font = font;
            this.color = color;
            this.area = area;
            this.alignment = alignment;
            this.text = text ?? "";
        }

        internal void Draw(XGraphics g)
        {
            XFont xfont = GiosText.Font(font);
            List<string> lines = GiosText.Wrap(g, text, xfont, area.Width, area.Width);
            if (lines.Count * xfont.GetHeight() > area.Height)
            {
                lines = GiosText.Wrap(g, text, xfont, double.MaxValue, double.MaxValue);
            }

            XRect box = new XRect(area.PosX, area.PosY, area.Width, area.Height);
            GiosText.Draw(g, lines, xfont, GiosText.Brush(color), box, alignment, null);
        }
    }

    /// <summary>Text measuring, wrapping and drawing shared by text areas and table cells.</summary>
    internal static class GiosText
    {
        private static readonly Dictionary<Font, XFont> Fonts = new Dictionary<Font, XFont>();

        internal static XFont Font(Font font)
        {
            XFont result;
            if (!Fonts.TryGetValue(font, out result))
            {
                XFontStyle style = XFontStyle.Regular;
                if (font.Bold && font.Italic)
                {
                    style = XFontStyle.BoldItalic;
                }
                else if (font.Bold)
                {
                    style = XFontStyle.Bold;
                }
                else if (font.Italic)
                {
                    style = XFontStyle.Italic;
                }

                result = new XFont(font.Name, font.SizeInPoints, style,
                    new XPdfFontOptions(PdfSharpCore.Pdf.PdfFontEncoding.Unicode));
                Fonts[font] = result;
            }

            return result;
        }

        internal static XBrush Brush(Color color)
        {
            return new XSolidBrush(XColor.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// Splits at '\n' and wraps each part at spaces to width; a word wider than cutWidth is cut.
        /// </summary>
        internal static List<string> Wrap(XGraphics g, string text, XFont font, double width, double cutWidth)
        {
            List<string> lines = new List<string>();
            foreach (string part in text.Replace("\r", "").Split('\n'))
            {
                string line = "";
                foreach (string word in part.Split(' '))
                {
                    string candidate = line.Length == 0 ? word : line + " " + word;
                    if (line.Length == 0 || g.MeasureString(candidate, font).Width <= width)
                    {
                        line = candidate;
                    }
                    else
                    {
                        lines.Add(line);
                        line = word;
                    }

                    while (line.Length > 1 && g.MeasureString(line, font).Width > cutWidth)
                    {
                        int cut = line.Length - 1;
                        while (cut > 1 && g.MeasureString(line.Substring(0, cut), font).Width > cutWidth)
                        {
                            cut--;
                        }

                        lines.Add(line.Substring(0, cut));
                        line = line.Substring(cut);
                    }
                }

                lines.Add(line);
            }

            return lines;
        }

        /// <summary>
        /// Draws the lines in the box. With decimalOffset set, a line holding the decimal
        /// separator is placed so that the separator sits that many points left of the box's
        /// right edge; other lines follow the alignment.
        /// </summary>
        internal static void Draw(XGraphics g, List<string> lines, XFont font, XBrush brush, XRect box,
            ContentAlignment alignment, double? decimalOffset)
        {
            double lineHeight = font.GetHeight();
            double blockHeight = lines.Count * lineHeight;
            double y = box.Top;
            if ((alignment & (ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight)) != 0)
            {
                y = box.Top + (box.Height - blockHeight) / 2d;
            }
            else if ((alignment & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0)
            {
                y = box.Bottom - blockHeight;
            }

            string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            foreach (string line in lines)
            {
                double width = g.MeasureString(line, font).Width;
                double x = box.Left;
                int point = line.IndexOf(separator, System.StringComparison.Ordinal);
                if (decimalOffset.HasValue && point >= 0)
                {
                    x = box.Right - decimalOffset.Value - g.MeasureString(line.Substring(0, point), font).Width;
                }
                else if ((alignment & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0)
                {
                    x = box.Left + (box.Width - width) / 2d;
                }
                else if ((alignment & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0)
                {
                    x = box.Right - width;
                }

                if (line.Length > 0)
                {
                    g.DrawString(line, font, brush, x, y, XStringFormats.TopLeft);
                }

                y += lineHeight;
            }
        }
    }
}
