/*
 * Maps each lookup entity type to the field keys requested for it. For a batch of invoices, it
 * also gathers the distinct reference names that the invoices point at. PopulateInvoiceRefNames
 * sorts the referenced entity types into two groups: types resolved by name, whose distinct names
 * go into the returned dictionary, and types loaded in full through PaginateAndFetchAll, which
 * runs on up to RefThreadCount parallel workers. Which group a type joins depends on the job's
 * lookup strategies for customers, items and tax codes, on the price-level setting, and on what
 * the invoices contain. The method returns only after every full load has finished.
 */
using System.Collections.Generic;
using System.Linq;
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using System.Threading.Tasks;
using QBService;
using System.Threading;
using ImportService.Helper;

namespace ImportService.Controller
{
    public partial class RefController
    {
        /// <summary>
        /// Builds a new list of field keys on each call, so a caller may change the list it gets
        /// without affecting later calls. Types without a case here, such as Invoice or Item, get
        /// null back. The job is read only for UnitOfMeasureSet.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static List<string> EntityElements(EntityType entityType, ImportJob job)
        {
            // Stays null when entityType matches none of the cases below, because the switch has
            // no default branch.
            List<string> elements = null;

            switch (entityType)
            {
                // NAME and ACTIVESTATUS lead every list except ItemSites and SalesRep, which pair
                // NAME with their own keys and request no active status.
                case EntityType.Account:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.DESCRIPTION,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTNUMBER,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EDITSEQUENCENUMBER
                    };
                    break;
                case EntityType.Class:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE
                    };
                    break;
                case EntityType.Currency:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ISCUSTOMCURRENCY,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EXCHANGERATE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ASOFDATE
                    };
                    break;
                case EntityType.Customer:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EXTENSION,
                        Dalteren.PRIVERIO.PRIVERIOKeys.POSTINGCODE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.GLOBALECODE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.COMPANYNAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.CUSTOMERSINCE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTNUMBER,
                        Dalteren.PRIVERIO.PRIVERIOKeys.SHIPADDRESS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EMAIL
                    };
                    break;
                case EntityType.CustomerMsg:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.Entity:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE
                    };
                    break;
                case EntityType.Employee:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.POSTINGCODE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EMAIL,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTNUMBER
                    };
                    break;

                case EntityType.InventorySite:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                    };
                    break;

                case EntityType.ItemSalesTax:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.TAXRATE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.TAXVENDOR
                    };
                    break;
                case EntityType.ItemSites:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.SITEBINSALEDATA
                    };
                    break;
                case EntityType.JobType:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE
                    };
                    break;
                case EntityType.OtherName:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.PayrollItemWage:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.PaymentMethod:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.PriceLevel:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.PRICELEVELTYPE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.PRICELEVELFIX,
                        Dalteren.PRIVERIO.PRIVERIOKeys.PRICELEVELPER
                    };
                    break;
                case EntityType.SalesRep:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.SALESREPENTITYREF,
                        Dalteren.PRIVERIO.PRIVERIOKeys.SALESREPINITIAL
                    };
                    break;
                case EntityType.SalesTaxCode:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.ShipMethod:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.Terms:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.Template:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.UnitOfMeasureSet:
                    // With SkipUoMForTransactions off, ISBASEUMUSED and ISUOMSUSED are requested
                    // as well; with it on, only name and status are. Only this case dereferences
                    // job.JobContext, so job must be non-null here, while every other case ignores
                    // job.
                    if (!job.JobContext.ImportSetting.SkipUoMForTransactions)
                    {
                        elements = new List<string>()
                        {
                         Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                         Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                         Dalteren.PRIVERIO.PRIVERIOKeys.ISBASEUMUSED,
                         Dalteren.PRIVERIO.PRIVERIOKeys.ISUOMSUSED
                        };
                    }
                    else
                    {
                        elements = new List<string>()
                        {
                         Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                         Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                        };
                    }
                    break;

                case EntityType.Vehicle:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS
                    };
                    break;
                case EntityType.Vendor:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EXTENSION,
                        Dalteren.PRIVERIO.PRIVERIOKeys.POSTINGCODE,
                        Dalteren.PRIVERIO.PRIVERIOKeys.VENDORTYPEREF,
                        Dalteren.PRIVERIO.PRIVERIOKeys.COMPANYNAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.TAXIDENT,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTNUMBER,
                        Dalteren.PRIVERIO.PRIVERIOKeys.EMAIL
                    };
                    break;
                case EntityType.VendorType:
                    elements = new List<string>()
                    {
                        Dalteren.PRIVERIO.PRIVERIOKeys.NAME,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACTIVESTATUS,
                        Dalteren.PRIVERIO.PRIVERIOKeys.ACCOUNTTYPE
                    };
                    break;
            }

            // Either the list built by the matched case or null.
            return elements;
        }

        /// <summary>
        /// Reads each referenced field of the invoice batch once and returns, for each type
        /// resolved by name, the distinct values found. Types loaded in full are fetched before the
        /// method returns and never appear as keys. Each Add below uses a different key, so none of
        /// them hits an existing key and throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Dictionary<EntityType, List<string>> PopulateInvoiceRefNames(ImportJob job, List<PRIVERIOEntity> priverioEntities)
        {
            var invoiceDictionary = new Dictionary<EntityType, List<string>>();

            // Cast throws InvalidCastException if any element is not an InvoiceEntity, so the
            // batch must hold invoices only; a null priverioEntities throws ArgumentNullException
            // here.
            List<InvoiceEntity> invoiceEntities = priverioEntities.Cast<InvoiceEntity>().ToList();

            // Collects the entity types to load in full instead of looking up by name. It is read
            // only after every field has been checked, by the parallel loop at the end.
            List<EntityType> entitiesAddList = new List<EntityType>();

            // Distinct removes repeated numbers, so each invoice number is looked up once. A null
            // number stays in the list as a single entry.
            var invoiceRefList = invoiceEntities.Select(item => item.Number).Distinct().ToList();

            // Invoice numbers are recorded whatever the import settings are.
            invoiceDictionary.Add(EntityType.Invoice, invoiceRefList);

            // Customers are matched by name only under FULL_NAME or EXACT_NAME, and any other
            // strategy loads all customers instead. Example: invoices naming customers A, A and B
            // under FULL_NAME give the list [A, B] under the Customer key.
            if (job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.FULL_NAME ||
                   job.JobContext.ImportSetting.CustomerLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var customerRefList = invoiceEntities.Select(item => item.Customer).Distinct().ToList();

                invoiceDictionary.Add(EntityType.Customer, customerRefList);
            }
            else
            {
                entitiesAddList.Add(EntityType.Customer);
            }

            // Class references come from two fields, Class and ClassName, and each field's values
            // are made distinct separately. BuilderUtils.AppendList then joins both lists into the
            // single Class entry.
            var classRef1List = invoiceEntities.Select(item => item.Class).Distinct().ToList();
            var classRef2List = invoiceEntities.Select(item => item.ClassName).Distinct().ToList();
            invoiceDictionary.Add(EntityType.Class, BuilderUtils.AppendList(classRef1List, classRef2List));

            //no look up
            entitiesAddList.Add(EntityType.Account);

            // Customer messages, like classes, ship methods, terms and inventory sites, are
            // resolved by name under every setting.
            var customerMsgRefList = invoiceEntities.Select(item => item.CustomerMsg).Distinct().ToList();
            invoiceDictionary.Add(EntityType.CustomerMsg, customerMsgRefList);

            // Items follow the same rule as customers: name lists under FULL_NAME or EXACT_NAME,
            // otherwise a full load of items.
            if (job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.FULL_NAME || job.JobContext.ImportSetting.ItemLookUpStrategy == LookUpStrategy.EXACT_NAME)
            {
                var itemRefList = invoiceEntities.Select(item => item.Item).Distinct().ToList();
                invoiceDictionary.Add(EntityType.Item, itemRefList);
            }
            else
            {
                entitiesAddList.Add(EntityType.Item);
            }

            // Price levels are never resolved by name here; when ApplyCustomerPriceLevel is set,
            // all of them are loaded.
            if (job.JobContext.ImportSetting.ApplyCustomerPriceLevel)
            {
                entitiesAddList.Add(EntityType.PriceLevel);
            }

            // The ItemSalesTax entry is filled from each invoice's SalesTaxCode field, while the
            // SalesTaxCode entry further down is filled from the ItemSalesTax field.
            var itemSalesTaxList = invoiceEntities.Select(item => item.SalesTaxCode).Distinct().ToList();

            invoiceDictionary.Add(EntityType.ItemSalesTax, itemSalesTaxList);

            var salesRepList = invoiceEntities.Select(item => item.SalesRep).Distinct().ToList();

            // Select followed by Distinct yields one element per distinct value, null included, so
            // this list is never null and holds at least one entry whenever the batch is
            // non-empty. Example: two invoices with no sales rep give [null], Count 1, and all
            // sales reps are still loaded. Only an empty batch skips SalesRep.
            if (salesRepList != null && salesRepList.Count > 0)
            {
                entitiesAddList.Add(EntityType.SalesRep);
            }

            // Tax codes are resolved by name only under FULL_NAME. EXACT_NAME, which selects name
            // lookup for customers and items, leads to a full load of tax codes here.
            if (job.JobContext.ImportSetting.TaxCodeLookUpStrategy == LookUpStrategy.FULL_NAME)
            {
                var salesTaxCodeRefList = invoiceEntities.Select(item => item.ItemSalesTax).Distinct().ToList();
                invoiceDictionary.Add(EntityType.SalesTaxCode, salesTaxCodeRefList);
            }
            else
            {
                entitiesAddList.Add(EntityType.SalesTaxCode);
            }

            var shipMethodRefList = invoiceEntities.Select(item => item.ShippingMethod).Distinct().ToList();
            invoiceDictionary.Add(EntityType.ShipMethod, shipMethodRefList);

            //no look up
            entitiesAddList.Add(EntityType.Template);

            // Null and empty units are dropped before Distinct, so unit-of-measure sets are loaded
            // only when at least one invoice names a unit.
            var unitOfMeasureSetList = invoiceEntities.Where(item => !string.IsNullOrEmpty(item.UnitOfMeasure)).Select(item => item.UnitOfMeasure).Distinct().ToList();

            if (unitOfMeasureSetList != null && unitOfMeasureSetList.Count > 0)
            {
                entitiesAddList.Add(EntityType.UnitOfMeasureSet);
            }

            var termsList = invoiceEntities.Select(item => item.Terms).Distinct().ToList();
            invoiceDictionary.Add(EntityType.Terms, termsList);

            var inventorySiteList = invoiceEntities.Select(item => item.InventorySite).Distinct().ToList();
            invoiceDictionary.Add(EntityType.InventorySite, inventorySiteList);

            // Only the count of this list is read. Because it is built from the same InventorySite
            // values, it passes the count check for any non-empty batch, and the decision then
            // rests on whether QbXmlSupport reports ItemSites queries as supported for the version
            // derived from QBSessionManager.MaxVersion.
            var itemSitesList = invoiceEntities.Select(item => item.InventorySite).Distinct().ToList();

            if (itemSitesList != null && itemSitesList.Count > 0 &&
                QbXmlSupport.IsQuerySupported(EntityType.ItemSites, QbXmlSupport.GetMaxVersion(QBSessionManager.MaxVersion)))
            {
                entitiesAddList.Add(EntityType.ItemSites);
            }

            // RefThreadCount caps how many entity types load at once. ParallelOptions treats -1 as
            // no limit and throws ArgumentOutOfRangeException for 0 or any value below -1.
            var threadCount = job.JobContext.RefThreadCount;
            // Parallel.ForEach blocks until every listed type has been fetched. An exception from
            // any PaginateAndFetchAll call ends the loop with an AggregateException, so no
            // dictionary is returned in that case.
            Parallel.ForEach(entitiesAddList, new ParallelOptions { MaxDegreeOfParallelism = threadCount }, entityType =>
            {
                // Pool threads are reused, so a thread keeps the first name it was given here, and
                // that name may refer to a different entity type than the one it is now fetching.
                if (Thread.CurrentThread.Name == null)
                    Thread.CurrentThread.Name = "Add Ref" + "_" + entityType;
                // Each worker appends the result of AddRef to the same job.ModifiedPRIVERIOFiles list,
                // so the order of entries across entity types depends on the order in which the
                // workers finish.
                PaginateAndFetchAll(job, entityType);
            });

            // With an empty batch, every name list is empty, but the Invoice, Class, CustomerMsg,
            // ItemSalesTax, ShipMethod, Terms and InventorySite keys are still present. Customer,
            // Item and SalesTaxCode are also present when their settings select name lookup.
            return invoiceDictionary;
        }
    }
}
