/*
 * Flattens four kinds of fetched transactions (purchase orders, received payments, sales orders
 * and sales receipts) into lists of PRIVERIOEntity rows for export. Each Get method follows the
 * same path: it fetches company custom fields for its entity type, optionally builds a
 * ListID-to-record map for account-number lookups, calls PopulateAllAccounts, then fills a header
 * entity for every transaction and emits one cloned row per detail line. Rows are cloned after the
 * header is filled, so every header field repeats on each row. A transaction with no detail lines
 * becomes a single header row, except a received payment, which needs ShowUnappliedPayments for
 * that. Every element of the input list must be the concrete type its method casts to.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using QBService;

namespace ExportService.Mapper
{
    public partial class TxnMapper
    {
		#region Map_Purchase_Order
		/// <summary>
		/// Emits one row per expense item line and then per expense group line of each purchase
		/// order. For example, an order with two item lines and one group line gives three rows,
		/// and an order with neither gives its bare header row.
		/// </summary>
		public static List<PRIVERIOEntity> GetPurchaseOrders(List<QBEntity> list, ExportSettings settings)
		{
			var entities = new List<PRIVERIOEntity>();

			// Fetched once per call and passed to MapPRIVERIOCustomFields for each expense item
			// line.
			var customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.PurchaseOrder);
			// Stays empty unless VendorAccountNumber is on, so the ContainsKey check below fails
			// and Vendor keeps the vendor's full name.
			var vendorMap = new Dictionary<string, Vendor>();
			if (settings.VendorAccountNumber)
			{
				// Cast throws InvalidCastException if any element is not a PurchaseOrder. Distinct
				// keeps one lookup per vendor, and an order without a vendor contributes a null
				// ID.
				var purchaseOrderList = list.Cast<PurchaseOrder>().ToList();
				var vendorIds = purchaseOrderList.Select(a => a.Vendor?.ListID).Distinct().ToList();
				vendorMap = VendorMap(vendorIds);
			}

			// Runs once per call, before any row is mapped and before the GetAccountNameAndNumber
			// calls in the line loops.
			PopulateAllAccounts(settings);

			foreach (var item in list)
			{
				var purchaseOrder = (PurchaseOrder)item;
				var entity = new PurchaseOrderEntity();

				entity.Id = purchaseOrder.TxnID;
				entity.Number = purchaseOrder.RefNumber;
				entity.Vendor = purchaseOrder.Vendor?.FullName;
				// The map is indexed only after ValidLookUp returns true, because ContainsKey
				// dereferences Vendor.ListID and a Dictionary throws on a null key.
				if (ValidLookUp(settings.VendorAccountNumber, purchaseOrder.Vendor) && vendorMap.ContainsKey(purchaseOrder.Vendor.ListID))
				{
					// With the lookup on, the Vendor column holds the vendor record's account
					// number instead of its full name.
					entity.Vendor = vendorMap[purchaseOrder.Vendor.ListID].AccountNumber;
					entity.Currency = GetCurrencyCode(vendorMap[purchaseOrder.Vendor.ListID].Currency?.FullName);
				}
				entity.TxnClass = purchaseOrder.Class?.FullName;
				entity.InventorySite = purchaseOrder.InventorySite?.FullName;
				entity.ShipToEntity = purchaseOrder.ShipToEntity?.FullName;
				entity.Template = purchaseOrder.Template?.FullName;
				// Dates go through MapHelper.FormatDate with the export's DateFormat; the created
				// and modified timestamps below use FormatDateTime with the same format string.
				entity.TxnDate = MapHelper.FormatDate(purchaseOrder.TxnDate, settings.DateFormat);
				entity.VendorAddressLine1 = purchaseOrder.VendorAddress?.AddrLine1;
				entity.VendorAddressLine2 = purchaseOrder.VendorAddress?.AddrLine2;
				entity.VendorAddressLine3 = purchaseOrder.VendorAddress?.AddrLine3;
				entity.VendorAddressCity = purchaseOrder.VendorAddress?.AddrCity;
				entity.VendorAddressState = purchaseOrder.VendorAddress?.AddrState;
				entity.VendorAddressCountry = purchaseOrder.VendorAddress?.AddrCountry;
				entity.VendorAddressPostalCode = purchaseOrder.VendorAddress?.AddrPostalCode;
				entity.ShipAddressLine1 = purchaseOrder.ShipAddr?.AddrLine1;
				entity.ShipAddressLine2 = purchaseOrder.ShipAddr?.AddrLine2;
				entity.ShipAddressLine3 = purchaseOrder.ShipAddr?.AddrLine3;
				entity.ShipAddressCity = purchaseOrder.ShipAddr?.AddrCity;
				entity.ShipAddressState = purchaseOrder.ShipAddr?.AddrState;
				entity.ShipAddressCountry = purchaseOrder.ShipAddr?.AddrCountry;
				entity.ShipAddressPostalCode = purchaseOrder.ShipAddr?.AddrPostalCode;
				entity.Terms = purchaseOrder.Terms?.FullName;
				entity.DueDate = MapHelper.FormatDate(purchaseOrder.DueDate, settings.DateFormat);
				entity.ExpectedDate = MapHelper.FormatDate(purchaseOrder.ExpectedDate, settings.DateFormat);
				entity.ShipMethod = purchaseOrder.ShipMethod?.FullName;
				entity.FOB = purchaseOrder.FOB;
				entity.TotalAmount = purchaseOrder.TotalAmount;
				entity.Currency = GetCurrencyCode(purchaseOrder.Currency?.FullName);
				entity.ExchangeRate = purchaseOrder.ExchangeRate;
				entity.AmountInHomeCurrency = purchaseOrder.AmountInHomeCurrency;
				entity.IsManuallyClosed = purchaseOrder.IsManuallyClosed;
				entity.IsFullyReceived = purchaseOrder.IsFullyReceived;
				entity.Memo = purchaseOrder.Memo;
				entity.IsTaxIncluded = FormateTaxIncluded(purchaseOrder.IsTaxIncluded);
				entity.VendorSalesTaxCode = purchaseOrder.SalesTaxCode?.FullName;
				entity.VendorMsg = purchaseOrder.VendorMsg;
				entity.IsToBePrinted = purchaseOrder.IsToBePrinted;
				entity.IsToBeEmailed = purchaseOrder.IsToBeEmailed;
				entity.TransactionOther1 = purchaseOrder.Other1;
				entity.TransactionOther2 = purchaseOrder.Other2;
				entity.CreatedDate = MapHelper.FormatDateTime(purchaseOrder.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(purchaseOrder.TimeModified, settings.DateFormat);
				entity.IsManuallyClosed = purchaseOrder.IsManuallyClosed;
				entity.IsFullyReceived = purchaseOrder.IsFullyReceived;

				// Called after every header field is set and before any Clone, so whatever it
				// changes on the header is carried into each line row.
				FormateEntitiesForQBO(settings, entity, purchaseOrder, null);

				// Records only the first linked transaction whose TxnType equals the member name
				// of TxnTypes.Bill; the break ignores any later bill links.
				foreach (var link in purchaseOrder.LinkedTxns)
				{
					if (link.TxnType == Enum.GetName(typeof(TxnTypes), TxnTypes.Bill))
					{
						entity.LinkedTxnBillNo = link.RefNumber;
						break;
					}
				}

				// Shared by both ForEach lambdas through the closure. It counts emitted line rows
				// so that an order without lines still yields its header row at the end.
				int counter = 0;
				purchaseOrder.ExpenseItemLines?.ForEach((expItemLine) =>
				{
					// Each row starts from the header's Clone result. The as cast gives null if
					// Clone returns another type, and the next assignment would then throw
					// NullReferenceException.
					var lineEntity = (entity.Clone() as PurchaseOrderEntity);
					lineEntity.ItemType = expItemLine.ItemType;
					lineEntity.ItemExpense = true;
					lineEntity.ItemName = expItemLine.Item?.FullName;
					lineEntity.ExpenseAccount = GetAccountNameAndNumber(expItemLine.ExpenseAccount, settings.ShowAccountNumber);
					lineEntity.CustomerOrJob = expItemLine.CustomerOrJob?.FullName;
					lineEntity.ExpenseItemLineBillable = expItemLine.Billable;
					lineEntity.ReceivingSetNumber = expItemLine.ReceivingSetNumber;
					lineEntity.ExpenseAmount = expItemLine.Amount;
					lineEntity.ExpenseRate = expItemLine.Rate;
					lineEntity.ExpenseTaxCode = expItemLine.TaxCode?.FullName;
					// ExpenseType and ExpenseNotes are set to empty strings for item rows, and the
					// same is done for group rows below.
					lineEntity.ExpenseType = "";
					lineEntity.ExpenseNotes = "";
					counter++;

					// Custom fields are read from the expense item line itself; group rows below
					// get none.
					MapPRIVERIOCustomFields(lineEntity, expItemLine, customFields);
					entities.Add(lineEntity);
				});

				purchaseOrder.ExpenseItemGroupLines?.ForEach((salesGroupLine) =>
				{
					var lineEntity = (entity.Clone() as PurchaseOrderEntity);
					lineEntity.ItemExpense = true;
					// Group rows take the enum member name of SalesGroupLineItemType.Groups as
					// their ItemType instead of a type read from the line.
					lineEntity.ItemType = Enum.GetName(typeof(SalesGroupLineItemType), SalesGroupLineItemType.Groups);
					lineEntity.ExpenseItemLineBillable = salesGroupLine.Billable;
					lineEntity.ItemName = salesGroupLine.Item?.FullName;
					lineEntity.ExpenseAmount = salesGroupLine.Amount;
					lineEntity.ExpenseRate = salesGroupLine.Rate;
					lineEntity.ReceivingSetNumber = salesGroupLine.ReceivingSetNumber;
					lineEntity.ExpenseTaxCode = salesGroupLine.TaxCode?.FullName;
					lineEntity.CustomerOrJob = salesGroupLine.CustomerOrJob?.FullName;
					// Group rows have no expense account, so the column is set blank explicitly.
					lineEntity.ExpenseAccount = "";
					lineEntity.ExpenseType = "";
					lineEntity.ExpenseNotes = "";
					counter++;
					entities.Add(lineEntity);
				});
				// The header goes into the result only when no item or group rows were added, so
				// it never appears next to its own line rows.
				if (counter == 0)
					entities.Add(entity);
			}
			return entities;
		}
		#endregion
		#region Map_Receive_Payments_New
		/// <summary>
		/// Emits one row per applied-to transaction of each payment. A payment with a null or empty
		/// AppliedToTxns list yields a single header row only when ShowUnappliedPayments is on, and
		/// otherwise nothing.
		/// </summary>
		public static List<PRIVERIOEntity> GetReceivePayments(List<QBEntity> list, ExportSettings settings)
		{
			var entities = new List<PRIVERIOEntity>();

			//Customer Mapping
			var customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ReceivePayment);
			// Filled only when CustomerAccountNumber is on; in that case the Cast below throws if
			// any element is not a ReceivePayment.
			var customerMap = new Dictionary<string, Customer>();
			if (settings.CustomerAccountNumber)
			{
				var receivePaymentList = list.Cast<ReceivePayment>().ToList();
				var customerIds = receivePaymentList.Select(a => a.Customer?.ListID).Distinct().ToList();
				customerMap = CustomerMap(customerIds);
			}

			// As with purchase orders, this runs once before any account name is formatted.
			PopulateAllAccounts(settings);

			foreach (var item in list)
			{
				var receivePayment = (ReceivePayment)item;
				var entity = new ReceivePaymentEntity();

				entity.Id = receivePayment.TxnID;
				entity.Number = receivePayment.RefNumber;
				entity.Customer = receivePayment.Customer?.FullName;
				// ValidLookUp must pass before ContainsKey dereferences Customer.ListID. On a hit,
				// the Customer column holds the customer's account number instead of its full
				// name.
				if (ValidLookUp(settings.CustomerAccountNumber, receivePayment.Customer) && customerMap.ContainsKey(receivePayment.Customer.ListID))
				{
					entity.Customer = customerMap[receivePayment.Customer.ListID].AccountNumber;
				}

				// GetAccountNameAndNumber takes the ShowAccountNumber setting for both the
				// receivables account and the deposit account.
				entity.ARAccount = GetAccountNameAndNumber(receivePayment.ARAccount, settings.ShowAccountNumber);
				entity.TxnDate = MapHelper.FormatDate(receivePayment.TxnDate, settings.DateFormat);
				entity.TotalAmount = receivePayment.TotalAmount;
				entity.Currency = GetCurrencyCode(receivePayment.Currency?.FullName);
				entity.ExchangeRate = receivePayment.ExchangeRate;
				entity.AmountInHomeCurrency = receivePayment.AmountInHomeCurrency;
				entity.PaymentMethod = receivePayment.PaymentMethod?.FullName;
				entity.DepositToAccount = GetAccountNameAndNumber(receivePayment.DepositToAccount, settings.ShowAccountNumber);
				entity.Id = receivePayment.TxnID;
				entity.Memo = receivePayment.Memo;
				// The comparison is exact and case-sensitive, so only a payment method named
				// exactly "Check" copies the reference number into CheckNumber.
				if (entity.PaymentMethod == "Check")
				{
					entity.CheckNumber = entity.Number;
				}

				// There is no break here, so each matching link overwrites the previous one. With
				// invoice links numbered 101 and then 102, InvoiceNumber ends as 102. Links other
				// than invoice, charge and journal are ignored.
				foreach (var link in receivePayment.LinkedTxns)
				{
					if (link.TxnType == Enum.GetName(typeof(TxnTypes), TxnTypes.Invoice))
					{
						entity.InvoiceNumber = link.RefNumber;
					}
					else if (link.TxnType == Enum.GetName(typeof(TxnTypes), TxnTypes.Charge))
					{
						entity.ChargeNumber = link.RefNumber;
					}
					else if (link.TxnType == Enum.GetName(typeof(TxnTypes), TxnTypes.Journal))
					{
						entity.JournalNumber = link.RefNumber;
					}
				}
				entity.CreatedDate = MapHelper.FormatDateTime(receivePayment.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(receivePayment.TimeModified, settings.DateFormat);
				// Always assigned, so every row has a CreditCardEnity even when the payment has no
				// card data; its fields stay unset unless the input or result info exists.
				entity.CreditCardEnity = new CreditCardEnity();
				// Input and result parts are checked separately, so either one can be filled
				// without the other.
				if (receivePayment.CreditCardTxnInfo != null && receivePayment.CreditCardTxnInfo.CreditCardTxnInputInfo != null)
				{

					var txnInputInfo = receivePayment.CreditCardTxnInfo.CreditCardTxnInputInfo;
					entity.CreditCardEnity.CreditCardNumber = txnInputInfo.CreditCardNumber;
					entity.CreditCardEnity.ExpirationMonth = txnInputInfo.ExpirationMonth;
					entity.CreditCardEnity.ExpirationYear = txnInputInfo.ExpirationYear;
					entity.CreditCardEnity.NameOnCard = txnInputInfo.NameOnCard;
					entity.CreditCardEnity.CreditCardAddress = txnInputInfo.CreditCardAddress;
					entity.CreditCardEnity.TransactionMode = txnInputInfo.TransactionMode;
				}
				if (receivePayment.CreditCardTxnInfo != null && receivePayment.CreditCardTxnInfo.CreditCardTxnResultInfo != null)
				{
					var txnResultInfo = receivePayment.CreditCardTxnInfo.CreditCardTxnResultInfo;
					entity.CreditCardEnity.ResultMessage = txnResultInfo.ResultMessage;
					entity.CreditCardEnity.CreditCardTransID = txnResultInfo.CreditCardTransID;
					entity.CreditCardEnity.MerchantAccountNumber = txnResultInfo.MerchantAccountNumber;
					entity.CreditCardEnity.AuthorizationCode = txnResultInfo.AuthorizationCode;
					entity.CreditCardEnity.PaymentStatus = txnResultInfo.PaymentStatus;
				}

				// Every applied transaction becomes its own row, cloned from the fully filled
				// header, so the linked invoice, charge and journal numbers and the card details
				// repeat on each row.
				receivePayment.AppliedToTxns?.ForEach((ap) =>
				{
					var lineEntity = (entity.Clone() as ReceivePaymentEntity);
					// TxnType, Amount and RefNumber come from the applied entry, so each row's
					// Amount is the payment amount applied to that transaction rather than the
					// payment total.
					lineEntity.TxnType = GetTxnTypeName(ap.TxnType);
					lineEntity.Amount = ap.PaymentAmount;
					lineEntity.RefNumber = ap.LinkRefNumber;

					MapPRIVERIOCustomFields(lineEntity, ap, customFields);

					// Comparing with == true treats a null LinkedTxn the same as one that
					// IsNotNull rejects; both skip the applied-transaction details.
					if (ap.LinkedTxn?.IsNotNull() == true)
					{
						// These flags are set on the source object before GetTxnEntity reads it,
						// and the change stays on the input payment.
						ap.LinkedTxn.IsDateIncluded = true;
						ap.LinkedTxn.IsTermsIncluded = true;

						var appliedTxnEntity = GetTxnEntity(ap.LinkedTxn);
						if (appliedTxnEntity.IsNotNull())
						{
							lineEntity.AppliedTxn = appliedTxnEntity;
							// Reflection copies the value of every public property of
							// AppliedTxnEntity from the applied transaction onto the row. SetValue
							// throws TargetException when the row is not an instance of a
							// property's declaring type, so ReceivePaymentEntity has to carry
							// those properties by inheritance.
							var properties = typeof(AppliedTxnEntity).GetProperties();
							foreach (var property in properties)
							{
								if (property.IsNotNull())
								{
									property.SetValue(lineEntity, property.GetValue(appliedTxnEntity));
								}
							}
						}
					}
					entities.Add(lineEntity);
				});

				// Unapplied payments are kept only on request. No TxnType, Amount or RefNumber is
				// assigned to this header row.
				if (settings.ShowUnappliedPayments && (receivePayment.AppliedToTxns == null || receivePayment.AppliedToTxns.Count == 0))
				{
					entities.Add(entity);
				}
			}
			return entities;
		}
		#endregion

		#region Map_Sales_Order
		/// <summary>
		/// Emits one row per sales line and then per item group line of each order; an order with
		/// neither gives its header row alone.
		/// </summary>
		public static List<PRIVERIOEntity> GetSalesOrders(List<QBEntity> list, ExportSettings settings)
		{
			var entities = new List<PRIVERIOEntity>();

			//Customer Mapping
			var customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesOrder);

			// Filled only when CustomerAccountNumber is on; in that case the Cast below throws if
			// any element is not a SalesOrder.
			var customerMap = new Dictionary<string, Customer>();
			if (settings.CustomerAccountNumber)
			{
				var salesOrderList = list.Cast<SalesOrder>().ToList();
				var customerIds = salesOrderList.Select(a => a.Customer?.ListID).Distinct().ToList();
				customerMap = CustomerMap(customerIds);
			}

			PopulateAllAccounts(settings);

			foreach (var item in list)
			{
				var salesOrder = (SalesOrder)item;
				var entity = new SalesOrderEntity();

				entity.Id = salesOrder.TxnID;
				entity.Number = salesOrder.RefNumber;
				entity.Customer = salesOrder.Customer?.FullName;
				// Same guard as for payments: ValidLookUp must pass before Customer.ListID is used
				// as a dictionary key.
				if (ValidLookUp(settings.CustomerAccountNumber, salesOrder.Customer) && customerMap.ContainsKey(salesOrder.Customer.ListID))
				{
					entity.Customer = customerMap[salesOrder.Customer.ListID].AccountNumber;
				}
				entity.TxnClass = salesOrder.Class?.FullName;
				entity.Template = salesOrder.Template?.FullName;
				entity.TxnDate = MapHelper.FormatDate(salesOrder.TxnDate, settings.DateFormat);
				entity.DueDate = MapHelper.FormatDate(salesOrder.DueDate, settings.DateFormat);
				entity.BillAddressLine1 = salesOrder.BillAddr?.AddrLine1;
				entity.BillAddressLine2 = salesOrder.BillAddr?.AddrLine2;
				entity.BillAddressLine3 = salesOrder.BillAddr?.AddrLine3;
				entity.BillAddressCity = salesOrder.BillAddr?.AddrCity;
				entity.BillAddressState = salesOrder.BillAddr?.AddrState;
				entity.BillAddressCountry = salesOrder.BillAddr?.AddrCountry;
				entity.BillAddressPostalCode = salesOrder.BillAddr?.AddrPostalCode;
				entity.ShipAddressLine1 = salesOrder.ShipAddr?.AddrLine1;
				entity.ShipAddressLine2 = salesOrder.ShipAddr?.AddrLine2;
				entity.ShipAddressLine3 = salesOrder.ShipAddr?.AddrLine3;
				entity.ShipAddressCity = salesOrder.ShipAddr?.AddrCity;
				entity.ShipAddressState = salesOrder.ShipAddr?.AddrState;
				entity.ShipAddressCountry = salesOrder.ShipAddr?.AddrCountry;
				entity.ShipAddressPostalCode = salesOrder.ShipAddr?.AddrPostalCode;
				entity.Terms = salesOrder.Terms?.FullName;
				entity.SalesRep = salesOrder.SalesRep?.FullName;
				entity.FOB = salesOrder.FOB;
				entity.ShipDate = MapHelper.FormatDate(salesOrder.ShipDate, settings.DateFormat);
				entity.ShipMethod = salesOrder.ShipMethod?.FullName;
				entity.ItemSalesTax = salesOrder.ItemSalesTax?.FullName;
				entity.Currency = GetCurrencyCode(salesOrder.Currency?.FullName);
				entity.ExchangeRate = salesOrder.ExchangeRate;
				entity.AmountInHomeCurrency = salesOrder.AmountInHomeCurrency;
				entity.IsManuallyClosed = salesOrder.IsManuallyClosed;
				entity.IsFullyInvoiced = salesOrder.IsFullyInvoiced;
				entity.IsFullyReceived = salesOrder.IsFullyReceived;
				entity.Memo = salesOrder.Memo;
				entity.CustomerMsg = salesOrder.CustomerMsg?.FullName;
				entity.IsToBePrinted = salesOrder.IsToBePrinted;
				entity.IsToBeEmailed = salesOrder.IsToBeEmailed;
				entity.CustomerSalesTaxCode = salesOrder.CustomerSalesTaxCode?.FullName;
				entity.Other = salesOrder.Other;
				entity.TotalTax = salesOrder.TotalTax;
				entity.TaxPercentage = salesOrder.TaxPercentage;
				entity.TotalAmount = salesOrder.TotalAmount;
				entity.IsTaxIncluded = FormateTaxIncluded(salesOrder.IsTaxIncluded);
				entity.CreatedDate = MapHelper.FormatDateTime(salesOrder.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(salesOrder.TimeModified, settings.DateFormat);
				entity.PONumber = salesOrder.PONumber;

				// Counts line rows from both lambdas. With three sales lines and no groups it ends
				// at 3, and the header is not added.
				int counter = 0;
				salesOrder.SalesLines?.ForEach((salesLine) =>
				{
					// Each sales line row is a clone of the header with the item columns filled,
					// so header fields such as TotalAmount and TotalTax repeat on every row.
					var lineEntity = (entity.Clone() as SalesOrderEntity);
					lineEntity.ItemType = salesLine.ItemType;
					lineEntity.ItemSales = true;
					lineEntity.ItemDesc = salesLine.Desc;
					lineEntity.ItemQuantity = salesLine.Quantity;
					lineEntity.ItemUnitOfMeasure = salesLine.UnitOfMeasure?.FullName;
					lineEntity.ItemQuantityRemaining = salesLine.QuantityRemaining;
					lineEntity.ItemRate = salesLine.Rate;
					lineEntity.ItemServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
					lineEntity.ItemTaxCode = salesLine.TaxCode?.FullName;
					lineEntity.ItemInvoiced = salesLine.Invoiced;
					lineEntity.ItemAmount = salesLine.Amount;
					// The income account's format depends on ShowAccountNumber, like the account
					// columns of the other transaction types.
					lineEntity.IncomeAccount = GetAccountNameAndNumber(salesLine.IncomeAccount, settings.ShowAccountNumber);
					lineEntity.BuildAssemblyItem = salesLine.BuildAssemblyItem?.FullName;
					lineEntity.ItemOption = salesLine.Option?.FullName;
					lineEntity.ItemPrice = salesLine.Price;
					lineEntity.ItemPriceLevel = salesLine.PriceLevel?.FullName;
					lineEntity.ItemName = salesLine.Item?.FullName;
					counter++;

					entities.Add(lineEntity);
				});

				salesOrder.SalesItemGroupLines?.ForEach((salesGroupLine) =>
				{
					var lineEntity = (entity.Clone() as SalesOrderEntity);
					// Group rows put the group item's FullName into both ItemGroup and ItemName,
					// with the member name of SalesGroupLineItemType.Groups as ItemType. Per-line
					// columns such as ItemRate and IncomeAccount are not set.
					lineEntity.ItemType = Enum.GetName(typeof(SalesGroupLineItemType), SalesGroupLineItemType.Groups);
					lineEntity.ItemSales = true;
					lineEntity.ItemGroup = salesGroupLine.Item?.FullName;
					lineEntity.ItemGroupQuantity = salesGroupLine.Quantity;
					lineEntity.ItemGroupUnitOfMeasure = salesGroupLine.UnitOfMeasure?.FullName;
					lineEntity.ItemGroupDesc = salesGroupLine.Desc;
					lineEntity.ItemName = salesGroupLine.Item?.FullName;
					counter++;
					entities.Add(lineEntity);
				});
				if (counter == 0)
					entities.Add(entity);
			}
			return entities;
		}
		#endregion

		#region Map_Sales_Receipt
		/// <summary>
		/// Uses the same row layout as GetSalesOrders, with payment and deposit fields added to the
		/// header: one row per sales line, then one per item group line, or the header alone when
		/// there are none.
		/// </summary>
		public static List<PRIVERIOEntity> GetSalesReceipt(List<QBEntity> list, ExportSettings settings)
		{
			var entities = new List<PRIVERIOEntity>();

			//Customer Mapping
			var customFields = QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.SalesReceipt);

			var customerMap = new Dictionary<string, Customer>();
			var lookupMap = GetLookupMap(settings);
			// Fills the customer map only when CustomerAccountNumber is on; the Cast throws if any
			// element is not a SalesReceipt.
			if (settings.CustomerAccountNumber)
			{
				var salesReceiptList = list.Cast<SalesReceipt>().ToList();
				var customerIds = salesReceiptList.Select(a => a.Customer?.ListID).Distinct().ToList();
				customerMap = CustomerMap(customerIds);
			}

			PopulateAllAccounts(settings);

			foreach (var item in list)
			{
				var salesReceipt = (SalesReceipt)item;
				var entity = new SalesReceiptEntity();

				entity.Id = salesReceipt.TxnID;
				entity.Number = salesReceipt.RefNumber;
				entity.Customer = salesReceipt.Customer?.FullName;
				// ValidLookUp must accept the reference before Customer.ListID is dereferenced; a
				// hit replaces the full name with the account number.
				if (ValidLookUp(settings.CustomerAccountNumber, salesReceipt.Customer) && customerMap.ContainsKey(salesReceipt.Customer.ListID))
				{
					entity.Customer = customerMap[salesReceipt.Customer.ListID].AccountNumber;
				}
				entity.TxnClass = salesReceipt.Class?.FullName;
				entity.Template = salesReceipt.Template?.FullName;
				entity.TxnDate = MapHelper.FormatDate(salesReceipt.TxnDate, settings.DateFormat);
				entity.BillAddressLine1 = salesReceipt.BillAddr?.AddrLine1;
				entity.BillAddressLine2 = salesReceipt.BillAddr?.AddrLine2;
				entity.BillAddressLine3 = salesReceipt.BillAddr?.AddrLine3;
				entity.BillAddressCity = salesReceipt.BillAddr?.AddrCity;
				entity.BillAddressState = salesReceipt.BillAddr?.AddrState;
				entity.BillAddressCountry = salesReceipt.BillAddr?.AddrCountry;
				entity.BillAddressPostalCode = salesReceipt.BillAddr?.AddrPostalCode;
				entity.ShipAddressLine1 = salesReceipt.ShipAddr?.AddrLine1;
				entity.ShipAddressLine2 = salesReceipt.ShipAddr?.AddrLine2;
				entity.ShipAddressLine3 = salesReceipt.ShipAddr?.AddrLine3;
				entity.ShipAddressCity = salesReceipt.ShipAddr?.AddrCity;
				entity.ShipAddressState = salesReceipt.ShipAddr?.AddrState;
				entity.ShipAddressCountry = salesReceipt.ShipAddr?.AddrCountry;
				entity.ShipAddressPostalCode = salesReceipt.ShipAddr?.AddrPostalCode;
				entity.IsPending = salesReceipt.IsPending;
				// Unlike a received payment, the receipt's check number comes straight from the
				// source, whatever the payment method.
				entity.CheckNumber = salesReceipt.CheckNumber;
				entity.PaymentMethod = salesReceipt.PaymentMethod?.FullName;
				entity.DueDate = MapHelper.FormatDate(salesReceipt.DueDate, settings.DateFormat);
				entity.SalesRep = salesReceipt.SalesRep?.FullName;
				entity.ShipDate = MapHelper.FormatDate(salesReceipt.ShipDate, settings.DateFormat);
				entity.ShipMethod = salesReceipt.ShipMethod?.FullName;
				entity.FOB = salesReceipt.FOB;
				entity.Subtotal = salesReceipt.Subtotal;
				entity.ItemSalesTax = salesReceipt.ItemSalesTax?.FullName;
				entity.Currency = GetCurrencyCode(salesReceipt.Currency?.FullName);
				entity.ExchangeRate = salesReceipt.ExchangeRate;
				entity.AmountInHomeCurrency = salesReceipt.AmountInHomeCurrency;
				entity.Memo = salesReceipt.Memo;
				entity.CustomerMsg = salesReceipt.CustomerMsg?.FullName;
				entity.IsToBePrinted = salesReceipt.IsToBePrinted;
				entity.IsToBeEmailed = salesReceipt.IsToBeEmailed;
				entity.CustomerSalesTaxCode = salesReceipt.CustomerSalesTaxCode?.FullName;
				// DepositToAccount follows ShowAccountNumber through GetAccountNameAndNumber.
				entity.DepositToAccount = GetAccountNameAndNumber(salesReceipt.DepositToAccount, settings.ShowAccountNumber);
				entity.Other = salesReceipt.Other;
				entity.TotalTax = salesReceipt.TotalTax;
				entity.TaxPercentage = salesReceipt.TaxPercentage;
				entity.TotalAmount = salesReceipt.TotalAmount;
				entity.IsTaxIncluded = FormateTaxIncluded(salesReceipt.IsTaxIncluded);
				entity.CreatedDate = MapHelper.FormatDateTime(salesReceipt.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(salesReceipt.TimeModified, settings.DateFormat);

				// Shared by both lambdas; the header row is added only when it stays at 0.
				int counter = 0;
				salesReceipt.SalesLines?.ForEach((salesLine) =>
				{
					// Cloned after every header field is set, so the deposit account, totals and
					// tax repeat on each line row.
					var lineEntity = (entity.Clone() as SalesReceiptEntity);
					lineEntity.ItemType = salesLine.ItemType;
					lineEntity.ItemSales = true;
					lineEntity.ItemDesc = salesLine.Desc;
					lineEntity.ItemQuantity = salesLine.Quantity;
					lineEntity.ItemUnitOfMeasure = salesLine.UnitOfMeasure?.FullName;
					lineEntity.ItemQuantityRemaining = salesLine.QuantityRemaining;
					lineEntity.ItemRate = salesLine.Rate;
					lineEntity.ItemServiceDate = MapHelper.FormatDate(salesLine.ServiceDate, settings.DateFormat);
					lineEntity.ItemTaxCode = salesLine.TaxCode?.FullName;
					lineEntity.ItemInvoiced = salesLine.Invoiced;
					lineEntity.ItemAmount = salesLine.Amount;
					lineEntity.IncomeAccount = GetAccountNameAndNumber(salesLine.IncomeAccount, settings.ShowAccountNumber);
					lineEntity.BuildAssemblyItem = salesLine.BuildAssemblyItem?.FullName;
					lineEntity.ItemOption = salesLine.Option?.FullName;
					lineEntity.ItemPrice = salesLine.Price;
					lineEntity.ItemPriceLevel = salesLine.PriceLevel?.FullName;
					lineEntity.ItemName = salesLine.Item?.FullName;
					counter++;

					entities.Add(lineEntity);
				});

				salesReceipt.SalesItemGroupLines?.ForEach((salesGroupLine) =>
				{
					// Group rows set only the group columns plus ItemName, and take the member
					// name of Groups as ItemType.
					var lineEntity = (entity.Clone() as SalesReceiptEntity);
					lineEntity.ItemType = Enum.GetName(typeof(SalesGroupLineItemType), SalesGroupLineItemType.Groups);
					lineEntity.ItemSales = true;
					lineEntity.ItemGroup = salesGroupLine.Item?.FullName;
					lineEntity.ItemGroupQuantity = salesGroupLine.Quantity;
					lineEntity.ItemGroupUnitOfMeasure = salesGroupLine.UnitOfMeasure?.FullName;
					lineEntity.ItemGroupDesc = salesGroupLine.Desc;
					lineEntity.ItemName = salesGroupLine.Item?.FullName;
					counter++;
					entities.Add(lineEntity);
				});

				// With no sales or group lines, the receipt still exports as one header-only row.
				if (counter == 0)
					entities.Add(entity);
			}
			return entities;
		}
		#endregion
	}
}
