/*
 * Routes an import job to the XML builder for its entity type and supplies the shared helpers for
 * appending child elements to a builder's output. GetTransformer hands back a Transformer delegate
 * over the chosen BuildXML without running it, while GetXML runs that builder at once on the given
 * document and entity and returns its element; entity types without a case fall back to the
 * invoice builder in both. The protected Append helpers each gate on IsQualified, which needs the
 * job's region to be listed, the session's maximum version to reach the field's version, and a
 * non-empty value, so a field failing any check is silently left out. Three static tag-name sets
 * mark fields where the literal text null stands for clearing the value rather than being sent as
 * text. Each helper appends straight to the caller's parent element, so the order of calls sets
 * the order of child elements.
 */
using ImportService;
using ImportService.Helper;
using ImportService.Transformer.List;
using ImportService.Transformer.Transaction;
using QBService;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Xml;

namespace ImportService.Transformer
{
    /// <summary>
    /// Holds no instance state: every member is static, and the tag-name sets are shared by all
    /// callers.
    /// </summary>
    public class XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(XMLTransformer));

        //Pick the transformer that builds the XML for the job's entity type
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Transformer GetTransformer(ImportJob job) {
            // Maps each entity type to a new Transformer delegate over that type's BuildXML
            // without calling it, so the caller decides when and on what to build. A type without
            // a case here falls to the default branch and receives the invoice builder, so a new
            // entity type needs a case in this switch and in GetXML or it is built as an invoice.
            Transformer transFormer;
            switch (job.JobContext.Entity) {
                case EntityType.Invoice:
                    transFormer = new Transformer(InvoiceTransformer.BuildXML);
                    break;
                case EntityType.CustomField:
                    transFormer = new Transformer(CustomFieldTransformer.BuildXML);
                    break;
                case EntityType.Bill:
                    transFormer = new Transformer(BillTransformer.BuildXML);
                    break;
                case EntityType.SalesReceipt:
                    transFormer = new Transformer(SalesReceiptTransformer.BuildXML);
                    break;
                case EntityType.ReceivePayment:
                    transFormer = new Transformer(ReceivePaymentTransformer.BuildXML);
                    break;
                case EntityType.Deposit:
                    transFormer = new Transformer(DepositTransformer.BuildXML);
                    break;
                case EntityType.JournalEntry:
                    transFormer = new Transformer(JournalEntryTransformer.BuildXML);
                    break;
                case EntityType.Check:
                    transFormer = new Transformer(CheckTransformer.BuildXML);
                    break;
                case EntityType.Charge:
                    transFormer = new Transformer(StatementChargeTransformer.BuildXML);
                    break;
                case EntityType.BillPayment:
                    transFormer = new Transformer(BillPaymentTransformer.BuildXML);
                    break;
                case EntityType.CreditCardCharge:
                    transFormer = new Transformer(CreditCardChargeTransformer.BuildXML);
                    break;
                case EntityType.CreditCardCredit:
                    transFormer = new Transformer(CreditCardCreditTransformer.BuildXML);
                    break;
                case EntityType.CreditMemo:
                    transFormer = new Transformer(CreditMemoTransformer.BuildXML);
                    break;
                case EntityType.Estimate:
                    transFormer = new Transformer(EstimateTransformer.BuildXML);
                    break;
                case EntityType.PurchaseOrder:
                    transFormer = new Transformer(PurchaseOrderTransformer.BuildXML);
                    break;
                case EntityType.SalesOrder:
                    transFormer = new Transformer(SalesOrderTransformer.BuildXML);
                    break;
                case EntityType.VendorCredit:
                    transFormer = new Transformer(VendorCreditTransformer.BuildXML);
                    break;
                case EntityType.TimeTracking:
                    transFormer = new Transformer(TimeTrackingTransformer.BuildXML);
                    break;
                case EntityType.BankStatement:
                    transFormer = new Transformer(BankStatementTransformer.BuildXML);
                    break;
                case EntityType.CreditCardStatement:
                    transFormer = new Transformer(CreditCardStatementTransformer.BuildXML);
                    break;
                case EntityType.InventoryAdjustment:
                    transFormer = new Transformer(InventoryAdjustmentTransformer.BuildXML);
                    break;
                case EntityType.TransferInventory:
                    transFormer = new Transformer(InventoryTransferTransformer.BuildXML);
                    break;
                case EntityType.ItemReceipt:
                    transFormer = new Transformer(ItemReceiptTransformer.BuildXML);
                    break;
                case EntityType.Transfer:
                    transFormer = new Transformer(TransferTransformer.BuildXML);
                    break;
                case EntityType.VehicleMileage:
                    transFormer = new Transformer(VehicleMilegeTransformer.BuildXML);
                    break;
                case EntityType.BuildAssembly:
                    transFormer = new Transformer(BuildAssemblyTransformer.BuildXML);
                    break;
                case EntityType.Customer:
                    transFormer = new Transformer(CustomerTransformer.BuildXML);
                    break;
                case EntityType.Item:
                    transFormer = new Transformer(ItemTransformer.BuildXML);
                    break;
                case EntityType.ItemGroup:
                    transFormer = new Transformer(ItemGroupTransformer.BuildXML);
                    break;
                case EntityType.Class:
                    transFormer = new Transformer(QBClassTransformer.BuildXML);
                    break;
                case EntityType.Account:
                    transFormer = new Transformer(AccountTransformer.BuildXML);
                    break;
                case EntityType.Employee:
                    transFormer = new Transformer(EmployeeTransformer.BuildXML);
                    break;
                case EntityType.Vendor:
                    transFormer = new Transformer(VendorTransformer.BuildXML);
                    break;
                case EntityType.ItemInventoryAssembly:
                    transFormer = new Transformer(ItemAssemblyTransformer.BuildXML);
                    break;
                case EntityType.ItemDiscount:
                    transFormer = new Transformer(ItemDiscountTransformer.BuildXML);
                    break;
                case EntityType.ItemFixedAsset:
                    transFormer = new Transformer(ItemFixedAssetTransformer.BuildXML);
                    break;
                case EntityType.ItemSalesTax:
                    transFormer = new Transformer(ItemSalesTaxTransformer.BuildXML);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    transFormer = new Transformer(ItemSalesTaxGroupTransformer.BuildXML);
                    break;
                case EntityType.OtherName:
                    transFormer = new Transformer(OtherNameTransformer.BuildXML);
                    break;
                case EntityType.ItemPayment:
                    transFormer = new Transformer(ItemPaymentTransformer.BuildXML);
                    break;
                case EntityType.PriceLevel:
                    transFormer = new Transformer(PriceLevelTransformer.BuildXML);
                    break;
                case EntityType.InventorySite:
                    transFormer = new Transformer(InventorySiteTransformer.BuildXML);
                    break;
                default:
                    transFormer = new Transformer(InvoiceTransformer.BuildXML);
                    break;
            }
            return transFormer;
        }

        /// <summary>
        /// Builds now instead of returning a delegate: the matching BuildXML gets the job, the
        /// target document and the entity, and whatever it returns is passed back unchanged. The
        /// cases follow GetTransformer, with JournalEntry and TrialBalance sharing one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement GetXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity) {
            XmlElement qbElement = null;
            switch (job.JobContext.Entity) {
                case EntityType.Invoice:
                    qbElement = InvoiceTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CustomField:
                    qbElement = CustomFieldTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Bill:
                    qbElement = BillTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.SalesReceipt:
                    qbElement = SalesReceiptTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ReceivePayment:
                    qbElement = ReceivePaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Deposit:
                    qbElement = DepositTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.JournalEntry:
                // TrialBalance has no builder of its own and is written through the journal entry
                // builder.
                case EntityType.TrialBalance:
                    qbElement = JournalEntryTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Check:
                    qbElement = CheckTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Charge:
                    qbElement = StatementChargeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BillPayment:
                    qbElement = BillPaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardCharge:
                    qbElement = CreditCardChargeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardCredit:
                    qbElement = CreditCardCreditTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditMemo:
                    qbElement = CreditMemoTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Estimate:
                    qbElement = EstimateTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.PurchaseOrder:
                    qbElement = PurchaseOrderTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.SalesOrder:
                    qbElement = SalesOrderTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.VendorCredit:
                    qbElement = VendorCreditTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.TimeTracking:
                    qbElement = TimeTrackingTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BankStatement:
                    qbElement = BankStatementTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardStatement:
                    qbElement = CreditCardStatementTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.InventoryAdjustment:
                    qbElement = InventoryAdjustmentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.TransferInventory:
                    qbElement = InventoryTransferTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemReceipt:
                    qbElement = ItemReceiptTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Transfer:
                    qbElement = TransferTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.VehicleMileage:
                    qbElement = VehicleMilegeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BuildAssembly:
                    qbElement = BuildAssemblyTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Customer:
                    qbElement = CustomerTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Item:
                    qbElement = ItemTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemGroup:
                    qbElement = ItemGroupTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Class:
                    qbElement = QBClassTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Account:
                    qbElement = AccountTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Employee:
                    qbElement = EmployeeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Vendor:
                    qbElement = VendorTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemInventoryAssembly:
                    qbElement = ItemAssemblyTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemDiscount:
                    qbElement = ItemDiscountTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemFixedAsset:
                    qbElement = ItemFixedAssetTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemSalesTax:
                    qbElement = ItemSalesTaxTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    qbElement = ItemSalesTaxGroupTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.OtherName:
                    qbElement = OtherNameTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemPayment:
                    qbElement = ItemPaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.PriceLevel:
                    qbElement = PriceLevelTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.InventorySite:
                    qbElement = InventorySiteTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                // Unmatched entity types are built as invoices here too, so a missing case
                // produces invoice XML rather than an error.
                default:
                    qbElement = InvoiceTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
            }
            return qbElement;
        }

        /// <summary>
        /// Returns the custom field builder whatever the job's entity type is, as a fresh delegate
        /// on each call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Transformer GetCustomFieldTransformer() {
            return new Transformer(CustomFieldTransformer.BuildXML);
        }

        /// <summary>
        /// Appends a refName element holding a ListID child only when the reference has a ListID
        /// that passes IsQualified; a null refEntity, a null or empty ListID, a region outside the
        /// list or a version above the session maximum all leave parent unchanged. No FullName
        /// fallback is tried here, unlike AppendNameRef.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendRef(XmlDocument xmlDoc, XmlElement parent, string refName, FieldRefEntity refEntity, int version, ImportJob job, string region) {
            string listId = refEntity?.ListID;
            if (listId != null && IsQualified(listId, version, job, region)) {
                // For tags in s_refFieldsToEmpty, a ListID spelled null in any case and with
                // surrounding spaces, e.g. PayeeEntityRef with " NULL ", is passed on as a null
                // ListID instead of the literal text; other tags send the text as given.
                if (s_refFieldsToEmpty.Contains(refName) && listId.Trim().ToLower() == "null") {
                    listId = null;
                }
                parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "ListID", listId));
            }
        }

        /// <summary>
        /// Prefers the ListID and tries FullName only when that fails, so at most one child is
        /// written. Example: ListID "" and FullName "Parts:Bolt" give a refName element with a
        /// FullName child of Parts:Bolt. There is no null-keyword handling in this method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendNameRef(XmlDocument xmlDoc, XmlElement parent, string refName, FieldRefEntity refEntity, int version, ImportJob job, string region) {
            string id = refEntity?.ListID;
            if (id != null && IsQualified(id, version, job, region)) {
                parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "ListID", id));
            } else {
                string name = refEntity?.FullName;
                if (name != null && IsQualified(name, version, job, region)) {
                    parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "FullName", name));
                }
            }
        }
        //handle string
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendString(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int maxLength, int version, ImportJob job, string region) {
            // Writes a text element after GetAlphaString cuts it to maxLength, e.g. "Senior" with
            // maxLength 3 becomes "Sen". A null or empty value, or a failed region or version
            // check, adds nothing.
            if (IsQualified(value, version, job, region)) {
                // Only tags in s_stringFieldsToEmpty turn the literal null (any case, spaces
                // trimmed) into an empty string, so a Suffix of "Null" is written as an empty
                // element; Trim is safe here because IsQualified has already rejected null.
                if (s_stringFieldsToEmpty.Contains(tagName) && value.Trim().ToLower() == "null") {
                    value = string.Empty;
                }
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, GetAlphaString(value, maxLength)));
            }
        }
        //handle string
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendStringWoCheck(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region) {
            // Same gate as AppendString but writes the value untouched: no length cut, no
            // null-keyword handling and no CDATA check, so the caller must pass text that already
            // fits the tag.
            if (IsQualified(value, version, job, region)) {
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
            }
        }
        //handle date
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendDate(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region) {
            // Trims the input and converts it with the job's configured DateFormat through
            // BuilderUtils.ParseDate; the element is appended only if that yields a non-empty
            // string, so a date the parser returns empty for is dropped rather than sent.
            // job.JobContext.ImportSetting is read only after the value has qualified.
            if (IsQualified(value, version, job, region)) {
                string xmlFormatDate = BuilderUtils.ParseDate(value.Trim(), job.JobContext.ImportSetting.DateFormat);
                if (!string.IsNullOrEmpty(xmlFormatDate)) {
                    parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, xmlFormatDate));
                }
            }
        }
        //handle number 
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendNumber(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region) {
            // Passes the text through without parsing or formatting it; only tags in
            // s_numberFieldsToEmpty (CreditLimit, Balance) turn a literal null, any case and
            // trimmed, into a null element value, while other tags send that text as given.
            if (IsQualified(value, version, job, region)) {
                if (s_numberFieldsToEmpty.Contains(tagName) && value.Trim().ToLower() == "null") {
                    value = null;
                }
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
            }
        }
        //handle amount
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendAmount(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region) {
            // Normalises to two decimal places: the input is parsed with the invariant culture, so
            // a '.' separator is expected, and "1234.5" is written as 1234.50 and "7" as 7.00.
            // string.Format is called without a culture, so the written separator comes from the
            // current culture. Text that is not a number makes double.Parse throw, and nothing is
            // appended.
            if (IsQualified(value, version, job, region)) {
                value = string.Format("{0:0.00}", double.Parse(value, CultureInfo.InvariantCulture));
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
            }
        }
        //handle version and region
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool IsQualified(string value, float version, ImportJob job, string region) {
            // All three tests must hold. Region is the word ALL or a comma list matched exactly
            // against the job's region with no trimming: for "US,CA" a job in CA passes, while
            // "US, CA" would need the job region " CA". Version compares the field's minimum with
            // QBSessionManager.MaxVersion parsed as an invariant float on each call, so a 13.0
            // field passes when MaxVersion is "13.0" or higher and is dropped at "12.0".
            bool isRegionFits = region == "ALL" || Array.IndexOf(region.Split(','), job.JobContext.Region) >= 0;
            bool isVersionSupported = float.Parse(QBSessionManager.MaxVersion, CultureInfo.InvariantCulture) >= version;
            return isRegionFits && isVersionSupported && !string.IsNullOrEmpty(value);
        }
        //handle version and region for reference
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool IsQualifiedRef(object reference, float version, ImportJob job, string region) {
            // Same region and version rules as IsQualified, but the value test is only that the
            // reference object is not null, so an object whose fields are all empty still
            // qualifies.
            bool isRegionFits = region == "ALL" || Array.IndexOf(region.Split(','), job.JobContext.Region) >= 0;
            bool isVersionSupported = float.Parse(QBSessionManager.MaxVersion, CultureInfo.InvariantCulture) >= version;
            return isRegionFits && isVersionSupported && reference != null;
        }
        /// <summary>
        /// AppendString calls this only after qualification, so value is non-null there; a null
        /// passed directly would throw on Equals. Only the exact, case-sensitive text CDATA is
        /// blanked, so "cdata" or " CDATA" pass through. Longer values keep their first maxLength
        /// characters, e.g. "Consulting" with maxLength 5 gives "Consu"; shorter ones are returned
        /// as is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetAlphaString(string value, int maxLength) {
            if (value.Equals("CDATA")) {
                return ""; // prevent the value equal to 'CDATA'. It will make error while the value equal this KeyWord.
            }
            value = (value.Length > maxLength) ? value.Substring(0, maxLength) : value;
            return value;
        }
        /// <summary>
        /// Same steps as GetAlphaString: the CDATA check, then a cut to maxLength; characters are
        /// counted but not filtered, so punctuation and spaces are kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetAlphaNumericString(string value, int maxLength) {
            if (value.Equals("CDATA")) {
                return ""; // prevent the value equal to 'CDATA'. It will make error while the value equal this KeyWord.
            }
            value = (value.Length > maxLength) ? value.Substring(0, maxLength) : value;
            return value;
        }
        /// <summary>
        /// Only blanks the exact text CDATA; the value is not checked for being numeric, nor
        /// trimmed or shortened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetNumericString(string value) {
            if (value.Equals("CDATA")) {
                return ""; // prevent the value equal to 'CDATA'. It will make error while the value equal this KeyWord.
            }
            return value;
        }

        /// <summary>
        /// Tag names, matched ordinally and case-sensitively, for which AppendString sends a
        /// literal null as an empty string; adding a tag changes what every builder sends for it.
        /// </summary>
        private static HashSet<string> s_stringFieldsToEmpty = new HashSet<string> {
            "Suffix"
        };

        /// <summary>
        /// Tag names for which AppendNumber turns a literal null into a null element value instead
        /// of sending the word.
        /// </summary>
        private static HashSet<string> s_numberFieldsToEmpty = new HashSet<string> {
            "CreditLimit",
            "Balance"
        };

        /// <summary>
        /// Tag names for which AppendRef turns a literal null ListID into a null ListID;
        /// AppendNameRef does not consult this set.
        /// </summary>
        private static HashSet<string> s_refFieldsToEmpty = new HashSet<string> {
            "PayeeEntityRef"
        };
    }
}
