using System.IO;
using System.Linq;
using System.Text;
using ChildCheckIn.Helpers;
using Xunit;

namespace ChildCheckIn.Tests
{
    /// <summary>
    /// Checks the pages and the cross-reference table of the PDF that reports export.
    /// </summary>
    public class PdfWriterTests
    {
        #region Tests

        [Fact]
        public void Write_BreaksPagesAtTheLineCountAndFormFeeds_AndPointsTheXrefAtEachObject()
        {
            var lines = Enumerable.Repeat("Name\t(Total)", PdfWriter.LinesPerPage + 1).Concat(new[] { "\f", "Last" });
            var stream = new MemoryStream();
            PdfWriter.Write(stream, lines);
            var pdf = Encoding.GetEncoding(1252).GetString(stream.ToArray());

            Assert.Contains("/Count 3", pdf);
            Assert.Contains("(\\(Total\\)) Tj", pdf);
            var xref = int.Parse(pdf.Split('\n').Reverse().Skip(2).First());
            Assert.StartsWith("xref\n0 10\n", pdf.Substring(xref));
            var offsets = pdf.Substring(xref).Split('\n').Skip(3).Take(9).Select(entry => int.Parse(entry.Substring(0, 10))).ToList();
            for (int i = 0; i < offsets.Count; i++)
                Assert.StartsWith((i + 1) + " 0 obj", pdf.Substring(offsets[i]));
        }

        #endregion
    }
}
