/*
 * Turns one import record into the XML element for its entity type, and provides the field helpers
 * that the entity builders share. GetTransformer and GetXML both switch on the job's entity type.
 * GetTransformer returns a Transformer delegate bound to a builder's BuildXML so the build can run
 * later, while GetXML calls BuildXML at once and returns its element. Each protected Append helper
 * adds at most one child to a parent element, and first asks IsQualified whether the job's region,
 * the session's MaxVersion and the value allow the field. Three static sets name the tags where
 * the literal "none" clears the value instead of being written. QBSessionManager.MaxVersion is
 * read on every check, so it must hold a number before any helper runs.
 */
using System;
using System.Collections.Generic;
using ImportService.Helper;
using Dalteren.PRIVERIO;
using Dalteren.Common;
using System.Xml;
using System.Runtime.CompilerServices;
using QBService;
using System.Globalization;

namespace ImportService.Transformer
{
    /// <summary>
    /// Holds the entity dispatch and the field helpers. The helpers are protected, so only this
    /// class and types derived from it can call them. No per-job state is kept here; all input
    /// arrives through the parameters.
    /// </summary>
    public class XMLTransformer
    {
        /// <summary>
        /// One logger, obtained once for the type and shared by every call.
        /// </summary>
        private static JobLogger LOG = JobLogger.getLogger(typeof(XMLTransformer));

        /// <summary>
        /// Tags whose value "none" becomes an empty string in AppendString. The value check ignores
        /// case and outer spaces, so a Memo of " None " is written as an empty string.
        /// </summary>
        private static HashSet<string> s_stringFieldsToEmpty = new HashSet<string> { "Memo" };
        /// <summary>
        /// Tags whose value "none" becomes null in AppendNumber. The tag name must match exactly,
        /// while the value match ignores case and outer spaces.
        /// </summary>
        private static HashSet<string> s_numberFieldsToEmpty = new HashSet<string> { "RatePercent", "SalesTaxRate" };
        // The region arguments that the transformers pass by name: every region.
        protected const string VALUE_CANNOT_NULL = "ALL", VALUE_CANNOT_NULL_WO_ERROR = "ALL", ERROR_MSG_FORMAT = "ALL", ERROR_MSG_FORMAT_BASE = "ALL", REQUIRED_WHEN_EXIST = "ALL";
        /// <summary>
        /// Reference tags whose ListID "none" becomes null, checked in AppendRef only;
        /// AppendNameRef does not consult this set.
        /// </summary>
        private static HashSet<string> s_refFieldsToEmpty = new HashSet<string> { "ClassRef"};

