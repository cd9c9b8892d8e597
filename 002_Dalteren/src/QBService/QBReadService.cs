/*
 * Sends a qbXML request string to the shared request processor and returns its raw response text.
 * The whole call holds QBSessionManager.syncLock, so requests from any thread reach the processor
 * one at a time, and the request reads the session ticket and processor inside the lock. Without a
 * ticket, nothing is sent and an empty string is returned. Any failure is logged and rethrown as
 * QBException. COM failures also append the COM error code to the message and queue a background
 * crash report holding the exception, the request XML and the computer id.
 */
using QBDTService.RequestProcessor;
using Dalteren.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dalteren;
using Dalteren.PRIVERIO;
using Enum = System.Enum;
using Exception = System.Exception;

namespace QBService
{
    public class QBReadService
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBReadService));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ProcessQuery(string xml)
        {
            lock (QBSessionManager.syncLock)
            {
                IRequestProcessor rp = QBSessionManager.RequestProcessor;
                try
                {
                    String resultStr = "";
                    if (QBSessionManager.Ticket != null)
                    {
                        // The request is escaped before it is logged and sent, so the debug log
                        // shows exactly what the processor receives.
                        xml = QbXmlUtils.GetEscapedString(xml);
                        LOG.Debug("ProcessQuery:\n {0}", new object[] { xml });
                        resultStr = rp.ProcessRequest(QBSessionManager.Ticket, xml);
                        // The response is logged only after the top section is stripped and the
                        // rest encrypted.
                        LOG.Debug("ProcessQuery:\n {0}", new object[] { AESEncryption.EncryptText_1(resultStr.Replace(SessionPackage._resultXMLTopSection, "")) });
                    }
                    return resultStr;
                }
                catch (Exception e)
                {
                    string errorCode = string.Empty;
                    if (e is COMException)
                    {
                        errorCode = string.Format("\n ErrorCode : {0}", (e as COMException).ErrorCode);
                        // The report runs in the background so the QBException below is thrown
                        // without waiting on the license lookup or the HTTP post.
                        AsyncManager.RunTaskBackground(() =>
                        {
                            LicenseInfo license = ServiceFactory.LicenseService.GetSubscriptionInfo();
                            Dictionary<string, string> crashInfo = new Dictionary<string, string>();
                            crashInfo.Add("Exception", e.ToString());
                            crashInfo.Add("XmlString", xml);
                            crashInfo.Add("ComputerId", license.CompId);
                            ServiceFactory.HttpService.Post<string>(CrashReportService.CrashReportURL, crashInfo,
                                null, 1);
                        });
                    }

                    LOG.Error("error when processing query {0}: ", e, new object[] { xml });
                    // Callers see only this message, with the COM error code appended when there
                    // is one; the original exception goes to the log above.
                    throw new QBException("error while processing the request on QBD" + errorCode);
                }
            }
        }
    }
}
