using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ChildCheckIn.Helpers
{
    /// <summary>
    /// Writes lines of text as a PDF 1.4 file in the base-14 Helvetica font on letter pages of a fixed
    /// number of lines. A tab parts a line into cells set in equal columns; a line holding only a form
    /// feed starts a new page.
    /// </summary>
    public static class PdfWriter
    {
        public const int LinesPerPage = 60;
        private const double FontSize = 9;
        private const double LineHeight = 12;
        private const double Margin = 36;
        private const double PageWidth = 612;
        private const double PageHeight = 792;

        /// <summary>
        /// Characters outside Windows-1252, which the font's encoding lacks, are written as '#'.
        /// </summary>
        private static readonly Encoding Latin = Encoding.GetEncoding(1252, new EncoderReplacementFallback("#"), DecoderFallback.ReplacementFallback);

        public static void Write(Stream stream, IEnumerable<string> lines)
        {
            var pages = new List<List<string>> { new List<string>() };
            foreach (var line in lines)
            {
                // A line whose cells wrap goes on a new page unless all its lines fit; it is parted only when longer than a page.
                var rows = Wrap(line);
                for (int k = 0; k < rows.Count; k++)
                {
                    if (line == "\f" || pages.Last().Count == LinesPerPage || k == 0 && pages.Last().Count + rows.Count > LinesPerPage)
                    {
                        if (pages.Last().Count > 0)
                            pages.Add(new List<string>());
                        if (line == "\f")
                            continue;
                    }
                    pages.Last().Add(rows[k]);
                }
            }

            // Objects 1 to 3 are the catalog, the page tree and the font; each page then takes two,
            // the page and its content stream.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                string.Format("<< /Type /Pages /Kids [{0}] /Count {1} >>",
                    string.Join(" ", pages.Select((page, index) => (4 + 2 * index) + " 0 R")), pages.Count),
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            foreach (var page in pages)
            {
                var content = new StringBuilder("BT /F1 " + Number(FontSize) + " Tf\n");
                for (int i = 0; i < page.Count; i++)
                {
                    var cells = page[i].Split('\t');
                    double width = (PageWidth - 2 * Margin) / cells.Length;
                    for (int j = 0; j < cells.Length; j++)
                    {
                        content.AppendFormat("1 0 0 1 {0} {1} Tm ({2}) Tj\n", Number(Margin + j * width),
                            Number(PageHeight - Margin - (i + 1) * LineHeight), Escape(cells[j]));
                    }
                }
                content.Append("ET");
                objects.Add(string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {1}] /Resources << /Font << /F1 3 0 R >> >> /Contents {2} 0 R >>",
                    Number(PageWidth), Number(PageHeight), objects.Count + 2));
                objects.Add(string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", Latin.GetByteCount(content.ToString()), content));
            }

            var output = new MemoryStream();
            var offsets = new List<long>();
            Append(output, "%PDF-1.4\n");
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(output.Length);
                Append(output, string.Format("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]));
            }
            long xref = output.Length;
            Append(output, string.Format("xref\n0 {0}\n0000000000 65535 f \n{1}trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{2}\n%%EOF\n",
                objects.Count + 1, string.Concat(offsets.Select(offset => offset.ToString("D10") + " 00000 n \n")), xref));
            output.WriteTo(stream);
        }

        /// <summary>
        /// The lines a line takes: each cell's text goes on in its own column, parted at a space where it
        /// can be, else within a word; a column holds at least one character.
        /// </summary>
        private static List<string> Wrap(string line)
        {
            var cells = line.Split('\t');
            int maxChars = System.Math.Max(1, (int)((PageWidth - 2 * Margin) / cells.Length / (FontSize * 0.5)) - 1);
            var parts = cells.Select(cell => new List<string>()).ToList();
            for (int j = 0; j < cells.Length; j++)
                for (var text = cells[j]; parts[j].Count == 0 || text.Length > 0; )
                {
                    int length = text.Length <= maxChars ? text.Length : text.LastIndexOf(' ', maxChars) > 0 ? text.LastIndexOf(' ', maxChars) : maxChars;
                    parts[j].Add(text.Substring(0, length));
                    text = text.Substring(length).TrimStart();
                }
            return Enumerable.Range(0, parts.Max(part => part.Count)).Select(row => string.Join("\t", parts.Select(part => row < part.Count ? part[row] : ""))).ToList();
        }

        private static void Append(Stream stream, string text)
        {
            var bytes = Latin.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        private static string Escape(string text)
        {
            return text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }

        private static string Number(double value)
        {
            return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
