/*
 * Builds the payment request that settles an invoice or bill written to QuickBooks earlier in the
 * job. It takes the QuickBooks id recorded in the job result under the entity's request id,
 * queries QuickBooks for that transaction, and builds a receive-payment or bill-payment element
 * applied to the fetched transaction. Other entity types, disabled payment application, entities
 * that already carry a TxnID, and failed lookups produce no element.
 */
using System.Collections.Generic;
using System.Xml;
using ImportService.Transformer.Transaction;
using ImportService.Builder;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;

namespace ImportService.Controller
{
    class LinkedTxnController
    {

        private static JobLogger LOG = JobLogger.getLogger(typeof(LinkedTxnController));

        /// <summary>
        /// Returns null instead of an empty list when nothing was built, so callers must use a
        /// null-conditional call; the list never holds more than one element.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<XmlElement> ConstructLinkedTxn(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            List<XmlElement> linkedTxnElements = new List<XmlElement>();
            // The type comes from the job context, not from qbEntity, so the casts in the helpers
            // assume that every entity in the job is of that type.
            EntityType entityType = job.JobContext.Entity;
            switch (entityType)
            {
                case EntityType.Invoice:
                    var paymentReceiveElement = CreatePayment(job, xmlDoc, qbEntity);
                    if (paymentReceiveElement != null)
                    {
                        linkedTxnElements.Add(paymentReceiveElement);
                    }
                    break;
                case EntityType.Bill:
                    var billPaymentElement = CreateBillPayment(job, xmlDoc, qbEntity);
                    if (billPaymentElement != null)
                    {
                        linkedTxnElements.Add(billPaymentElement);
                    }
                    break;

            }

            if (linkedTxnElements.Count > 0)
            {
                return linkedTxnElements;
            }
            return null;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlElement CreatePayment(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            XmlElement reXmlElement = null;

            Invoice invoice = (Invoice)qbEntity;

            // Runs only when payment application is on and the imported invoice has no TxnID.
            if (job.JobContext.ImportSetting.ApplyPayment && string.IsNullOrEmpty(invoice.TxnID))
            {
                ResponseStatus responseStatus;
                // Without a stored result there is no QuickBooks id to query, so no payment is
                // built.
                if (!job.JobResult.TryGetValue(invoice.RequestId, out responseStatus) || responseStatus == null)
                {
                    return reXmlElement;
                }
                string inner = PRIVERIOBuilder.FindTxnById("InvoiceQueryRq", responseStatus.QbId);

                XmlSerializer reSerial = new XmlSerializer(typeof(InvoiceResponse));
                XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(inner, "InvoiceQueryRs", "InvoiceQueryRs");
                // A null reader leaves invResponse null, and the method returns null.
                InvoiceResponse invResponse = xmlReader != null ? (InvoiceResponse)reSerial.Deserialize(xmlReader.ReadSubtree()) : null;


                if (invResponse != null && invResponse.Entities != null && invResponse.Entities.Count > 0)
                {
                    // Only the first fetched invoice is used.
                    Invoice invoicefetched = invResponse.Entities[0];
                    ReceivePayment receivePayment = new ReceivePayment();
                    receivePayment.RequestId = invoice.RequestId;
                    receivePayment.Customer = invoicefetched.Customer;
                    receivePayment.ARAccount = invoicefetched.ARAccount;
                    // The payment covers the whole remaining balance: a balance of 150.00 gives a
                    // TotalAmount of 150.00 and applies 150.00 to the fetched TxnID.
                    receivePayment.TotalAmount = invoicefetched.BalanceRemaining;
                    FieldAppliedToTxn fieldAppliedToTxn = new FieldAppliedToTxn();
                    fieldAppliedToTxn.TxnID = invoicefetched.TxnID;
                    fieldAppliedToTxn.Amount = invoicefetched.BalanceRemaining;
                    receivePayment.AppliedToTxns = new List<FieldAppliedToTxn>() { fieldAppliedToTxn };
                    reXmlElement = ReceivePaymentTransformer.BuildXML(job, xmlDoc, receivePayment);
                }
            }

            return reXmlElement;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static XmlElement CreateBillPayment(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            XmlElement billPaymentXmlElement = null;

            Bill bill = (Bill)qbEntity;

            if (job.JobContext.ImportSetting.ApplyPayment && string.IsNullOrEmpty(bill.TxnID))
            {
                ResponseStatus responseStatus;
                if (!job.JobResult.TryGetValue(bill.RequestId, out responseStatus) || responseStatus == null)
                {
                    return billPaymentXmlElement;
                }
                string inner = PRIVERIOBuilder.FindTxnById("BillQueryRq", responseStatus.QbId);

                XmlSerializer reSerial = new XmlSerializer(typeof(BillResponse));
                XmlReader xmlReader = PRIVERIOBuilder.GetXMLReader(inner, "BillQueryRs", "BillQueryRs");
                BillResponse billResponse = xmlReader != null ? (BillResponse)reSerial.Deserialize(xmlReader.ReadSubtree()) : null;


                if (billResponse != null && billResponse.Entities != null && billResponse.Entities.Count > 0)
                {
                    Bill billFetched = billResponse.Entities[0];
                    BillPayment billPayment = new BillPayment();
                    billPayment.RequestId = bill.RequestId;
                    // The payee comes from the imported bill, while the AP account and the amounts
                    // come from the fetched bill.
                    billPayment.Payee = bill.Vendor;
                    billPayment.APAccount = billFetched.APAccount;
                    // The home-currency amount is preferred. For example, an empty
                    // AmountInHomeCurrency and an AmountDue of "80.00" give 80.00 for both the
                    // total and the applied amount below.
                    billPayment.TotalAmount = !string.IsNullOrEmpty(billFetched.AmountInHomeCurrency) ? billFetched.AmountInHomeCurrency : billFetched.AmountDue;

                    billPayment.PaymentMethod = "Check";

                    billPayment.RefNumber = bill.RefNumber;

                    FieldRefEntity fieldRefEntity = new FieldRefEntity();

                    // The default bank account is fetched once and cached in the import settings,
                    // so later bills reuse its ListID. If the fetch returns null, the cache stays
                    // empty, BankAccount is null and the next bill fetches again.
                    if (string.IsNullOrEmpty(job.JobContext.ImportSetting.DefaultBankAccount))
                    {
                        fieldRefEntity = Builder.Field.FieldAccountBuilder.FetchDefaultBankAccount();
                        job.JobContext.ImportSetting.DefaultBankAccount = fieldRefEntity?.ListID;
                    }
                    else
                    {
                        fieldRefEntity.ListID = job.JobContext.ImportSetting.DefaultBankAccount;
                    }

                    billPayment.BankAccount = fieldRefEntity;

                    FieldAppliedToTxn fieldAppliedToTxn = new FieldAppliedToTxn();
                    fieldAppliedToTxn.TxnID = billFetched.TxnID;
                    fieldAppliedToTxn.Amount = !string.IsNullOrEmpty(billFetched.AmountInHomeCurrency) ? billFetched.AmountInHomeCurrency : billFetched.AmountDue;

                    billPayment.AppliedToTxns = new List<FieldAppliedToTxn>() { fieldAppliedToTxn };

                    billPaymentXmlElement = BillPaymentTransformer.BuildXML(job, xmlDoc, billPayment);
                }

            }
            return billPaymentXmlElement;
        }


    }
}
