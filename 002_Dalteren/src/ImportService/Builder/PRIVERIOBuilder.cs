/*
 * Turns import rows into accounting-system records and runs the lookup queries the per-entity
 * builders rely on. GetDelegate and GetEntity read the job's entity type and hand the job, message
 * id and rows to the matching list, transaction or report builder; unmatched types fall back to
 * the invoice builder. The Find* methods each wrap one query element in a qbXML envelope at the
 * session's highest supported version and send it through QBReadService. They return the raw
 * response text, or null when the key is empty or the query throws. GetXMLReader checks a
 * response's status code and positions a reader on the first record, and the protected helpers
 * cover duplicate handling, update lookup, request-map bookkeeping and creating colon-separated
 * list hierarchies one level at a time.
 */
namespace ImportService.Builder
{
    using Dalteren.PRIVERIO;
    using Dalteren.Common;
    using Dalteren.Mapping;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    /// Holds only static members and the shared logger, so the derived builders call these helpers
    /// without any per-instance state.
    /// </summary>
    public class PRIVERIOBuilder
    {
        /// <summary>
        /// One logger for the class, used by the finders and by the operation-support and hierarchy
        /// helpers below.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(PRIVERIOBuilder));
        // Log messages and field names the transaction builders share.
        protected const string QBXML_BUILDER_START_MSG = "Processing {0}, at row {1}, entry {2}", QBXML_BUILDER_END_MSG = "Built row [{0}]",
            QBXML_BUILDER_ERROR_MSG = "Row [{0}] has {1} error(s)", DUPLICATE_LOG_MSG = "DUPLICATE! Row [{0}] is a duplicate. Skipping!",
            NEW_TXN_LOG_MSG = "ADDING! Row [{0}] not found. Creating new", SELECTED_TXN_LOG_MSG = "UPDATING! {0} found for row [{1}]";
        /// <summary>
        /// Template names the builders use to label customer, vendor and mandatory-item fields.
        /// </summary>
        protected const string CustomerTemplate = "Customer", VendorTemplate = "Vendor", MandotoryFieldTemplate = "Item";
        /// <summary>
        /// Request, response and record element names for journal entry queries; the response and
        /// record names fit the queryRsTag and descendant arguments of GetXMLReader.
        /// </summary>
        public const string JOURNAL_ENTRY_QUERY_RQ = "JournalEntryQueryRq", RS_ELEMENT = "JournalEntryQueryRs", JOURNAL_ENTRY_RET = "JournalEntryRet";

