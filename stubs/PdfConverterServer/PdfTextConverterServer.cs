// Stand-in for the vendor's PDF-to-Excel server: takes the PDF posted as multipart form data on a
// loopback port, reads its text lines with pdftotext -layout (Debian's poppler-utils) and answers
// with a spreadsheet (xlsx) that holds one row a line, cells split where the text has a column gap.
// A post that holds no readable PDF is answered with the text ERROR, as its caller expects.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Stubs;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PdfConverterServer
{
    public class PdfTextConverterServer : LoopbackHttpServer
    {
        /// <summary>Url is the conversion address.</summary>
        public PdfTextConverterServer() : base("pdf2excel")
        {
        }

        protected override void Answer(HttpListenerContext context)
        {
            byte[] content;
            string pdf = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(pdf, FilePart(context.Request));
                content = ToSpreadsheet(PdfLines(pdf)) ?? Encoding.ASCII.GetBytes("ERROR");
            }
            finally
            {
                File.Delete(pdf);
            }
            Reply(context.Response, "application/octet-stream", content);
        }

        /// <summary>The content of the first part of the multipart body that carries a file name.</summary>
        private static byte[] FilePart(HttpListenerRequest request)
        {
            string boundary = Regex.Match(request.ContentType ?? "", "boundary=\"?([^\";]+)").Groups[1].Value;
            MemoryStream body = new MemoryStream();
            request.InputStream.CopyTo(body);
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(body.ToArray());
            foreach (string part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (headEnd < 0 || part.Substring(0, headEnd).IndexOf("filename", StringComparison.OrdinalIgnoreCase) < 0)
                    continue;
                string data = part.Substring(headEnd + 4);
                if (data.EndsWith("\r\n")) data = data.Substring(0, data.Length - 2);
                return Encoding.GetEncoding("ISO-8859-1").GetBytes(data);
            }
            return new byte[0];
        }

        /// <summary>The PDF's non-blank text lines, or null when pdftotext cannot read it.</summary>
        private static string[] PdfLines(string pdf)
        {
            string txt = pdf + ".txt";
            try
            {
                Process process = Process.Start(new ProcessStartInfo("pdftotext", "-layout \"" + pdf + "\" \"" + txt + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                });
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0 || !File.Exists(txt))
                    return null;
                return Array.FindAll(File.ReadAllText(txt).Replace("\f", "").Split('\n'), l => l.Trim().Length > 0);
            }
            finally
            {
                File.Delete(txt);
            }
        }

        private static byte[] ToSpreadsheet(string[] lines)
        {
            if (lines == null || lines.Length == 0)
                return null;
            XSSFWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            for (int r = 0; r < lines.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                string[] cells = Regex.Split(lines[r].Trim(), @"\s{2,}");
                for (int c = 0; c < cells.Length; c++)
                    row.CreateCell(c).SetCellValue(cells[c]);
            }
            MemoryStream stream = new MemoryStream();
            workbook.Write(stream);
            return stream.ToArray();
        }
    }
}
