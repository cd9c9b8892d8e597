/*
 * Sends qbXML requests to QuickBooks one at a time through the shared session's request processor
 * and returns the raw response string. All callers contend for QBSessionManager.syncLock, so
 * requests never overlap. Without a session ticket, no request is sent and an empty string comes
 * back. Any failure is logged and rethrown as a QBException, and COM failures also start a
 * background crash report.
 */
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;


namespace QBService
{
    public class QBReadService
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBReadService));
        /// <summary>
        /// Processes the qbxml request and returns the xml response.
        /// </summary>
        /// <param name="xml">qbxml request as string</param>
        /// <returns>xml response as string</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ProcessQuery(string xml)
        {
            // The lock is held for the whole call so that no other request can use the processor
            // and ticket at the same time.
            lock (QBSessionManager.syncLock)
            {
                var requestProcessor = QBSessionManager.RequestProcessor;
                try
                {
                    string response = "";
                    if (QBSessionManager.Ticket != null)
                    {
                        // xml is reassigned here, so the escaped form is what gets logged, sent
                        // and, on a later failure, put into the crash report.
                        xml = QbXmlUtils.GetEscapedString(xml);

                        LOG.Debug("Request to QB: {0}", xml);
                        response = requestProcessor.ProcessRequest(QBSessionManager.Ticket, xml);
                        // The response is logged only after the server URI is stripped out and the
                        // text is encrypted.
                        LOG.Debug("Response from QB: {0}", AESEncryption.EncryptText_1(response.Replace(AppHostUri.OurServerUri, "")));

                    }
                    return response;

                }

                catch (Exception e)
                {
                    string additionalInfo = string.Empty;

                    if (e is COMException)
                    {
                        additionalInfo = string.Format(" -- COMException.ErrorCode={0}", (e as COMException).ErrorCode);
                        
                        // The report is posted on a background task, so the QBException below is
                        // thrown without waiting for the HTTP call. It carries the exception text,
                        // the request XML and the company id.
                        AsyncManager.RunTaskBackground(() =>
                        {
                            var loginInfo = ServiceFactory.LicenseService.GetSubscriptionInfo();
                            var crashInfo = new System.Collections.Generic.Dictionary<string, string>();
                            crashInfo.Add("QBErrorMessage", e.ToString());
                            crashInfo.Add("RequestXml", xml);
                            crashInfo.Add("CompId", loginInfo.CompId);
                            ServiceFactory.HttpService.Post<string>(CrashReportService.CrashReportURL, crashInfo, null, 1);
                        });
                    }

                    LOG.Error("Error in ProcessQuery. request:{0}", e, xml);

                    // Callers see only this QBException, with the COM error code appended when
                    // there is one; the original exception is kept in the log above.
                    throw new QBException("Error communicating to Quickbooks" + additionalInfo);
                }
            }

        }
    }
}
