/*
 * Builds a minimal PDF by hand from five numbered objects and a cross-reference table. One content
 * stream draws each cell as a Helvetica string placed with Tm. The byte offset of each object is
 * recorded just before that object is appended. The file is written as ASCII, so StringBuilder
 * lengths equal the byte offsets the xref and startxref need.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Dalteren.Tests
{
    /// <summary>Writes a one-page PDF that shows a table: each row a line, each cell at its own column.</summary>
    internal static class TablePdf
    {
        public static void Write(string path, string[][] rows)
        {
            StringBuilder text = new StringBuilder("BT /F1 12 Tf\n");
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < rows[r].Length; c++)
                    text.AppendFormat("1 0 0 1 {0} {1} Tm ({2}) Tj\n", 72 + c * 160, 720 - r * 20, rows[r][c]);
            text.Append("ET");
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
                "<< /Length " + text.Length + " >>\nstream\n" + text + "\nendstream",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            };
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.AppendFormat("{0} 0 obj\n{1}\nendobj\n", i + 1, objects[i]);
            }
            int xref = pdf.Length;
            // Entry 0 is the head of the free list, so the table and the trailer's Size count the
            // objects plus one.
            pdf.AppendFormat("xref\n0 {0}\n0000000000 65535 f \n", objects.Length + 1);
            foreach (int offset in offsets)
                pdf.AppendFormat("{0:D10} 00000 n \n", offset);
            pdf.AppendFormat("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Length + 1, xref);
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
        }
    }
}
