/*
 * Sends one qbXML request at a time through the shared QuickBooks session and turns every failure
 * into a QBException. UpsertRecords escapes the document, runs it through QBSessionManager's
 * request processor with its ticket, and checks the response before returning it. Request and
 * response text goes through AESEncryption before it is logged. GetQBManager hands UpsertRecords
 * to a QBManager as its delegate.
 */
using System;
using log4net;
using Dalteren.Common;
using QBDTService.RequestProcessor;
using System.Xml;
using System.Collections.Generic;

namespace QBService
{
    //
    // QB CRUD actions
    //
    public class QBUpsertService
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBUpsertService));
        private static FilePersistenceService fileService = new FilePersistenceService();


        #region Public methods

        public static string UpsertRecords(string messageId, XmlDocument xmlDoc)
        {
            // The whole call, including response parsing, runs under QBSessionManager.syncLock, so
            // concurrent calls use the one session and ticket in turn.
            lock (QBSessionManager.syncLock)
            {
                string xml = xmlDoc.OuterXml;
                xml = QbXmlUtils.GetEscapedString(xml);

                // Process the request
                IRequestProcessor rp = QBSessionManager.RequestProcessor;

                // The check skips encrypting the request when debug logging is off.
                if (LOG.IsDebugEnabled())
                {
                    LOG.Debug("Processing\n{0}", AESEncryption.EncryptText(xml));
                }
                string xmlOut = null;
                try
                {
                    xmlOut = rp.ProcessRequest(QBSessionManager.Ticket, xml);

                    // See if there is an error in the output
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xmlOut);
                    // Matches any element in the response that carries a statusMessage attribute;
                    // when at least one exists, the response is logged at debug level and
                    // returned, otherwise it is logged as an error and a QBException is thrown.
                    XmlNodeList errorNodes = doc.SelectNodes("//*[@statusMessage]");
                    if (errorNodes != null && errorNodes.Count > 0)
                    {
                        // The Replace strips escaped BR markers only from the logged copy; the
                        // returned xmlOut keeps them.
                        LOG.Debug("Response {0}\n{1}", messageId, AESEncryption.EncryptText(xmlOut.Replace("&lt;BR&gt;", "")));
                    }
                    else
                    {
                        LOG.Error("Error when processing Message Id {0}\nRequest: {1}\nResponse: {2}", null,
                            messageId,
                            AESEncryption.EncryptText(xmlDoc.OuterXml),
                            AESEncryption.EncryptText(xmlOut.Replace("&lt;BR&gt;", "")));
                        // This QBException is caught by one of the handlers below, logged again
                        // and replaced with a new QBException.
                        throw new QBException("Error occurred when updating QB, please review the error directly in your QuickBooks");
                    }
                }
                catch (System.Xml.XmlException e)
                {
                    LOG.Error("Error when processing Message Id {0}\nRequest: {1}", e,
                        messageId, AESEncryption.EncryptText(xmlDoc.OuterXml));
                    throw new QBException("Invalid Response XML from Quickbooks, please review the error directly in your QuickBooks");
                }
                catch (Exception e)
                {
                    // For COM failures, a crash report with the error text, the escaped request
                    // and the license's compId is posted in the background, so the throw below
                    // does not wait for the post.
                    if (e is System.Runtime.InteropServices.COMException)
                    {
                        AsyncManager.RunTaskBackground(() =>
                        {
                            LicenseInfo license = Dalteren.Common.ServiceFactory.LicenseService.GetSubscriptionInfo();
                            Dictionary<string, string> data = new Dictionary<string, string>();
                            data.Add("error", e.ToString());
                            data.Add("xml", xml);
                            data.Add("compId", license.CompId);

                            ServiceFactory.HttpService.Post<string>(CrashReportService.CrashReportURL, data);
                        });


                    }

                    LOG.Error("Error when processing Message Id {0}\nRequest: {1}", e,
                            messageId, AESEncryption.EncryptText(xmlDoc.OuterXml));
                    // Only the original exception's message is kept in the new QBException.
                    throw new QBException(e.Message);
                }
                return xmlOut;
            }
        }

        public static QBManager GetQBManager()
        {

            QBManager qbMgr = new QBManager(UpsertRecords);
            return qbMgr;
        }


        #endregion

    }
}
