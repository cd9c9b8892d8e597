/*
 * Resolves a linked transaction number from the import context into a LinkedTxn that pairs a
 * transaction ID with a type name, for bills, invoices, checks, statement charges, journal entries
 * and received payments. Every resolver first runs FetchEntity, which lowercases the number on the
 * shared BuilderContext and looks it up in the local database by reference number. Bills and
 * invoices must pass that local lookup and are then queried remotely so an open one for the right
 * vendor or customer can be chosen. The other four types use the local TxnID when found and query
 * remotely only otherwise. A failed resolution returns null and adds an error to the context.
 */
using Dalteren.PRIVERIO;
using System.Xml.Serialization;
using ImportService.Builder;
using ImportService.Helper;
using Dalteren.Common;

namespace ImportService.PRIVERIO.Field
{
   class FieldLinkedTxnBuilder
    {
        static JobLogger LOG = JobLogger.getLogger(typeof(FieldLinkedTxnBuilder));

        /// <summary>
        /// Finds an open bill for the vendor in LinkedTxnEntity that matches the linked number, and
        /// also hands the matched Bill back through resultedBill so callers can read its details.
        /// Returns null with an error when the number is empty, either lookup finds nothing, or no
        /// bill fits.
        /// </summary>
        internal static LinkedTxn GetLinkedBill(ImportJob job,BuilderContext builderContext,out Bill resultedBill)
        {
            // Assigned first so the out value is defined on every failure path.
            resultedBill = null;

            LinkedTxn result = null;

            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                // The local TxnID only gates the remote query here and is not used as the result;
                // FetchEntity also lowercases LinkedTxnNumber, so the query below sends the
                // lowercased number.
                if(!string.IsNullOrEmpty(FetchEntity(job, EntityType.Bill, builderContext)))
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("BillQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(BillResponse));

                    // A null reader, when no BillRet element is present, is treated the same as an
                    // empty list.
                    var xmlReader = QbXmlUtils.GetXMLReader(entities, "BillRet");

                    var response = xmlReader == null ? null : (BillResponse)serializer.Deserialize(xmlReader.ReadSubtree());

                    var listBillRet = response?.Entities;

                    if (listBillRet != null && listBillRet.Count > 0)
                    {
                        // Picks the first bill whose vendor ListID equals LinkedTxnEntity and that
                        // is still open: a positive OpenAmount qualifies on its own, otherwise
                        // IsPaid must be the string "false". E.g. OpenAmount "0" with IsPaid
                        // "false" is picked, while OpenAmount "0" with IsPaid "true" is skipped.
                        var bill = listBillRet.Find(x => { if (x.Vendor?.ListID == builderContext.LinkedTxnEntity) { return BuilderUtils.ConvertToNumber(x.OpenAmount) > 0f ? true : x.IsPaid == "false"; } else { return false; } });

                        // Set before the null check, so resultedBill stays null when no bill
                        // matches.
                        resultedBill = bill;

                        // On no match, error -1028 is recorded with the linked number appended to
                        // its message.
                        if (bill != null)
                            result = new LinkedTxn(bill.TxnID, "Bill");
                        else
                            builderContext.CreateAndAddError(-1028, ErrorConstants.errors[-1028] + "; Linked Txn No: " + builderContext.LinkedTxnNumber, builderContext.FieldName, true);
                    }
                    else
                        builderContext.CreateAndAddError(-1030, ErrorConstants.errors[-1030], builderContext.FieldName, true);


                }
                else
                    builderContext.CreateAndAddError(-1030, ErrorConstants.errors[-1030],builderContext.FieldName, true);
            }
            else
                builderContext.CreateAndAddError(-1024, ErrorConstants.errors[-1024],builderContext.FieldName, true);

            return result;
        }

