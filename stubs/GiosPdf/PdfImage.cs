// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System.IO;
using PdfSharpCore.Drawing;

namespace Gios.Pdf
{
    /// <summary>An image read from encoded bytes (PNG, JPEG...), ready to be placed on pages.</summary>
    public class PdfImage
    {
        internal PdfImage(byte[] encoded)
        {
            Image = XImage.FromStream(() => new MemoryStream(encoded));
        }

        internal XImage Image { get; }
    }
}
