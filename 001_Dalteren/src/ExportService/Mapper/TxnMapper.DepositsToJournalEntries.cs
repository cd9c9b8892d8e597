/*
 * Turns lists of accounting transactions (deposits, estimates, inventory adjustments, inventory
 * transfers, item receipts and journal entries) into flat export rows, usually one row per
 * transaction line, with the header fields repeated on every row. Each method calls
 * PopulateAllAccounts once before its loop, so it runs before any GetAccountNameAndNumber call for
 * that batch. Deposits, estimates, adjustments and transfers reuse one header entity per
 * transaction: each line overwrites the line fields, then a clone is added. Item receipts and
 * journal entries clone the header first and fill line fields on the clone. When the customer or
 * vendor account-number setting is on, the party name is replaced by the account number from a
 * lookup map that is built once per batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;

namespace ExportService.Mapper {
	public partial class TxnMapper {
		//Multiple split lines is concatenated into single line
		public static List<PRIVERIOEntity> GetDeposits(List<QBEntity> list, ExportSettings settings) {
			// Collects rows for every deposit in input order. Rows of one deposit are contiguous
			// and follow that deposit's line order.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Deposit);
			// Runs once per call, before any GetAccountNameAndNumber call in the loop below.
			PopulateAllAccounts(settings);

			// The typed foreach casts each QBEntity to Deposit, so any element of another type
			// throws InvalidCastException.
			foreach (Deposit deposit in list) {
				// Header fields shared by every row of this deposit. When CashBack is null, the
				// null-conditional accesses pass null to the account lookup and leave the
				// cash-back amount and memo null.
				var entity = new DepositEntity {
					Id = deposit.TxnID,
					Number = deposit.TxnNumber,
					DepositToAccount = GetAccountNameAndNumber(deposit.DepositToAccount, settings.ShowAccountNumber),
					TxnDate = MapHelper.FormatDate(deposit.TxnDate, settings.DateFormat),
					Memo = deposit.Memo,
					DepositTotal = deposit.DepositTotal,
					Currency = GetCurrencyCode(deposit.Currency?.FullName),
					ExchangeRate = deposit.ExchangeRate,
					DepositTotalInHomeCurrency = deposit.DepositTotalInHomeCurrency,
					CashBackAccount = GetAccountNameAndNumber(deposit.CashBack?.Account, settings.ShowAccountNumber),
					CashBackAmount = deposit.CashBack?.Amount,
					CashBackMemo = deposit.CashBack?.Memo,
					CreatedDate = MapHelper.FormatDateTime(deposit.TimeCreated, settings.DateFormat),
					ModifiedDate = MapHelper.FormatDateTime(deposit.TimeModified, settings.DateFormat),
				};

				// Every line writes the same nine line fields on the shared entity, so no value
				// leaks from one line's row into the next. Example: lines of 100 and 50 produce
				// two rows with ReceivedAmount 100 and 50, and both rows carry the same header
				// fields.
				deposit.DepositLines?.ForEach(
					depositLine => {
						entity.DepositReceivedAccount = GetAccountNameAndNumber(depositLine.Account, settings.ShowAccountNumber);
						entity.Chequenumber = depositLine.CheckNumber;
						entity.FromAccount = GetNameInformation(depositLine.EntityRef);
						entity.Paymentmethod = depositLine.PaymentMethod?.FullName;
						// Cash-back payment method is taken from the line's payment method, the
						// same value as Paymentmethod.
						entity.CashBackPaymentMethod = depositLine.PaymentMethod?.FullName;
						entity.ReceivedAmount = depositLine.Amount;
						entity.MemoLine = depositLine.Memo;
						entity.Class = depositLine.Class?.FullName;
						entity.Name = depositLine.EntityRef?.FullName;

						// Adds a clone rather than entity itself, because entity keeps being
						// overwritten by the next line. Each row needs its own snapshot of the
						// values.
						entities.Add((DepositEntity)entity.Clone());
					}
				);

				// Adds the header-only entity when the line list is null or empty, so every
				// deposit produces at least one row.
				if (deposit.DepositLines == null || deposit.DepositLines.Count == 0) {
					entities.Add(entity);
				}
			}

			return entities;
		}

		public static List<PRIVERIOEntity> GetEstimates(List<QBEntity> list, ExportSettings settings) {
			// Rows for all estimates in input order. One estimate yields one row per sales line
			// and per group line, or a single header row.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.Estimate);
			Dictionary<string, Customer> customerMap = new Dictionary<string, Customer>();
			var lookupMap = GetLookupMap(settings);
			// The account-number map is built only when the setting is on. Otherwise customerMap
			// stays empty and the lookup below never replaces the name. An estimate with no
			// customer contributes a null id, and Distinct keeps at most one null.
			if (settings.CustomerAccountNumber) {
				//map customers if lookup with account number
				List<Estimate> estimates = list.Cast<Estimate>().ToList();
				List<string> customerIds = estimates.Select(x => x.Customer?.ListID).Distinct().ToList();
				customerMap = CustomerMap(customerIds);
			}
			PopulateAllAccounts(settings);

			// Each item is cast to Estimate explicitly, so a non-estimate element throws
			// InvalidCastException.
			foreach (QBEntity item in list) {
				var estimate = (Estimate)item;
				var entity = new EstimateEntity {
					Id = estimate.TxnID,
					Number = estimate.RefNumber,
					Customer = estimate.Customer?.FullName,
				};

				// The account number replaces the customer's full name only when ValidLookUp
				// passes and the ListID is in the map. In every other case the FullName set above
				// stays in place.
				if (ValidLookUp(settings.CustomerAccountNumber, estimate.Customer) && customerMap.ContainsKey(estimate.Customer.ListID)) {
					entity.Customer = customerMap[estimate.Customer.ListID].AccountNumber;
				}

				entity.TxnClass = estimate.Class?.FullName;
				entity.Template = estimate.Template?.FullName;
				entity.TxnDate = MapHelper.FormatDate(estimate.TxnDate, settings.DateFormat);
				entity.BillAddressLine1 = estimate.BillAddr?.AddrLine1;
				entity.BillAddressLine2 = estimate.BillAddr?.AddrLine2;
				entity.BillAddressLine3 = estimate.BillAddr?.AddrLine3;
				entity.BillAddressLine4 = estimate.BillAddr?.AddrLine4;
				entity.BillAddressLine5 = estimate.BillAddr?.AddrLine5;
				entity.BillAddressCity = estimate.BillAddr?.AddrCity;
				entity.BillAddressState = estimate.BillAddr?.AddrState;
				entity.BillAddressCountry = estimate.BillAddr?.AddrCountry;
				entity.BillAddressPostalCode = estimate.BillAddr?.AddrPostalCode;
				entity.ShipAddressLine1 = estimate.ShipAddr?.AddrLine1;
				entity.ShipAddressLine2 = estimate.ShipAddr?.AddrLine2;
				entity.ShipAddressLine3 = estimate.ShipAddr?.AddrLine3;
				entity.ShipAddressLine4 = estimate.ShipAddr?.AddrLine4;
				entity.ShipAddressLine5 = estimate.ShipAddr?.AddrLine5;
				entity.ShipAddressCity = estimate.ShipAddr?.AddrCity;
				entity.ShipAddressState = estimate.ShipAddr?.AddrState;
				entity.ShipAddressCountry = estimate.ShipAddr?.AddrCountry;
				entity.ShipAddressPostalCode = estimate.ShipAddr?.AddrPostalCode;
				entity.IsActive = estimate.IsActive;
				entity.PONumber = estimate.PONumber;
				entity.Terms = estimate.Terms?.FullName;
				entity.DueDate = MapHelper.FormatDate(estimate.DueDate, settings.DateFormat);
				entity.SalesRep = estimate.SalesRep?.FullName;
				entity.FOB = estimate.FOB;
				entity.Subtotal = estimate.Subtotal;
				entity.ItemSalesTax = estimate.ItemSalesTax?.FullName;
				entity.Currency = GetCurrencyCode(estimate.Currency?.FullName);
				entity.ExchangeRate = estimate.ExchangeRate;
				entity.AmountInHomeCurrency = estimate.AmountInHomeCurrency;
				entity.Memo = estimate.Memo;
				entity.CustomerMsg = estimate.CustomerMsg?.FullName;
				entity.IsToBeEmailed = estimate.IsToBeEmailed;
				entity.CustomerSalesTaxCode = estimate.CustomerSalesTaxCode?.FullName;
				entity.Other = estimate.Other;
				entity.ARAccount = GetAccountNameAndNumber(estimate.ARAccount, settings.ShowAccountNumber);
				entity.TotalTax = estimate.TotalTax;
				entity.TaxPersentage = estimate.TaxPersentage;
				entity.TotalAmount = estimate.TotalAmount;
				// FormateTaxIncluded converts the raw tax-included value into the export's
				// representation before it is stored.
				entity.IsTaxIncluded = FormateTaxIncluded(estimate.IsTaxIncluded);
				entity.CreatedDate = MapHelper.FormatDateTime(estimate.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(estimate.TimeModified, settings.DateFormat);

				// Counts the rows emitted from both sales and group lines for this estimate. It is
				// the only test for whether a header-only row is needed.
				int counter = 0;

				// Sales lines run first on a freshly created entity, so their rows leave the
				// group-only fields (GroupTotalAmount, IWSalessales, IsPrintItemsInGroup) unset.
				estimate.SalesLines?.ForEach(
					salesLine => {
						entity.ProductCode = salesLine.Item?.FullName;
						entity.Quantity = salesLine.Quantity;
						entity.Rate = salesLine.Rate;
						entity.Class = salesLine.Class?.FullName;
						entity.Amount = salesLine.Amount;
						entity.ServiceDate = salesLine.ServiceDate;
						entity.Description = salesLine.Description;
						entity.UnitOfMeasure = salesLine.UnitOfMeasure;
						entity.TaxCode = salesLine.SalesTaxCode?.FullName;
						entity.APAccount = GetAccountNameAndNumber(salesLine.Account, settings.ShowAccountNumber);
						// Custom fields are copied by position into CustomField1 to CustomField30.
						// Each count check guards its index, and a null list gives nulls. Example:
						// a line with 3 custom fields fills CustomField1–3 and sets 4–30 to null.
						// Values past the thirtieth have no column.
						entity.CustomField1 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 0 ? salesLine.CustomFields[0].Value : null;
						entity.CustomField2 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 1 ? salesLine.CustomFields[1].Value : null;
						entity.CustomField3 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 2 ? salesLine.CustomFields[2].Value : null;
						entity.CustomField4 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 3 ? salesLine.CustomFields[3].Value : null;
						entity.CustomField5 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 4 ? salesLine.CustomFields[4].Value : null;
						entity.CustomField6 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 5 ? salesLine.CustomFields[5].Value : null;
						entity.CustomField7 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 6 ? salesLine.CustomFields[6].Value : null;
						entity.CustomField8 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 7 ? salesLine.CustomFields[7].Value : null;
						entity.CustomField9 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 8 ? salesLine.CustomFields[8].Value : null;
						entity.CustomField10 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 9 ? salesLine.CustomFields[9].Value : null;
						entity.CustomField11 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 10 ? salesLine.CustomFields[10].Value : null;
						entity.CustomField12 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 11 ? salesLine.CustomFields[11].Value : null;
						entity.CustomField13 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 12 ? salesLine.CustomFields[12].Value : null;
						entity.CustomField14 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 13 ? salesLine.CustomFields[13].Value : null;
						entity.CustomField15 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 14 ? salesLine.CustomFields[14].Value : null;
						entity.CustomField16 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 15 ? salesLine.CustomFields[15].Value : null;
						entity.CustomField17 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 16 ? salesLine.CustomFields[16].Value : null;
						entity.CustomField18 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 17 ? salesLine.CustomFields[17].Value : null;
						entity.CustomField19 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 18 ? salesLine.CustomFields[18].Value : null;
						entity.CustomField20 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 19 ? salesLine.CustomFields[19].Value : null;
						entity.CustomField21 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 20 ? salesLine.CustomFields[20].Value : null;
						entity.CustomField22 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 21 ? salesLine.CustomFields[21].Value : null;
						entity.CustomField23 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 22 ? salesLine.CustomFields[22].Value : null;
						entity.CustomField24 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 23 ? salesLine.CustomFields[23].Value : null;
						entity.CustomField25 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 24 ? salesLine.CustomFields[24].Value : null;
						entity.CustomField26 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 25 ? salesLine.CustomFields[25].Value : null;
						entity.CustomField27 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 26 ? salesLine.CustomFields[26].Value : null;
						entity.CustomField28 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 27 ? salesLine.CustomFields[27].Value : null;
						entity.CustomField29 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 28 ? salesLine.CustomFields[28].Value : null;
						entity.CustomField30 = salesLine.CustomFields != null && salesLine.CustomFields.Count > 29 ? salesLine.CustomFields[29].Value : null;

						counter++;
						// The clone snapshots the line values. The same entity is overwritten by
						// the next sales or group line.
						entities.Add((EstimateEntity)entity.Clone());
					}
				);

				// Group lines reuse the same entity after the sales lines. Fields a group line
				// does not set (such as Rate, Class, ServiceDate, TaxCode, APAccount and the
				// custom fields) keep whatever the last sales line wrote.
				estimate.SalesGroupLines?.ForEach(
					salesGroupLine => {
						entity.ProductCode = salesGroupLine.Item?.FullName;
						entity.Quantity = salesGroupLine.Quantity;
						// Amount and GroupTotalAmount both take the group's TotalAmount.
						entity.Amount = salesGroupLine.TotalAmount;
						entity.Description = salesGroupLine.Description;
						entity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
						entity.GroupTotalAmount = salesGroupLine.TotalAmount;
						entity.IWSalessales = salesGroupLine.QuantityNeeded;
						entity.IsPrintItemsInGroup = salesGroupLine.IsPrintItemsInGroup;

						counter++;
						entities.Add((EstimateEntity)entity.Clone());
					}
				);

				// counter stays 0 only when both line lists are null or empty. The estimate is
				// then exported as one header row.
				if (counter == 0)
					entities.Add(entity);
			}

			return entities;
		}

		//Multiple split lines is concatenated into single line
		public static List<PRIVERIOEntity> GetInventoryAdjustments(List<QBEntity> list, ExportSettings settings) {
			// Rows for all inventory adjustments, one per adjustment line.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.InventoryAdjustment);
			Dictionary<string, Customer> customerMap = new Dictionary<string, Customer>();
			// Builds the customer account-number map only when the setting is on, using each
			// distinct customer ListID in the batch.
			if (settings.CustomerAccountNumber) {
				//map customers if lookup with account number
				List<InventoryAdjustment> adjustments = list.Cast<InventoryAdjustment>().ToList();
				List<string> customerIds = adjustments.Select(x => x.Customer?.ListID).Distinct().ToList();
				customerMap = CustomerMap(customerIds);
			}
			PopulateAllAccounts(settings);

			// The typed foreach casts each element to InventoryAdjustment.
			foreach (InventoryAdjustment adjustment in list) {
				var entity = new InventoryAdjustmentEntity {
					Id = adjustment.TxnID,
					Number = adjustment.RefNumber,
					Account = GetAccountNameAndNumber(adjustment.Account, settings.ShowAccountNumber),
					TxnDate = MapHelper.FormatDate(adjustment.TxnDate, settings.DateFormat),
					InventorySite = adjustment.InventorySite?.FullName,
					Customer = adjustment.Customer?.FullName,
				};

				// Same rule as for estimates: the account number replaces the name only when
				// ValidLookUp passes and the id is in the map.
				if (ValidLookUp(settings.CustomerAccountNumber, adjustment.Customer) && customerMap.ContainsKey(adjustment.Customer.ListID)) {
					entity.Customer = customerMap[adjustment.Customer.ListID].AccountNumber;
				}

				entity.Class = adjustment.Class?.FullName;
				entity.Memo = adjustment.Memo;
				entity.CreatedDate = MapHelper.FormatDateTime(adjustment.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(adjustment.TimeModified, settings.DateFormat);

				// Each line overwrites the five line fields on the shared entity before a clone is
				// added, so each row carries only its own line's values.
				adjustment.InventoryAdjustmentLine?.ForEach(
					inventoryAdjustmentLine => {
						entity.FromInventorySiteLocation = inventoryAdjustmentLine.InventorySiteLocation?.FullName;
						entity.Item = inventoryAdjustmentLine.Item?.FullName;
						entity.QuantityAdjustment = inventoryAdjustmentLine.QuantityAdjustment;
						entity.SerialNo = inventoryAdjustmentLine.SerialNo;
						entity.LotNo = inventoryAdjustmentLine.LotNo;

						entities.Add((InventoryAdjustmentEntity)entity.Clone());
					}
				);

				// "?.Count == 0" is true only for a non-null empty list. A null line list compares
				// null to 0, which is false, so an adjustment with a null list adds no row at all.
				if (adjustment.InventoryAdjustmentLine?.Count == 0) {
					entities.Add(entity);
				}
			}

			return entities;
		}

		//Multiple split lines is concatenated into single line
		public static List<PRIVERIOEntity> GetInventoryTransfers(List<QBEntity> list, ExportSettings settings) {
			// Rows for all inventory transfers, one per transfer line.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.TransferInventory);
			PopulateAllAccounts(settings);

			// Header fields hold both the source and destination site. Each line adds its own site
			// locations, item and quantity.
			foreach (InventoryTransfer transfer in list) {
				var entity = new InventoryTransferEntity {
					Id = transfer.TxnID,
					Number = transfer.RefNumber,
					TxnDate = MapHelper.FormatDate(transfer.TxnDate, settings.DateFormat),
					FromInventorySite = transfer.FromInventorySite?.FullName,
					ToInventorySite = transfer.ToInventorySite?.FullName,
					Memo = transfer.Memo,
					CreatedDate = MapHelper.FormatDateTime(transfer.TimeCreated, settings.DateFormat),
					ModifiedDate = MapHelper.FormatDateTime(transfer.TimeModified, settings.DateFormat)
				};

				// Every line writes the same six fields, so the row of one line never inherits
				// values from the line before it.
				transfer.InventoryTransferLine?.ForEach(
					inventoryTransferLine => {
						entity.FromInventorySiteLocation = inventoryTransferLine.FromInventorySiteLocation?.FullName;
						entity.ToInventorySiteLocation = inventoryTransferLine.ToInventorySiteLocation?.FullName;
						entity.Item = inventoryTransferLine.Item?.FullName;
						entity.Quantity = inventoryTransferLine.Quantity;
						entity.SerialNo = inventoryTransferLine.SerialNo;
						entity.LotNo = inventoryTransferLine.LotNo;

						entities.Add((InventoryTransferEntity)entity.Clone());
					}
				);

				// As with adjustments, the header-only row is added only when the line list exists
				// and is empty, not when it is null.
				if (transfer.InventoryTransferLine?.Count == 0) {
					entities.Add(entity);
				}
			}

			return entities;
		}

		//Multiple split lines is concatenated into separate line for each Account, Item, Item Group
		public static List<PRIVERIOEntity> GetItemReceipts(List<QBEntity> list, ExportSettings settings) {
			// Rows for all item receipts, one per expense account line, item line and item group
			// line.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.ItemReceipt);
			// The vendor account-number map is filled only when VendorAccountNumber is set.
			// Otherwise it stays empty.
			Dictionary<string, Vendor> vendorMap = new Dictionary<string, Vendor>();

			if (settings.VendorAccountNumber) {
				List<ItemReceipt> itemReceipts = list.Cast<ItemReceipt>().ToList();
				List<string> vendorIds = itemReceipts.Select(x => x.Vendor?.ListID).Distinct().ToList();
				vendorMap = VendorMap(vendorIds);
			}

			PopulateAllAccounts(settings);

			foreach (ItemReceipt itemReceipt in list) {
				var entity = new ItemReceiptEntity {
					Id = itemReceipt.TxnID,
					Number = itemReceipt.RefNumber,
					Vendor = itemReceipt.Vendor?.FullName,
				};

				// Substitutes the vendor's account number and sets Currency from the vendor
				// record. The assignment below replaces that Currency with the receipt's own
				// currency code.
				if (ValidLookUp(settings.VendorAccountNumber, itemReceipt.Vendor) && vendorMap.ContainsKey(itemReceipt.Vendor.ListID)) {
					entity.Vendor = vendorMap[itemReceipt.Vendor.ListID].AccountNumber;
					entity.Currency = GetCurrencyCode(vendorMap[itemReceipt.Vendor.ListID].Currency?.FullName);
				}

				entity.TxnDate = MapHelper.FormatDate(itemReceipt.TxnDate, settings.DateFormat);
				entity.APAccount = GetAccountNameAndNumber(itemReceipt.APAccount, settings.ShowAccountNumber);
				entity.LiabilityAccount = GetAccountNameAndNumber(itemReceipt.LiabilityAccount, settings.ShowAccountNumber);
				entity.TotalAmount = itemReceipt.TotalAmount;
				entity.Currency = GetCurrencyCode(itemReceipt.Currency?.FullName);
				entity.ExchangeRate = itemReceipt.ExchangeRate;
				entity.AmountInHomeCurrency = itemReceipt.AmountInHomeCurrency;
				entity.Memo = itemReceipt.Memo;
				entity.IsTaxIncluded = FormateTaxIncluded(itemReceipt.IsTaxIncluded);
				entity.VendorSalesTaxCode = itemReceipt.SalesTaxCode?.FullName;
				entity.CreatedDate = MapHelper.FormatDateTime(itemReceipt.TimeCreated, settings.DateFormat);
				entity.ModifiedDate = MapHelper.FormatDateTime(itemReceipt.TimeModified, settings.DateFormat);
				// Runs after all header fields are set and before any clone is made, so whatever
				// it changes on entity carries into every line row.
				FormateEntitiesForQBO(settings, entity, itemReceipt, null);

				// A null line list counts as 0, so the loops below skip it without null checks.
				int accountsCount = itemReceipt.ExpenseAccountLines?.Count ?? 0;
				int itemLinesCount = itemReceipt.ExpenseItemLines?.Count ?? 0;
				int itemGroupLinesCount = itemReceipt.ExpenseItemGroupLines?.Count ?? 0;

				// Adds a header-only row only when all three line lists are empty or null.
				// Example: 2 account lines, 3 item lines and 0 group lines give 5 rows and no
				// header row.
				if (accountsCount + itemLinesCount + itemGroupLinesCount == 0) {
					entities.Add(entity);
				}

				// Each row starts as a fresh clone of the header, so line fields set for one line
				// never appear on another row. Rows come out grouped by kind: all account lines,
				// then item lines, then group lines.
				for (int i = 0; i < accountsCount; i++) {
					var lineEntity = (ItemReceiptEntity)entity.Clone();
					var expenseAccountLine = itemReceipt.ExpenseAccountLines[i];

					lineEntity.Account = GetAccountNameAndNumber(expenseAccountLine.ExpenseAccount, settings.ShowAccountNumber);
					lineEntity.ExpAmount = expenseAccountLine.Amount;
					lineEntity.ExpMemo = expenseAccountLine.Memo;
					lineEntity.ExpCustomer = expenseAccountLine.Customer?.FullName;
					lineEntity.ExpBillableStatus = expenseAccountLine.BillableStatus;
					lineEntity.ExpSalesRep = expenseAccountLine.SalesRep?.FullName;
					lineEntity.ExpClass = expenseAccountLine.Class?.FullName;
					lineEntity.ExpSalesTaxCode = expenseAccountLine.SalesTaxCode?.FullName;

					// Receipt-level custom fields come first, then the line's own custom fields.
					// The combined list is matched against the ItemReceipt definitions fetched at
					// the start of the method.
					List<CustomField> customFieldList = new List<CustomField>();

					if (itemReceipt.CustomFields != null) {
						customFieldList.AddRange(itemReceipt.CustomFields);
					}

					if (expenseAccountLine.CustomFields != null) {
						customFieldList.AddRange(expenseAccountLine.CustomFields);
					}

					lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, customFieldList);

					entities.Add(lineEntity);
				}

				for (int i = 0; i < itemLinesCount; i++) {
					var lineEntity = (ItemReceiptEntity)entity.Clone();
					var expenseItemLine = itemReceipt.ExpenseItemLines[i];

					// Item-line values go into the Line-prefixed and item fields, not the
					// Exp-prefixed fields that account lines use. The two kinds of row therefore
					// fill different columns.
					lineEntity.Item = expenseItemLine.Item?.FullName;
					lineEntity.InventorySite = expenseItemLine.InventorySite?.FullName;
					lineEntity.InventorySiteLocation = expenseItemLine.InventorySiteLocation?.FullName;
					lineEntity.UnitOfMeasure = expenseItemLine.UnitOfMeasure;
					lineEntity.Description = expenseItemLine.Description;
					lineEntity.Rate = expenseItemLine.Rate;
					lineEntity.Quantity = expenseItemLine.Quantity;
					lineEntity.LineAmount = expenseItemLine.Amount;
					lineEntity.LineSalesTaxCode = expenseItemLine.SalesTaxCode?.FullName;
					lineEntity.LineClass = expenseItemLine.FieldClass?.FullName;
					lineEntity.LineCustomer = expenseItemLine.Customer?.FullName;
					lineEntity.LineBillableStatus = expenseItemLine.BillableStatus;
					lineEntity.LineSalesRep = expenseItemLine.SalesRep?.FullName;
					lineEntity.SerialNumber = expenseItemLine.SerialNo;
					lineEntity.LotNumber = expenseItemLine.LotNo;

					List<CustomField> customFieldList = new List<CustomField>();

					if (itemReceipt.CustomFields != null) {
						customFieldList.AddRange(itemReceipt.CustomFields);
					}

					if (expenseItemLine.CustomFields != null) {
						customFieldList.AddRange(expenseItemLine.CustomFields);
					}

					lineEntity.CustomFields = CFMapper.GetCustomFields(customFields, customFieldList);

					entities.Add(lineEntity);

				}

				// Group rows set only item, description, quantity, unit and amount. They get no
				// custom fields, and LineAmount takes the group's TotalAmount.
				for (int i = 0; i < itemGroupLinesCount; i++) {
					var salesGroupLine = itemReceipt.ExpenseItemGroupLines[i];
					var lineEntity = (ItemReceiptEntity)entity.Clone();
					lineEntity.Item = salesGroupLine.Item?.FullName;
					lineEntity.Description = salesGroupLine.Description;
					lineEntity.Quantity = salesGroupLine.Quantity;
					lineEntity.UnitOfMeasure = salesGroupLine.UnitOfMeasure;
					lineEntity.LineAmount = salesGroupLine.TotalAmount;

					entities.Add(lineEntity);
				}
			}

			return entities;
		}

		//Each credit and debit line is exported as a separate line
		public static List<PRIVERIOEntity> GetJournalEntrys(List<QBEntity> list, ExportSettings settings) {
			// Rows for all journal entries: one per credit line and one per debit line, credits
			// first.
			List<PRIVERIOEntity> entities = new List<PRIVERIOEntity>();
			List<CustomField> customFields = QBService.QBCompanyService.FetchCompanyCustomFieldsByObject(EntityType.JournalEntry);
			PopulateAllAccounts(settings);

			foreach (JournalEntry journalEntry in list) {
				// Header fields, including the currency and the adjustment flags, are copied onto
				// every line row of this entry.
				var entity = new JournalEntryEntity {
					Id = journalEntry.TxnID,
					Number = journalEntry.RefNumber,
					TxnDate = MapHelper.FormatDate(journalEntry.TxnDate, settings.DateFormat),
					IsAdjustment = journalEntry.IsAdjustment,
					IsHomeCurrencyAdjustment = journalEntry.IsHomeCurrencyAdjustment,
					IsAmountsEnteredInHomeCurrency = journalEntry.IsAmountsEnteredInHomeCurrency,
					Currency = GetCurrencyCode(journalEntry.Currency?.FullName),
					ExchangeRate = journalEntry.ExchangeRate,
					CreatedDate = MapHelper.FormatDateTime(journalEntry.TimeCreated, settings.DateFormat),
					ModifiedDate = MapHelper.FormatDateTime(journalEntry.TimeModified, settings.DateFormat),
				};

				// A null line list counts as 0.
				int creditLinesCount = journalEntry.CreditLines?.Count ?? 0;
				int debitLinesCount = journalEntry.DebitLines?.Count ?? 0;

				// The header-only row is added only when the entry has no credit and no debit
				// lines at all.
				if (creditLinesCount + debitLinesCount == 0) {
					entities.Add(entity);
				}

				// Credit rows are emitted before debit rows for each entry, whatever order the
				// lines had originally.
				for (int i = 0; i < creditLinesCount; i++) {
					var lineEntity = (JournalEntryEntity)entity.Clone();
					var journalLine = journalEntry.CreditLines[i];

					lineEntity.Account = GetAccountNameAndNumber(journalLine.Account, settings.ShowAccountNumber);
					// Amount on a credit row is the line amount with a "-" prefix added by string
					// concatenation. Credit keeps the unsigned value. Example: a credit of 250.00
					// gives Amount "-250.00" and Credit 250.00.
					lineEntity.Amount = "-" + journalLine.Amount;
					lineEntity.TaxItem = journalLine.ItemSalesTax?.FullName;
					lineEntity.BillableStatus = journalLine.BillableStatus;
					lineEntity.Credit = journalLine.Amount;
					lineEntity.Class = journalLine.Class?.FullName;
					lineEntity.Memo = journalLine.Memo;
					lineEntity.Entity = journalLine.Entity?.FullName;

					// A credit line whose account resolves to null or empty is skipped. If every
					// line is skipped, the entry yields no rows, because the header row depends
					// only on the line counts.
					if (!String.IsNullOrEmpty(lineEntity.Account)) {
						entities.Add(lineEntity);
					}
				}

				for (int i = 0; i < debitLinesCount; i++) {
					var lineEntity = (JournalEntryEntity)entity.Clone();
					var journalLine = journalEntry.DebitLines[i];

					lineEntity.Account = GetAccountNameAndNumber(journalLine.Account, settings.ShowAccountNumber);
					// Debit rows keep the amount unsigned in both Amount and Debit. Credit stays
					// unset on them.
					lineEntity.Amount = journalLine.Amount;
					lineEntity.BillableStatus = journalLine.BillableStatus;
					lineEntity.Class = journalLine.Class?.FullName;
					lineEntity.TaxItem = journalLine.ItemSalesTax?.FullName;
					lineEntity.Memo = journalLine.Memo;
					lineEntity.Debit = journalLine.Amount;
					lineEntity.Entity = journalLine.Entity?.FullName;

					// Debit lines follow the same rule: no row is added when the resolved account
					// name is null or empty.
					if (!String.IsNullOrEmpty(lineEntity.Account)) {
						entities.Add(lineEntity);
					}
				}
			}

			return entities;
		}
	}
}
