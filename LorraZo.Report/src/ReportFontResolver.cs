/*
 * Gives PDFsharp the font files for the families the reports use (Times New Roman, Tahoma, Arial):
 * the Windows fonts where they are installed, else the Debian fonts under /usr/share/fonts, with
 * Liberation Serif and Liberation Sans as metric equivalents of Times New Roman and Arial and
 * DejaVu Sans for Tahoma. A style without its own file is simulated from the plainer one, and an
 * unknown family gets Arial's files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PdfSharp.Fonts;

namespace LorraZo.Report
{
    public class ReportFontResolver : IFontResolver
    {
        private static readonly string[] FontFolders = { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts" };

        // Per family the candidate files for regular, bold, italic and bold italic, in order of preference.
        private static readonly Dictionary<string, string[][]> Families = new Dictionary<string, string[][]>(StringComparer.OrdinalIgnoreCase)
        {
            { "Times New Roman", new[] { new[] { "times.ttf", "LiberationSerif-Regular.ttf" }, new[] { "timesbd.ttf", "LiberationSerif-Bold.ttf" },
                                         new[] { "timesi.ttf", "LiberationSerif-Italic.ttf" }, new[] { "timesbi.ttf", "LiberationSerif-BoldItalic.ttf" } } },
            { "Arial", new[] { new[] { "arial.ttf", "LiberationSans-Regular.ttf" }, new[] { "arialbd.ttf", "LiberationSans-Bold.ttf" },
                               new[] { "ariali.ttf", "LiberationSans-Italic.ttf" }, new[] { "arialbi.ttf", "LiberationSans-BoldItalic.ttf" } } },
            { "Tahoma", new[] { new[] { "tahoma.ttf", "DejaVuSans.ttf", "LiberationSans-Regular.ttf" }, new[] { "tahomabd.ttf", "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf" },
                                new string[0], new string[0] } },
        };

        /// <summary>The face name is the path of the font file.</summary>
        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            string[][] files;
            if (!Families.TryGetValue(familyName, out files)) files = Families["Arial"];

            string file = Find(files[(bold ? 1 : 0) + (italic ? 2 : 0)]);
            if (file != null) return new FontResolverInfo(file);
            file = Find(files[bold ? 1 : 0]);
            if (file != null) return new FontResolverInfo(file, false, italic);
            file = Find(files[0]);
            return file == null ? null : new FontResolverInfo(file, bold, italic);
        }

        public byte[] GetFont(string faceName)
        {
            return File.ReadAllBytes(faceName);
        }

        private static string Find(string[] names)
        {
            foreach (string folder in FontFolders.Where(f => !string.IsNullOrEmpty(f) && Directory.Exists(f)))
                foreach (string name in names)
                {
                    string file = Directory.GetFiles(folder, name, SearchOption.AllDirectories).FirstOrDefault();
                    if (file != null) return file;
                }
            return null;
        }
    }
}
