/*
 * Gathers, for one batch of parsed import records of a single kind, the reference names those
 * records point to, grouped by entity type, and returns them to the caller. Each method casts the
 * batch to its record type, takes the distinct values of each reference column and stores them
 * under that type's key. Where the job's lookup strategy is not name based, or a type is needed in
 * full, it calls PaginateAndFetchAll for that type instead, either inline or through a
 * Parallel.ForEach bounded by the job's RefThreadCount. Every such fetch has finished before the
 * method returns, and the dictionary holds only the name-based requests.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using NLog;
using Telerik.Documents.SpreadsheetStreaming;
using LogManager = log4net.LogManager;

namespace ImportService.Controller
{
public partial class RefController
	{
		/// <summary>
		/// Collects receipt numbers, currencies and, depending on strategy, vendor, customer and
		/// item names. Types not looked up by name are fetched in full alongside Account, SalesRep
		/// and UnitOfMeasureSet. For example, Numbers R1, R1, R2 give ItemReceipt → [R1, R2].
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateItemReceiptRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			// Cast throws InvalidCastException if any element is not an ItemReceiptEntity, so the
			// batch must hold only receipts.
			var receipts = priverioEntities.Cast<ItemReceiptEntity>().ToList();

			List<EntityType> toFetchRefEntityTypes = new List<EntityType>();
			var receiptRefs = receipts.Select(x => x.Number).Distinct().ToList();
			// Receipt numbers go under the ItemReceipt key; account names need no key, because
			// Account is preloaded in full below.
			referenceNamesByType.Add(EntityType.ItemReceipt, receiptRefs);

			// Vendor names are collected only under FULL_NAME; unlike customer and item,
			// EXACT_NAME sends Vendor to the full fetch.
			if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME)
			{
				var venNames = receipts.Select(x => x.Vendor).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Vendor, venNames);
			}
			else
			{
				toFetchRefEntityTypes.Add(EntityType.Vendor);
			}
			// Do customer
			if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
			{
				var cusNames = receipts.Select(x => x.LineCustomer).Distinct().ToList();
				// Line and expense customers share one Customer list, and each half is made
				// distinct separately, so a name found in both columns appears twice.
				cusNames.AddRange(receipts.Select(x => x.ExpCustomer).Distinct().ToList());
				referenceNamesByType.Add(EntityType.Customer, cusNames);
			}
			else
			{
				toFetchRefEntityTypes.Add(EntityType.Customer);
			}

			toFetchRefEntityTypes.Add(EntityType.Account);
			
			// SalesRep and UnitOfMeasureSet are fetched in full whatever the settings, so no names
			// are collected for them.
			toFetchRefEntityTypes.Add(EntityType.SalesRep);
			toFetchRefEntityTypes.Add(EntityType.UnitOfMeasureSet);
			if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
			{
				var items = receipts.Select(x => x.Item).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Item, items);
			}
			else
			{
				toFetchRefEntityTypes.Add(EntityType.Item);
			}
			var currencyRefs = receipts.Select(x => x.Currency).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Currency, currencyRefs);

			//parallel fetch
			int threadCount = job.JobContext.RefThreadCount;
			// ParallelOptions rejects 0 with ArgumentOutOfRangeException and treats -1 as no
			// limit, so RefThreadCount must be positive or -1.
			ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = threadCount };
			// Parallel.ForEach blocks until every listed type is fetched; an exception from any
			// PaginateAndFetchAll surfaces here as an AggregateException, and nothing is returned.
			Parallel.ForEach(toFetchRefEntityTypes, options, it =>
			{
				PaginateAndFetchAll(job, it);
			});
		    // An empty batch still returns every key with an empty list and still runs all the
		    // full fetches.
		    return referenceNamesByType;
		}

		/// <summary>
		/// Transfers collect from-account names and class names and fetch every account; no lookup
		/// strategy is consulted.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateTransferRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var transfers = priverioEntities.Cast<TransferEntity>().ToList();
			
			var accounts = transfers.Select(x => x.TransferFromAccount).Distinct().ToList();
			// The from-account names go under the Transfer key, not under Account.
			referenceNamesByType.Add(EntityType.Transfer, accounts);

			// all account
			PaginateAndFetchAll(job, EntityType.Account);

			// cache class to hide api call time
			var clsRefs = transfers.Select(x => x.Class).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Class, clsRefs);
			
			return referenceNamesByType;
		}

		/// <summary>
		/// Vehicle mileage records contribute vehicle and class names and, depending on strategy,
		/// customer and item names; only Customer and Item can reach the parallel fetch.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateVMRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var vehicleMileages = priverioEntities.Cast<VehicleMilegeEntity>().ToList();

			List<EntityType> toFetchRefEntityTypes = new List<EntityType>();
			var vmNames = vehicleMileages.Select(x => x.Vehicle).Distinct().ToList();
			referenceNamesByType.Add(EntityType.VehicleMileage, vmNames);
			// The same distinct vehicle names are stored twice, under VehicleMileage and under
			// Vehicle.
			var vehicleRefs = vehicleMileages.Select(x => x.Vehicle).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Vehicle, vehicleRefs);
			if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
			{
				var cusNames = vehicleMileages.Select(x => x.Customer).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Customer, cusNames);
			}
			else
			{
				toFetchRefEntityTypes.Add(EntityType.Customer);
			}
			if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
			{
				var items = vehicleMileages.Select(x => x.Item).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Item, items);
			}
			else
			{
				toFetchRefEntityTypes.Add(EntityType.Item);
			}
			var classNames = vehicleMileages.Select(x => x.Class).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Class, classNames);

			//parallel fetch
			int threadCount = job.JobContext.RefThreadCount;
			ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = threadCount };
			// If both customer and item are looked up by name, the list is empty and ForEach
			// returns without fetching anything.
			Parallel.ForEach(toFetchRefEntityTypes, options, it =>
			{
				PaginateAndFetchAll(job, it);
			});
			return referenceNamesByType;
		}

		/// <summary>
		/// Customer batches collect names for most reference types. Customer (under a non-name
		/// strategy), SalesRep and SalesTaxCode (unless TaxCodeLookUpStrategy is FULL_NAME) are
		/// fetched in full, one after another on the calling thread rather than in parallel.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateCustomerRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var customers = priverioEntities.Cast<CustomerEntity>().ToList();

			// do customer
			if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
			{
				// Under a name strategy, the batch's own FullName values become the Customer
				// lookup keys.
				var customerRefs = customers.Select(x => x.FullName).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Customer, customerRefs);
			}
			else
			{
				PaginateAndFetchAll(job, EntityType.Customer);
			}
			
			// cache class to hide api call time
			var clsRefs = customers.Select(x => x.Class).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Class, clsRefs);

			// salse tax code
			var salesTaxItemCode = customers.Select(x => x.ItemSalesTax).Distinct().ToList();
			// ItemSalesTax names are collected whatever TaxCodeLookUpStrategy says; only
			// SalesTaxCode depends on that setting.
			referenceNamesByType.Add(EntityType.ItemSalesTax, salesTaxItemCode);

			// salse rep
			PaginateAndFetchAll(job, EntityType.SalesRep);

			// sales tax code 
			if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
			{
				var salesTaxCode = customers.Select(x => x.SalesTax).Distinct().ToList();
				referenceNamesByType.Add(EntityType.SalesTaxCode, salesTaxCode);
			}
			else
			{
				PaginateAndFetchAll(job, EntityType.SalesTaxCode);
			}

			// payment method
			var paymentMethods = customers.Select(x => x.PaymentMethod).Distinct().ToList();
			referenceNamesByType.Add(EntityType.PaymentMethod, paymentMethods);

			// job type
			var jobType = customers.Select(x => x.JobType).Distinct().ToList();
			referenceNamesByType.Add(EntityType.JobType, jobType);

			// terms
			var terms = customers.Select(x => x.Terms).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Terms, terms);

			// currency
			var currencies = customers.Select(x => x.Currency).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Currency, currencies);
			return referenceNamesByType;
		}


		/// <summary>
		/// Item batches collect class names, plus vendor and tax code names under FULL_NAME.
		/// Account and UnitOfMeasureSet are fetched in full, joined by Vendor and SalesTaxCode when
		/// their strategies are not FULL_NAME, so the parallel list holds two to four types.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateItemRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var items = priverioEntities.Cast<ItemEntity>().ToList();

			// cache per page class names
			var clsRefs = items.Select(x => x.Class).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Class, clsRefs);

			List<EntityType> toFetchRefEntityTypes = new List<EntityType>();
			if (job.JobContext.ImportSetting.VendorLookUpStrategy == LookUpStrategy.FULL_NAME) {
				// The preferred vendor column supplies the vendor names.
				var vendorNames = items.Select(x => x.PrefVendor).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Vendor, vendorNames);
			} else {
				toFetchRefEntityTypes.Add(EntityType.Vendor);
			}
			toFetchRefEntityTypes.Add(EntityType.Account);

			toFetchRefEntityTypes.Add(EntityType.UnitOfMeasureSet);

			// do tax code name
			if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
			{
				var taxCodeNames = items.Select(x => x.SalesTax).Distinct().ToList();
				referenceNamesByType.Add(EntityType.SalesTaxCode, taxCodeNames);
			} else {
				toFetchRefEntityTypes.Add(EntityType.SalesTaxCode);
			}

			//parallel fetch
			int threadCount = job.JobContext.RefThreadCount;
			ParallelOptions options = new ParallelOptions { MaxDegreeOfParallelism = threadCount };
			// Runs with the same thread bound as the other methods, and blocks until every listed
			// type has been fetched.
			Parallel.ForEach(toFetchRefEntityTypes, options, it =>
			{
				PaginateAndFetchAll(job, it);
			});

			return referenceNamesByType;
		}

		/// <summary>
		/// Class batches need no reference data: the returned dictionary is empty and nothing is
		/// fetched.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateClassRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var customers = priverioEntities.Cast<ClassEntity>().ToList();
					
			return referenceNamesByType;
		}

		/// <summary>
		/// Under EXACT_NAME, account batches are matched by number, not name. Any other
		/// AccountLookUpStartegy value fetches every account instead. Currency names are collected
		/// in both cases.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateAccountRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var accounts = priverioEntities.Cast<AccountEntity>().ToList();

			// do account
			if (job.JobContext.ImportSetting.AccountLookUpStartegy == LookUpStrategy.EXACT_NAME)
			{
				// The Number column, not a name, fills the Account list.
				var accountRefs = accounts.Select(x => x.Number).Distinct().ToList();
				referenceNamesByType.Add(EntityType.Account, accountRefs);
			}
			else
			{
				PaginateAndFetchAll(job, EntityType.Account);
			}
			// currency
			var currencies = accounts.Select(x => x.Currency).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Currency, currencies);

			return referenceNamesByType;
		}

		/// <summary>
		/// Employee batches request no names; every employee is fetched and an empty dictionary is
		/// returned.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateEmployeeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var employees = priverioEntities.Cast<EmployeeEntity>().ToList();

			// all employee
			PaginateAndFetchAll(job, EntityType.Employee);

			return referenceNamesByType;
		}

		/// <summary>
		/// Vendor batches only collect class, vendor type, terms and currency names, and trigger no
		/// fetch whatever the lookup settings.
		/// </summary>
		private static Dictionary<EntityType, List<string>> PopulateVendorRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
		{
			Dictionary<EntityType, List<string>> referenceNamesByType = new Dictionary<EntityType, List<string>>();
			var vendors = priverioEntities.Cast<VendorEntity>().ToList();

			// cache class to hide api call time
			var clsRefs = vendors.Select(x => x.Class).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Class, clsRefs);

			// vendor type
			var vendorTypes = vendors.Select(x => x.VendorType).Distinct().ToList();
			referenceNamesByType.Add(EntityType.VendorType, vendorTypes);

			// terms
			var terms = vendors.Select(x => x.Terms).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Terms, terms);

			// currency
			var currencies = vendors.Select(x => x.Currency).Distinct().ToList();
			referenceNamesByType.Add(EntityType.Currency, currencies);
			// The result always holds exactly these four keys; an empty batch yields four empty
			// lists.
			return referenceNamesByType;
		}
	}
}
