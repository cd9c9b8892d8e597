/*
 * Resolves the linked-transaction number held in a BuilderContext to a LinkedTxn for a bill,
 * invoice, check, charge, journal entry or payment. Every GetLinked method first calls
 * FetchEntity, which looks the number up locally through DBHelper and also rewrites the context's
 * EntityType, Name and LinkedTxnNumber. Bills and invoices are then queried through
 * PRIVERIOBuilder.FindTxnByRefNo only when that local lookup found an ID. Checks, charges, journal
 * entries and payments use the local ID directly and query remotely only when it is missing.
 * Failures add an error to the context and return null rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

using Dalteren.PRIVERIO;
using Dalteren.Common;
using ImportService.PRIVERIO;
using ImportService.Helper;
using ImportService.Builder;

namespace ImportService.PRIVERIO.Field
{
    class FieldLinkedTxnBuilder
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldLinkedTxnBuilder));

        /// <summary>
        /// Returns a "Bill" LinkedTxn built from the TxnID in the query reply and hands the matched
        /// Bill back through resultedBill. An empty number gives 100007; no local record or no
        /// bills in the reply gives 100004; bills found but none matching gives 101001.
        /// </summary>
        internal static LinkedTxn GetLinkedBill(ImportJob job, BuilderContext builderContext, out Bill resultedBill)
        {
            // An out parameter must be assigned on every path, and setting it first makes each
            // error branch hand back null.
            resultedBill = null;
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                // The local ID only decides whether to go on; the LinkedTxn below is built from
                // the TxnID in the query reply, not from linkedTxnID.
                string linkedTxnID = FetchEntity(job, EntityType.Bill, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    // FetchEntity has already lowercased LinkedTxnNumber in the context, so the
                    // lowercased value is what gets sent to the query.
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("BillQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(BillResponse));
                    XmlReader reader = QbXmlUtils.GetXMLReader(XMLResult, "BillQueryRs");
                    // If GetXMLReader yields null, response and bills stay null and the 100004
                    // branch below is taken.
                    BillResponse response = reader != null ? (BillResponse)serializer.Deserialize(reader.ReadSubtree()) : null;
                    List<Bill> bills = response?.Entities;
                    if (bills != null && bills.Count > 0)
                    {
                        // Picks the first bill whose vendor ListID equals LinkedTxnEntity and that
                        // is still open. Open means OpenAmount above zero or IsPaid exactly
                        // "false" (case-sensitive). For example, OpenAmount "0" with IsPaid
                        // "false" is kept, while OpenAmount "0" with IsPaid "true" is skipped.
                        Bill bill = bills.Find(x => x.Vendor?.ListID == builderContext.LinkedTxnEntity
                            && (BuilderUtils.ConvertToNumber(x.OpenAmount) > 0f || x.IsPaid == "false"));
                        // Assigned before the null check, so the caller also sees null when no
                        // bill matched.
                        resultedBill = bill;
                        if (bill != null)
                        {
                            linkedTxn = new LinkedTxn(bill.TxnID, "Bill");
                        }
                        else
                        {
                            // The 101001 message has the number appended, already lowercased by
                            // FetchEntity.
                            builderContext.CreateAndAddError("101001", ErrorConstants.errors["101001"] + " : " + builderContext.LinkedTxnNumber, builderContext.FieldName, true);
                        }
                    }
                    else
                    {
                        builderContext.CreateAndAddError("100004", ErrorConstants.errors["100004"], builderContext.FieldName, true);
                    }
                }
                else
                {
                    builderContext.CreateAndAddError("100004", ErrorConstants.errors["100004"], builderContext.FieldName, true);
                }
            }
            else
            {
                builderContext.CreateAndAddError("100007", ErrorConstants.errors["100007"], builderContext.FieldName, true);
            }
            return linkedTxn;
        }

        /// <summary>
        /// Same gate-then-query flow as GetLinkedBill, but for invoices, with an optional
        /// customer-name fallback. On success the LinkedTxn also carries the invoice's ARAccount
        /// and its remaining balance. An empty number gives 100001; no local record or no invoices
        /// gives 100002; none matching gives 124002.
        /// </summary>
        internal static LinkedTxn GetLinkedInvoice(ImportJob job, BuilderContext builderContext, string customer = null)
        {
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                string linkedTxnID = FetchEntity(job, EntityType.Invoice, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("InvoiceQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(InvoiceResponse));
                    XmlReader reader = QbXmlUtils.GetXMLReader(XMLResult, "InvoiceQueryRs");
                    InvoiceResponse response = reader != null ? (InvoiceResponse)serializer.Deserialize(reader.ReadSubtree()) : null;
                    List<Invoice> invoices = response?.Entities;
                    if (invoices != null && invoices.Count > 0)
                    {
                        // First pass matches on the customer ListID against LinkedTxnEntity and
                        // needs BalanceRemaining above zero, so fully paid invoices are never
                        // linked.
                        Invoice resultedInvoice = invoices.Find(x => x.Customer?.ListID == builderContext.LinkedTxnEntity
                            && BuilderUtils.ConvertToNumber(x.BalanceRemaining) > 0f);
                        // The fallback runs only when a customer name was passed. It is a
                        // case-insensitive prefix match on the customer's FullName, so "acme"
                        // matches "ACME Corp:Job 1". Invoices with no Customer count as no match,
                        // and the balance must still be above zero.
                        if (resultedInvoice == null && customer != null)
                        {
                            resultedInvoice = invoices.Find(x => (x.Customer?.FullName.ToLower().StartsWith(customer.ToLower()) ?? false)
                                && BuilderUtils.ConvertToNumber(x.BalanceRemaining) > 0f);
                        }

                        if (resultedInvoice != null)
                        {
                            linkedTxn = new LinkedTxn(resultedInvoice.TxnID, "Invoice");
                            linkedTxn.ARAccount = resultedInvoice.ARAccount;
                            // Amount is the remaining balance at lookup time, not the invoice
                            // total.
                            linkedTxn.Amount = resultedInvoice.BalanceRemaining;
                        }
                        else
                        {
                            builderContext.CreateAndAddError("124002", ErrorConstants.errors["124002"], builderContext.FieldName, true);
                        }
                    }
                    else
                    {
                        // Linked Txn Invoice not found
                        builderContext.CreateAndAddError("100002", ErrorConstants.errors["100002"], builderContext.FieldName, true);
                    }
                }
                else
                {
                    // Linked Txn Invoice not found
                    builderContext.CreateAndAddError("100002", ErrorConstants.errors["100002"], builderContext.FieldName, true);

                }
            }
            else
            {
                // Linked Txn Number not found
                builderContext.CreateAndAddError("100001", ErrorConstants.errors["100001"], builderContext.FieldName, true);

            }
            return linkedTxn;
        }

        /// <summary>
        /// Unlike bills and invoices, a local hit is used as-is with no remote query. A remote
        /// query runs only when the local lookup found nothing. An empty number gives 100019; a
        /// miss in both places gives 100010.
        /// </summary>
        internal static LinkedTxn GetLinkedCheck(ImportJob job, BuilderContext builderContext)
        {
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                string linkedTxnID = FetchEntity(job, EntityType.Check, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    linkedTxn = new LinkedTxn(linkedTxnID, "Check");
                }
                else
                {
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("CheckQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(Check));
                    // Only the first matching record is deserialized, with no vendor or customer check.
                    XmlReader reader = PRIVERIOBuilder.GetXMLReader(XMLResult, "CheckQueryRs", "CheckRet");
                    // ReadSubtree limits deserialization to the element the reader is on, so a
                    // null reader gives a null check and the 100010 error.
                    Check check = reader != null ? (Check)serializer.Deserialize(reader.ReadSubtree()) : null;
                    if (check != null)
                    {
                        linkedTxn = new LinkedTxn(check.TxnID, "Check");
                    }
                    else
                    {
                        builderContext.CreateAndAddError("100010", ErrorConstants.errors["100010"], builderContext.FieldName, true);

                    }
                }
            }
            else
            {
                // Linked Txn Number not found
                builderContext.CreateAndAddError("100019", ErrorConstants.errors["100019"], builderContext.FieldName, true);

            }
            return linkedTxn;
        }

        /// <summary>
        /// Follows the GetLinkedCheck pattern for statement charges, with the LinkedTxn typed
        /// "Charge". An empty number gives 100020; a miss both locally and remotely gives 100021.
        /// </summary>
        internal static LinkedTxn GetLinkedCharge(ImportJob job, BuilderContext builderContext)
        {
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                string linkedTxnID = FetchEntity(job, EntityType.Charge, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    linkedTxn = new LinkedTxn(linkedTxnID, "Charge");
                }
                else
                {
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("ChargeQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(StatementCharge));
                    XmlReader reader = PRIVERIOBuilder.GetXMLReader(XMLResult, "ChargeQueryRs", "ChargeRet");
                    StatementCharge statementCharge = reader != null ? (StatementCharge)serializer.Deserialize(reader.ReadSubtree()) : null;
                    if (statementCharge != null)
                    {
                        linkedTxn = new LinkedTxn(statementCharge.TxnID, "Charge");
                    }
                    else
                    {
                        builderContext.CreateAndAddError("100021", ErrorConstants.errors["100021"], builderContext.FieldName, true);

                    }
                }
            }
            else
            {
                // Linked Txn Number not found
                builderContext.CreateAndAddError("100020", ErrorConstants.errors["100020"], builderContext.FieldName, true);

            }
            return linkedTxn;
        }

        /// <summary>
        /// Follows the GetLinkedCheck pattern, but the LinkedTxn type string is "Journal" rather
        /// than the entity name.
        /// </summary>
        internal static LinkedTxn GetLinkedJournalEntry(ImportJob job, BuilderContext builderContext)
        {
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                string linkedTxnID = FetchEntity(job, EntityType.JournalEntry, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    linkedTxn = new LinkedTxn(linkedTxnID, "Journal");
                }
                else
                {
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("JournalEntryQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.JournalEntry));
                    XmlReader reader = PRIVERIOBuilder.GetXMLReader(XMLResult, "JournalEntryQueryRs", "JournalEntryRet");
                    Dalteren.PRIVERIO.JournalEntry journalEntry = reader != null ? (Dalteren.PRIVERIO.JournalEntry)serializer.Deserialize(reader.ReadSubtree()) : null;
                    if (journalEntry != null)
                    {
                        linkedTxn = new LinkedTxn(journalEntry.TxnID, "Journal");
                    }
                    else
                    {
                        // The same 100007 code is used for an empty number below, so the error
                        // code alone does not show which case happened.
                        builderContext.CreateAndAddError("100007", ErrorConstants.errors["100007"], builderContext.FieldName, true);

                    }
                }
            }
            else
            {
                // Linked Txn Number not found
                builderContext.CreateAndAddError("100007", ErrorConstants.errors["100007"], builderContext.FieldName, true);

            }
            return linkedTxn;
        }

        /// <summary>
        /// Looks up received payments (EntityType.ReceivePayment) and labels the LinkedTxn
        /// "Payment". An empty number gives 100013; a miss both locally and remotely gives 100012.
        /// </summary>
        internal static LinkedTxn GetLinkedPayment(ImportJob job, BuilderContext builderContext)
        {
            LinkedTxn linkedTxn = null;
            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                string linkedTxnID = FetchEntity(job, EntityType.ReceivePayment, builderContext);
                if (!string.IsNullOrEmpty(linkedTxnID))
                {
                    linkedTxn = new LinkedTxn(linkedTxnID, "Payment");
                }
                else
                {
                    string XMLResult = PRIVERIOBuilder.FindTxnByRefNo("ReceivePaymentQueryRq", builderContext.LinkedTxnNumber);
                    XmlSerializer serializer = new XmlSerializer(typeof(Dalteren.PRIVERIO.ReceivePayment));
                    XmlReader reader = PRIVERIOBuilder.GetXMLReader(XMLResult, "ReceivePaymentQueryRs", "ReceivePaymentRet");
                    Dalteren.PRIVERIO.ReceivePayment receivePayment = reader != null ? (Dalteren.PRIVERIO.ReceivePayment)serializer.Deserialize(reader.ReadSubtree()) : null;
                    if (receivePayment != null)
                    {
                        linkedTxn = new LinkedTxn(receivePayment.TxnID, "Payment");
                    }
                    else
                    {
                        builderContext.CreateAndAddError("100012", ErrorConstants.errors["100012"], builderContext.FieldName, true);

                    }
                }
            }
            else
            {
                // Linked Txn Number not found
                builderContext.CreateAndAddError("100013", ErrorConstants.errors["100013"], builderContext.FieldName, true);

            }
            return linkedTxn;
        }


        /// <summary>
        /// Looks up a transaction ID by reference number using LookUpStrategy.REF_NO and returns
        /// null when nothing usable is found. It changes the shared context: EntityType becomes the
        /// enum name, and LinkedTxnNumber is lowercased in place and copied into Name. These
        /// changes stay after it returns, so callers' later queries and error messages use the
        /// lowercased number.
        /// </summary>
        public static string FetchEntity(ImportJob job, EntityType entity, BuilderContext builderContext)
        {
            builderContext.EntityType = entity.ToString();
            // The null-conditional keeps a null number null; the GetLinked callers have already
            // rejected null or empty numbers before calling.
            builderContext.LinkedTxnNumber = builderContext.LinkedTxnNumber?.ToLower();
            builderContext.Name = builderContext.LinkedTxnNumber;
            GenericEntityDetail entityDetail = DBHelper.FetchEntity(builderContext, LookUpStrategy.REF_NO);
            // A record with an empty TxnID is treated the same as no record.
            if (entityDetail != null && !string.IsNullOrEmpty(entityDetail.TxnID))
            {
                return entityDetail.TxnID;
            }
            return null;
        }
    }
}
