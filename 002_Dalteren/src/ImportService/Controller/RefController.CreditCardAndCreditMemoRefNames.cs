/*
 * Gathers the reference data needed to import credit card charges, credit card credits and credit
 * memos. Each method casts the incoming entities to its own type and builds two sets. One is a
 * dictionary, returned to the caller, of distinct field values keyed by EntityType. The other is a
 * list of EntityTypes that are passed whole to DataUtils.Populate before the method returns. The
 * job's ImportSetting lookup strategies decide which set a type goes to, and inventory sites also
 * depend on the qbXML version that QBSessionManager reports.
 */
using ImportService.Helper;
using QBService;
using QBXMLRP2Lib;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Windows.Controls;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Builds the name dictionary for credit card charges and populates the reference types
        /// that are looked up as a whole rather than by name.
        /// </summary>
        private static Dictionary<EntityType, List<string>> PopulateCcChargeRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refDict = new Dictionary<EntityType, List<string>>();

            // Cast throws if any element is not a CreditCardChargeEntity, so the caller must pass
            // a list holding only charges; a null list also throws here.
            List<CreditCardChargeEntity> ccChargeItems = priverioEntities.Cast<CreditCardChargeEntity>().ToList();

            List<EntityType> refTypes = new List<EntityType>();

            // Distinct keeps one null entry when several charges have no Number, so a null can
            // reach the returned lists.
            List<string> ccChargelist = ccChargeItems.Select((CreditCardChargeEntity item) => item.Number).Distinct().ToList();
            refDict.Add(EntityType.CreditCardCharge, ccChargelist);
            // Only the FULL_NAME and EXACT_NAME strategies collect customer names from the lines
            // and payees; any other strategy sends Customer to Populate instead.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customerRefNames = ccChargeItems.Select((CreditCardChargeEntity item) => item.LineCustomer).Distinct().ToList();
                customerRefNames.AddRange(ccChargeItems.Select((CreditCardChargeEntity item) => item.Payee).Distinct().ToList());
                refDict.Add(EntityType.Customer, customerRefNames);
            }
            else
            {
                refTypes.Add(EntityType.Customer);
            }

            // Vendors and employees never get a name list here; they are populated only when their
            // strategy is not NONE.
            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
            {
                refTypes.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
            {
                refTypes.Add(EntityType.Employee);
            }

            List<string> itemRefNames = ccChargeItems.Select((CreditCardChargeEntity item) => item.Item).Distinct().ToList();

            refDict.Add(EntityType.Item, itemRefNames);

            List<string> refNames = ccChargeItems.Select((CreditCardChargeEntity item) => item.CreditCardAccount).Distinct().ToList();
            // Credit card account names are stored under the Entity key, while the Account type
            // itself is always populated in full on the next line.
            refDict.Add(EntityType.Entity, refNames);
            refTypes.Add(EntityType.Account);
            refTypes.Add(EntityType.SalesRep);

            // For example, charges with items A (unit "ea") and B (no unit) give ["A"], so
            // UnitOfMeasureSet is populated; with no units, or with empty input, the list is empty
            // and the type is skipped. ToList never returns null, so the count test is what
            // matters.
            List<string> itemsWithUnits = ccChargeItems.Where((CreditCardChargeEntity item) => !string.IsNullOrEmpty(item.UnitOfMeasure)).Select((CreditCardChargeEntity item) => item.Item).Distinct().ToList();
            if (itemsWithUnits != null && itemsWithUnits.Count > 0)
            {
                refTypes.Add(EntityType.UnitOfMeasureSet);
            }

            List<string> currencyList = ccChargeItems.Select((CreditCardChargeEntity item) => item.Currency).Distinct().ToList();
            refDict.Add(EntityType.Currency, currencyList);

            List<string> classList = ccChargeItems.Select((CreditCardChargeEntity item) => item.LineClass).Distinct().ToList();
            classList.AddRange(ccChargeItems.Select((CreditCardChargeEntity item) => item.LineClass).Distinct().ToList());
            refDict.Add(EntityType.Class, classList);

            List<string> invSiteList = ccChargeItems.Select((CreditCardChargeEntity item) => item.InventorySite).Distinct().ToList();
            refDict.Add(EntityType.InventorySite, invSiteList);

            // A single charge with a null InventorySite still yields [null], Count 1, so the
            // version check runs whenever there is at least one charge.
            if (invSiteList?.Count > 0)
            {
                String maxVersion = QBSessionManager.MaxVersion;
                // ItemSites is requested only if the highest qbXML version from the session
                // supports querying it; otherwise inventory site names are still returned, but no
                // item-site data is loaded.
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(maxVersion)))
                {
                    refTypes.Add(EntityType.ItemSites);
                }
            }

            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = job.JobContext.RefThreadCount
            };
            // Every iteration takes the same lock, so the Populate calls run one at a time
            // whatever RefThreadCount allows. The method returns only after all of them finish.
            Parallel.ForEach(refTypes, parallelOptions, (refType) =>
            {
                lock (DataUtils.PopulateEntityLock)
                {
                    DataUtils.Populate(job, refType);
                }
            });

            // Each key is added once per call, so Dictionary.Add does not throw on a duplicate key
            // here.
            return refDict;

        }


        /// <summary>
        /// Mirrors the charge method for credit card credits, with the same cast requirement and
        /// lookup-strategy branches.
        /// </summary>
        private static Dictionary<EntityType, List<string>> PopulateCcCreditRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refDict = new Dictionary<EntityType, List<string>>();

            // Throws if any element is not a CreditCardCreditEntity.
            List<CreditCardCreditEntity> ccCreditItems = priverioEntities.Cast<CreditCardCreditEntity>().ToList();

            List<EntityType> refTypes = new List<EntityType>();

            List<string> ccCreditlist = ccCreditItems.Select((CreditCardCreditEntity item) => item.Number).Distinct().ToList();
            refDict.Add(EntityType.CreditCardCredit, ccCreditlist);
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                List<string> customerRefNames = ccCreditItems.Select((CreditCardCreditEntity item) => item.LineCustomer).Distinct().ToList();
                customerRefNames.AddRange(ccCreditItems.Select((CreditCardCreditEntity item) => item.Payee).Distinct().ToList());
                refDict.Add(EntityType.Customer, customerRefNames);
            }
            else
            {
                refTypes.Add(EntityType.Customer);
            }

            if (job.JobContext.ImportSetting.VendorLookUpStrategy != LookUpStrategy.NONE)
            {
                refTypes.Add(EntityType.Vendor);
            }

            if (job.JobContext.ImportSetting.EmployeeLookUpStrategy != LookUpStrategy.NONE)
            {
                refTypes.Add(EntityType.Employee);
            }

            List<string> itemRefNames = ccCreditItems.Select((CreditCardCreditEntity item) => item.Item).Distinct().ToList();

            refDict.Add(EntityType.Item, itemRefNames);

            List<string> refNames = ccCreditItems.Select((CreditCardCreditEntity item) => item.CreditCardAccount).Distinct().ToList();
            refDict.Add(EntityType.Entity, refNames);
            refTypes.Add(EntityType.Account);
            refTypes.Add(EntityType.SalesRep);
            // Unlike the charge method, UnitOfMeasureSet is always populated here, whether or not
            // any credit line carries a unit of measure.
            refTypes.Add(EntityType.UnitOfMeasureSet);

            List<string> currencyList = ccCreditItems.Select((CreditCardCreditEntity item) => item.Currency).Distinct().ToList();
            refDict.Add(EntityType.Currency, currencyList);

            List<string> classList = ccCreditItems.Select((CreditCardCreditEntity item) => item.LineClass).Distinct().ToList();
            classList.AddRange(ccCreditItems.Select((CreditCardCreditEntity item) => item.LineClass).Distinct().ToList());
            refDict.Add(EntityType.Class, classList);

            List<string> invSiteList = ccCreditItems.Select((CreditCardCreditEntity item) => item.InventorySite).Distinct().ToList();
            refDict.Add(EntityType.InventorySite, invSiteList);

            // As with charges, one credit with a null InventorySite makes the list [null], so the
            // ItemSites version check still runs.
            if (invSiteList?.Count > 0)
            {
                string maxVersion = QBSessionManager.MaxVersion;
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(maxVersion)))
                {
                    refTypes.Add(EntityType.ItemSites);
                }
            }

            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = job.JobContext.RefThreadCount
            };
            // Shares DataUtils.PopulateEntityLock with the other methods, so Populate calls from
            // all three are serialized against each other.
            Parallel.ForEach(refTypes, parallelOptions, (refType) =>
            {
                lock (DataUtils.PopulateEntityLock)
                {
                    DataUtils.Populate(job, refType);
                }
            });

            return refDict;
        }


        /// <summary>
        /// Builds the name dictionary for credit memos, which draw on more reference types than the
        /// credit card methods: messages, tax items, tax codes, ship methods, terms and templates.
        /// </summary>
        private static Dictionary<EntityType, List<string>> PopulateCreditMemoRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            Dictionary<EntityType, List<string>> refDict = new Dictionary<EntityType, List<string>>();

            // Throws if any element is not a CreditMemoEntity.
            List<CreditMemoEntity> creditMemoItems = priverioEntities.Cast<CreditMemoEntity>().ToList();

            List<EntityType> refTypes = new List<EntityType>();

            List<string> creditMemoList = creditMemoItems.Select((CreditMemoEntity item) => item.Number).Distinct().ToList();
            refDict.Add(EntityType.CreditMemo, creditMemoList);

            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                // Only the memo's Customer field is collected; there is no payee here, unlike the
                // credit card methods.
                List<string> customerRefNames = creditMemoItems.Select((CreditMemoEntity item) => item.Customer).Distinct().ToList();
                refDict.Add(EntityType.Customer, customerRefNames);
            }
            else
            {
                refTypes.Add(EntityType.Customer);
            }

            List<string> classList = BuilderUtils.AppendList(creditMemoItems.Select((CreditMemoEntity item) => item.Class).Distinct().ToList(), creditMemoItems.Select((CreditMemoEntity item) => item.Class).Distinct().ToList());
            refDict.Add(EntityType.Class, classList);
            // Accounts are always populated in full, since no account names are taken from credit
            // memos.
            refTypes.Add(EntityType.Account);
            List<string> customerMsgList = creditMemoItems.Select((CreditMemoEntity item) => item.CustomerMsg).Distinct().ToList();
            refDict.Add(EntityType.CustomerMsg, customerMsgList);

            // Items follow ItemLookUpStrategy: FULL_NAME or EXACT_NAME collects item names, and
            // any other strategy populates the whole Item type.
            if ((job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME))
            {
                List<string> itemRefNames = creditMemoItems.Select((CreditMemoEntity item) => item.Item).Distinct().ToList();
                refDict.Add(EntityType.Item, itemRefNames);
            }
            else
            {
                refTypes.Add(EntityType.Item);
            }

            // Price levels are loaded only when ApplyCustomerPriceLevel is true.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel == true)
            {
                refTypes.Add(EntityType.PriceLevel);
            }


            List<string> taxItemList = creditMemoItems.Select((CreditMemoEntity item) => item.ItemSalesTax).Distinct().ToList();
            refDict.Add(EntityType.ItemSalesTax, taxItemList);
            refTypes.Add(EntityType.SalesRep);
            // Only FULL_NAME collects tax code names. EXACT_NAME sends SalesTaxCode to Populate,
            // unlike the customer and item checks, which accept either strategy.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                List<string> taxCodeList = creditMemoItems.Select((CreditMemoEntity item) => item.SalesTaxCode).Distinct().ToList();
                refDict.Add(EntityType.SalesTaxCode, taxCodeList);
            }
            else
            {
                refTypes.Add(EntityType.SalesTaxCode);
            }

            List<string> shipMethodList = creditMemoItems.Select((CreditMemoEntity item) => item.ShipMethod).Distinct().ToList();
            refDict.Add(EntityType.ShipMethod, shipMethodList);
            // Templates and sales reps are always populated for credit memos.
            refTypes.Add(EntityType.Template);

            // Same rule as for charges: a memo line with an empty or null UnitOfMeasure does not
            // count, so UnitOfMeasureSet is added only when at least one line names a unit.
            List<string> itemsWithUnits = creditMemoItems.Where((CreditMemoEntity item) => !string.IsNullOrEmpty(item.UnitOfMeasure)).Select((CreditMemoEntity item) => item.Item).Distinct().ToList();
            if (itemsWithUnits != null && itemsWithUnits.Count > 0)
            {
                refTypes.Add(EntityType.UnitOfMeasureSet);
            }

            List<string> termNameList = creditMemoItems.Select((CreditMemoEntity item) => item.Terms).Distinct().ToList();
            refDict.Add(EntityType.Terms, termNameList);


            List<string> invSiteList = creditMemoItems.Select((CreditMemoEntity item) => item.InventorySite).Distinct().ToList();
            refDict.Add(EntityType.InventorySite, invSiteList);

            // ItemSites needs both at least one memo (even one with a null site) and a qbXML
            // version that supports the ItemSites query.
            if (invSiteList?.Count > 0)
            {
                String maxVersion = QBSessionManager.MaxVersion;
                if (QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(maxVersion)))
                {
                    refTypes.Add(EntityType.ItemSites);
                }
            }

            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = job.JobContext.RefThreadCount
            };
            // Runs the collected types through Populate one at a time under the shared lock before
            // the names are returned.
            Parallel.ForEach(refTypes, parallelOptions, (refType) =>
            {
                lock (DataUtils.PopulateEntityLock)
                {
                    DataUtils.Populate(job, refType);
                }
            });

            return refDict;
        }



    }
}
