/*
 * Sends one XML request through the shared session and checks the reply. UpsertRecords holds
 * QBSessionManager.syncLock for the whole exchange, escapes the document, and posts it with the
 * shared request processor and ticket. It returns the raw response only when at least one element
 * carries a statusCode attribute. Every failure leaves as a QBException, whether the reply is
 * malformed, has no status codes, or the processor raised an error, and COM errors also trigger a
 * background crash report. GetQBManager hands UpsertRecords to a QBManager as a delegate.
 */
using QBDTService.RequestProcessor;
using QBXMLRP2Lib;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;

namespace QBService
{
    public class QBUpsertService
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(QBUpsertService));

        private static FilePersistenceService fileService = new FilePersistenceService();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string UpsertRecords(string messageId, XmlDocument xmlDoc)
        {
            // The lock keeps requests from different threads from overlapping on the one shared
            // session and ticket.
            lock (QBSessionManager.syncLock)
            {
                string xml = xmlDoc.OuterXml;
                // The escaped text is what gets sent; the error logs below encrypt the unescaped
                // xmlDoc.OuterXml instead.
                xml = QbXmlUtils.GetEscapedString(xml);
                if (LOG.IsDebugEnabled())
                {
                    LOG.Debug("Sending data for post to quickbooks =>{0}", AESEncryption.EncryptText_1(xml));
                }
                IRequestProcessor requestProcessor = QBSessionManager.RequestProcessor;
                string outputResponse = null;
                try
                {
                    outputResponse = requestProcessor.ProcessRequest(QBSessionManager.Ticket, xml);
                    XmlDocument xmlResponseDoc = new XmlDocument();
                    xmlResponseDoc.LoadXml(outputResponse);
                    // An element at any depth with a statusCode attribute counts, and its value is
                    // not checked, so a reply carrying an error status still returns normally.
                    XmlNodeList resultCodes = xmlResponseDoc.SelectNodes("//*[@statusCode]");
                    if (resultCodes != null && resultCodes.Count > 0)
                    {
                        LOG.Debug("UpsertRecords, error.message=>{0}, xmlResponse=>{1}", messageId, AESEncryption.EncryptText_1(outputResponse.Replace("\n", "")));
                    }
                    else
                    {
                        LOG.Error("UpsertRecords, InvalidTransactionID, error.message=>{0}, xml=>{1}", null, messageId, AESEncryption.EncryptText_1(xmlDoc.OuterXml), AESEncryption.EncryptText_1(outputResponse.Replace("\n", "")));
                        // Thrown inside the try, so the catch clauses below catch it and throw a
                        // fresh QBException in its place.
                        throw new QBException("InvalidTransactionID");
                    }
                }
                catch (XmlException xmlEx)
                {
                    // A response that is not well-formed XML fails LoadXml and is reported as
                    // InvalidTransactionID.
                    LOG.Error("UpsertRecords,  error.message=>{0}, xmlResponse=>{1}", xmlEx, messageId, AESEncryption.EncryptText_1(xmlDoc.OuterXml));
                    throw new QBException("InvalidTransactionID");
                }
                catch (Exception ex)
                {
                    if (ex as System.Runtime.InteropServices.COMException != null)
                    {
                        // The report holds the error, the escaped request and the subscription's
                        // company id; it is posted in the background, so the QBException below is
                        // thrown without waiting for it.
                        AsyncManager.RunTaskBackground(() =>
                        {
                            LicenseInfo subs = ServiceFactory.LicenseService.GetSubscriptionInfo();
                            Dictionary<string, string> properties = new Dictionary<string, string>();
                            properties.Add("Error", ex.ToString());
                            properties.Add("Input", xml);
                            properties.Add("user", subs.CompId);
                            ServiceFactory.HttpService.Post<string>(CrashReportService.CrashReportURL, properties, null, 1);
                        });
                        
                    }
                    
                    LOG.Error("UpsertRecords, error.message=>{0}, xmlResponse=>{1}", ex, messageId, AESEncryption.EncryptText_1(xmlDoc.OuterXml));
                    // Only the message of the caught exception is carried into the new one.
                    throw new QBException(ex.Message);
                }
                return outputResponse;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static QBManager GetQBManager()
        {
            // Passes UpsertRecords as a delegate; each call builds a new QBManager.
            return new QBManager(UpsertRecords);
        }

    }
}