        /// <summary>
        /// Resolves an invoice with a positive BalanceRemaining, matching first on customer ListID
        /// and then, when customer is given, on a FullName prefix. Besides the TxnID the result
        /// carries the invoice's AR account and remaining balance.
        /// </summary>
        internal static LinkedTxn GetLinkedInvoice(ImportJob job,BuilderContext builderContext, string customer = null)
        {
            LinkedTxn result = null;

            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                // Same gate as the bill path: the local record must exist, and the number is
                // lowercased before the remote query.
                if (!string.IsNullOrEmpty(FetchEntity(job, EntityType.Invoice, builderContext)))
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("InvoiceQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(InvoiceResponse));

                    var xmlReader = QbXmlUtils.GetXMLReader(entities, "InvoiceRet");

                    var response = xmlReader == null ? null : (InvoiceResponse)serializer.Deserialize(xmlReader.ReadSubtree());

                    var listInvoiceRet = response?.Entities;

                    if (listInvoiceRet != null && listInvoiceRet.Count > 0)
                    {
                        // Primary match: customer ListID equals LinkedTxnEntity and the balance is
                        // above zero, so an invoice with nothing left owing is passed over even
                        // when the IDs match.
                        var Invoice = listInvoiceRet.Find(x => { if (x.Customer?.ListID == builderContext.LinkedTxnEntity) { return BuilderUtils.ConvertToNumber(x.BalanceRemaining) > 0f; } else { return false; } });

                        // Runs only when the ListID match failed and a customer name was supplied;
                        // both sides are lowercased, so customer "acme" matches FullName "ACME
                        // Corp:Job 1" as long as its balance is positive.
                        if (Invoice == null && customer != null)
                            Invoice = listInvoiceRet.Find(x => { if (x.Customer?.FullName.ToLower().StartsWith(customer.ToLower()) == true) { return BuilderUtils.ConvertToNumber(x.BalanceRemaining) > 0f; } else { return false; } });


                        if (Invoice != null)
                        {
                            result = new LinkedTxn(Invoice.TxnID, "Invoice");
                            result.ARAccount = Invoice.ARAccount;
                            // Amount is the remaining balance rather than an original total.
                            result.Amount = Invoice.BalanceRemaining;
                        }
                        else
                            builderContext.CreateAndAddError(-352, ErrorConstants.errors[-352], builderContext.FieldName, true);
                    }
                    else
                        builderContext.CreateAndAddError(-348, ErrorConstants.errors[-348], builderContext.FieldName, true);


                }
                else
                    builderContext.CreateAndAddError(-348, ErrorConstants.errors[-348],builderContext.FieldName, true);
            }
            else
                builderContext.CreateAndAddError(-936, ErrorConstants.errors[-936],builderContext.FieldName, true);

