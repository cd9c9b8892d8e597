/*
 * Sends a PDF to a conversion service whose address comes from settings, and asks for the result
 * to be named after the PDF, with the resource Excel extension, inside the chosen folder. The
 * current company id from the subscription info is passed along as an extra value. The reply
 * counts as success when its lower-cased text contains the success resource string. Any other
 * reply, and any exception, shows the same failure popup.
 */
using Dalteren.Common;
using Dalteren.transactions.UI.WinUI.Manager;
using Dalteren.transactions.UI.WinUI.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public class PDFToExcel
    {
        /// <summary>
        /// This static field is read once, when the class is first used, so later changes to the
        /// setting are not picked up.
        /// </summary>
        private static string _url = Settings.Default.PDF2ExcelURI;
        public static void ConvertPDFToExcel(string pdfFilePath, string excelFolderPath)
        {
            try
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pdfFilePath);
                // Example: report.pdf with folder out gives out/report followed by the extension
                // from resources.
                string _excelFileName = Path.Combine(excelFolderPath, fileNameWithoutExtension + Resources.XlFileExxtension);
                var _csInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                var responseString = ServiceFactory.HttpService.UploadFileWithHttpClientAsync(_url, pdfFilePath, _excelFileName, new Dictionary<string, string> { { Resources.CompanyId, _csInfo.CurrentCompId } });

                // Only the reply is lower-cased, so the success resource string must itself be
                // lower case to match.
                if (responseString.ToLower().Contains(Resources.Success))
                {
                    string _successMessage = string.Format(Resources.ConversionSuccessfulMessage, excelFolderPath);
                    string _successHeader = Resources.ConversionSuccessfulHeader;
                    ShowUserMessage(_successMessage, _successHeader);
                }
                else
                {
                    string _errorMessage = Resources.ConversionFailedMessage;
                    string _errorMessageHeader = Resources.ConversionFailedHeader;
                    ShowUserMessage(_errorMessage, _errorMessageHeader);
                }
            }
            catch
            {
                ShowUserMessage(Resources.ConversionFailedMessage, Resources.ConversionFailedHeader);
                return;
            }
        }

        private static void ShowUserMessage(string message, string header)
        {
            // Invoke runs the popup on the UI thread and waits until that call returns.
            Application.Current.Dispatcher.Invoke(() => UIManager.ShowPopupAlert(header, message, null));
        }
    }
}
