/*
 * Builds payment requests that settle invoices and bills created earlier in the job, as XML
 * elements for a follow-up request. ConstructLinkedTxn chooses a builder by the job's entity type.
 * Each builder acts only when payment application is enabled and the source entity has no TxnID.
 * It then finds the status recorded in JobResult for the entity's RequestId, reads that
 * transaction back from QuickBooks by its QbId, and pays its full outstanding amount. A missing
 * status, a null reader or an empty query result yields no element.
 */
using System.Collections.Generic;
using System.Xml;
using ImportService.Helper;
using ImportService.Transformer;
using QBService;

namespace ImportService.Controller
{
    #region Updation of converted Quickbooks QBXML
    /// <summary>
    /// This class builds the payment requests linked to imported invoices and bills
    /// </summary>
    internal class LinkedTxnController
    {
        private static Dalteren.Common.JobLogger LOG = Dalteren.Common.JobLogger.getLogger(typeof(LinkedTxnController));

        /// <summary>
        /// To construct XML for Linked tranction (create payment)
        /// </summary>
        /// <param name="job"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="qbEntity"></param>
        /// <returns>The constructed linkedTxns XML element</returns>
        public static List<XmlElement> ConstructLinkedTxn(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            var linkedTxns = new List<XmlElement>();
            // Only invoices and bills get payments; any other entity type leaves the list empty.
            switch (job.JobContext.Entity)
            {
                case Dalteren.PRIVERIO.EntityType.Invoice:
                    var paymentReceiveElement = CreatePayment(job, xmlDoc, qbEntity);
                    if (paymentReceiveElement != null)
                        linkedTxns.Add(paymentReceiveElement);
                    else
                        break;
                    break;
                case Dalteren.PRIVERIO.EntityType.Bill:
                    var billPaymentElement = CreateBillPayment(job, xmlDoc, qbEntity);
                    if (billPaymentElement != null)
                        linkedTxns.Add(billPaymentElement);
                    break;
            }
            // Returns null rather than an empty list, so callers must null-check, as the
            // post-import loop does with ?.ForEach.
            return linkedTxns.Count > 0 ? linkedTxns : null;
        }

        /// <summary>
        /// To construct XML for ReceivePayment
        /// </summary>
        /// <param name="job"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="qbEntity"></param>
        /// <returns>ReceivePaymentAdd</returns>
        private static XmlElement CreatePayment(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            XmlElement element = null;
            // This method is reached only through the Invoice case, and the cast throws
            // InvalidCastException for any other entity type.
            Dalteren.PRIVERIO.Invoice invoice = (Dalteren.PRIVERIO.Invoice)qbEntity;

            // A payment is built only when the setting is on and the source invoice carries no
            // TxnID.
            if (job.JobContext.ImportSetting.ApplyPayment && string.IsNullOrEmpty(invoice.TxnID))
            {
                // TryGetValue short-circuits, so a RequestId with no entry and one mapped to null
                // both return null. Otherwise status.QbId selects the invoice to read back, and
                // customer, AR account and balance come from that result rather than from the
                // source record.
                Dalteren.PRIVERIO.ResponseStatus status;
                // If no status is recorded for this RequestId, no payment is built.
                if (!job.JobResult.TryGetValue(invoice.RequestId, out status) || status == null)
                    return element;

                //query quickbooks invoice
                string resultXml = Builder.PRIVERIOBuilder.FindTxnById(Constants.INVOICE, status.QbId);

                //deserializing the query result xml to Invoice
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Dalteren.PRIVERIO.InvoiceResponse));
                // A null reader means there is nothing to deserialize, so no payment is built.
                System.Xml.XmlReader xmlReader = Builder.PRIVERIOBuilder.GetXMLReader(resultXml, Constants.INVOICE + Constants.RS, Constants.INVOICE + Constants.RS);

                var invoiceList = xmlReader != null ? (Dalteren.PRIVERIO.InvoiceResponse)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                if (invoiceList != null && invoiceList.Entities != null && invoiceList.Entities.Count > 0)
                {
                    // Only the first invoice in the query result is paid.
                    var invoiceResult = invoiceList.Entities[0];

                    //Build Receive Payment xml
                    var receivePayment = new Dalteren.PRIVERIO.ReceivePayment();
                    receivePayment.RequestId = invoice.RequestId;
                    receivePayment.Customer = invoiceResult.Customer;
                    receivePayment.ARAccount = invoiceResult.ARAccount;
                    // The whole remaining balance is both the payment total and the applied
                    // amount, e.g. a balance of 150.00 gives a payment of 150.00 applied entirely
                    // to this invoice.
                    receivePayment.TotalAmount = invoiceResult.BalanceRemaining;
                    var appliedTxn = new Dalteren.PRIVERIO.FieldAppliedToTxn();
                    appliedTxn.TxnID = invoiceResult.TxnID;
                    appliedTxn.Amount = invoiceResult.BalanceRemaining;
                    receivePayment.AppliedToTxns = new List<Dalteren.PRIVERIO.FieldAppliedToTxn>() { appliedTxn };

                    element = Transformer.Transaction.ReceivePaymentTransformer.BuildXML(job, xmlDoc, receivePayment);
                }
            }

