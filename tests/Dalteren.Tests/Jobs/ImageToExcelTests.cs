/*
 * Draws a two-row table into a PDF, turns it into a PNG with pdftoppm, runs the bundled
 * ImageConverter.exe on that image, and reads the resulting workbook back with NPOI to check its
 * rows. Convert treats an empty standard-error string as success, so the test also feeds a file
 * that holds no image and expects error text. Each test instance gets its own temporary folder,
 * which the constructor creates and Dispose removes.
 */
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Dalteren.Tests
{
    /// <summary>
    /// Image to Excel: ImageToExcel asks for the output path in a WPF dialog, then runs the bundled
    /// ImageConverter.exe beside the program exactly as below and reads only its standard error.
    /// </summary>
    public class ImageToExcelTests : IDisposable
    {
        /// <summary>
        /// The "N" GUID gives each instance a separate folder, so repeated or parallel runs never
        /// share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dalteren-image-" + Guid.NewGuid().ToString("N"));

        public ImageToExcelTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The recursive delete removes the PDF, PNG and workbooks; an IOException, such as one
            // from a file still held open, is swallowed so cleanup cannot fail the test.
            try { Directory.Delete(folder, true); }
            catch (IOException) { }
        }

        [Fact]
        public void TheBundledConverterTurnsTheImagesTextLinesIntoRows()
        {
            string pdf = Path.Combine(folder, "receipt.pdf");
            TablePdf.Write(pdf, new[] { new[] { "DATE", "PAYEE", "AMOUNT" }, new[] { "2024-03-01", "Hardware", "125.40" } });
            Run("pdftoppm", "-r 200 -png -singlefile \"" + pdf + "\" \"" + Path.Combine(folder, "receipt") + "\"");
            string image = Path.Combine(folder, "receipt.png");
            string excel = Path.Combine(folder, "receipt.xlsx");

            Assert.Equal("", Convert(image, excel));
            using (FileStream stream = File.OpenRead(excel))
            {
                ISheet sheet = new XSSFWorkbook(stream).GetSheetAt(0);
                // LastRowNum is zero-based, so LastRowNum + 1 rows are read, and every cell is
                // taken as a string.
                string[][] rows = Enumerable.Range(0, sheet.LastRowNum + 1)
                    .Select(r => sheet.GetRow(r).Cells.Select(c => c.StringCellValue).ToArray()).ToArray();
                Assert.Equal(2, rows.Length);
                Assert.Equal(new[] { "DATE", "PAYEE", "AMOUNT" }, rows[0]);
                Assert.Equal(3, rows[1].Length);
                Assert.Equal("125.40", rows[1][2]);
            }

            // A file that holds no image fails on standard error, and ImageToExcel reports the failure.
            File.WriteAllText(image, "not an image");
            Assert.NotEqual("", Convert(image, Path.Combine(folder, "bad.xlsx")));
        }

        private static string Convert(string imageFilePath, string excelFilePath)
        {
            Process process = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageConverter.exe"))
            {
                Arguments = "\"" + imageFilePath + "\" \"" + excelFilePath + "\"",
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardError = true
            });
            // Standard error is read to the end before WaitForExit, so the child cannot block on a
            // full pipe while the parent waits for it.
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            return error;
        }

        private static void Run(string file, string arguments)
        {
            // Output is not redirected; any non-zero exit code fails the test.
            Process process = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false });
            process.WaitForExit();
            Assert.Equal(0, process.ExitCode);
        }
    }
}
