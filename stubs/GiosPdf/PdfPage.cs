// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System;
using System.Collections.Generic;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    /// <summary>
    /// One page. Added content is kept until SaveToDocument, which draws it onto the page.
    /// </summary>
    public class PdfPage
    {
        private readonly PdfDocument document;
        private readonly PdfSharpCore.Pdf.PdfPage target;
        private readonly List<Action<XGraphics>> content = new List<Action<XGraphics>>();

        internal PdfPage(PdfDocument document, PdfSharpCore.Pdf.PdfPage target)
        {
            this.document = document;
            this.target = target;
        }

        public void Add(PdfTextArea textArea)
        {
            content.Add(textArea.Draw);
        }

        public void Add(PdfTablePage tablePage)
        {
            content.Add(tablePage.Draw);
        }

        /// <summary>
        /// Places the image with its top left corner at (posX, posY), in document units. Its size
        /// follows from its pixels at the given resolution in dots per inch.
        /// </summary>
        public void Add(PdfImage image, double posX, double posY, double dpi)
        {
            double x = posX * document.ScaleFactor;
            double y = posY * document.ScaleFactor;
            double width = image.Image.PixelWidth * 72d / dpi;
            double height = image.Image.PixelHeight * 72d / dpi;
            content.Add(g => g.DrawImage(image.Image, x, y, width, height));
        }

        public void SaveToDocument()
        {
            using (XGraphics g = XGraphics.FromPdfPage(target, XGraphicsPdfPageOptions.Append))
            {
                foreach (Action<XGraphics> draw in content)
                {
                    draw(g);
                }
            }

            content.Clear();
        }
    }
}
