// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    /// <summary>Page size of a document, in points.</summary>
    public sealed class PdfDocumentFormat
    {
        private PdfDocumentFormat(double width, double height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>210 mm by 297 mm.</summary>
        public static PdfDocumentFormat A4 { get; } = new PdfDocumentFormat(210d * 72d / 25.4, 297d * 72d / 25.4);

        internal double Width { get; }

        internal double Height { get; }
    }

    /// <summary>
    /// A PDF document. Positions and sizes handed to areas and images are multiplied by the scale
    /// factor to give points; cell padding, border widths and decimal offsets are in points.
    /// </summary>
    public class PdfDocument
    {
        private readonly PdfDocumentFormat format;
        private readonly PdfSharpCore.Pdf.PdfDocument output = new PdfSharpCore.Pdf.PdfDocument();
        private XGraphics measureContext;

        static PdfDocument()
        {
            GiosFontResolver.Install();
        }

        public PdfDocument(PdfDocumentFormat format)
        {
            this.format = format;
            ScaleFactor = 1d;
        }

        internal double ScaleFactor { get; private set; }

        /// <summary>Used only to measure text while laying out.</summary>
        internal XGraphics Measure
        {
            get
            {
                if (measureContext == null)
                {
                    measureContext = XGraphics.CreateMeasureContext(new XSize(format.Width, format.Height),
                        XGraphicsUnit.Point, XPageDirection.Downwards);
                }

                return measureContext;
            }
        }

        public void SetScaleFactor(double scaleFactor)
        {
            ScaleFactor = scaleFactor;
        }

        /// <summary>Appends a page; its content is drawn when it is saved to the document.</summary>
        public PdfPage NewPage()
        {
            PdfSharpCore.Pdf.PdfPage target = output.AddPage();
            target.Width = XUnit.FromPoint(format.Width);
            target.Height = XUnit.FromPoint(format.Height);
            return new PdfPage(this, target);
        }

        public PdfTable NewTable(Font font, int rows, int columns, double cellPadding)
        {
            return new PdfTable(this, ContentAlignment.MiddleLeft, font, Color.Black, rows, columns, cellPadding);
        }

        public PdfTable NewTable(ContentAlignment alignment, Font font, Color foregroundColor, int rows, int columns,
            double cellPadding)
        {
            return new PdfTable(this, alignment, font, foregroundColor, rows, columns, cellPadding);
        }

        public PdfImage NewImage(Bitmap bitmap)
        {
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                return new PdfImage(png.ToArray());
            }
        }

        /// <summary>Reads the whole stream, from its start when it can seek.</summary>
        public PdfImage NewImage(Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }

            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            return new PdfImage(copy.ToArray());
        }

        public void SaveToFile(string path)
        {
            output.Save(path);
        }
    }
}