        /// <summary>
        /// Picks the builder for the job's entity type and wraps its BuildXML in a new Transformer
        /// delegate without calling it, so the caller decides when and how often the build runs.
        /// NoInlining keeps the JIT from inlining this method, so it stays its own frame in stack
        /// traces, as every method in this class does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining )]
        public static Transformer GetTransformer(ImportJob job)
        {
            Transformer transformer;
            // A null job or JobContext throws here, before any builder is chosen.
            switch (job.JobContext.Entity)
            {
                case EntityType.Invoice:
                    transformer = new Transformer(Transaction.InvoiceTransformer.BuildXML);
                    break;
                case EntityType.CustomField:
                    transformer = new Transformer(List.CustomFieldTransformer.BuildXML);
                    break;
                case EntityType.Bill:
                    transformer = new Transformer(Transaction.BillTransformer.BuildXML);
                    break;
                case EntityType.SalesReceipt:
                    transformer = new Transformer(Transaction.SalesReceiptTransformer.BuildXML);
                    break;
                case EntityType.ReceivePayment:
                    transformer = new Transformer(Transaction.ReceivePaymentTransformer.BuildXML);
                    break;
                case EntityType.Deposit:
                    transformer = new Transformer(Transaction.DepositTransformer.BuildXML);
                    break;
                case EntityType.JournalEntry:
                    transformer = new Transformer(Transaction.JournalEntryTransformer.BuildXML);
                    break;
                case EntityType.Check:
                    transformer = new Transformer(Transaction.CheckTransformer.BuildXML);
                    break;
                case EntityType.Charge:
                    transformer = new Transformer(Transaction.StatementChargeTransformer.BuildXML);
                    break;
                case EntityType.BillPayment:
                    transformer = new Transformer(Transaction.BillPaymentTransformer.BuildXML);
                    break;
                case EntityType.CreditCardCharge:
                    transformer = new Transformer(Transaction.CreditCardChargeTransformer.BuildXML);
                    break;
                case EntityType.CreditCardCredit:
                    transformer = new Transformer(Transaction.CreditCardCreditTransformer.BuildXML);
                    break;
                case EntityType.CreditMemo:
                    transformer = new Transformer(Transaction.CreditMemoTransformer.BuildXML);
                    break;
                case EntityType.Estimate:
                    transformer = new Transformer(Transaction.EstimateTransformer.BuildXML);
                    break;
                case EntityType.PurchaseOrder:
                    transformer = new Transformer(Transaction.PurchaseOrderTransformer.BuildXML);
                    break;
                case EntityType.SalesOrder:
                    transformer = new Transformer(Transaction.SalesOrderTransformer.BuildXML);
                    break;
                case EntityType.VendorCredit:
                    transformer = new Transformer(Transaction.VendorCreditTransformer.BuildXML);
                    break;
                case EntityType.TimeTracking:
                    transformer = new Transformer(Transaction.TimeTrackingTransformer.BuildXML);
                    break;
                case EntityType.BankStatement:
                    transformer = new Transformer(Transaction.BankStatementTransformer.BuildXML);
                    break;
                case EntityType.CreditCardStatement:
                    transformer = new Transformer(Transaction.CreditCardStatementTransformer.BuildXML);
                    break;
                case EntityType.InventoryAdjustment:
                    transformer = new Transformer(Transaction.InventoryAdjustmentTransformer.BuildXML);
                    break;
                case EntityType.TransferInventory:
                    transformer = new Transformer(Transaction.InventoryTransferTransformer.BuildXML);
                    break;
                case EntityType.ItemReceipt:
                    transformer = new Transformer(Transaction.ItemReceiptTransformer.BuildXML);
                    break;
                case EntityType.Transfer:
                    transformer = new Transformer(Transaction.TransferTransformer.BuildXML);
                    break;
                case EntityType.VehicleMileage:
                    transformer = new Transformer(Transaction.VehicleMilegeTransformer.BuildXML);
                    break;
                case EntityType.BuildAssembly:
                    transformer = new Transformer(Transaction.BuildAssemblyTransformer.BuildXML);
                    break;
                case EntityType.Customer:
                    transformer = new Transformer(List.CustomerTransformer.BuildXML);
                    break;
                case EntityType.Item:
                    transformer = new Transformer(List.ItemTransformer.BuildXML);
                    break;
                case EntityType.ItemGroup:
                    transformer = new Transformer(List.ItemGroupTransformer.BuildXML);
                    break;
                case EntityType.Class:
                    transformer = new Transformer(List.QBClassTransformer.BuildXML);
                    break;
                case EntityType.Account:
                    transformer = new Transformer(List.AccountTransformer.BuildXML);
                    break;
                case EntityType.Employee:
                    transformer = new Transformer(List.EmployeeTransformer.BuildXML);
                    break;
                case EntityType.Vendor:
                    transformer = new Transformer(List.VendorTransformer.BuildXML);
                    break;
                case EntityType.ItemInventoryAssembly:
                    transformer = new Transformer(List.ItemAssemblyTransformer.BuildXML);
                    break;
                case EntityType.ItemDiscount:
                    transformer = new Transformer(List.ItemDiscountTransformer.BuildXML);
                    break;
                case EntityType.ItemFixedAsset:
                    transformer = new Transformer(List.ItemFixedAssetTransformer.BuildXML);
                    break;
                case EntityType.ItemSalesTax:
                    transformer = new Transformer(List.ItemSalesTaxTransformer.BuildXML);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    transformer = new Transformer(List.ItemSalesTaxGroupTransformer.BuildXML);
                    break;
                case EntityType.OtherName:
                    transformer = new Transformer(List.OtherNameTransformer.BuildXML);
                    break;
                case EntityType.ItemPayment:
                    transformer = new Transformer(List.ItemPaymentTransformer.BuildXML);
                    break;
                case EntityType.PriceLevel:
                    transformer = new Transformer(List.PriceLevelTransformer.BuildXML);
                    break;
                case EntityType.InventorySite:
                    transformer = new Transformer(List.InventorySiteTransformer.BuildXML);
                    break;
                // Any entity type without a case above gets the invoice builder, so an unlisted
                // type produces invoice XML rather than an exception.
                default:
                    transformer = new Transformer(Transaction.InvoiceTransformer.BuildXML);
                    break;

            }
            return transformer;
        }

