// Stand-in for the bundled ImageConverter.exe that ImageToExcel runs: ImageConverter "<image>" "<xlsx>".
// It reads the image's text lines with tesseract (Debian's tesseract-ocr), which keeps the spaces
// between words, and writes them to the spreadsheet, one row a line, cells split where the text has
// a column gap. As its caller reads it,
// any text on standard error means the conversion failed.
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

namespace ImageConverter
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length != 2)
                    throw new ArgumentException("usage: ImageConverter <image> <xlsx>");
                Process process = Process.Start(new ProcessStartInfo("tesseract", "\"" + args[0] + "\" stdout --psm 6 -c preserve_interword_spaces=1")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                });
                string text = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException(error);
                string[] lines = Array.FindAll(text.Replace("\f", "").Split('\n'), l => l.Trim().Length > 0);
                if (lines.Length == 0)
                    throw new InvalidOperationException("No text found in " + args[0]);

                XSSFWorkbook workbook = new XSSFWorkbook();
                ISheet sheet = workbook.CreateSheet("Sheet1");
                for (int r = 0; r < lines.Length; r++)
                {
                    IRow row = sheet.CreateRow(r);
                    string[] cells = Regex.Split(lines[r].Trim(), @"\s{2,}");
                    for (int c = 0; c < cells.Length; c++)
                        row.CreateCell(c).SetCellValue(cells[c]);
                }
                using (FileStream output = new FileStream(args[1], FileMode.Create, FileAccess.Write))
                    workbook.Write(output);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
