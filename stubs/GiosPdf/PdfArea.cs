// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
namespace Gios.Pdf
{
    /// <summary>A rectangle on a page, kept in points from the top left corner.</summary>
    public class PdfArea
    {
        /// <summary>
        /// With scaled true the values are in document units and are multiplied by the document's
        /// scale factor; with false they are taken as points.
        /// </summary>
        public PdfArea(PdfDocument document, double posX, double posY, double width, double height, bool scaled)
        {
            double factor = scaled ? document.ScaleFactor : 1d;
            PosX = posX * factor;
            PosY = posY * factor;
            Width = width * factor;
            Height = height * factor;
        }

        internal PdfArea(double posX, double posY, double width, double height)
        {
            PosX = posX;
            PosY = posY;
            Width = width;
            Height = height;
        }

        internal double PosX { get; }

        public double PosY { get; }

        internal double Width { get; }

        public double Height { get; }
    }
}
