/*
 * Sends a PDF to a conversion URL through the HTTP service and tells the user whether the
 * conversion worked. The static constructor reads the URL once. ConvertPDFToExcel builds the
 * output path and adds the license's company id as a header. It then checks the response text and
 * shows an alert on the UI thread through ShowUserMessage.
 */
using GalaSoft.MvvmLight.Command;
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
        /// Set once by the static constructor and shared by every call.
        /// </summary>
        static string _url;

        static PDFToExcel()
        {
            _url = AppConstants.PDF_FILE_CONVERSION_URL;
        }

        public static void ConvertPDFToExcel(string pdfFilePath, string excelFolderPath)
        {
            try
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(pdfFilePath);
                // The output keeps the PDF's base name, with the Excel extension, inside the given
                // folder. For example, "in\report.pdf" with folder "out" gives "out\report" plus
                // that extension.
                string excelFilePath = Path.Combine(excelFolderPath, fileNameWithoutExtension + AppConstants.XLS_FILE_EXTENSION);

                LicenseInfo licensInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                Dictionary<string, string> headers = new Dictionary<string, string>
                {
                    { "compid", licensInfo.CurrentCompId },
                };
                var response = ServiceFactory.HttpService.UploadFileWithHttpClientAsync(
                                                                _url, pdfFilePath, excelFilePath, headers);

                // Any response that contains "success", in any letter case, counts as success;
                // anything else shows the failure text.
                string message = response.ToLower().Contains("success") ? string.Format(Resources.ConversionSuccessfulMessage, excelFolderPath) :
                                                                                            Resources.ConversionFailedMessage;
                string header = response.ToLower().Contains("success") ? Resources.ConversionSuccessfulHeader :
                                                                                            Resources.ConversionFailedHeader;
                ShowUserMessage(message, header);
            }
            catch
            {
                // Any exception from building the path, reading the license info or uploading
                // gives the same failure alert.
                ShowUserMessage(Resources.ConversionFailedMessage, Resources.ConversionFailedHeader);
            }
        }


        private static void ShowUserMessage(string message, string header)
        {
            // Invoke shows the popup on the UI thread and waits for it, so worker threads can call
            // this.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                UIManager.ShowPopupAlert(header, message, null);
            }));
        }
    }

}
