/*
 * Converts an image to an Excel workbook. The user picks a .xlsx destination, and ImageToExcel.exe
 * from the application's base directory runs with the source and destination paths. The outcome,
 * or any exception message, is shown in a Telerik alert on the UI thread.
 */
namespace Dalteren.transactions.UI.WinUI.Helpers
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;
    using Properties;

    public class ImageToExcel
    {
        public static void ConvertImageToExcel(string imageFilePath)
        {
            try
            {
                var dialog = new SaveFileDialog();
                dialog.Filter = "Excel files .xlsx|*.xlsx";
                if (dialog.ShowDialog() == true)
                {
                    // Both paths are wrapped in quotes so that paths containing spaces arrive as
                    // single arguments.
                    var psi = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageToExcel.exe"))
                    {
                        Arguments = "\"" + imageFilePath + "\" \"" + dialog.FileName + "\"",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardError = true
                    };
                    var proc = Process.Start(psi);
                    // Standard error is read to the end before WaitForExit, so a child that fills
                    // the error pipe cannot block waiting for a reader. Success is judged only by
                    // whether anything was written to standard error.
                    string errMsg = proc.StandardError.ReadToEnd();
                    proc.WaitForExit();
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        ShowUserMessage(Resources.ImageConvertedSuccessfully);
                    }
                    else
                    {
                        ShowUserMessage(Resources.ErrorInConversion);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowUserMessage(ex.Message);
            }
        }

        private static void ShowUserMessage(string message)
        {
            // Invoke runs the alert on the application's dispatcher, so callers on any thread can
            // report a message.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                Telerik.Windows.Controls.RadWindow.Alert(message);
            }));
        }
    }
}