            return element;
        }

        /// <summary>
        /// To construct XML for BillPayment
        /// </summary>
        /// <param name="job"></param>
        /// <param name="xmlDoc"></param>
        /// <param name="qbEntity"></param>
        /// <returns>BillPaymentCheckAdd</returns>
        private static XmlElement CreateBillPayment(ImportJob job, XmlDocument xmlDoc, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            XmlElement element = null;
            Dalteren.PRIVERIO.Bill bill = (Dalteren.PRIVERIO.Bill)qbEntity;

            // The same gate as for invoices applies: the payment setting must be on and the source
            // bill must have no TxnID.
            if (job.JobContext.ImportSetting.ApplyPayment && string.IsNullOrEmpty(bill.TxnID))
            {
                Dalteren.PRIVERIO.ResponseStatus status;
                // A missing status builds no payment.
                if (!job.JobResult.TryGetValue(bill.RequestId, out status) || status == null)
                    return element;

                //query quickbooks bill
                string resultXml = Builder.PRIVERIOBuilder.FindTxnById(Constants.BILL, status.QbId);

                //deserializing the query result xml to Bill
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(Dalteren.PRIVERIO.BillResponse));
                System.Xml.XmlReader xmlReader = Builder.PRIVERIOBuilder.GetXMLReader(resultXml, Constants.BILL + Constants.RS, Constants.BILL + Constants.RS);

                var BillList = xmlReader != null ? (Dalteren.PRIVERIO.BillResponse)serializer.Deserialize(xmlReader.ReadSubtree()) : null;
                if (BillList != null && BillList.Entities != null && BillList.Entities.Count > 0)
                {
                    var billResult = BillList.Entities[0];

                    //Build Bill Payment xml
                    var BillPayment = new Dalteren.PRIVERIO.BillPayment();
                    BillPayment.RequestId = bill.RequestId;
                    // The payee comes from the source bill's vendor, while the AP account and
                    // amounts come from the bill read back from QuickBooks.
                    BillPayment.Payee = bill.Vendor;
                    BillPayment.APAccount = billResult.APAccount;
                    // Uses the home-currency amount when it is non-empty, else the amount due;
                    // e.g. an empty AmountInHomeCurrency with AmountDue 80.00 pays 80.00. The
                    // applied amount below uses the same rule, so the two always match.
                    BillPayment.TotalAmount = !string.IsNullOrEmpty(billResult.AmountInHomeCurrency) ? billResult.AmountInHomeCurrency : billResult.AmountDue;
                    BillPayment.PaymentMethod = Constants.check;
                    BillPayment.RefNumber = bill.RefNumber;

                    //bank account
                    var bankAccount = new Dalteren.PRIVERIO.FieldRefEntity();
                    // The default bank account is fetched once and cached in the job's settings,
                    // so later bills reuse its ListID. If the fetch returns null, BankAccount is
                    // null, the setting stays empty and the next bill fetches again.
                    if (string.IsNullOrEmpty(job.JobContext.ImportSetting.DefaultBankAccount))
                    {
                        bankAccount = Builder.Field.FieldAccountBuilder.FetchDefaultBankAccount();
                        job.JobContext.ImportSetting.DefaultBankAccount = bankAccount?.ListID;
                    }
                    else
                        bankAccount.ListID = job.JobContext.ImportSetting.DefaultBankAccount;
                    BillPayment.BankAccount = bankAccount;

                    var appliedTxn = new Dalteren.PRIVERIO.FieldAppliedToTxn();
                    appliedTxn.TxnID = billResult.TxnID;
                    appliedTxn.Amount = !string.IsNullOrEmpty(billResult.AmountInHomeCurrency) ? billResult.AmountInHomeCurrency : billResult.AmountDue;
                    BillPayment.AppliedToTxns = new List<Dalteren.PRIVERIO.FieldAppliedToTxn>() { appliedTxn };

                    element = Transformer.Transaction.BillPaymentTransformer.BuildXML(job, xmlDoc, BillPayment);
                }
            }
            return element;
        }
    }
    #endregion Updation of converted Quickbooks QBXML
}
