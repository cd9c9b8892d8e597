/*
 * Opens a file, or the folder that holds it, after checking that the file exists. A missing file
 * or any exception is reported to the user in an alert instead of being thrown.
 */
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class FileHelper
    {
        public static void OpenFile(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = filePath
                    });
                }
                else
                {
                    ShowUserMessage(Resources.FileNotFound);
                }
            }
            catch (Exception e)
            {
                // The exception's message is appended to the resource text, so the alert shows the
                // reason the start failed.
                ShowUserMessage(Resources.Error_Opening_File_Folder + e.Message);
            }
        }

        public static void ShowFileInFolder(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    var file = new FileInfo(filePath);
                    // Only the containing directory is started, so the folder opens but the file
                    // itself is not selected in it.
                    Process.Start(file.DirectoryName);
                }
                else
                {
                    ShowUserMessage(Resources.FileNotFound);
                }
            }
            catch (Exception e)
            {
                ShowUserMessage(Resources.Error_Opening_File_Folder + e.Message);
            }
        }

        private static void ShowUserMessage(string message)
        {
            // Dispatcher.Invoke runs the alert on the UI thread, so both helpers can be called
            // from worker threads.
            Application.Current.Dispatcher.Invoke(() => RadWindow.Alert(message));
        }
    }
}
