/*
 * Answers whether a given qbXML version supports query, add, modify or delete requests for an
 * entity type. A static table holds four minimum versions for each EntityType. Each check looks up
 * the entity's entry and compares the caller's version against one threshold with >=.
 * GetMaxVersion turns a version string into the double these checks take, falling back to 13.0
 * when the text does not parse. A threshold of 100.0 marks an operation as unavailable, so any
 * version below 100 reports false for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Each instance is one row of minimum versions. The static methods are the entry points, and
    /// they read only the private table.
    /// </summary>
    public class QbXmlSupport
    {
        /// <summary>
        /// Constructor arguments are in the order query, add, mod, delete. For example, Invoice
        /// (1.0, 1.0, 2.1, 1.1) at version 2.0 allows query, add and delete but not mod, since 2.0
        /// &lt; 2.1. Every EntityType that is passed to a check needs an entry here.
        /// </summary>
        private static readonly Dictionary<EntityType, QbXmlSupport> QbXmlEntitySupportMap = new Dictionary<EntityType, QbXmlSupport>
        {
            {EntityType.Account, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.Bill, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.BillPaymentCheck, new QbXmlSupport(2.0, 2.0, 6.0, 1.1)},
            {EntityType.BillPaymentCreditCard, new QbXmlSupport(2.0, 2.0, 100.0, 1.1)},
            {EntityType.Charge, new QbXmlSupport(2.0, 2.0, 3.0, 1.1)},
            {EntityType.Check, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.Class, new QbXmlSupport(1.0, 1.0, 8.0, 1.1)},
            {EntityType.CreditCardCharge, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.CreditCardCredit, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.CreditMemo, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.Currency, new QbXmlSupport(8.0, 8.0, 8.0, 1.1)},
            {EntityType.Customer, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.CustomerMsg, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.CustomerType, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.CustomField, new QbXmlSupport(100.0, 2.0, 2.0, 2.0)},
            {EntityType.DateDrivenTerms, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.Deposit, new QbXmlSupport(2.0, 2.0, 7.0, 1.1)},
            {EntityType.Employee, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.Estimate, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.InventoryAdjustment, new QbXmlSupport(2.0, 2.0, 9.0, 1.1)},
            {EntityType.InventorySite, new QbXmlSupport(10.0, 10.0, 10.0, 1.1)},
            {EntityType.Invoice, new QbXmlSupport(1.0, 1.0, 2.1, 1.1)},
            {EntityType.Item, new QbXmlSupport(1.0, 100.0, 100.0, 100.0)}, /* No support for Add or Mod*/
            {EntityType.ItemDiscount, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.ItemFixedAsset, new QbXmlSupport(3.0, 3.0, 3.0, 1.1)},
            {EntityType.ItemGroup, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.ItemInventory, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.ItemInventoryAssembly, new QbXmlSupport(2.0, 2.0, 3.0, 1.1)},
            {EntityType.ItemNonInventory, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.ItemPayment, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.ItemReceipt, new QbXmlSupport(3.0, 4.0, 4.0, 1.1)},
            {EntityType.ItemSalesTax, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.ItemSalesTaxGroup, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.ItemService, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.ItemSites, new QbXmlSupport(10.0, 100.0, 100.0, 100.0)}, /* No support for Add or Mod*/
            {EntityType.JobType, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.JournalEntry, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.OtherName, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.PaymentMethod, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.PayrollItemWage, new QbXmlSupport(1.0, 2.0, 100.0, 1.1)},
            {EntityType.PriceLevel, new QbXmlSupport(4.0, 4.0, 4.0, 1.1)},
            {EntityType.PurchaseOrder, new QbXmlSupport(1.0, 1.0, 2.1, 1.1)},
            {EntityType.ReceivePayment, new QbXmlSupport(1.1, 1.1, 6.0, 1.1)},
            {EntityType.SalesOrder, new QbXmlSupport(2.1, 2.1, 3.0, 1.1)},
            {EntityType.SalesReceipt, new QbXmlSupport(1.0, 1.0, 5.0, 1.1)},
            {EntityType.SalesRep, new QbXmlSupport(1.0, 1.0, 3.0, 1.1)},
            {EntityType.SalesTaxCode, new QbXmlSupport(1.0, 1.0, 8.0, 1.1)},
            {EntityType.ShipMethod, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.StandardTerms, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)},
            {EntityType.Template, new QbXmlSupport(3.0, 100.0, 100.0, 100.0)}, /* No support for Add or Mod*/
            {EntityType.Terms, new QbXmlSupport(1.0, 100.0, 100.0, 100.0)}, /* No support for Add or Mod*/
            {EntityType.TimeTracking, new QbXmlSupport(1.0, 1.0, 6.0, 1.1)},
            {EntityType.Transfer, new QbXmlSupport(12.0, 12.0, 12.0, 100.0)}, /* No support for Delete*/
            {EntityType.TransferInventory, new QbXmlSupport(10.0, 10.0, 10.0, 1.1)},
            {EntityType.Vehicle, new QbXmlSupport(6.0, 6.0, 6.0, 1.1)},
            {EntityType.VehicleMileage, new QbXmlSupport(6.0, 6.0, 100.0, 1.1)},
            {EntityType.Vendor, new QbXmlSupport(1.0, 1.0, 1.0, 1.1)},
            {EntityType.VendorCredit, new QbXmlSupport(1.0, 1.0, 8.0, 1.1)},
            {EntityType.VendorType, new QbXmlSupport(1.0, 1.0, 100.0, 1.1)}
        };

        /// <summary>
        /// Parameters map one-to-one onto the four properties in the same order. They use the same
        /// numbering as the versions callers pass in.
        /// </summary>
        public QbXmlSupport(double queryVersion, double addVersion, double modVersion,double deleteVersion)
        {
            QueryVersion = queryVersion;
            AddVersion = addVersion;
            ModVersion = modVersion;
            DeleteVersion = deleteVersion;
        }

        public double QueryVersion { get; set; }

        public double AddVersion { get; set; }

        public double ModVersion { get; set; }

        public double DeleteVersion { get; set; }

        /// <summary>
        ///     Given an entity name and version, returns true if the entity query is supported in that version.
        /// </summary>
        /// <param name="entity">The entity we're querying</param>
        /// <param name="currentQbxmlVersion">The qbxml version to test</param>
        /// <returns>True if support, false if not</returns>
        public static bool IsQuerySupported(EntityType entity, double currentQbxmlVersion)
        {
            // The dictionary indexer throws KeyNotFoundException for an entity with no entry; the
            // method does not return false in that case.
            var qbXmlSupport = QbXmlEntitySupportMap[entity];
            // The comparison is inclusive: a version equal to the threshold counts as supported.
            return currentQbxmlVersion >= qbXmlSupport.QueryVersion;
        }

        /// <summary>
        ///     Sets the max version. Currently, we're assuming 13.0 is max, but we could get this from the server later and make
        ///     sure we support.
        /// </summary>
        /// <param name="currentQbxmlVersion">The current qbxml version string.</param>
        /// <returns></returns>
        public static double GetMaxVersion(string currentQbxmlVersion)
        {
            // TryParse always writes its out argument, setting it to 0 on failure, so this initial
            // value is lost. The fallback below is what actually yields 13.0.
            var maxVersion = 13.0;
            // A null argument throws NullReferenceException here, before any parsing.
            currentQbxmlVersion = currentQbxmlVersion.Trim();
            // Parsing uses the invariant culture, so the decimal separator is always a dot.
            // On success the parsed value is returned as is, even when it is above 13.0.
            if (!double.TryParse(currentQbxmlVersion, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out maxVersion))
                maxVersion = 13.0;
            // Examples: " 12.0 " gives 12.0, while "abc" or an empty string gives 13.0.
            return maxVersion;
        }

        /// <summary>
        /// Same lookup as the query check, against AddVersion. Item, ItemSites, Template and Terms
        /// have 100.0 here, so they report false below 100.
        /// </summary>
        public static bool IsAddSupported(EntityType entity, double currentQbxmlVersion)
        {
            var qbXmlSupport = QbXmlEntitySupportMap[entity];
            return currentQbxmlVersion >= qbXmlSupport.AddVersion;
        }

        /// <summary>
        /// Checks against ModVersion. For example, SalesOrder needs 3.0, so version 2.1 reports
        /// false and 3.0 reports true.
        /// </summary>
        public static bool IsModSupported(EntityType entity, double currentQbxmlVersion)
        {
            var qbXmlSupport = QbXmlEntitySupportMap[entity];
            return currentQbxmlVersion >= qbXmlSupport.ModVersion;
        }

        /// <summary>
        /// Checks against DeleteVersion. Most entries use 1.1 and CustomField uses 2.0. Item,
        /// ItemSites, Template, Terms and Transfer use 100.0, so they report false below 100.
        /// </summary>
        public static bool IsDeleteSupported(EntityType entity, double currentQbxmlVersion)
        {
            var qbXmlSupport = QbXmlEntitySupportMap[entity];
            return currentQbxmlVersion >= qbXmlSupport.DeleteVersion;
        }
    }
}
