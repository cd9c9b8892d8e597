/*
 * Opens a file, or the folder that holds it, by passing the path to Process.Start once the file is
 * known to exist. A missing file, or any exception, turns into an alert from the shared
 * ShowUserMessage.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Dalteren.transactions.UI.WinUI.Helpers;
using Dalteren.transactions.UI.WinUI.Properties;
using Telerik.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class FileHelper
    {
        public static void OpenFile(string filePath)
        {
            try
            {
                // Only an existing file goes to Process.Start. For a missing or null path,
                // File.Exists is false and the user gets the alert instead.
                if (File.Exists(filePath))
                {
                    Process.Start(new ProcessStartInfo()
                    {
                        FileName = filePath
                    });
                }
                else
                    ShowUserMessage("File not found!");
            }
            catch (Exception ex)
            {
                ShowUserMessage(Resources.Error_Opening_File_Folder + ex.Message);
            }
        }

        public static void ShowFileInFolder(string filePath)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo fi = new FileInfo(filePath);
                    // This opens the folder, not the file; DirectoryName is taken from the file's
                    // full path.
                    Process.Start(fi.DirectoryName);
                }
                else
                    ShowUserMessage("File not found!");
            }
            catch (Exception ex)
            {
                ShowUserMessage(Resources.Error_Opening_File_Folder + ex.Message);
            }
        }
        private static void ShowUserMessage(string message)
        {
            // Invoke runs the alert on the UI thread and waits for it to finish, so callers on
            // worker threads can use this.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                RadWindow.Alert(message);
            }));
        }
    }
}
