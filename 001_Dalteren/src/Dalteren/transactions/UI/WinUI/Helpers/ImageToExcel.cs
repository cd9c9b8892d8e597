/*
 * Asks the user for an .xlsx target and converts an image into it by running ImageConverter.exe
 * from the application folder. The outcome is judged by whether the tool wrote anything to
 * standard error. Every message, including any exception text, is shown as a RadWindow alert
 * through the application dispatcher.
 */
using System;
using Microsoft.Win32;
using Dalteren.transactions.UI.WinUI.Properties;
using System.Windows;
using System.IO;
using System.Diagnostics;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public class ImageToExcel
    {
        public static void ConvertImageToExcel(string imageFilePath)
        {
            try
            {
                SaveFileDialog save = new SaveFileDialog();
                save.Filter = "Excel Files|*.xlsx";
                if (save.ShowDialog() == true)
                {
                    // Both paths are wrapped in quotes so that paths containing spaces reach the
                    // tool as two single arguments.
                    var process = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ImageConverter.exe"))
                    {
                        Arguments = "\"" + imageFilePath + "\" \"" + save.FileName + "\"",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardError = true
                    });
                    // Standard error is read to the end before WaitForExit, so the tool cannot
                    // block on a full error pipe while this thread waits for it to exit.
                    string error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (string.IsNullOrEmpty(error))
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
            // Invoke runs the alert on the UI thread and waits for it, so this helper works when
            // called from a background thread.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Telerik.Windows.Controls.RadWindow.Alert(message);
            }));

        }

    }
}
