/*
 * Picks an entity-specific builder for an import job by switching on JobContext.Entity, either
 * handing back that builder's GetQBEntity method as a BuilderHelper or calling it at once with the
 * message id and source rows. The query helpers each wrap one qbXML query in an envelope built at
 * QBSessionManager.MaxVersion and send it through QBReadService.ProcessQuery. They return the raw
 * response string, or null when input is missing or the call raised a QBException, and
 * GetXMLReader turns such a response into a positioned reader. The other helpers serve the
 * builders: they record source row numbers on the job, decide duplicate warnings, check add and
 * mod support, choose an existing transaction id for updates, and create the missing parent levels
 * of a colon-separated name.
 */
using ImportService.Helper;
using QBService;
using Dalteren.Common;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Xml;
using ImportService.PRIVERIO;
using ImportService.PRIVERIO.Field;
using ImportService.Builder;
using ImportService.Builder.Field;
using System.Runtime.CompilerServices;

namespace ImportService.Builder
{
    public partial class PRIVERIOBuilder
    {
        /// <summary>
        /// One static logger shared by every method of this partial class; the query helpers log
        /// QBException details here instead of rethrowing.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(PRIVERIOBuilder));

        #region Method to get PRIVERIO Delegates

        /// <summary>
        /// NoInlining keeps this method out of its callers' JIT-compiled bodies, so it shows up as
        /// its own frame in stack traces; the same attribute sits on each method below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BuilderHelper GetDelegate(ImportJob job)
        {
            BuilderHelper builderHandler = null;
            // Each case maps to a method group, not a call, so nothing is built here; the caller
            // invokes the returned BuilderHelper later. The case list matches GetEntity below, so
            // a new entity type has to be added to both switches.
            switch (job.JobContext.Entity)
            {
                case Dalteren.PRIVERIO.EntityType.Invoice:
                    builderHandler = Transaction.InvoiceBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Bill:
                    builderHandler = Transaction.BillBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.SalesReceipt:
                    builderHandler = Transaction.SalesReceiptBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ReceivePayment:
                    builderHandler = Transaction.ReceivePaymentBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Deposit:
                    builderHandler = Transaction.DepositBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.JournalEntry:
                    builderHandler = Transaction.JournalEntryBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.TrialBalance:
                    builderHandler = Report.TrialBalanceBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Check:
                    builderHandler = Transaction.CheckBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Charge:
                    builderHandler = Transaction.StatementChargeBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.BillPayment:
                    builderHandler = Transaction.BillPaymentBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.CreditCardCharge:
                    builderHandler = Transaction.CreditCardChargeBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.CreditCardCredit:
                    builderHandler = Transaction.CreditCardCreditBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.CreditMemo:
                    builderHandler = Transaction.CreditMemoBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Estimate:
                    builderHandler = Transaction.EstimateBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.PurchaseOrder:
                    builderHandler = Transaction.PurchaseOrderBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.SalesOrder:
                    builderHandler = Transaction.SalesOrderBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.VendorCredit:
                    builderHandler = Transaction.VendorCreditBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.TimeTracking:
                    builderHandler = Transaction.TimeTrackingBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.BankStatement:
                    builderHandler = Transaction.BankStatementBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.CreditCardStatement:
                    builderHandler = Transaction.CreditCardStatementBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.InventoryAdjustment:
                    builderHandler = Transaction.InventoryAdjustmentBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.TransferInventory:
                    builderHandler = Transaction.InventoryTransferBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemReceipt:
                    builderHandler = Transaction.ItemReceiptBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Transfer:
                    builderHandler = Transaction.TransferBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.VehicleMileage:
                    builderHandler = Transaction.VehicleMilegeBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.BuildAssembly:
                    builderHandler = Transaction.BuildAssemblyBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Customer:
                    builderHandler = List.CustomerBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Item:
                    builderHandler = List.ItemBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemGroup:
                    builderHandler = List.ItemGroupBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Class:
                    builderHandler = List.QBClassBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Account:
                    builderHandler = List.AccountBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Employee:
                    builderHandler = List.EmployeeBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.Vendor:
                    builderHandler = List.VendorBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemInventoryAssembly:
                    builderHandler = List.ItemAssemblyBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemDiscount:
                    builderHandler = List.ItemDiscountBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemFixedAsset:
                    builderHandler = List.ItemFixedAssetBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemSalesTax:
                    builderHandler = List.ItemSalesTaxBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemSalesTaxGroup:
                    builderHandler = List.ItemSalesTaxGroupGroupBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.OtherName:
                    builderHandler = List.OtherNameBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.ItemPayment:
                    builderHandler = List.ItemPaymentBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.PriceLevel:
                    builderHandler = List.PriceLevelBuilder.GetQBEntity; break;
                case Dalteren.PRIVERIO.EntityType.InventorySite:
                    builderHandler = List.InventorySiteBuilder.GetQBEntity; break;
                // Any entity type not listed, including one added to the enum later, gets the
                // invoice builder rather than an error.
                default:
                    builderHandler = Transaction.InvoiceBuilder.GetQBEntity; break;
            }
            return builderHandler;
        }