        /// <summary>
        /// Returns the builder method without calling it, so a caller can run it later for each
        /// group of rows; GetEntity maps the same cases and calls the builder at once, so a new
        /// entity type needs a case in both switches.
        /// </summary>
        public static BuilderHelper GetDelegate(ImportJob job)
        {
            // List types dispatch into the List namespace, transaction types into Transaction, and
            // TrialBalance into Report; the same GetQBEntity signature on each lets them share one
            // delegate type.
            switch (job.JobContext.Entity)
            {
                case EntityType.Invoice:
                    return Transaction.InvoiceBuilder.GetQBEntity;

                case EntityType.Bill:
                    return Transaction.BillBuilder.GetQBEntity;

                case EntityType.SalesReceipt:
                    return Transaction.SalesReceiptBuilder.GetQBEntity;

                case EntityType.ReceivePayment:
                    return Transaction.ReceivePaymentBuilder.GetQBEntity;

                case EntityType.Deposit:
                    return Transaction.DepositBuilder.GetQBEntity;

                case EntityType.JournalEntry:
                    return Transaction.JournalEntryBuilder.GetQBEntity;

                case EntityType.TrialBalance:
                    return Builder.Report.TrialBalanceBuilder.GetQBEntity;

                case EntityType.Check:
                    return Transaction.CheckBuilder.GetQBEntity;

                case EntityType.Charge:
                    return Transaction.StatementChargeBuilder.GetQBEntity;

                case EntityType.BillPayment:
                    return Transaction.BillPaymentBuilder.GetQBEntity;

                case EntityType.CreditCardCharge:
                    return Transaction.CreditCardChargeBuilder.GetQBEntity;

                case EntityType.CreditCardCredit:
                    return Transaction.CreditCardCreditBuilder.GetQBEntity;

                case EntityType.CreditMemo:
                    return Transaction.CreditMemoBuilder.GetQBEntity;

                case EntityType.Estimate:
                    return Transaction.EstimateBuilder.GetQBEntity;

                case EntityType.PurchaseOrder:
                    return Transaction.PurchaseOrderBuilder.GetQBEntity;

                case EntityType.SalesOrder:
                    return Transaction.SalesOrderBuilder.GetQBEntity;

                case EntityType.VendorCredit:
                    return Transaction.VendorCreditBuilder.GetQBEntity;

                case EntityType.TimeTracking:
                    return Transaction.TimeTrackingBuilder.GetQBEntity;

                case EntityType.BankStatement:
                    return Transaction.BankStatementBuilder.GetQBEntity;

                case EntityType.CreditCardStatement:
                    return Transaction.CreditCardStatementBuilder.GetQBEntity;

                case EntityType.InventoryAdjustment:
                    return Transaction.InventoryAdjustmentBuilder.GetQBEntity;

                case EntityType.TransferInventory:
                    return Transaction.InventoryTransferBuilder.GetQBEntity;

                case EntityType.ItemReceipt:
                    return Transaction.ItemReceiptBuilder.GetQBEntity;

                case EntityType.Transfer:
                    return Transaction.TransferBuilder.GetQBEntity;

                case EntityType.VehicleMileage:
                    return Transaction.VehicleMilegeBuilder.GetQBEntity;

                case EntityType.BuildAssembly:
                    return Transaction.BuildAssemblyBuilder.GetQBEntity;

                case EntityType.Customer:
                    return List.CustomerBuilder.GetQBEntity;

                case EntityType.Item:
                    return List.ItemBuilder.GetQBEntity;

                case EntityType.ItemGroup:
                    return List.ItemGroupBuilder.GetQBEntity;

                case EntityType.Class:
                    return List.QBClassBuilder.GetQBEntity;

                case EntityType.Account:
                    return List.AccountBuilder.GetQBEntity;

                case EntityType.Employee:
                    return List.EmployeeBuilder.GetQBEntity;

                case EntityType.Vendor:
                    return List.VendorBuilder.GetQBEntity;

                case EntityType.ItemInventoryAssembly:
                    return List.ItemAssemblyBuilder.GetQBEntity;

                case EntityType.ItemDiscount:
                    return List.ItemDiscountBuilder.GetQBEntity;

                case EntityType.ItemFixedAsset:
                    return List.ItemFixedAssetBuilder.GetQBEntity;

                case EntityType.ItemSalesTax:
                    return List.ItemSalesTaxBuilder.GetQBEntity;

                case EntityType.ItemSalesTaxGroup:
                    return List.ItemSalesTaxGroupGroupBuilder.GetQBEntity;

                case EntityType.OtherName:
                    return List.OtherNameBuilder.GetQBEntity;

                case EntityType.ItemPayment:
                    return List.ItemPaymentBuilder.GetQBEntity;

                case EntityType.PriceLevel:
                    return List.PriceLevelBuilder.GetQBEntity;

                case EntityType.InventorySite:
                    return List.InventorySiteBuilder.GetQBEntity;
            }
            // Any entity type without a case here, for example one added to EntityType later, gets
            // the invoice builder rather than an error.
            return Transaction.InvoiceBuilder.GetQBEntity;
        }