        /// <summary>
        /// Calls the chosen builder at once with the job, document and entity, and returns its
        /// element. It follows the same routing as GetTransformer, with TrialBalance added as a
        /// second label on the journal entry case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining )]
        public static XmlElement GetXML(ImportJob job, XmlDocument xmlDoc, QBEntity qbEntity)
        {
            // ret starts as null, but every branch, the default included, overwrites it, so the
            // method returns exactly what the chosen builder returned.
            XmlElement ret = null;
            switch (job.JobContext.Entity)
            {
                case EntityType.Invoice:
                    ret = Transaction.InvoiceTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CustomField:
                    ret = List.CustomFieldTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Bill:
                    ret = Transaction.BillTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.SalesReceipt:
                    ret = Transaction.SalesReceiptTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ReceivePayment:
                    ret = Transaction.ReceivePaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Deposit:
                    ret = Transaction.DepositTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.JournalEntry:
                // TrialBalance falls through to the journal entry builder, so a trial balance
                // record is written in journal entry form.
                case EntityType.TrialBalance:
                    ret = Transaction.JournalEntryTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Check:
                    ret = Transaction.CheckTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Charge:
                    ret = Transaction.StatementChargeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BillPayment:
                    ret = Transaction.BillPaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardCharge:
                    ret = Transaction.CreditCardChargeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardCredit:
                    ret = Transaction.CreditCardCreditTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditMemo:
                    ret = Transaction.CreditMemoTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Estimate:
                    ret = Transaction.EstimateTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.PurchaseOrder:
                    ret = Transaction.PurchaseOrderTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.SalesOrder:
                    ret = Transaction.SalesOrderTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.VendorCredit:
                    ret = Transaction.VendorCreditTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.TimeTracking:
                    ret = Transaction.TimeTrackingTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BankStatement:
                    ret = Transaction.BankStatementTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.CreditCardStatement:
                    ret = Transaction.CreditCardStatementTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.InventoryAdjustment:
                    ret = Transaction.InventoryAdjustmentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.TransferInventory:
                    ret = Transaction.InventoryTransferTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemReceipt:
                    ret = Transaction.ItemReceiptTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Transfer:
                    ret = Transaction.TransferTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.VehicleMileage:
                    ret = Transaction.VehicleMilegeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.BuildAssembly:
                    ret = Transaction.BuildAssemblyTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Customer:
                    ret = List.CustomerTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Item:
                    ret = List.ItemTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemGroup:
                    ret = List.ItemGroupTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Class:
                    ret = List.QBClassTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Account:
                    ret = List.AccountTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Employee:
                    ret = List.EmployeeTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.Vendor:
                    ret = List.VendorTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemInventoryAssembly:
                    ret = List.ItemAssemblyTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemDiscount:
                    ret = List.ItemDiscountTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemFixedAsset:
                    ret = List.ItemFixedAssetTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemSalesTax:
                    ret = List.ItemSalesTaxTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemSalesTaxGroup:
                    ret = List.ItemSalesTaxGroupTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.OtherName:
                    ret = List.OtherNameTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.ItemPayment:
                    ret = List.ItemPaymentTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.PriceLevel:
                    ret = List.PriceLevelTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                case EntityType.InventorySite:
                    ret = List.InventorySiteTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;
                // As in GetTransformer, an unlisted entity type is built as an invoice.
                default:
                    ret = Transaction.InvoiceTransformer.BuildXML(job, xmlDoc, qbEntity);
                    break;

            }
            return ret;
        }