        #endregion

        #region Method to get Entity

        /// <summary>
        /// Same dispatch as GetDelegate, but it calls the builder directly and returns the built
        /// entity, which can be whatever that builder returns, null included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dalteren.PRIVERIO.QBEntity GetEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            Dalteren.PRIVERIO.QBEntity entity = null;
            switch (job.JobContext.Entity)
            {
                case Dalteren.PRIVERIO.EntityType.Invoice:
                    entity = Transaction.InvoiceBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Bill:
                    entity = Transaction.BillBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.SalesReceipt:
                    entity = Transaction.SalesReceiptBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ReceivePayment:
                    entity = Transaction.ReceivePaymentBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Deposit:
                    entity = Transaction.DepositBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.JournalEntry:
                    entity = Transaction.JournalEntryBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.TrialBalance:
                    entity = Report.TrialBalanceBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Check:
                    entity = Transaction.CheckBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Charge:
                    entity = Transaction.StatementChargeBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.BillPayment:
                    entity = Transaction.BillPaymentBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.CreditCardCharge:
                    entity = Transaction.CreditCardChargeBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.CreditCardCredit:
                    entity = Transaction.CreditCardCreditBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.CreditMemo:
                    entity = Transaction.CreditMemoBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Estimate:
                    entity = Transaction.EstimateBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.PurchaseOrder:
                    entity = Transaction.PurchaseOrderBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.SalesOrder:
                    entity = Transaction.SalesOrderBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.VendorCredit:
                    entity = Transaction.VendorCreditBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.TimeTracking:
                    entity = Transaction.TimeTrackingBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.BankStatement:
                    entity = Transaction.BankStatementBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.CreditCardStatement:
                    entity = Transaction.CreditCardStatementBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.InventoryAdjustment:
                    entity = Transaction.InventoryAdjustmentBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.TransferInventory:
                    entity = Transaction.InventoryTransferBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemReceipt:
                    entity = Transaction.ItemReceiptBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Transfer:
                    entity = Transaction.TransferBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.VehicleMileage:
                    entity = Transaction.VehicleMilegeBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.BuildAssembly:
                    entity = Transaction.BuildAssemblyBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Customer:
                    entity = List.CustomerBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Item:
                    entity = List.ItemBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemGroup:
                    entity = List.ItemGroupBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Class:
                    entity = List.QBClassBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Account:
                    entity = List.AccountBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Employee:
                    entity = List.EmployeeBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.Vendor:
                    entity = List.VendorBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemInventoryAssembly:
                    entity = List.ItemAssemblyBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemDiscount:
                    entity = List.ItemDiscountBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemFixedAsset:
                    entity = List.ItemFixedAssetBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemSalesTax:
                    entity = List.ItemSalesTaxBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemSalesTaxGroup:
                    entity = List.ItemSalesTaxGroupGroupBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.OtherName:
                    entity = List.OtherNameBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.ItemPayment:
                    entity = List.ItemPaymentBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.PriceLevel:
                    entity = List.PriceLevelBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                case Dalteren.PRIVERIO.EntityType.InventorySite:
                    entity = List.InventorySiteBuilder.GetQBEntity(job, messageId, priverioEntities); break;
                // As in GetDelegate, an unlisted entity type is built with the invoice builder.
                default:
                    entity = Transaction.InvoiceBuilder.GetQBEntity(job, messageId, priverioEntities); break;
            }
            return entity;
        }

