/*
 * Sends prepared qbXML delete batches through the session's shared RequestProcessor and Ticket,
 * all under one static lock. The raw response is returned only when it contains a TxnDelRs or
 * ListDelRs element. Any other outcome, including unparsable text, ends as a QBException.
 * GetQBDeleteManager hands DeleteRecords to QBDeleteManager as its callback.
 */
using Dalteren.Common;
using QBDTService.RequestProcessor;
using System;
using System.Xml;

namespace QBService
{
    public class QBDeleteService
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBUpsertService));
        private static FilePersistenceService fileService = new FilePersistenceService();
        /// <summary>
        /// Lets only one DeleteRecords call at a time use the shared processor and ticket.
        /// </summary>
        private static readonly object synclock = new object();

        public static QBDeleteManager GetQBDeleteManager()
        {
            return new QBDeleteManager(DeleteRecords);
        }

        public static string DeleteRecords(string messageId, XmlDocument xmlDoc)
        {
            lock (synclock)
            {
                IRequestProcessor rp = QBSessionManager.RequestProcessor;
                if (LOG.IsDebugEnabled()) LOG.Debug("About to delete records in batchFile for messageId: {0}, xml: {1}", new object[] { messageId, AESEncryption.EncryptText_1(xmlDoc.OuterXml) });
                // This call is outside the try, so processor exceptions reach the caller
                // unwrapped.
                string response = rp.ProcessRequest(QBSessionManager.Ticket, xmlDoc.OuterXml);
                try
                {
                    XmlDocument responseDoc = new XmlDocument();
                    responseDoc.LoadXml(response);
                    // Success is judged only by the presence of either node, not by any status
                    // inside it.
                    XmlNodeList deleteNodes = responseDoc.SelectNodes("QBXML/QBXMLMsgsRs/TxnDelRs|QBXML/QBXMLMsgsRs/ListDelRs");
                    if (deleteNodes != null && deleteNodes.Count > 0)
                    {
                        LOG.Debug("Deleted DeleteRecords for messageId: {0}, successfully, respsonse: {1}", new object[] { messageId, AESEncryption.EncryptText_1(response.Replace("\n", "")) });
                    }
                    else
                    {
                        LOG.Error("Transaction could not be Deleted for messageId: {0}, successfully, response:{1}", null, new object[] { messageId, AESEncryption.EncryptText(response) });
                        // The XmlException handler below does not catch this, so it propagates
                        // unchanged.
                        throw new QBException("Transaction could not be Deleted, possibly because of transaction which is already deleted or void");
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("Xml parsing of the transaction response failed ", ex, null);
                    throw new QBException("Xml parsing of the transaction response failed, response is not xml, Possibility of batchFile is not QB generated xml");
                }
                return response;
            }
        }
    }

    public class QBException : Exception
    {
        public string QBErrorMessage { get; private set; }
        public QBException(string message) : base(message)
        {
            QBErrorMessage = message;
        }
    }
}