        /// <summary>
        /// Returns the custom field builder whatever the job's entity type is; it needs no job and
        /// matches the CustomField case of GetTransformer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining )]
        public static Transformer GetCustomFieldTransformer()
        {
            return new Transformer(List.CustomFieldTransformer.BuildXML);
        }

        /// <summary>
        /// Adds a refName element holding a single ListID child, or nothing when the reference, its
        /// ListID or the qualification check fails. The int version converts implicitly to the
        /// float that IsQualified takes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendRef(XmlDocument xmlDoc, XmlElement parent, string refName, FieldRefEntity refEntity,
            int version, ImportJob job, string region = "ALL")
        {
            // The null-conditional lets a null refEntity skip the append. A ListID that is an
            // empty string passes the null test, but IsQualified then rejects it.
            if (refEntity?.ListID != null && IsQualified(refEntity.ListID, version, job, region))
            {
                string listID = refEntity.ListID;
                // For tags in s_refFieldsToEmpty, "none" in any case, with outer spaces, becomes
                // null, so ClassRef " NONE " is sent with a null ListID value. Other tags keep
                // "none" as a literal ListID.
                if (s_refFieldsToEmpty.Contains(refName) && listID.Trim().ToLower() == "none") listID = null;
                // The built element is appended to parent right away, so the order in which a
                // builder calls these helpers is the order of the elements in the output.
                parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "ListID", listID));
            }
        }

        /// <summary>
        /// Writes a reference by ListID when one qualifies, otherwise by FullName, and never both.
        /// The region and version are the same for both checks, so FullName is used only when
        /// ListID is null or empty: ListID "" with FullName "Sales" yields a FullName child of
        /// "Sales". Unlike AppendRef, "none" gets no special handling here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendNameRef(XmlDocument xmlDoc, XmlElement parent, string refName, FieldRefEntity refEntity,
            int version, ImportJob job, string region = "ALL")
        {
            if (refEntity?.ListID != null && IsQualified(refEntity.ListID, version, job, region))
            {
                string listID = refEntity.ListID;
                parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "ListID", listID));
            }
            else if (refEntity?.FullName != null && IsQualified(refEntity.FullName, version, job, region))
            {
                string fullName = refEntity.FullName;
                parent.AppendChild(XmlHelper.CreateXmlElementAndAppend(xmlDoc, refName, "FullName", fullName));
            }
        }

        /// <summary>
        /// Writes a text field cut to maxLength characters, after the "none" rule for Memo. Trim is
        /// used only for the comparison; the value written keeps its outer spaces. For example,
        /// "Office supplies" with maxLength 6 becomes "Office". A value of exactly "0" is written
        /// as an empty string by GetAlphaString rather than left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendString(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int maxLength, int version, ImportJob job, string region = "ALL")
        {
            if (IsQualified(value, version, job, region))
            {
                // value cannot be null here, because IsQualified has already rejected null and
                // empty values.
                if (s_stringFieldsToEmpty.Contains(tagName) && value.Trim().ToLower() == "none") value = string.Empty;
                // maxLength must not be negative: every value is then longer than the limit, and
                // Substring throws.
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, GetAlphaString(value, maxLength)));
            }
        }

        /// <summary>
        /// Applies the same qualification as AppendString, but writes the value untouched: no
        /// length limit, no "0" mapping and no "none" rule.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendStringWoCheck(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region = "ALL")
        {
            if (IsQualified(value, version, job, region))
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
        }

        /// <summary>
        /// Converts a date using the job's import DateFormat and writes it only when the conversion
        /// gives text. A value that BuilderUtils.ParseDate turns into null or empty is dropped
        /// without an error, so the field is simply left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendDate(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region = "ALL")
        {
            if (IsQualified(value, version, job, region))
            {
                // Trimming first keeps outer spaces from reaching the parser.
                // job.JobContext.ImportSetting must be non-null here.
                string date = BuilderUtils.ParseDate(value.Trim(), job.JobContext.ImportSetting.DateFormat);
                if (!string.IsNullOrEmpty(date))
                    parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, date));
            }
        }

        /// <summary>
        /// Writes a numeric field as given, without parsing, trimming or rounding, so any
        /// formatting is the caller's job.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendNumber(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region = "ALL")
        {
            if (IsQualified(value, version, job, region))
            {
                // Only for RatePercent and SalesTaxRate does "none" become null before the element
                // is built. Any other text, "abc" included, is passed through as it is.
                if (s_numberFieldsToEmpty.Contains(tagName) && value.Trim().ToLower() == "none") value = null;
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
            }
        }

        /// <summary>
        /// Rewrites an amount to two decimals with a dot separator, whatever the machine culture.
        /// For example, "1234.5" becomes "1234.50", "7" becomes "7.00" and "-3.456" becomes
        /// "-3.46".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static void AppendAmount(XmlDocument xmlDoc, XmlElement parent, string tagName, string value, int version, ImportJob job, string region = "ALL")
        {
            if (IsQualified(value, version, job, region))
            {
                // double.Parse throws FormatException for text such as "none", and the exception
                // propagates out of this method. Unlike AppendNumber, there is no "none" rule
                // here. Under the invariant culture a comma is read as a thousands separator, so
                // "1,234.5" gives "1234.50".
                value = string.Format(CultureInfo.InvariantCulture, "{0:0.00}", double.Parse(value, CultureInfo.InvariantCulture));
                parent.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, tagName, value));
            }
        }

        /// <summary>
        /// The &amp;&amp; chain runs left to right and stops at the first false. A region mismatch
        /// therefore returns false before MaxVersion is parsed, and a MaxVersion that is not a
        /// number throws only for fields in the job's region. Callers pass int versions, so 13 is
        /// compared as 13.0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool IsQualified(string value, float version, ImportJob job, string region = "ALL")
        {
            // A field qualifies only when three checks pass. The region must be "ALL", empty or in
            // the comma list. The session's MaxVersion must be at least the field's version. The
            // value must be neither null nor empty. The list is split on commas with no trimming,
            // so "US, CA" matches "US" but not "CA". A null region throws. MaxVersion is parsed
            // with the invariant culture on every call, so a value that is not a number throws
            // here. Example: a field tagged 13.0 is left out when MaxVersion is "12.0".
            return (region == "ALL" || region == "" || Array.IndexOf(region.Split(','), job.JobContext.Region) >= 0)
                        && (float.Parse(QBSessionManager.MaxVersion, CultureInfo.InvariantCulture) >= version)
                        && !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Uses the same region and version gates as IsQualified, but for any object, and the last
        /// test is only non-null. An empty string, or an object whose own fields are all null,
        /// therefore passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static bool IsQualifiedRef(object reference, float version, ImportJob job, string region = "ALL")
        {
            return (region == "ALL" || region == "" || Array.IndexOf(region.Split(','), job.JobContext.Region) >= 0)
                        && (float.Parse(QBSessionManager.MaxVersion, CultureInfo.InvariantCulture) >= version)
                        && (reference != null);
        }

        /// <summary>
        /// Maps the exact text "0" to an empty string and otherwise keeps at most the first
        /// maxLength characters. Only an exact match counts, so " 0" and "0.0" are kept. A null
        /// value throws at the Equals call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetAlphaString(string value, int maxLength)
        {
            if (value.Equals("0")) return "";
            // Length and Substring count UTF-16 code units, so a character made of a surrogate
            // pair can be split at the limit.
            value = value.Length > maxLength ? value.Substring(0, maxLength) : value;
            return value;
        }

        /// <summary>
        /// Follows the same steps as GetAlphaString: "0" becomes empty and longer text is cut to
        /// maxLength. The characters themselves are not checked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetAlphaNumericString(string value, int maxLength)
        {
            if (value.Equals("0")) return "";
            value = value.Length > maxLength ? value.Substring(0, maxLength) : value;
            return value;
        }

        /// <summary>
        /// Maps only the exact text "0" to an empty string, with no length limit and no number
        /// check. For example, "00" and "0.00" come back unchanged, and a null value throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected static string GetNumericString(string value)
        {
            if (value.Equals("0")) return "";
            return value;
        }
    }
}