        /// <summary>
        /// Builds and returns the entity for one group of rows by calling the builder chosen from
        /// job.JobContext.Entity; the result is whatever that builder returns, and null is passed
        /// through unchanged.
        /// </summary>
        public static QBEntity GetEntity(ImportJob job, string messageId, List<PRIVERIOEntity> priverioEntities)
        {
            // Starts as null and is always replaced by a builder call, since every path, the
            // default included, assigns it before it is returned.
            QBEntity entity = null;
            switch (job.JobContext.Entity)
            {
                case EntityType.Invoice:
                    entity = Transaction.InvoiceBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Bill:
                    entity = Transaction.BillBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.SalesReceipt:
                    entity = Transaction.SalesReceiptBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ReceivePayment:
                    entity = Transaction.ReceivePaymentBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Deposit:
                    entity = Transaction.DepositBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.JournalEntry:
                    entity = Transaction.JournalEntryBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.TrialBalance:
                    entity = Builder.Report.TrialBalanceBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Check:
                    entity = Transaction.CheckBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Charge:
                    entity = Transaction.StatementChargeBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.BillPayment:
                    entity = Transaction.BillPaymentBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.CreditCardCharge:
                    entity = Transaction.CreditCardChargeBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.CreditCardCredit:
                    entity = Transaction.CreditCardCreditBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.CreditMemo:
                    entity = Transaction.CreditMemoBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Estimate:
                    entity = Transaction.EstimateBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.PurchaseOrder:
                    entity = Transaction.PurchaseOrderBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.SalesOrder:
                    entity = Transaction.SalesOrderBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.VendorCredit:
                    entity = Transaction.VendorCreditBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.TimeTracking:
                    entity = Transaction.TimeTrackingBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.BankStatement:
                    entity = Transaction.BankStatementBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.CreditCardStatement:
                    entity = Transaction.CreditCardStatementBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.InventoryAdjustment:
                    entity = Transaction.InventoryAdjustmentBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.TransferInventory:
                    entity = Transaction.InventoryTransferBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemReceipt:
                    entity = Transaction.ItemReceiptBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Transfer:
                    entity = Transaction.TransferBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.VehicleMileage:
                    entity = Transaction.VehicleMilegeBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.BuildAssembly:
                    entity = Transaction.BuildAssemblyBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Customer:
                    entity = List.CustomerBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Item:
                    entity = List.ItemBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemGroup:
                    entity = List.ItemGroupBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Class:
                    entity = List.QBClassBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Account:
                    entity = List.AccountBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Employee:
                    entity = List.EmployeeBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.Vendor:
                    entity = List.VendorBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemInventoryAssembly:
                    entity = List.ItemAssemblyBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemDiscount:
                    entity = List.ItemDiscountBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemFixedAsset:
                    entity = List.ItemFixedAssetBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemSalesTax:
                    entity = List.ItemSalesTaxBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemSalesTaxGroup:
                    entity = List.ItemSalesTaxGroupGroupBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.OtherName:
                    entity = List.OtherNameBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.ItemPayment:
                    entity = List.ItemPaymentBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.PriceLevel:
                    entity = List.PriceLevelBuilder.GetQBEntity(job, messageId, priverioEntities);
                    return entity;

                case EntityType.InventorySite:
                    entity = List.InventorySiteBuilder.GetQBEntity(job, messageId, priverioEntities);
                    // This case breaks out instead of returning, which ends in the same result
                    // because the switch is followed by return entity.
                    break;

                default:
                    // Unknown entity types are built as invoices, matching the fallback in
                    // GetDelegate.
                    entity = Transaction.InvoiceBuilder.GetQBEntity(job, messageId, priverioEntities);
                    break;
            }
            return entity;
        }

