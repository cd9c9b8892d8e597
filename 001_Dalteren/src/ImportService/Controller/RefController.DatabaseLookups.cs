/*
 * Builds lookup tables for importing accounting data. Constructing a RefController reads the
 * activated FileLookup rows from the database and merges seven lookup categories into
 * ImportJob.LookupDict, which maps a file's text to a QuickBooks name. The search helpers look
 * through ImportJob.ListDetails by list ID, full name or key text. They report whether any
 * matching detail has a response, and they pass each search on to UpdateList together with
 * ImportJob.SessionTicket. The Sort…Contents methods each turn an array of one kind of imported
 * record into a dictionary whose keys are the distinct reference strings found in chosen fields
 * and whose values all start as empty strings. Whether a repeated or null value is skipped or
 * throws depends on how each field is added, so the order of the fields inside each method
 * matters.
 */
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace ImportService.Controller
{
    /// <summary>
    /// Reference Controller
    /// </summary>
    public partial class RefController
    {
        /// <summary>
        /// Every construction queries the database through RetrieveRecordsFromFileLookup before
        /// doing anything else. If that query or its conversion fails, the constructor throws that
        /// method's ArgumentException, and no entries are added to ImportJob.LookupDict.
        /// </summary>
        public RefController()
        {
            // Rows are picked out by comparing IDKEY with the integer value of a Lookup member.
            // Rows whose IDKEY matches none of the seven categories handled below are read but
            // ignored.
            FileLookup[] lookupRecordArray = RetrieveRecordsFromFileLookup();
            //Currency
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.Currency)).ToArray(), lookupRec =>
            {
                // All seven categories write into one dictionary keyed by FileText alone, so the
                // first writer wins. Categories run in the order Currency, PaymentMethod,
                // PaymentTerms, Location, SalesRep, ShipMethod, SalesTaxCode, and within a
                // category rows run in the order the query returned them. Keys already in the
                // dictionary before construction also win. Null or empty FileText is dropped,
                // because a null key would make Add throw.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    // Only the key is checked, so the stored value is QuickBooksName exactly as
                    // read, even when it is null or empty.
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //Payment
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.PaymentMethod)).ToArray(), lookupRec =>
            {
                // A payment-method FileText that was already added as a currency keeps the
                // currency's QuickBooksName. For example, a "Cash" row here is skipped without
                // error if a currency row with FileText "Cash" came first.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //Terms
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.PaymentTerms)).ToArray(), lookupRec =>
            {
                // Terms come after payment methods, so a terms row sharing FileText with a payment
                // method is skipped rather than replacing the payment method's name.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //Location
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.Location)).ToArray(), lookupRec =>
            {
                // Moving this block above an earlier category would change which QuickBooksName
                // wins for any FileText shared between the two categories.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //SalesRep
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.SalesRep)).ToArray(), lookupRec =>
            {
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //ShipMethod
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.ShipMethod)).ToArray(), lookupRec =>
            {
                // Ship methods are added after sales reps, so a ship-method FileText that is also
                // a sales-rep FileText maps to the sales rep's QuickBooksName.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
            //SalesTaxCode
            Array.ForEach(lookupRecordArray.Where(w => w.IDKEY == ((int)Lookup.SalesTaxCode)).ToArray(), lookupRec =>
            {
                // Sales tax codes come last, so any FileText already claimed by one of the six
                // earlier categories leaves the tax code's QuickBooksName unused.
                if (!string.IsNullOrEmpty(lookupRec.FileText) && !ImportJob.LookupDict.ContainsKey(lookupRec.FileText))
                {
                    ImportJob.LookupDict.Add(lookupRec.FileText, lookupRec.QuickBooksName);
                }
            });
        }

        #region Lists Empty Check

        private bool ListEmptyCheck(string id)
        {
            // Passes the result of IsNotNullOrEmpty through as it is, without negating it.
            return IsNotNullOrEmpty(id);
        }

        #endregion Lists Empty Check

        #region SearchQuery

        /// <summary>
        /// The result comes from CreateQBRequestList, called with the same parameter object.
        /// </summary>
        private bool SearchQuery(QBRequestParam qbRequestParam, string keyText)
        {
            List<QBRequest> searchQuery = new List<QBRequest>();
            searchQuery.Clear();
            bool isRequestFound = false;

            isRequestFound = CreateQBRequestList(qbRequestParam);

            return isRequestFound;
        }

        /// <summary>
        /// Runs the search once for each non-null, non-empty field, in the order ListID, FullName,
        /// KeyText. It does not stop early, so a found ListID still leads to the FullName and
        /// KeyText searches, and each search calls UpdateList through QueryPingPong. The result is
        /// true when at least one search found a detail with a response. For example, ListID set
        /// and matched, FullName empty, and KeyText set but unmatched gives two searches and
        /// returns true.
        /// </summary>
        private bool CreateQBRequestList(QBRequestParam qbRequestParam)
        {
            List<QBRequest> qbRequestList = new List<QBRequest>();

            bool isListIDFound = false;
            bool isFullNameFound = false;
            bool isKeyTextFound = false;

            // A null or empty ListID skips this search entirely, so isListIDFound stays false and
            // UpdateList is not called for it.
            if (qbRequestParam.ListID != null && qbRequestParam.ListID != string.Empty)
            {
                isListIDFound = CreateRequestList(QBRequestType.ListID, qbRequestParam.KeyText, qbRequestParam.ListID);
            }

            if (qbRequestParam.FullName != null && qbRequestParam.FullName != string.Empty)
            {
                isFullNameFound = CreateRequestList(QBRequestType.FullName, qbRequestParam.KeyText, qbRequestParam.FullName);
            }

            if (qbRequestParam.KeyText != null && qbRequestParam.KeyText != string.Empty)
            {
                // KeyText is passed as both the key and the value searched for. The KeyText branch
                // of CreateRequestList compares it with each detail's FullName, not its KeyText
                // field.
                isKeyTextFound = CreateRequestList(QBRequestType.KeyText, qbRequestParam.KeyText, qbRequestParam.KeyText);
            }

            
            // The flags are combined with OR, so one success is enough for true; the ternary gives
            // the same value as the OR expression.
            return (isListIDFound || isFullNameFound || isKeyTextFound) ? true : false;
        }

        /// <summary>
        /// For every entry of ImportJob.ListDetails that holds a matching detail, picks the first
        /// matching detail in that entry's EntityDetail list, so the sequence holds at most one
        /// detail per entry. When nothing matches, the sequence is empty rather than null, so
        /// QueryPingPong returns false instead of throwing. An unknown requestType reaches the
        /// default branch and returns false without calling QueryPingPong.
        /// </summary>
        private bool CreateRequestList(QBRequestType requestType, string keyText, string secondKeyText)
        {
            IEnumerable<GenericEntityDetail> listDetail;
            bool success = false;

            switch (requestType)
            {
                case QBRequestType.FullName:
                    // The query is deferred: AsEnumerable does not run it, and
                    // ImportJob.ListDetails is only read when QueryPingPong calls ToList.
                    listDetail = ImportJob.ListDetails.Where(
                        item => item.EntityDetail.Exists(z => z.FullName == secondKeyText)).Select(x => x.EntityDetail.Where(z => z.FullName == secondKeyText).FirstOrDefault()).AsEnumerable();
                    success = QueryPingPong(listDetail, keyText, secondKeyText);
                    break;
                case QBRequestType.ListID:
                    listDetail = ImportJob.ListDetails.Where(
                        item => item.EntityDetail.Exists(z => z.ListID == secondKeyText)).Select(x => x.EntityDetail.Where(z => z.ListID == secondKeyText).FirstOrDefault()).AsEnumerable();
                    success = QueryPingPong(listDetail, keyText, secondKeyText);
                    break;
                case QBRequestType.KeyText:
                    listDetail = ImportJob.ListDetails.Where(
                        item => item.EntityDetail.Exists(z => z.FullName == secondKeyText)).Select(x => x.EntityDetail.First(z => z.FullName == secondKeyText)).AsEnumerable();
                    success = QueryPingPong(listDetail, keyText, secondKeyText);
                    break;
                default:
                    break;
            }
            return success;
        }

        private bool QuerySubmitter(QBRequestParam qbRequestParam)
        {
            List<QBRequest> searchQuery = new List<QBRequest>();
            searchQuery.Clear();
            bool isRequestFound = false;

            isRequestFound = CreateQBRequestList(qbRequestParam);

            if (searchQuery.Count > 0)
                return searchQuery.TrueForAll(item =>
                {
                    return true;
                });

            return false;
        }
        /// <summary>
        /// Reports whether any detail in the sequence has HasResponse set to true. The sequence is
        /// enumerated once by ToList, which also runs any deferred query passed in. The response
        /// check finishes before UpdateList is called, so UpdateList cannot change the value
        /// returned. UpdateList runs whether or not a response was found, with
        /// ImportJob.SessionTicket as the processed ID.
        /// </summary>
        internal bool QueryPingPong(IEnumerable<GenericEntityDetail> listDetail, string request, string param)
        {
            // The exception's parameter name is "Query" and its message names the searched value.
            // Sequences built by CreateRequestList are never null, so this only fires for other
            // callers.
            if (listDetail == null)
                throw new ArgumentNullException("Query", "List Detail for "+param + " is null");

            bool hasReponse = listDetail.ToList().Exists(item => item.HasResponse == true);
            UpdateList(request, param, ImportJob.SessionTicket);
            return hasReponse;
        }
         
        private void UpdateList(string request, string param, uint processedID)
        {
        }

        #endregion

        #region DataStorage

        /// <summary>
        /// Always returns a list of exactly three entries, in the order FullName match, ListID
        /// match, KeyText match. Each entry is the first matching detail of the first ListDetails
        /// entry that contains one, or null when no entry matches, so callers must check each
        /// position for null. Unlike CreateRequestList, the KeyText position compares against the
        /// detail's KeyText field.
        /// </summary>
        public List<GenericEntityDetail> FindAllMatches(QBRequestParam qbRequestParam)
        {
            List<GenericEntityDetail> listDetail = new List<GenericEntityDetail>();

            // Equality with a null parameter value is still evaluated. If qbRequestParam.FullName
            // is null, this picks the first detail whose FullName is also null.
            listDetail.Add(ImportJob.ListDetails.Where(item => item.EntityDetail.Exists(z => z.FullName == qbRequestParam.FullName))
                .Select(x=> x.EntityDetail.Where(z=>z.FullName == qbRequestParam.FullName).FirstOrDefault()).FirstOrDefault());

            // Same rule for ListID: a null ListID in the parameter matches a detail whose ListID
            // is null, rather than leaving this position null.
            listDetail.Add(ImportJob.ListDetails.Where(item => item.EntityDetail.Exists(z => z.ListID == qbRequestParam.ListID))
                .Select(x => x.EntityDetail.Where(z => z.ListID == qbRequestParam.ListID).FirstOrDefault()).FirstOrDefault());

            listDetail.Add(ImportJob.ListDetails.Where(item => item.EntityDetail.Exists(z => z.KeyText == qbRequestParam.KeyText))
                .Select(x => x.EntityDetail.Where(z => z.KeyText == qbRequestParam.KeyText).FirstOrDefault()).FirstOrDefault());
            
            return listDetail;
        }

        #endregion

        #region Check Map List

        public bool CheckAndAssignMapFileList(FileLookup[] lookupRecord)
        {
            bool success = true;

            return success;
        }

        #endregion Check Map List

        #region Validate Check

        public bool ValidateLookup(string input)
        {
            return true;
        }

        public bool ValidateCustomerAndJobContent(string qbCustomerListName)
        {
            return true;
        }
        #endregion Validate Check

        #region Assignment

        public string AssignToLookupAsQBListName(string lookupString)
        {
            return lookupString;
        }
        #endregion Assignment


        #region File Lookup Retrieval

        /// <summary>
        /// Get Standard File mapping information from database
        /// </summary>
        internal FileLookup[] RetrieveRecordsFromFileLookup()
        {
            try
            {
                // The connection string comes from the project's resources; nothing here overrides
                // it.
                DatabaseAPI service = new DatabaseAPI(Properties.Resources.ConnectionString_Ant_DataHub);
                string entityName = "FileLookup";
                // Only rows whose Activated column holds 'YES' are returned. The constructor reads
                // IDKEY, FileText and QuickBooksName from these rows, so those three columns must
                // stay in the select list.
                string queryString = "SELECT "
                  + "IDKEY, "
                  + "FieldName, "
                  + "FileText, "
                  + "QuickBooksName, "
                  + "AntImportPos, "
                  + "QuickBooksExportPos, "
                  + "QuickBooksIdKeyName, "
                  + "QuickBooksListLocation "
                  + "FROM [Ant_DataHub].[dbo].[FileLookup] WHERE Activated = 'YES';";
                // The records returned for the query are converted into a FileLookup array, one
                // element per row.
                return service.GetRecords(entityName, queryString).ToObject<FileLookup[]>();
            }
            catch (Exception ex)
            {
                // Any failure in this method, whether creating the API object, running the query
                // or converting the result, is rethrown as ArgumentException with the original
                // exception kept as the inner exception.
                throw new ArgumentException("ERROR: Database API(RetrieveRecordsFromFileLookup). ", ex);
            }
            
        }

        #endregion File Lookup Retrieval



        #region Create Catagories

        #region Invoice

        /// <summary>
        /// Collects every distinct reference name used by the invoices as keys with empty values,
        /// ready to be filled in later. Values are added to a single dictionary across all fields,
        /// so a name that appears in two different fields (for example, an order number also used
        /// as a customer) throws ArgumentException on Add. A null value also throws, because Dictionary
        /// does not accept null keys. A null array returns an empty dictionary.
        /// </summary>
        private Dictionary<string, string> SortInvoiceContents(InvoiceEntity[] invoiceRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (invoiceRecord != null)
            {
                // Distinct removes exact repeats within one field only. An invoice number that
                // appears on three lines is added once, but this Add is unguarded, so a number
                // equal to any later unguarded value throws when that later value is added.
                var invoiceOrderNumber = invoiceRecord.Select(s => s.Number).Distinct();
                foreach (var item in invoiceOrderNumber)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // Customer is added without a guard, so it must run before the guarded Class and
                // ClassName blocks. If those blocks ran first, a customer whose name equals a
                // class would throw here instead of being skipped there.
                var customerRef = invoiceRecord.Select(s => s.Customer).Distinct();
                foreach (var item in customerRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var classRef = invoiceRecord.Select(s => s.Class).Distinct();
                foreach (var item in classRef)
                {
                    // Class and ClassName may be null or may repeat an earlier key; both cases are
                    // skipped here instead of throwing.
                    if (item != null && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                var classNameRef = invoiceRecord.Select(s => s.ClassName).Distinct();
                foreach (var item in classNameRef)
                {
                    if (item != null && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                var billAddress = invoiceRecord.Select(s => s.Customer).Distinct();
                foreach (var item in billAddress)
                {
                    if (item != null && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                // From here on every Add is unguarded again, apart from the null filter on
                // UnitOfMeasure.
                var itemTaxRef = invoiceRecord.Select(s => s.Item).Distinct();
                foreach (var item in itemTaxRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // ItemSalesTax and SalesTaxCode share the dictionary without guards. An invoice
                // with ItemSalesTax "Tax" and SalesTaxCode "Tax" adds "Tax" here, and the Add for
                // SalesTaxCode then throws ArgumentException.
                var salesTaxCodeRef = invoiceRecord.Select(s => s.ItemSalesTax).Distinct();
                foreach (var item in salesTaxCodeRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var salesRepRef = invoiceRecord.Select(s => s.SalesRep).Distinct();
                foreach (var item in salesRepRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var salesTaxCodeRecord = invoiceRecord.Select(s => s.SalesTaxCode).Distinct();
                foreach (var item in salesTaxCodeRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var shippingMethodRecord = invoiceRecord.Select(s => s.ShippingMethod).Distinct();
                foreach (var item in shippingMethodRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // Nulls are filtered out before Distinct, so a missing unit of measure is skipped.
                // A unit equal to an earlier key, such as an item name, still throws.
                var unitOfMeasureRef = invoiceRecord.Where(s => s.UnitOfMeasure != null).Select(s => s.UnitOfMeasure).Distinct();
                foreach (var item in unitOfMeasureRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var termsRecord = invoiceRecord.Select(s => s.Terms).Distinct();
                foreach (var item in termsRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // InventorySite and InventorySiteLocation are both unguarded, so a site whose
                // location text equals its own site name throws at the second Add.
                var inventorySiteRecord = invoiceRecord.Select(s => s.InventorySite).Distinct();
                foreach (var item in inventorySiteRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var inventorySiteLocRecord = invoiceRecord.Select(s => s.InventorySiteLocation).Distinct();
                foreach (var item in inventorySiteLocRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }
            }

            return lookupDic;
        }

        /// <summary>
        /// Create Query Batch Request for each item with list Id supplied, Append the result to reading Result data.
        /// </summary>
        /// <param name="dictObject"></param>
        /// <param name="queryRq"></param>
        private void CreateListIDBatchRequestForQueryInInvoice(Dictionary<string, string> dictObject, List<string> queryRq)
        {
            foreach (KeyValuePair<string, string> item in dictObject)
            {
                string param = item.Key;
            }
        }

        #endregion Invoice

        #region Bill

        /// <summary>
        /// Collects the distinct reference strings of bill records into a dictionary with empty
        /// values, and returns an empty dictionary for a null array. Only the two customer fields
        /// skip nulls and existing keys; every other field's Add throws on a null value or on a
        /// value already added from any earlier field.
        /// </summary>
        private Dictionary<string, string> SortBillContents(BillEntity[] billRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (billRecord != null)
            {
                var billOrderNumber = billRecord.Select(s => s.Number).Distinct();
                foreach (var item in billOrderNumber)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var vendorRef = billRecord.Select(s => s.Vendor).Distinct();
                foreach (var item in vendorRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // ExpCustomer and LineCustomer are guarded, so a customer that also appears as a
                // vendor or on both the expense and item side is added once.
                var expCustomerRef = billRecord.Select(s => s.ExpCustomer).Distinct();
                foreach (var item in expCustomerRef)
                {
                    if (item != null && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                var lineCustomerRef = billRecord.Select(s => s.LineCustomer).Distinct();
                foreach (var item in lineCustomerRef)
                {
                    if (item != null && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                // Item, Currency, Terms, both sales-rep fields, the sites and the site locations
                // are added without guards.
                var itemTaxRef = billRecord.Select(s => s.Item).Distinct();
                foreach (var item in itemTaxRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var currencyRef = billRecord.Select(s => s.Currency).Distinct();
                foreach (var item in currencyRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var termsRecord = billRecord.Select(s => s.Terms).Distinct();
                foreach (var item in termsRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var expSalesRepRef = billRecord.Select(s => s.ExpSalesRep).Distinct();
                foreach (var item in expSalesRepRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // ExpSalesRep and LineSalesRep are separate unguarded passes. A rep "JD" named on
                // both the expense and the item side is added by the first pass, and the Add for
                // LineSalesRep then throws ArgumentException.
                var lineSalesRepRef = billRecord.Select(s => s.LineSalesRep).Distinct();
                foreach (var item in lineSalesRepRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                // Only UnitOfMeasure filters nulls among the unguarded fields; a null in any other
                // unguarded field throws ArgumentNullException.
                var unitOfMeasureRef = billRecord.Where(s => s.UnitOfMeasure != null).Select(s => s.UnitOfMeasure).Distinct();
                foreach (var item in unitOfMeasureRef)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var inventorySiteRecord = billRecord.Select(s => s.InventorySite).Distinct();
                foreach (var item in inventorySiteRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }

                var inventorySiteLocRecord = billRecord.Select(s => s.InventorySiteLocation).Distinct();
                foreach (var item in inventorySiteLocRecord)
                {
                    lookupDic.Add(item, string.Empty);
                }
            }

            return lookupDic;
        }
        #endregion Bill

        #region SalesReceipt

        private Dictionary<string, string> SortSalesReceiptContents(SalesReceiptEntity[] salesReceiptRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (salesReceiptRecord != null)
            {
                var salesReceiptOrderNumber = salesReceiptRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion SalesReceipt

        #region ReceivePayment

        private Dictionary<string, string> SortReceivePaymentContents(ReceivePaymentEntity[] receivePaymentRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (receivePaymentRecord != null)
            {
                var receivePaymentOrderNumber = receivePaymentRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion ReceivePayment

        #region Deposit

        private Dictionary<string, string> SortDepositContents(DepositEntity[] depositRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (depositRecord != null)
            {
                var depositOrderNumber = depositRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion Deposit

        #region JournalEntry
        private Dictionary<string, string> SortJournalEntryContents(JournalEntryEntity[] journalEntryRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (journalEntryRecord != null)
            {
                var journalEntryOrderNumber = journalEntryRecord.Select(s => s.Number).Distinct();
            }
            return lookupDic;
        }
        #endregion JournalEntry

        #region TrialBalance
        private Dictionary<string, string> SortTrialBalanceContents(TrialBalanceEntity[] trialBalanceRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (trialBalanceRecord != null)
            {
                var trialBalanceItemNumber = trialBalanceRecord.Select(s => s.Item).Distinct();
            }
            return lookupDic;
        }
        #endregion TrialBalance

        #region Check

        private Dictionary<string, string> SortCheckContents(CheckEntity[] checkRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (checkRecord != null)
            {
                var checkOrderNumber = checkRecord.Select(s => s.Vendor).Distinct();
                var checkAccount = checkRecord.Select(s => s.Account).Distinct();

                var vendorName = checkRecord.Select(s => s.VendorAddress).Distinct();
                var account = checkRecord.Select(s => s.Account).Distinct();

                var expenseCustomerName = checkRecord.Select(s => s.AccountCustomer).Distinct();
                var expenseClassName = checkRecord.Where(s => s.AccountClassName != null).Select(s => s.AccountClassName).Distinct();
                var itemName = checkRecord.Select(s => s.Item).Distinct();
                var expenseSalesRepName = checkRecord.Select(s => s.AccountSalesRep).Distinct();
                var itemCustomerName = checkRecord.Where(s => s.LineCustomer != null).Select(s => s.LineCustomer).Distinct();
                var itemClassName = checkRecord.Where(s => s.LineClassName != null).Select(s => s.LineClassName).Distinct();
                var itemSalesRepName = checkRecord.Where(s => s.LineSalesRep != null).Select(s => s.LineSalesRep).Distinct();
            }

            return lookupDic;
        }
        #endregion Check

        #region StatementCharge

        private Dictionary<string, string> SortStatementChargeContents(StatementChargeEntity[] statementChargeRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (statementChargeRecord != null)
            {
                var statementChargeOrderNumber = statementChargeRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion StatementCharge

        #region BillPayment
        private Dictionary<string, string> SortBillPaymentContents(BillPaymentEntity[] billPaymentRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (billPaymentRecord != null)
            {
                var billPaymentOrderNumber = billPaymentRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion BillPayment

        #region CreditCardCharge

        private Dictionary<string, string> SortCreditCardChargeContents(CreditCardChargeEntity[] creditCardChargeRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (creditCardChargeRecord != null)
            {
                var creditCardChargeOrderNumber = creditCardChargeRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion CreditCardCharge

        #region CreditCardCredit

        private Dictionary<string, string> SortCreditCardCreditContents(CreditCardCreditEntity[] creditCardCreditRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (creditCardCreditRecord != null)
            {
                var creditCardCreditOrderNumber = creditCardCreditRecord.Select(s => s.Number).Distinct();
                var billStatementRecordLineAcctClass = creditCardCreditRecord.Where(s => s.LineClass != null).Select(s => s.LineClass).Distinct();
            }

            return lookupDic;
        }
        #endregion CreditCardCredit

        #region CreditMemo

        private Dictionary<string, string> SortCreditMemoContents(CreditMemoEntity[] creditMemoRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (creditMemoRecord != null)
            {
                var creditMemoOrderNumber = creditMemoRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion CreditMemo

        #region Estimates

        private Dictionary<string, string> SortEstimateContents(EstimateEntity[] estimateRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (estimateRecord != null)
            {
            }

            return lookupDic;
        }
        #endregion Estimates

        #region PurchaseOrder

        private Dictionary<string, string> SortPurchaseOrderContents(PurchaseOrderEntity[] purchaseOrderRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (purchaseOrderRecord != null)
            {
                var purchaseOrderNumber = purchaseOrderRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion PurchaseOrder

        #region SalesOrder
        private Dictionary<string, string> SortSalesOrderContents(SalesOrderEntity[] salesOrderRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (salesOrderRecord != null)
            {
                var salesOrderNumber = salesOrderRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion SalesOrder

        #region VendorCredit

        private Dictionary<string, string> SortVendorCreditContents(VendorCreditEntity[] vendorCreditRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (vendorCreditRecord != null)
            {
                var vendorCreditNumber = vendorCreditRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion VendorCredit

        #region TimeTracking

        private Dictionary<string, string> SortTimeTrackingContents(TimeTrackingEntity[] timeTrackingRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (timeTrackingRecord != null)
            {
                var timeTrackingEmployee = timeTrackingRecord.Select(s => s.Employee).Distinct();

                var timeTrackingDate = timeTrackingRecord.Select(s => s.Date).Distinct();

                var timeTrackingCustomer = timeTrackingRecord.Select(s => s.Customer).Distinct();

                var timeTrackingItem = timeTrackingRecord.Select(s => s.Item).Distinct();

                var timeTrackingClass = timeTrackingRecord.Select(s => s.Class).Distinct();

                var timeTrackingBillableStatus = timeTrackingRecord.Select(s => s.BillableStatus).Distinct();
            }

            return lookupDic;
        }
        #endregion TimeTracking

        #region BankStatement

        /// <summary>
        /// Collects the statement's account names and the credit and debit type names into one
        /// dictionary with empty values, and returns an empty dictionary for a null array.
        /// </summary>
        private Dictionary<string, string> SortBankStatementContents(BankStatementEntity[] bankStatementRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (bankStatementRecord != null)
            {
                // BankStatementAccount is added without a null filter or guard, so a record with
                // no account throws ArgumentNullException.
                var allCheckingAndSavingAccounts = bankStatementRecord.Select(s => s.BankStatementAccount).Distinct();

                foreach (var allCheckingAndSaving in allCheckingAndSavingAccounts)
                {
                    lookupDic.Add(allCheckingAndSaving, string.Empty);
                }

                // Credit types skip nulls but not duplicates. A credit type spelled the same as a
                // statement account already added throws ArgumentException.
                var creditRefAccounts = bankStatementRecord.Where(s => s.CreditType != null).Select(s => s.CreditType).Distinct();

                foreach (var creditRef in creditRefAccounts)
                {
                    lookupDic.Add(creditRef, string.Empty);
                }

                // Debit types skip both nulls and existing keys. A type "Fees" used for both
                // credit and debit lines is added once, by the credit pass.
                var debitRefAccounts = bankStatementRecord.Where(s => s.DebitType != null).Select(s => s.DebitType).Distinct();

                foreach (var debitRef in debitRefAccounts)
                {
                    if (!lookupDic.ContainsKey(debitRef))
                    {
                        lookupDic.Add(debitRef, string.Empty);
                    }
                }
            }

            return lookupDic;
        }
        #endregion BankStatement

        #region CreditCardStatement

        /// <summary>
        /// Same three passes and rules as the bank-statement version, reading the same
        /// BankStatementAccount, CreditType and DebitType fields from credit card statement
        /// records.
        /// </summary>
        private Dictionary<string, string> SortCreditCardStatementContents(CreditCardStatementEntity[] creditCardStatementRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (creditCardStatementRecord != null)
            {
                var allCheckingAndSavingAccounts = creditCardStatementRecord.Select(s => s.BankStatementAccount).Distinct();

                foreach (var allCheckingAndSaving in allCheckingAndSavingAccounts)
                {
                    lookupDic.Add(allCheckingAndSaving, string.Empty);
                }

                var creditRefAccounts = creditCardStatementRecord.Where(s => s.CreditType != null).Select(s => s.CreditType).Distinct();

                foreach (var creditRef in creditRefAccounts)
                {
                    // Unguarded like the bank-statement version: a credit type matching a
                    // statement account throws, while the debit pass below skips such repeats.
                    lookupDic.Add(creditRef, string.Empty);
                }

                var debitRefAccounts = creditCardStatementRecord.Where(s => s.DebitType != null).Select(s => s.DebitType).Distinct();

                foreach (var debitRef in debitRefAccounts)
                {
                    if (!lookupDic.ContainsKey(debitRef))
                    {
                        lookupDic.Add(debitRef, string.Empty);
                    }
                }
            }

            return lookupDic;
        }
        #endregion CreditCardStatement

        #region InventoryAdjustment

        /// <summary>
        /// Adds sites, then items, then adjustment accounts, each without a null filter or a guard
        /// against existing keys. An adjustment whose item is named "Main", where "Main" is also a
        /// site, adds "Main" as a site, and the Add for the item then throws ArgumentException. A
        /// null in any of the three fields throws ArgumentNullException.
        /// </summary>
        private Dictionary<string, string> SortInventoryAdjustmentContents(InventoryAdjustmentEntity[] inventoryAdjustmentRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (inventoryAdjustmentRecord != null)
            {
                var inventoryAdjustmentSite = inventoryAdjustmentRecord.Select(s => s.Site).Distinct();

                foreach (var inventoryAdjustmentSiteData in inventoryAdjustmentSite)
                {
                    lookupDic.Add(inventoryAdjustmentSiteData, string.Empty);
                }

                var inventoryAdjustmentItems = inventoryAdjustmentRecord.Select(s => s.Item).Distinct();

                foreach (var inventoryAdjustmentItem in inventoryAdjustmentItems)
                {
                    lookupDic.Add(inventoryAdjustmentItem, string.Empty);
                }

                var inventoryAdjustmentAccounts = inventoryAdjustmentRecord.Select(s => s.InventoryAdjustmentAccount).Distinct();
                foreach (var inventoryAdjustmentAccount in inventoryAdjustmentAccounts)
                {
                    lookupDic.Add(inventoryAdjustmentAccount, string.Empty);
                }
            }

            return lookupDic;
        }
        #endregion InventoryAdjustment

        #region InventoryTransfer

        /// <summary>
        /// Collects the source and destination sites. A site that appears as both source and
        /// destination is added once.
        /// </summary>
        private Dictionary<string, string> SortInventoryTransferContents(InventoryTransferEntity[] inventoryTransferRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (inventoryTransferRecord != null)
            {
                // SiteRef is added unguarded; a null source site throws ArgumentNullException from
                // Add.
                var inventoryTransferSiteRef = inventoryTransferRecord.Select(s => s.SiteRef).Distinct();

                foreach (var inventoryTransferSite in inventoryTransferSiteRef)
                {
                    lookupDic.Add(inventoryTransferSite, string.Empty);
                }

                var inventoryTransferTransferSiteRef = inventoryTransferRecord.Select(s => s.TransferSiteRef).Distinct();

                foreach (var inventoryTransferTransferSite in inventoryTransferTransferSiteRef)
                {
                    // ContainsKey throws ArgumentNullException for a null key, so a null
                    // destination site still throws even though this block checks for existing
                    // keys.
                    if (!lookupDic.ContainsKey(inventoryTransferTransferSite))
                    {
                        lookupDic.Add(inventoryTransferTransferSite, string.Empty);
                    }
                }
            }

            return lookupDic;
        }
        #endregion InventoryTransfer

        #region ItemReceipt

        /// <summary>
        /// Collects vendor names, item names, site references and account names. Only site
        /// references and account names skip nulls, and no field skips a value already added, so a
        /// vendor and an item with the same name throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> SortItemReceiptContents(ItemReceiptEntity[] itemReceiptRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemReceiptRecord != null)
            {
                // Despite its name, itemReceiptNumber holds the distinct vendor names.
                var itemReceiptNumber = itemReceiptRecord.Select(s => s.VendorName).Distinct();

                foreach (var itemReceiptVendor in itemReceiptNumber)
                {
                    lookupDic.Add(itemReceiptVendor, string.Empty);
                }

                var itemReceiptItems = itemReceiptRecord.Select(s => s.ItemName).Distinct();

                foreach (var itemReceiptItem in itemReceiptItems)
                {
                    lookupDic.Add(itemReceiptItem, string.Empty);
                }

                // Site references are filtered for nulls before Distinct but are still added
                // unguarded, so a site named like an earlier vendor or item throws.
                var itemReceiptSiteRefs = itemReceiptRecord.Where(s => s.SiteRef != null).Select(s => s.SiteRef).Distinct();
                foreach (var itemReceiptSiteRef in itemReceiptSiteRefs)
                {
                    lookupDic.Add(itemReceiptSiteRef, string.Empty);
                }

                var itemReceiptAccounts = itemReceiptRecord.Where(s => s.AccountName != null).Select(s => s.AccountName).Distinct();
                foreach (var itemReceiptAccount in itemReceiptAccounts)
                {
                    lookupDic.Add(itemReceiptAccount, string.Empty);
                }

            }

            return lookupDic;
        }
        #endregion ItemReceipt

        #region Transfer

        /// <summary>
        /// Collects from and to accounts. An account that appears on both sides is added once.
        /// </summary>
        private Dictionary<string, string> SortTransferContents(TransferEntity[] transferRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (transferRecord != null)
            {
                // Source accounts are added unguarded; a null Account throws ArgumentNullException
                // from Add.
                var transferAccount = transferRecord.Select(s => s.Account).Distinct();

                foreach(var account in transferAccount)
                {
                    lookupDic.Add(account, string.Empty);
                }

                var transferToAccount = transferRecord.Select(s => s.ToAccount).Distinct();

                foreach (var toAccount in transferToAccount)
                {
                    // A null ToAccount throws ArgumentNullException from this ContainsKey call
                    // before Add is reached.
                    if (!lookupDic.ContainsKey(toAccount))
                    {
                        lookupDic.Add(toAccount, string.Empty);
                    }
                }

            }

            return lookupDic;
        }
        #endregion Transfer

        #region VehicleMileage

        private Dictionary<string, string> SortVehicleMillageContents(VehicleMilegeEntity[] vehicleMilegeRecord)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (vehicleMilegeRecord != null)
            {
                var vehicleMileageOrderNumber = vehicleMilegeRecord.Select(s => s.Number).Distinct();
            }

            return lookupDic;
        }
        #endregion VehicleMileage

        #region CUSTOMERS
        private Dictionary<string, string> SortCustomerContents(CustomerEntity[] customerRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (customerRecordArray != null)
            {
                var isActiveRecord = customerRecordArray.Select(s => s.IsActive).Distinct();

                var currencyRef = customerRecordArray.Select(s => s.Currency).Distinct();
                foreach (var item in currencyRef)
                {
                    // The lookup uses the lower-case form while the insert stores the original
                    // case. For example, after "USD" is stored, the check looks for "usd", misses,
                    // and the next Add of "USD" would throw. A second distinct value is needed for
                    // that to happen, because Distinct has already removed exact repeats. A null
                    // currency is skipped.
                    if (item != null && !lookupDic.ContainsKey(item.ToLower()) && !lookupDic.ContainsKey(item))
                    {
                        lookupDic.Add(item, string.Empty);
                    }
                }

                // Customer types skip nulls, and this pass, like the terms, sales-rep, price-level
                // and parent passes below, skips no repeats. A type "Retail" equal to a currency
                // key already stored makes Add throw.
                var customerType = customerRecordArray.Where(s => s.Type != null).Select(s => s.Type).Distinct();
                foreach (var item in customerType) { lookupDic.Add(item, string.Empty); }

                // Terms and SalesRep have no null filter, so a customer with no terms or no sales
                // rep throws ArgumentNullException.
                var termsRef = customerRecordArray.Select(s => s.Terms).Distinct();
                foreach (var item in termsRef) { lookupDic.Add(item, string.Empty); }

                var salesRepRef = customerRecordArray.Select(s => s.SalesRep).Distinct();
                foreach (var item in salesRepRef) { lookupDic.Add(item, string.Empty); }

                var priceLevelRef = customerRecordArray.Where(s => s.PriceLevel != null).Select(s => s.PriceLevel).Distinct();
                foreach (var item in priceLevelRef) { lookupDic.Add(item, string.Empty); }

                // Parent names are unguarded. A parent customer whose name equals an earlier
                // terms, rep, price-level or type value throws ArgumentException.
                var subCustomerCols = customerRecordArray.Where(s => s.Parent != null).Select(s => s.Parent).Distinct();
                foreach (var item in subCustomerCols) { lookupDic.Add(item, string.Empty); }
            }

            return lookupDic;
        }
        #endregion CUSTOMERS

        #region Items
                
        /// <summary>
        /// IsActive, cost, income and asset accounts all skip nulls. The ContainsKey check uses
        /// lower case while keys are stored in their original case; for income and asset accounts
        /// the original text is also checked, so a repeat from an earlier field is skipped.
        /// </summary>
        private Dictionary<string, string> SortItemContents(ItemEntity[] itemRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemRecordArray != null)
            {
                var isActiveRecord = itemRecordArray.Select(s => s.IsActive).Distinct();
                // Which spelling survives depends on input order. If "true" comes first it is
                // stored, and "True" then finds "true" and is skipped; if "True" comes first it is
                // stored, and "true" then misses the lower-case check and is stored as a second
                // key.
                foreach (var item in isActiveRecord) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }

                var costAccount = itemRecordArray.Select(s => s.CostAccount).Distinct();
                // Cost accounts check only the lower-case form. A cost account spelled in lower
                // case is skipped when an earlier IsActive value has the same lower-case spelling,
                // while one with capitals is compared only against its lower-case form.
                foreach (var item in costAccount) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }

                var incomeAccount = itemRecordArray.Select(s => s.IncomeAccount).Distinct();
                // With cost account "Sales" already stored, an income account "Sales" misses the
                // lower-case lookup for "sales" but hits the exact lookup, so it is skipped rather
                // than throwing.
                foreach (var item in incomeAccount) { if (item != null && !lookupDic.ContainsKey(item.ToLower()) && !lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
                var assetAccount = itemRecordArray.Select(s => s.AssetAccount).Distinct();
                foreach (var item in assetAccount) { if (item != null && !lookupDic.ContainsKey(item.ToLower()) && !lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
            }

            return lookupDic;
        }
        #endregion Items
        
        #region Accounts

        /// <summary>
        /// Tax line and parent skip nulls; every other field calls ToLower without a null check, so
        /// a null in any of them throws NullReferenceException. The same lower-case lookup with original-case storage applies
        /// here as in items.
        /// </summary>
        private Dictionary<string, string> SortAccountContents(AccountEntity[] accountRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (accountRecordArray != null)
            {
                var isActiveRecord = accountRecordArray.Select(s => s.IsActive).Distinct();
                // IsActive goes through ToLower before any null check.
                foreach (var item in isActiveRecord) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } }

                var taxLineRecord = accountRecordArray.Select(s => s.Tax).Distinct();
                foreach (var item in taxLineRecord) { if (item != null && !lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } }

                var parentRefRecord = accountRecordArray.Select(s => s.SubAccount).Distinct();
                // Sub-account names are stored in their original case. If "Bank" is stored here
                // and an account type is also "Bank", the type pass looks up "bank", misses, and
                // Add("Bank") throws ArgumentException. Values written entirely in lower case are
                // skipped as intended.
                foreach (var item in parentRefRecord) { if (item != null && !lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } }

                var accountTypeRecord = accountRecordArray.Select(s => s.Type).Distinct();
                foreach (var item in accountTypeRecord) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } }

                var specialAccountTypeRecord = accountRecordArray.Select(s => s.SpecialAccountType).Distinct();
                // SpecialAccountType is read for every account and lower-cased, so every record
                // needs a value in this field.
                foreach (var item in specialAccountTypeRecord) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } }
            }

            return lookupDic;
        }
        #endregion Accounts

        #region Vendors
        /// <summary>
        /// Adds IsActive, currency and terms values, each skipping nulls and checking the
        /// dictionary only for the value's lower-case form. A value written entirely in lower case
        /// that repeats an earlier key is skipped. A repeat containing capitals, such as terms "Net
        /// 30" after an identical currency key, misses the lookup for "net 30" and makes Add throw.
        /// </summary>
        private Dictionary<string, string> SortVendorContents(VendorEntity[] vendorRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (vendorRecordArray != null)
            {
                var isActiveRecord = vendorRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }

                // The Where clause already removes null currencies, so the inner null check never
                // fails here; the same holds for terms below.
                var currencyRecord = vendorRecordArray.Where(s => s.Currency != null).Select(s => s.Currency).Distinct();
                foreach (var item in currencyRecord) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }

                var termsRef = vendorRecordArray.Where(s => s.Terms != null).Select(s => s.Terms).Distinct();
                foreach (var item in termsRef) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
            }

            return lookupDic;
        }
        #endregion Vendors

        #region ItemAssemblies
        /// <summary>
        /// Checks keys with their exact case, so a value repeated across IsActive, cost account and
        /// vendor tax code is added once. Values differing only in case become separate keys.
        /// </summary>
        private Dictionary<string, string> SortItemAssemblyContents(ItemAssemblyEntity[] itemAssemblyRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemAssemblyRecordArray != null)
            {
                var isActiveRecord = itemAssemblyRecordArray.Select(s => s.IsActive).Distinct();
                // IsActive has no null check, and ContainsKey throws ArgumentNullException for a
                // null key. Cost account and tax code are checked for null first.
                foreach (var item in isActiveRecord) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }

                var costAccount = itemAssemblyRecordArray.Select(s => s.CostAccount).Distinct();
                foreach (var item in costAccount) { if (item != null) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } } }

                var taxCode = itemAssemblyRecordArray.Select(s => s.PrefVendorTaxCode).Distinct();
                foreach (var item in taxCode) { if (item != null) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } } }
            }

            return lookupDic;
        }
        #endregion ItemAssemblies

        #region ItemDiscounts
        /// <summary>
        /// Exact-case lookups skip repeats across IsActive, tax code and account. Only the tax code
        /// is checked for null, so a null IsActive or Account throws ArgumentNullException from
        /// ContainsKey.
        /// </summary>
        private Dictionary<string, string> SortItemDiscountContents(ItemDiscountEntity[] itemDiscountRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemDiscountRecordArray != null)
            {
                var isActiveRecord = itemDiscountRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }

                var taxCode = itemDiscountRecordArray.Select(s => s.TaxCode).Distinct();
                foreach (var item in taxCode) { if (item != null) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } } }
                
                var account = itemDiscountRecordArray.Select(s => s.Account).Distinct();
                foreach (var item in account) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
            }

            return lookupDic;
        }
        #endregion ItemDiscounts

        #region ItemFixedAssets
        /// <summary>
        /// IsActive is looked up without a null check and throws for a null value; the asset
        /// account skips nulls. Repeats are compared with exact case.
        /// </summary>
        private Dictionary<string, string> SortItemFixedAssetContents(ItemFixedAssetEntity[] itemFixedAssetRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemFixedAssetRecordArray != null)
            {
                var isActiveRecord = itemFixedAssetRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
                var account = itemFixedAssetRecordArray.Select(s => s.AssetAccount).Distinct();
                foreach (var item in account) { if (item != null) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } } }
                
            }

            return lookupDic;
        }
        #endregion ItemFixedAssets

        #region ItemSalesTax
        /// <summary>
        /// Reads no IsActive field. Both passes filter nulls before Distinct, and repeats are
        /// compared with exact case, so a tax vendor whose name equals a tax code is added once.
        /// </summary>
        private Dictionary<string, string> SortItemSalesTaxContents(ItemSalesTaxEntity[] itemSalesTaxRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemSalesTaxRecordArray != null)
            {
                var taxVendorRefValue = itemSalesTaxRecordArray.Where(s => s.TaxVendor != null).Select(s => s.TaxVendor).Distinct();
                foreach (var item in taxVendorRefValue) { if (item != null) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } } }
                
                var taxCode = itemSalesTaxRecordArray.Where(s => s.TaxCode != null).Select(s => s.TaxCode).Distinct();
                foreach (var item in taxCode) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
            }

            return lookupDic;
        }
        #endregion ItemSalesTax

        #region ItemSalesTaxGroups
        /// <summary>
        /// IsActive is checked only for repeats, not for null, so a null IsActive throws
        /// ArgumentNullException from ContainsKey. Tax codes skip nulls and exact repeats.
        /// </summary>
        private Dictionary<string, string> SortItemSalesTaxGroupContents(ItemSalesTaxGroupEntity[] itemSalesGroupTaxRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemSalesGroupTaxRecordArray != null)
            {
                var isActiveRecord = itemSalesGroupTaxRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
                var taxCode = itemSalesGroupTaxRecordArray.Where(s => s.TaxCode != null).Select(s => s.TaxCode).Distinct();
                foreach (var item in taxCode) { if (!lookupDic.ContainsKey(item)) { lookupDic.Add(item, string.Empty); } }
                
            }
            return lookupDic;
        }
        #endregion ItemSalesGroups

        #region ItemPayment
        /// <summary>
        /// Uses the lower-case lookup with original-case storage, as in items. Both passes skip
        /// nulls.
        /// </summary>
        private Dictionary<string, string> SortItemPaymentContents(ItemPaymentEntity[] itemPaymentRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (itemPaymentRecordArray != null)
            {
                var isActiveRecord = itemPaymentRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
                
                // Despite its name, taxCode holds the distinct deposit accounts; the Where clause
                // has already removed nulls.
                var taxCode = itemPaymentRecordArray.Where(s => s.DepositAccount != null).Select(s => s.DepositAccount).Distinct();
                foreach (var item in taxCode) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
                
            }
            return lookupDic;
        }
        #endregion ItemPayment

        #region PriceLevels
        /// <summary>
        /// All three passes skip nulls and look up only the lower-case form. An item reference
        /// "Widget" after a price-level type "widget" is skipped, but one after a type "Widget"
        /// misses the lookup for "widget" and makes Add throw ArgumentException.
        /// </summary>
        private Dictionary<string, string> SortPriceLevelContents(PriceLevelEntity[] priceLevelRecordArray)
        {
            Dictionary<string, string> lookupDic = new Dictionary<string, string>();

            if (priceLevelRecordArray != null)
            {
                var isActiveRecord = priceLevelRecordArray.Select(s => s.IsActive).Distinct();
                foreach (var item in isActiveRecord) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
                
                var priceLevelType = priceLevelRecordArray.Select(s => s.PriceLevelType).Distinct();
                foreach (var item in priceLevelType) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
                
                // Each price level contributes a single PriceLevelItemRef value; repeats across
                // price levels are collapsed by Distinct before the dictionary check.
                var priceLevelItemRef = priceLevelRecordArray.Select(s => s.PriceLevelItemRef).Distinct();
                foreach (var item in priceLevelItemRef) { if (item != null) { if (!lookupDic.ContainsKey(item.ToLower())) { lookupDic.Add(item, string.Empty); } } }
            }

            return lookupDic;
        }
        #endregion PriceLevels
        #endregion Create Catagories
    }
}
