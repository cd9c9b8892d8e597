/*
 * Sends delete requests through the session's shared request processor one at a time and throws
 * QBException unless the reply is XML containing a DeleteTxnRs element. GetQBDeleteManager passes
 * DeleteRecords as a delegate to a new QBDeleteManager.
 */
using System.Xml;
using QBDTService.RequestProcessor;
using Dalteren.Common;

namespace QBService
{
    public class QBDeleteService
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QBUpsertService));
        private static FilePersistenceService fileService = new FilePersistenceService();
        /// <summary>
        /// Static, so every DeleteRecords call in the process waits its turn on the shared
        /// RequestProcessor and Ticket.
        /// </summary>
        private static object synclock = new object();

        public static QBDeleteManager GetQBDeleteManager()
        {
            QBDeleteManager qbDeleteManager = new QBDeleteManager(DeleteRecords);
            return qbDeleteManager;
        }

        public static string DeleteRecords(string messageId, XmlDocument xmlDoc)
        {
            lock(synclock)
            {
                IRequestProcessor requestProcessor = QBSessionManager.RequestProcessor;

                if(LOG.IsDebugEnabled())
                    LOG.Debug("QBDeleteService.ProcessRequest - {0} - REQUEST - {1}", messageId, AESEncryption.EncryptText_1(xmlDoc.OuterXml));

                // Sent outside the try block, so a failure here is not turned into QBException.
                string response = requestProcessor.ProcessRequest(QBSessionManager.Ticket, xmlDoc.OuterXml);

                try
                {
                    XmlDocument errorXmlDoc = new XmlDocument();
                    errorXmlDoc.LoadXml(response);

                    // Success means only that some DeleteTxnRs element exists; its status is not
                    // checked here, and the raw response goes back to the caller.
                    var errorNodes = errorXmlDoc.SelectNodes("//DeleteTxnRs");

                    if(errorNodes != null && errorNodes.Count > 0)
                        LOG.Debug("QBDeleteService.ProcessRequest - {0} - RESPONSE - {1}", messageId, AESEncryption.EncryptText_1(response.Replace(QbXmlUtils.XML_VERSION_ENCODING, "")));
                    else
                    {
                        LOG.Error("QBDeleteService.ProcessRequest - {0} - RESPONSE - {1}", null, messageId, AESEncryption.EncryptText(response));
                        throw new QBException("Quickbooks cannot process this request. Please check logs for the error message.");
                    }
                }
                catch(XmlException ex)
                {
                    // Reached only for a reply that is not well-formed XML; the QBException thrown
                    // above passes this handler.
                    LOG.Error("QBDeleteService.ProcessRequest - {0} - RESPONSE - {1}", ex, null);
                    throw new QBException("Quickbooks cannot process this request. Please check logs for the error message.");
                }

                return response;
            }
        }
    }

    public class QBException : System.Exception
    {
        public QBException(string message) : base(message)
        {
            // Holds the constructor's message and cannot be changed afterwards.
            QBErrorMessage = message;
        }

        public string QBErrorMessage { get; private set; }
    }
}