        /// <summary>
        /// Finds a transaction by reference number; txnQuery is the request element name, and the
        /// response is raw qbXML text that callers parse themselves, for example with GetXMLReader.
        /// </summary>
        public static string FindTxnByRefNo(string txnQuery, string refNumber)
        {
            string response = null;
            // With a null or empty reference number no request is sent and null is returned.
            if (!string.IsNullOrEmpty(refNumber))
            {
                XmlDocument document = new XmlDocument();
                // The envelope uses the highest qbXML version the open session reports, so the
                // request format follows the connected company file.
                XmlElement msgsRq = QbXmlUtils.PrepareXmlEnvelope(document, QBService.QBSessionManager.MaxVersion);
                XmlElement queryElement = document.CreateElement(txnQuery);
                queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, "RefNumber", refNumber));
                // Every query except the four named here gets a second child with the value "All";
                // for CompanyQuery that child is named TxnID, for the rest Name.
                if ((((txnQuery != "TxnDeleteQuery") && (txnQuery != "BillableTimeFetchRq")) && (txnQuery != "ListDeletedQuery")) && (txnQuery != "PayrollDetailQueryRq"))
                {
                    queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, (txnQuery == "CompanyQuery") ? "TxnID" : "Name", "All"));
                }
                msgsRq.AppendChild(queryElement);
                // A failed query leaves response as null, so callers cannot tell a failure apart from
                // an empty reference number.
                try
                {
                    // ProcessQuery is synchronous, so the response is complete when the call
                    // returns; only QBException is caught, so other exceptions reach the caller.
                    response = QBService.QBReadService.ProcessQuery(document.OuterXml);
                }
                catch (QBService.QBException exception)
                {
                    LOG.Error("FindTxnByRefNo/error:", exception, new object[] { txnQuery, refNumber });
                }
            }
            return response;
        }
        /// <summary>
        /// Finds a transaction by TxnID with the same envelope and "All" child rules as
        /// FindTxnByRefNo; a null or empty id sends nothing and yields null.
        /// </summary>
        public static string FindTxnById(string txnQuery, string txnId)
        {
            string response = null;
            if (!string.IsNullOrEmpty(txnId))
            {
                XmlDocument document = new XmlDocument();
                XmlElement msgsRq = QbXmlUtils.PrepareXmlEnvelope(document, QBService.QBSessionManager.MaxVersion);
                XmlElement queryElement = document.CreateElement(txnQuery);
                queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, "TxnID", txnId));
                if ((((txnQuery != "TxnDeleteQuery") && (txnQuery != "BillableTimeFetchRq")) && (txnQuery != "ListDeletedQuery")) && (txnQuery != "PayrollDetailQueryRq"))
                {
                    queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, (txnQuery == "CompanyQuery") ? "TxnID" : "Name", "All"));
                }
                msgsRq.AppendChild(queryElement);
                try
                {
                    // A QBException is logged and swallowed, so null comes back both for a failed
                    // query and for an empty id.
                    response = QBService.QBReadService.ProcessQuery(document.OuterXml);
                }
                catch (QBService.QBException exception)
                {
                    LOG.Error("FindTxnById/error:", exception, new object[] { txnQuery, txnId });
                }
            }
            return response;
        }

        /// <summary>
        /// Finds a list record by ListID; unlike the transaction finders it adds no "All" child, so
        /// the request carries only the id filter.
        /// </summary>
        public static string FindListById(string txnQuery, string txnId)
        {
            string response = null;
            if (!string.IsNullOrEmpty(txnId))
            {
                XmlDocument document = new XmlDocument();
                XmlElement msgsRq = QbXmlUtils.PrepareXmlEnvelope(document, QBService.QBSessionManager.MaxVersion);
                XmlElement queryElement = document.CreateElement(txnQuery);
                queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, "ListID", txnId));
                msgsRq.AppendChild(queryElement);
                try
                {
                    response = QBService.QBReadService.ProcessQuery(document.OuterXml);
                }
                catch (QBService.QBException exception)
                {
                    // Errors are logged under the FindTxnById tag, so log searches for that tag
                    // cover both finders.
                    LOG.Error("FindTxnById/error:", exception, new object[] { txnQuery, txnId });
                }
            }
            return response;
        }

        /// <summary>
        /// Finds transactions for one named entity within a date range; both the start date and the
        /// full name must be non-empty, or no query is sent and null is returned.
        /// </summary>
        internal static string FindTxnByDateAndEntity(string txnQuery, string txnStrDate, string dateFormat, string fullName, string txnEndDate = null)
        {
            string response = null;
            if (!string.IsNullOrEmpty(txnStrDate) && !string.IsNullOrEmpty(fullName))
            {
                XmlDocument document = new XmlDocument();
                XmlElement msgsRq = QbXmlUtils.PrepareXmlEnvelope(document, QBService.QBSessionManager.MaxVersion);
                XmlElement queryElement = document.CreateElement(txnQuery);
                // Both dates go through the job's date format before use; the end date is
                // optional, and only a non-empty parsed start date adds a date filter.
                string fromDate = ImportService.Helper.BuilderUtils.ParseDate(txnStrDate, dateFormat);
                string toDate = ImportService.Helper.BuilderUtils.ParseDate(txnEndDate, dateFormat);
                if (!string.IsNullOrEmpty(fromDate))
                {
                    XmlElement dateRangeElement = document.CreateElement("TxnDateRangeFilter");
                    dateRangeElement.AppendChild(QbXmlUtils.CreateXmlElement(document, "FromTxnDate", fromDate));
                    // When the parsed end date is empty the range closes on the start date, so a
                    // start of D with no end gives FromTxnDate D and ToTxnDate D, a one-day
                    // window.
                    dateRangeElement.AppendChild(QbXmlUtils.CreateXmlElement(document, "ToTxnDate", string.IsNullOrEmpty(toDate) ? fromDate : toDate));
                    queryElement.AppendChild(dateRangeElement);
                }
                // Billable time queries take the name under PayeeEntityRef, time entries under
                // TimeTrackingEntityFilter; every other query uses EntityFilter.
                string name = (txnQuery == "BillableTimeFetchRq") ? "PayeeEntityRef" : (txnQuery == "TimeTrackingQueryRq") ? "TimeTrackingEntityFilter" : "EntityFilter";
                // CreateXmlElementAndAppend nests the name in a FullName child under the chosen
                // filter element.
                queryElement.AppendChild(QbXmlUtils.CreateXmlElementAndAppend(document, name, "FullName", fullName));
                // This exclusion list is not the same one used by the other finders: it skips
                // CustomerMsgQuery and time entries and includes PayrollDetailQueryRq.
                if ((txnQuery != "TxnDeleteQuery") && (((txnQuery != "BillableTimeFetchRq") && (txnQuery != "ListDeletedQuery")) && (txnQuery != "CustomerMsgQuery")) && (txnQuery != "TimeTrackingQueryRq"))
                {
                    queryElement.AppendChild(Helper.XmlHelper.CreateXmlElement(document, (txnQuery == "CompanyQuery") ? "TxnID" : "Name", "All"));
                }
                msgsRq.AppendChild(queryElement);
                try
                {
                    response = QBService.QBReadService.ProcessQuery(document.OuterXml);
                }
                catch (QBService.QBException exception)
                {
                    // Only the query name and the full name are logged, not the dates, so a
                    // date-related failure shows up in the log without its range.
                    LOG.Error("FindTxnByDateAndEntity/error:", exception, new object[] { txnQuery, fullName });
                }
            }
            return response;
        }

        // The list builders' short forms: the ListID of the first record found, and a reader on
        // the entity's Ret element of its query response.
        protected static string ProcessResponseForTag(string response) => QbXmlUtils.ProcessResponseForTag(response, "ListID");
        /// <summary>
        /// For EntityType.Customer this reads CustomerQueryRs for the status and positions on the
        /// first CustomerRet element.
        /// </summary>
        protected static XmlReader GetXMLReader(string response, EntityType entity) => GetXMLReader(response, entity + "QueryRs", entity + "Ret");

        /// <summary>
        /// Returns null for a null or empty response or for a status code other than OK; otherwise
        /// the reader stands on the first descendant element with the given name.
        /// </summary>
        public static XmlReader GetXMLReader(string response, string queryRsTag, string descendant)
        {
            XmlReader reader = null;
            if (!string.IsNullOrEmpty(response))
            {
                // Empty CDATA sections are removed before the status is read and the reader is
                // built, so both work on the same text.
                response = response.Replace("<![CDATA[]]>", "");
                // The statusCode attribute is read from the queryRsTag element, so a response
                // whose status is not OK never produces a reader and callers see null just as for
                // an empty response.
                if (QbXmlUtils.ProcessResponseForTagAttribute(response, queryRsTag, "statusCode") != QbXmlUtils.QBXML_ERR_STATUS_CODE_OK)
                {
                    return null;
                }
                reader = XmlReader.Create(new StringReader(response));
                // The result of ReadToDescendant is discarded, so a response with no matching
                // record still yields a non-null reader; callers needing the record must check the
                // reader's current node name.
                reader.ReadToDescendant(descendant);
            }
            return reader;
        }

        /// <summary>
        /// Escapes XML special characters only in values that are cut to maxLength; shorter values
        /// come back unescaped, and escaping after the cut can make the result longer than
        /// maxLength.
        /// </summary>
        protected static string TruncateAndEncode(string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value) && (value.Length > maxLength))
            {
                // Example: "ab&cd" with maxLength 3 is cut to "ab&" and escaped to "ab&amp;",
                // seven characters.
                value = SecurityElement.Escape(value.Substring(0, maxLength));
            }
            return value;
        }

        /// <summary>
        /// Records which source rows went into a request so that responses for messageId can be
        /// matched back to rows; returns the first row number, or null for a null or empty list.
        /// </summary>
        protected static string AddToRequestMap(ImportJob job, List<PRIVERIOEntity> priverioEntities, string messageId)
        {
            string rowNumber = null;
            if ((priverioEntities != null) && (priverioEntities.Count > 0))
            {
                // Every row number is copied in order, so for rows "5", "6" and "7" the context
                // holds all three while the map key and the return value are "5".
                string[] rowNumbers = new string[priverioEntities.Count];
                rowNumber = priverioEntities[0].RowNumber;
                for (int i = 0; i < priverioEntities.Count; i++)
                {
                    rowNumbers[i] = priverioEntities[i].RowNumber;
                }
                var context = new ImportService.PRIVERIO.RequestContext(rowNumbers, messageId);
                // The first row's number is the map key, so the row list must keep the group's
                // leading row at index 0.
                job.AddToRequestMap(priverioEntities[0].RowNumber, context);
            }
            return rowNumber;
        }

        /// <summary>
        /// Reports a duplicate only when a matching entity was found and the insert strategy is to
        /// ignore or to warn about duplicates; any other strategy gives false even when the entity
        /// exists.
        /// </summary>
        protected static bool CheckAndAlertDuplicate(JobContext jobContext, QBEntity qbEntity)
        {
            InsertStrategy insertStrategy = jobContext.ImportSetting.InsertStrategy;
            return ((insertStrategy == InsertStrategy.IGNORE_IF_DUPLICATE) || (insertStrategy == InsertStrategy.SHOW_WARNING_IF_DUPLICATE)) && (qbEntity != null);
        }

        /// <summary>
        /// The list variant reacts to a found entity only under the warn strategy of the list
        /// insert setting.
        /// </summary>
        protected static bool CheckAndAlertDuplicateList(JobContext jobContext, QBEntity qbEntity)
        {
            return (jobContext.ImportSetting.ListInsertStrategy == ListInsertStrategy.SHOW_WARNING_IF_DUPLICATE) && (qbEntity != null);
        }

        /// <summary>
        /// Throws UnSupportedOperationException when the session's highest qbXML version lacks the
        /// requested operation for this entity; it is checked once per build, before any request is
        /// put together.
        /// </summary>
        protected static void CheckOperationSupported(EntityType entity, ImportService.PRIVERIO.BuilderContext builderContext)
        {
            double maxVersion = QbXmlSupport.GetMaxVersion(QBService.QBSessionManager.MaxVersion);
            // An empty ImportType means an add and "Update" means a modify; any other ImportType
            // value passes both checks without a version test.
            if (string.IsNullOrEmpty(builderContext.ImportType) && !QbXmlSupport.IsAddSupported(entity, maxVersion))
            {
                LOG.Info("Unsupported operation", new object[] { Constants.AddOperation, builderContext.TxnNumber });
                throw new ImportService.Helper.UnSupportedOperationException(Constants.AddOperation);
            }
            if ((builderContext.ImportType == "Update") && !QbXmlSupport.IsModSupported(entity, maxVersion))
            {
                LOG.Info("Unsupported operation", new object[] { Constants.UpdateOperation, builderContext.TxnNumber });
                throw new ImportService.Helper.UnSupportedOperationException(Constants.UpdateOperation);
            }
        }

        /// <summary>
        /// Picks the TxnID of an existing transaction to update, or null to add a new one; the
        /// branch order decides which key wins.
        /// </summary>
        protected static string CheckForUpdate(ImportJob job, EntityType entity, PRIVERIOEntity priverioEntity)
        {
            string txnId = null;
            ImportSetting importSetting = job.JobContext.ImportSetting;
            // The ignore-duplicates strategy and the NONE find strategy both turn off lookup, even
            // when the row carries an id or a number.
            if ((importSetting.InsertStrategy == InsertStrategy.IGNORE_IF_DUPLICATE) || (importSetting.FindTxnStrategy == FindTxnStrategy.NONE))
            {
                txnId = null;
            }
            else if ((importSetting.FindTxnStrategy == FindTxnStrategy.TXN_ID) && !string.IsNullOrEmpty(priverioEntity.Id))
            {
                txnId = priverioEntity.Id;
            }
            else if (!string.IsNullOrEmpty(priverioEntity.Number))
            {
                // The row number goes into the context as the line number, so FetchEntity can tie
                // its lookup to the row, and the row's Number is the reference that gets searched.
                ImportService.PRIVERIO.BuilderContext builderContext = new ImportService.PRIVERIO.BuilderContext
                {
                    LineNumber = priverioEntity.RowNumber,
                    LinkedTxnNumber = priverioEntity.Number
                };
                txnId = ImportService.PRIVERIO.Field.FieldLinkedTxnBuilder.FetchEntity(job, entity, builderContext);
            }
            else
            {
                // Rows with neither an Id nor a Number get this fixed non-empty string instead of
                // null.
                txnId = "32+5=37";
            }
            return txnId;
        }

        /// <summary>
        /// Resolves a colon-separated name into a RefField, looking up each ancestor level and
        /// creating the ones that are missing, so the returned leaf name carries a Parent pointing
        /// at the deepest ancestor's ListID.
        /// </summary>
        public static RefField CreateFqnEntity(ImportJob job, ImportService.PRIVERIO.BuilderContext builderContext, EntityType entityType)
        {
            LOG.Debug("Name used when its not null in CreateFqnEntity", new object[] { entityType.ToString(), builderContext.Name });
            var field = new RefField();
            // With a null or empty name the method returns this field with only Name set and no
            // Parent.
            field.Name = builderContext.Name;
            if (!string.IsNullOrEmpty(builderContext.Name))
            {
                field = new RefField();
                string input = builderContext.Name;
                string existingListId = "";
                string listID = "";
                // Leading and trailing colons are dropped and spaces around inner colons removed,
                // so "A : B : C:" becomes "A:B:C" and splits into A, B and C.
                input = input.Trim(new char[] { ':' });
                input = Regex.Replace(input, @"\s*:\s*", ":");
                string[] levelNames = input.Split(new char[] { ':' });
                if (levelNames.Length > 1)
                {
                    // The last level becomes the field's own name and is removed from levelNames,
                    // leaving only the ancestors to resolve; for A:B:C the field is C and the loop
                    // runs over A and B.
                    field.Name = levelNames[levelNames.Length - 1];
                    Array.Resize<string>(ref levelNames, levelNames.Length - 1);
                    // levelFullNames[i] is the lookup name for level i, and levelNames[i] is that level's
                    // short name.
                    string[] levelFullNames = Field.FieldEntityRefBuilder.FqnHierarchyIndex(input);
                    // Levels must be handled top-down, because each newly created level takes the
                    // ListID of the level just above it as its ParentRef.
                    for (int i = 0; i < levelNames.Length; i++)
                    {
                        // Each lookup context copies the caller's transaction number and type, so
                        // a log entry or a created record for an ancestor matches the original
                        // request.
                        var context = new ImportService.PRIVERIO.BuilderContext(levelFullNames[i], builderContext.TxnNumber,false);
                        context.Type=builderContext.Type;
                        existingListId = Field.FieldEntityRefBuilder.FetchEntity(job, context, entityType, LookUpStrategy.FULL_NAME);
                        if (string.IsNullOrEmpty(existingListId))
                        {
                            context.AccountRef = builderContext.AccountRef;
                            // For the top level listID is still empty, so the first created entity
                            // gets an empty ParentRef; deeper levels get the ListID resolved or
                            // created just before them.
                            context.ParentRef = listID;
                            context.Name = levelNames[i];
                            listID = Field.FieldEntityRefBuilder.CreateEntity(job, context, entityType);
                        }
                        else
                        {
                            // An existing level is reused as is and its ListID becomes the parent
                            // for the next level.
                            listID = existingListId;
                        }
                    }
                    var reference = new FieldRefEntity();
                    reference.ListID = listID;
                    // Only the deepest ancestor's ListID is attached; the higher levels are
                    // reached through that record's own parents.
                    field.Parent = reference;
                }
                else
                {
                    // A name without colons keeps its trimmed form as the field name and gets no
                    // Parent.
                    field.Name = levelNames[0];
                }
            }
            LOG.Debug("Return RefField value in CreateFqnEntity", new object[] { entityType.ToString(), builderContext.Name });
            return field;
        }
    }
}
