/*
 * Migrates item receipts by rewriting them as bills. AdjustEntities builds one new BillEntity per
 * ItemReceiptEntity, in the same order, copying header, expense-line and item-line fields.
 * WriteIntoFile then exports those bills with BillEntity columns into batch files still named
 * after the ItemReceipt type. Unlike the item processors, the query filter is bounded by the
 * export's start and end dates.
 */
using ExportService.Filters;
using ExportService.Manager;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using DalteRen.ExternalStore.Executor;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.MigrationProcessor
{
    public class OnlineItemReceiptMigrationProcessor : OnlineMigrationProcessor
    {
        public OnlineItemReceiptMigrationProcessor(ExportDetails exportDetails) : base(exportDetails)
        {
            m_entityType = EntityType.ItemReceipt;
        }

        /// <summary>
        /// There is no null check here: a null list makes Cast throw ArgumentNullException, and a
        /// non-receipt entry throws InvalidCastException.
        /// </summary>
        protected override List<PRIVERIOEntity> AdjustEntities(List<PRIVERIOEntity> entities)
        {
            List<BillEntity> billEntities = new List<BillEntity>();
            entities.Cast<ItemReceiptEntity>().ToList().ForEach(entity =>
            {
				// Only the 22 properties assigned below carry over. Anything else on the receipt
				// is dropped, and the bill's remaining properties keep their defaults.
				BillEntity billEntity = new BillEntity();
				billEntity.Number = entity.Number;
				billEntity.Vendor = entity.Vendor;
				billEntity.Currency = entity.Currency;
				billEntity.TxnDate = entity.TxnDate;
				billEntity.APAccount = entity.APAccount;
				billEntity.Memo = entity.Memo;
				billEntity.ExchangeRate = entity.ExchangeRate;
				billEntity.Account = entity.Account;
				billEntity.ExpAmount = entity.ExpAmount;
				billEntity.ExpMemo = entity.ExpMemo;
				billEntity.ExpCustomer = entity.ExpCustomer;
				billEntity.ExpBillableStatus = entity.ExpBillableStatus;
				billEntity.ExpClass = entity.ExpClass;
				billEntity.Item = entity.Item;
				billEntity.InventorySite = entity.InventorySite;
				billEntity.Quantity = entity.Quantity;
				billEntity.Rate = entity.Rate;
				billEntity.LineAmount = entity.LineAmount;
				billEntity.Description = entity.Description;
				billEntity.LineCustomer = entity.LineCustomer;
				billEntity.LineBillableStatus = entity.LineBillableStatus;
				billEntity.LineClass = entity.LineClass;

		        billEntities.Add(billEntity);
            });
            return billEntities.Cast<PRIVERIOEntity>().ToList();
        }

        protected override QBQueryFilter GetQueryFilter()
        {
            return ESConstants.GetQBQueryFilter(m_entityType, m_exportDetails.StartDate, m_exportDetails.EndDate, "Active", new System.Collections.ObjectModel.ObservableCollection<FilterEntity>());
        }

        protected override bool WriteIntoFile(List<PRIVERIOEntity> entities)
        {
            MappingConfig mappingConfig = GetMappingConfig();
            int fileCount = 0;
            Split(entities).ForEach(entitiesPerFile =>
            {
                // The generic argument is BillEntity to match what AdjustEntities returns, since
                // receipts no longer reach this point.
                FileExporter.ExportToCSVFile<BillEntity>(entitiesPerFile, mappingConfig, Path.Combine(m_exportDetails.MigrationFolder, string.Format("Exported_{0}_{1}.csv", m_entityType, fileCount++)), true);
            });
            return true;
        }
    }
}