        #endregion

        #region Query Methods

        /// <summary>
        /// txnQuery is used as the request element name, so the caller passes a full qbXML query
        /// tag; refNumber becomes its RefNumber child.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindTxnByRefNo(string txnQuery, string refNumber)
        {
            string response = null;
            // A null or empty reference number skips the query entirely and the method returns
            // null without contacting the service.
            if (!String.IsNullOrEmpty(refNumber))
            {
                // Fetch Txn LineNumbers By Ref Subsets
                XmlDocument envelope = new XmlDocument();
                // PrepareXmlEnvelope returns the message-request element the query must be
                // appended to; the envelope is built at the highest qbXML version the session
                // reports.
                XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(envelope, QBSessionManager.MaxVersion);
                XmlElement queryElement = envelope.CreateElement(txnQuery);
                // RefNumber is the only filter, so more than one transaction with the same
                // reference number can come back in one response.
                queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, "RefNumber", refNumber));
                // The four query types listed here get no include element; every other query gets
                // one.
                if (txnQuery != StrTransferInventoryQuery && txnQuery != StrItemAssemblyBuildQuery &&
                    txnQuery != StrTimeTrackingQuery && txnQuery != StrClassQuery)
                {
                    // OtherNameQuery takes the value under IncludeRetElement, all other queries
                    // take it under IncludeLineItems, both with the text "linenumber".
                    queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, txnQuery == OtherNameQuery ? "IncludeRetElement" : "IncludeLineItems", "linenumber"));
                }
                // The query is attached only after its children are in place, so OuterXml below
                // serialises the finished request.
                qbXmlMsgsRq.AppendChild(queryElement);
                try
                {
                    response = QBReadService.ProcessQuery(envelope.OuterXml);
                }
                catch (QBException qe)
                {
                    // Only QBException is caught and logged with the query name and reference; the
                    // method then returns null, the same as for an empty reference, so callers
                    // cannot tell "not found" from "query failed". Other exception types
                    // propagate.
                    LOG.Error("ERROR_FIND_TXN_BY_REFNO {0},{1}", qe, txnQuery, refNumber);
                    // Do not throw Exception, this exception is already medaitory
                }
            }
            return response;
        }

        /// <summary>
        /// Same request shape as FindTxnByRefNo, filtered on TxnID instead of RefNumber; null or
        /// empty txnId returns null with no query sent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindTxnById(string txnQuery, string txnId)
        {
            string response = null;
            if (!String.IsNullOrEmpty(txnId))
            {
                XmlDocument envelope = new XmlDocument();
                XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(envelope, QBSessionManager.MaxVersion);
                XmlElement queryElement = envelope.CreateElement(txnQuery);
                queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, "TxnID", txnId));
                // The exclusion list is the same four query types as in FindTxnByRefNo.
                if (txnQuery != StrTransferInventoryQuery && txnQuery != StrItemAssemblyBuildQuery &&
                    txnQuery != StrTimeTrackingQuery && txnQuery != StrClassQuery)
                {
                    queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, txnQuery == OtherNameQuery ? "IncludeRetElement" : "IncludeLineItems", "linenumber"));
                }
                qbXmlMsgsRq.AppendChild(queryElement);
                try
                {
                    response = QBReadService.ProcessQuery(envelope.OuterXml);
                }
                catch (QBException qe)
                {
                    LOG.Error("ERROR_QUERY_TXN_BY_ID {0},{1}", qe, txnQuery, txnId);
                    // Do not throw Exception, this exception is already medaitory
                }
            }
            return response;
        }

        /// <summary>
        /// Looks up a list record by ListID. Unlike the transaction lookups, it adds no include
        /// element for any query type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindListById(string txnQuery, string txnId)
        {
            string response = null;
            if (!String.IsNullOrEmpty(txnId))
            {
                XmlDocument envelope = new XmlDocument();
                XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(envelope, QBSessionManager.MaxVersion);
                XmlElement queryElement = envelope.CreateElement(txnQuery);
                queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, "ListID", txnId));
                qbXmlMsgsRq.AppendChild(queryElement);
                try
                {
                    response = QBReadService.ProcessQuery(envelope.OuterXml);
                }
                catch (QBException qe)
                {
                    // Logged with the same error key as FindTxnById; the null return again covers
                    // both an empty id and a failed query.
                    LOG.Error("ERROR_QUERY_TXN_BY_ID {0},{1}", qe, txnQuery, txnId);
                    // Do not throw Exception, this exception is already medaitory
                }
            }
            return response;
        }

        /// <summary>
        /// Both a start date and a full name are required, otherwise null is returned without a
        /// query. txnEndDate is optional and defaults to null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string FindTxnByDateAndEntity(string txnQuery, string txnStrDate, string dateFormat, string fullName, string txnEndDate = null)
        {
            string response = null;
            if (!String.IsNullOrEmpty(txnStrDate) && !String.IsNullOrEmpty(fullName))
            {
                XmlDocument envelope = new XmlDocument();
                XmlElement qbXmlMsgsRq = QbXmlUtils.PrepareXmlEnvelope(envelope, QBSessionManager.MaxVersion);
                XmlElement queryElement = envelope.CreateElement(txnQuery);
                // Both dates are normalised with the caller's dateFormat before use; the end date
                // is parsed even when it is null.
                string trxDate = BuilderUtils.ParseDate(txnStrDate, dateFormat);
                string trxEndDate = BuilderUtils.ParseDate(txnEndDate, dateFormat);
                // If the start date does not parse to a value, the date filter is left out and the
                // query filters by name alone.
                if (!string.IsNullOrEmpty(trxDate))
                {
                    XmlElement dateTest = envelope.CreateElement("TxnDateRangeFilter");
                    dateTest.AppendChild(QbXmlUtils.CreateXmlElement(envelope, "FromTxnDate", trxDate));
                    // With no end date the range collapses to one day: start "2020-01-05" and no
                    // end gives From and To both "2020-01-05".
                    dateTest.AppendChild(QbXmlUtils.CreateXmlElement(envelope, "ToTxnDate", string.IsNullOrEmpty(trxEndDate) ? trxDate : trxEndDate));
                    queryElement.AppendChild(dateTest);
                }
                // Item assembly build queries put the name under RefundFromAccountFilter, all
                // other queries under EntityFilter; the node is built from the filter name, the
                // FullName tag and the value.
                string nodeName = txnQuery == StrItemAssemblyBuildQuery ? "RefundFromAccountFilter" : "EntityFilter";
                queryElement.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(envelope, nodeName, "FullName", fullName));
                // This exclusion list differs from the lookups above: it names
                // ReceivePaymentQueryRq by its literal tag instead of StrClassQuery.
                if (txnQuery != StrTransferInventoryQuery && txnQuery != StrItemAssemblyBuildQuery &&
                    txnQuery != StrTimeTrackingQuery && txnQuery != "ReceivePaymentQueryRq")
                {
                    queryElement.AppendChild(XmlHelper.CreateXmlElement(envelope, txnQuery == OtherNameQuery ? "IncludeRetElement" : "IncludeLineItems", "linenumber"));
                }
                qbXmlMsgsRq.AppendChild(queryElement);
                try
                {
                    // Errors are handled as in the other query helpers: a QBException is logged
                    // with the query name and full name and leaves the response null.
                    response = QBReadService.ProcessQuery(envelope.OuterXml);
                }
                catch (QBException qe)
                {
                    LOG.Error("ERROR_QUERY_TXN_BY_DATE_ENTITY {0},{1}", qe, txnQuery, fullName);
                    // Do not throw Exception, this exception is already medaitory
                }
            }
            return response;
        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// Turns a raw query response into a reader placed at the first element named descendant,
        /// or returns null for an empty response or a status other than Info.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlReader GetXMLReader(string response, string queryRsTag, string descendant)
        {
            XmlReader xmlReader = null;
            if (!String.IsNullOrEmpty(response))
            {
                // The event namespace string is removed before any parsing, so the attribute check
                // and the reader both see the stripped text.
                response = response.Replace(QbXmlUtils.StrEventNS, "");
                // statusSeverity is read from the queryRsTag element; "Warn" or "Error", or a
                // missing attribute, gives null, so callers treat those the same as no response.
                if (QbXmlUtils.ProcessResponseForTagAttribute(response, queryRsTag, "statusSeverity") != "Info") return null;
                xmlReader = XmlReader.Create(new System.IO.StringReader(response));
                // The boolean result of ReadToDescendant is not checked, so the reader is returned
                // even when no such element exists; callers must check where it stands. The caller
                // also owns the reader and its disposal.
                xmlReader.ReadToDescendant(descendant);
            }
            return xmlReader;
        }

        /// <summary>
        /// Null and empty values, and values of length maxLength or less, come back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string TruncateAndEncode(string value, int maxLength)
        {
            // Only values longer than maxLength are cut. No value is XML-escaped here; escaping
            // is left to the XML element helpers, so the result never exceeds maxLength.
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength)
            {
                // Keeps the first maxLength characters: "abcdef" with maxLength 4 gives "abcd".
                return value.Substring(0, maxLength);
            }
            return value;
        }

        /// <summary>
        /// Records every source row of one entity against the message id on the job and returns the
        /// first row number as the entity's key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string AddToRequestMap(ImportJob job, List<PRIVERIOEntity> priverioEntities, string messageId)
        {
            string priverioEntityId = null;
            // A null or empty row list adds nothing to the job and returns null.
            if (priverioEntities != null && priverioEntities.Count > 0)
            {
                string[] rowNumbers = new string[priverioEntities.Count];
                // The first row's number doubles as the return value and as the key in the job's
                // request map.
                priverioEntityId = priverioEntities[0].RowNumber;
                for (int index = 0; index < priverioEntities.Count; index++)
                {
                    // Row numbers are copied in list order: rows "5","6","7" give the array
                    // ["5","6","7"], keyed by "5".
                    rowNumbers[index] = priverioEntities[index].RowNumber;
                }
                var requestCtx = new RequestContext(rowNumbers, messageId);
                // Only one map entry is made per entity, so a response for messageId can be traced
                // back to all the rows it came from.
                job.AddToRequestMap(priverioEntities[0].RowNumber, requestCtx);
            }
            return priverioEntityId;
        }

        /// <summary>
        /// Returns true only when an existing entity was found (qbEntity not null) and the
        /// transaction insert strategy is IGNORE_IF_DUPLICATE or SHOW_WARNING_IF_DUPLICATE; every
        /// other strategy returns false even for a duplicate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool CheckAndAlertDuplicate(Dalteren.PRIVERIO.JobContext jobContext, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            Dalteren.PRIVERIO.InsertStrategy insertStrategy = jobContext.ImportSetting.InsertStrategy;
            bool alertStrategy = (insertStrategy == Dalteren.PRIVERIO.InsertStrategy.IGNORE_IF_DUPLICATE || insertStrategy == Dalteren.PRIVERIO.InsertStrategy.SHOW_WARNING_IF_DUPLICATE);
            return qbEntity != null && alertStrategy;
        }

        /// <summary>
        /// List-entity version: it reads ListInsertStrategy instead and only
        /// SHOW_WARNING_IF_DUPLICATE counts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool CheckAndAlertDuplicateList(Dalteren.PRIVERIO.JobContext jobContext, Dalteren.PRIVERIO.QBEntity qbEntity)
        {
            bool alertStrategy = jobContext.ImportSetting.ListInsertStrategy == Dalteren.PRIVERIO.ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE;
            return qbEntity != null && alertStrategy;
        }

        /// <summary>
        /// Throws UnSupportedOperationException when the session's highest qbXML version cannot
        /// perform the intended request for this entity type; it returns nothing on success.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void CheckOperationSupported(Dalteren.PRIVERIO.EntityType entity, BuilderContext builderContext)
        {
            // The session's version is converted to a number so the support tables can compare it.
            double qbMaxVersion = Dalteren.PRIVERIO.QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion);
            // Check Insertion normally with AddRq
            if (String.IsNullOrEmpty(builderContext.ImportType) && !Dalteren.PRIVERIO.QbXmlSupport.IsAddSupported(entity, qbMaxVersion))
            {
                // An empty ImportType means a plain add, so add support is checked and the error
                // names the add request.
                LOG.Info("ERROR_UNSUPPORTED_ENTITY {0},{1}", StrAddRq, builderContext.TxnNumber);
                throw new UnSupportedOperationException(StrAddRq);
            }
            // Check Insertion with ModRq (Update Insertion Strategy)
            if (builderContext.ImportType == StrEditRq && !Dalteren.PRIVERIO.QbXmlSupport.IsModSupported(entity, qbMaxVersion))
            {
                // ImportType equal to StrEditRq means an update, so mod support is checked
                // instead. Any other ImportType value passes both checks.
                LOG.Info("ERROR_UNSUPPORTED_ENTITY {0},{1}", StrModRq, builderContext.TxnNumber);
                throw new UnSupportedOperationException(StrModRq);
            }
        }

        /// <summary>
        /// Finds the id of an existing transaction to update. null means "insert new";
        /// InvalidListID means an update was wanted but there was nothing to look it up by.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string CheckForUpdate(ImportJob job, Dalteren.PRIVERIO.EntityType entity, PRIVERIOEntity priverioEntity)
        {
            string txnId = null;
            var importer = job.JobContext.ImportSetting;
            // An INSERT strategy or a NONE lookup strategy always returns null, whatever Id or
            // Number the row carries.
            if (importer.InsertStrategy == Dalteren.PRIVERIO.InsertStrategy.INSERT || importer.FindTxnStrategy == Dalteren.PRIVERIO.FindTxnStrategy.NONE)
            {
                txnId = null;
            }
            else if (importer.FindTxnStrategy == Dalteren.PRIVERIO.FindTxnStrategy.TXN_ID
                && !string.IsNullOrEmpty(priverioEntity.Id))
            {
                // With the TXN_ID lookup strategy, the row's Id is used as given, with no query to
                // confirm it exists. If Id is empty the code falls through to the Number lookup.
                txnId = priverioEntity.Id;
            }
            else if (!string.IsNullOrEmpty(priverioEntity.Number))
            {
                // The row number is carried in the context as LineNumber, and the transaction
                // number to search for as LinkedTxnNumber.
                BuilderContext primaryCtx = new BuilderContext { LineNumber = priverioEntity.RowNumber };
                primaryCtx.LinkedTxnNumber = priverioEntity.Number;
                // The result of FetchEntity is returned as is, so a failed lookup gives whatever
                // that method yields.
                txnId = FieldLinkedTxnBuilder.FetchEntity(job, entity, primaryCtx);
            }
            else
            {
                // With neither a usable Id nor a Number, InvalidListID is returned so the caller
                // can tell this case apart from null.
                txnId = Field.FieldEntityRefBuilder.InvalidListID;
            }
            return txnId;
        }

        /// <summary>
        /// Splits a colon-separated full name into its last segment and its parents, looking up
        /// each parent level and creating any that is missing, then returns a RefField with that
        /// last segment as Name and the deepest parent's ListID.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RefField CreateFqnEntity(ImportJob job, BuilderContext builderContext, Dalteren.PRIVERIO.EntityType entityType)
        {
            LOG.Debug("FQN Account Entity {0},{1} STARTED", entityType.ToString(), builderContext.Name);
            // For a null or empty name this first object is returned as is: Name set, no Parent.
            RefField entity = new RefField();
            entity.Name = builderContext.Name;
            if (!String.IsNullOrEmpty(builderContext.Name))
            {
                entity = new RefField();
                string accountName = builderContext.Name;
                string accountRefTxnID = "";
                string parentId = "";
                // Replace Actual Account Name with ___
                accountName = accountName.Trim(':');
                // A backslash-escaped colon "\:" becomes "___" so it survives the split as part of
                // a single name.
                accountName = System.Text.RegularExpressions.Regex.Replace(accountName, @"\\:", "___");
                // Example: ":Assets:Bank\:Main:" trims to "Assets:Bank\:Main", is rewritten to
                // "Assets:Bank___Main" and splits into ["Assets", "Bank___Main"].
                String[] accNames = accountName.Split(':');
                // Only names with at least one parent level go through the lookup and create loop.
                if(accNames.Length > 1)
                {
                    // The last segment is the entity's own name; in the example above,
                    // "Bank___Main".
                    entity.Name = accNames[accNames.Length - 1];
                    // Dropping the last segment leaves only the parent levels to walk, ["Assets"]
                    // in the example.
                    System.Array.Resize(ref accNames, accNames.Length - 1);
                    // Get Account Hierachy
                    string[] accFqlnHierachy = FieldEntityRefBuilder.FqnHierarchyIndex(accountName);
                    // Parent levels are walked from the top down, so each level can use the ListID
                    // found or created for the level above it.
                    for (int index = 0; index < accNames.Length; index++)
                    {
                        // The hierarchy entry at the same index as the parent name is looked up by
                        // full name; the row's transaction number and Type are carried over.
                        BuilderContext _builderContext = new BuilderContext(accFqlnHierachy[index], builderContext.TxnNumber, false);
                        _builderContext.Type = builderContext.Type;
                        accountRefTxnID = FieldEntityRefBuilder.FetchEntity(job, _builderContext, entityType, Dalteren.PRIVERIO.LookUpStrategy.FULL_NAME);
                        // Nothing was found at this level, so it is created under the previous
                        // level's ListID, which is empty for the top level.
                        if (String.IsNullOrEmpty(accountRefTxnID))
                        {
                            _builderContext.AccountRef = builderContext.AccountRef;
                            _builderContext.ParentRef = parentId;
                            _builderContext.Name = accNames[index];
                            // The new ListID becomes the parent for the next level and, after the
                            // last pass, for the entity itself.
                            parentId = FieldEntityRefBuilder.CreateEntity(job, _builderContext, entityType);
                        }
                        else
                        {
                            // An existing level is reused and its ListID passed down unchanged.
                            parentId = accountRefTxnID;
                        }
                    }
                    // Only the deepest parent's ListID is attached; levels above it are linked by
                    // the create calls made inside the loop.
                    Dalteren.PRIVERIO.FieldRefEntity parent = new Dalteren.PRIVERIO.FieldRefEntity();
                    parent.ListID = parentId;
                    entity.Parent = parent;

                }
                else
                {
                    // A name without parents is used as it is, after the trim and the "___"
                    // rewrite.
                    entity.Name = accNames[0];
                }
            }
            LOG.Debug("FQN Account Entity {0},{1} ENDED", entityType.ToString(), builderContext.Name);
            return entity;
        }

        #endregion
    }
}