            return result;
        }

        /// <summary>
        /// A TxnID from the local reference-number lookup is used directly; the check is queried
        /// remotely only when that lookup returns nothing.
        /// </summary>
        internal static LinkedTxn GetLinkedCheck(ImportJob job,BuilderContext builderContext)
        {
            LinkedTxn result = null;

            if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
            {
                var txnID = FetchEntity(job, EntityType.Check, builderContext);

                if (!string.IsNullOrEmpty(txnID))
                    result = new LinkedTxn(txnID, "Check");
                else
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("CheckQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(Check));

                    // Unlike the bill and invoice paths, the reader is built from both the
                    // CheckRet and CheckAddRs element names, and a single Check is deserialized
                    // from it rather than a list.
                    var xmlReader = PRIVERIOBuilder.GetXMLReader(entities, "CheckRet", "CheckAddRs");

                    var check = xmlReader == null ? null : (Check)serializer.Deserialize(xmlReader.ReadSubtree());

                    if (check != null)
                        result = new LinkedTxn(check.TxnID, "Check");
                    else
                        builderContext.CreateAndAddError(-1102, ErrorConstants.errors[-1102], builderContext.FieldName, true);
                }
             
            }
            else
                builderContext.CreateAndAddError(-1098, ErrorConstants.errors[-1098], builderContext.FieldName, true);

            return result;
        }

		/// <summary>
		/// Same local-then-remote lookup as GetLinkedCheck, for statement charges; the result is
		/// labelled "Charge" whether it came from the local lookup or from StatementChargeQuery.
		/// </summary>
		internal static LinkedTxn GetLinkedCharge(ImportJob job,BuilderContext builderContext)
		{
			LinkedTxn result = null;
		
			if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
			{
				var txnID = FetchEntity(job, EntityType.Charge, builderContext);

                if (!string.IsNullOrEmpty(txnID))
                    result = new LinkedTxn(txnID, "Charge");
                else
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("StatementChargeQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(StatementCharge));

                    var xmlReader = PRIVERIOBuilder.GetXMLReader(entities, "StatementChargeRet", "StatementChargeAddRs");

                    var statementCharge = xmlReader == null ? null : (StatementCharge)serializer.Deserialize(xmlReader.ReadSubtree());

                    if (statementCharge != null)
                        result = new LinkedTxn(statementCharge.TxnID, "Charge");
                    else
                        builderContext.CreateAndAddError(-1028, ErrorConstants.errors[-1028], builderContext.FieldName, true);
                }
            }
			else
				builderContext.CreateAndAddError(-1026, ErrorConstants.errors[-1026],builderContext.FieldName, true);

			return result;
		}

		/// <summary>
		/// Journal entry version of the local-then-remote lookup; both the empty-number case and
		/// the not-found case record error -1028.
		/// </summary>
		internal static LinkedTxn GetLinkedJournalEntry(ImportJob job,BuilderContext builderContext)
		{
			LinkedTxn result = null;
		
			if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
			{
				var txnID = FetchEntity(job, EntityType.JournalEntry, builderContext);

                if (!string.IsNullOrEmpty(txnID))
                    result = new LinkedTxn(txnID, "JournalEntry");
                else
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("JournalEntryQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(JournalEntry));

                    var xmlReader = PRIVERIOBuilder.GetXMLReader(entities, "JournalEntryRet", "JournalEntryAddRs");

                    var journalEntry = xmlReader == null ? null : (JournalEntry)serializer.Deserialize(xmlReader.ReadSubtree());

                    if (journalEntry != null)
                        result = new LinkedTxn(journalEntry.TxnID, "JournalEntry");
                    else
                        builderContext.CreateAndAddError(-1028, ErrorConstants.errors[-1028], builderContext.FieldName, true);
                }
            }
			else
				builderContext.CreateAndAddError(-1028, ErrorConstants.errors[-1028],builderContext.FieldName, true);

			return result;
		}

		/// <summary>
		/// Received-payment version of the local-then-remote lookup, labelled "ReceivePayment"; an
		/// empty number records -1024 and a failed remote lookup -1022.
		/// </summary>
		internal static LinkedTxn GetLinkedPayment(ImportJob job,BuilderContext builderContext)
		{
			LinkedTxn result = null;
		
			if (!string.IsNullOrEmpty(builderContext.LinkedTxnNumber))
			{
				var txnID = FetchEntity(job, EntityType.ReceivePayment, builderContext);

                if (!string.IsNullOrEmpty(txnID))
                    result = new LinkedTxn(txnID, "ReceivePayment");
                else
                {
                    var entities = PRIVERIOBuilder.FindTxnByRefNo("ReceivePaymentQuery", builderContext.LinkedTxnNumber);

                    XmlSerializer serializer = new XmlSerializer(typeof(ReceivePayment));

                    var xmlReader = PRIVERIOBuilder.GetXMLReader(entities, "ReceivePaymentRet", "ReceivePaymentAddRs");

                    var receivePayment = xmlReader == null ? null : (ReceivePayment)serializer.Deserialize(xmlReader.ReadSubtree());

                    if (receivePayment != null)
                        result = new LinkedTxn(receivePayment.TxnID, "ReceivePayment");
                    else
                        builderContext.CreateAndAddError(-1022, ErrorConstants.errors[-1022], builderContext.FieldName, true);
                }
            }
			else
				builderContext.CreateAndAddError(-1024, ErrorConstants.errors[-1024],builderContext.FieldName, true);

			return result;
		}

        /// <summary>
        /// Looks up a transaction by reference number in the local database and returns its TxnID,
        /// or null when there is no record. It writes EntityType, LinkedTxnNumber and Name on the
        /// shared context, and callers keep seeing those values after it returns.
        /// </summary>
        public static string FetchEntity(ImportJob job, EntityType entity, BuilderContext builderContext)
        {
            builderContext.EntityType = entity.ToString();
            // Lowercased in place on the context, so every later use of LinkedTxnNumber in these
            // resolvers, including remote queries and error messages, sees the lowercased value.
            builderContext.LinkedTxnNumber = builderContext.LinkedTxnNumber?.ToLower();
            // Name gets the same lowercased number before the REF_NO lookup is given the context.
            builderContext.Name = builderContext.LinkedTxnNumber;

            var queryResult = DBHelper.FetchEntity(builderContext, LookUpStrategy.REF_NO);

            // A record without a TxnID counts as not found.
            if (queryResult != null && !string.IsNullOrEmpty(queryResult.TxnID))
                return queryResult.TxnID;

            return null;
        }
    }
}
