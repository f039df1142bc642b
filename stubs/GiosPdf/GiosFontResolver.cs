// Stand-in for the Gios.Pdf library, written for this project from the calls CASIUS makes.
// The PDF drawing itself is handed to PdfSharpCore.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Fonts;

namespace Gios.Pdf
{
    /// <summary>
    /// Gives PdfSharpCore TrueType files for the fonts the report asks for. Every family (CASIUS
    /// asks for Arial) is drawn with the first sans family found among the font folders:
    /// Liberation Sans (Arial's metrics, Debian package fonts-liberation), then DejaVu Sans
    /// (fonts-dejavu-core), then Windows' own Arial. A missing bold or italic face is simulated.
    /// </summary>
    internal sealed class GiosFontResolver : IFontResolver
    {
        // Regular, bold, italic and bold italic file names of each family, in order of preference.
        private static readonly string[][] Families =
        {
            new[] { "LiberationSans-Regular.ttf", "LiberationSans-Bold.ttf", "LiberationSans-Italic.ttf", "LiberationSans-BoldItalic.ttf" },
            new[] { "DejaVuSans.ttf", "DejaVuSans-Bold.ttf", "DejaVuSans-Oblique.ttf", "DejaVuSans-BoldOblique.ttf" },
            new[] { "arial.ttf", "arialbd.ttf", "ariali.ttf", "arialbi.ttf" },
        };

        private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private GiosFontResolver()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string[] folders =
            {
                "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"),
                Path.Combine(home, ".local/share/fonts"), Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            };
            foreach (string folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    continue;
                }

                string[] found;
                try
                {
                    found = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    continue;
                }

                foreach (string file in found)
                {
                    if (file.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase) && !files.ContainsKey(Path.GetFileName(file)))
                    {
                        files.Add(Path.GetFileName(file), file);
                    }
                }
            }
        }

        public string DefaultFontName
        {
            get { return "Arial"; }
        }

        internal static void Install()
        {
            if (!(GlobalFontSettings.FontResolver is GiosFontResolver))
            {
                GlobalFontSettings.FontResolver = new GiosFontResolver();
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            int face = (isBold ? 1 : 0) + (isItalic ? 2 : 0);
            foreach (string[] family in Families)
            {
                if (!files.ContainsKey(family[0]))
                {
                    continue;
                }

                if (files.ContainsKey(family[face]))
                {
                    return new FontResolverInfo(files[family[face]]);
                }

                return new FontResolverInfo(files[family[0]], isBold, isItalic);
            }

            throw new InvalidOperationException(
                "No sans TrueType font found for the PDF report; install fonts-liberation or fonts-dejavu-core.");
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }
    }
}
