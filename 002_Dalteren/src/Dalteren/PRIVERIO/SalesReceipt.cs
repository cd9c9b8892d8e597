/*
 * Maps one sales receipt record from XML onto an object: XmlSerializer reads the SalesReceiptRet
 * element into SalesReceipt and fills each property from the child element named in its XmlElement
 * attribute. References are kept as FieldRefEntity objects, addresses as FieldAddr and line items
 * as lists. Amounts, dates and flags stay as raw text, so nothing here parses or checks them.
 * After loading, callers can use Equals to test whether the receipt belongs to a given customer on
 * a given day, and that test relies on IsOnDay from TxnEntity.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// The XmlRoot name applies only when a SalesReceipt is the root of the serialized document;
    /// when it is nested inside another serialized type, the containing member's element name is
    /// used instead.
    /// </summary>
    [XmlRoot("SalesReceiptRet")]
    public class SalesReceipt : TxnEntity
    {
        /// <summary>
        /// Every property has a public getter and setter, which XmlSerializer needs in order to
        /// fill it; a child element missing from the XML leaves its reference-typed property at the
        /// default of null.
        /// </summary>
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }  

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "TemplateRef")]
        public FieldRefEntity Template { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }          

        /// <summary>
        /// The C# names and the XML names differ here and further down (ShipAddress,
        /// TotalAmountInHomeCurrency, SalesTaxTotal, SalesTaxPercentage); only ElementName decides
        /// which element is read or written, so renaming a property keeps the XML format, but
        /// changing ElementName breaks it.
        /// </summary>
        [XmlElement(ElementName = "BillAddress")]
        public FieldAddr BillAddr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ShipAddress")]
        public FieldAddr ShipAddr { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The flag is kept as the raw element text rather than a bool, so whatever value the XML
        /// holds is accepted and no true/false conversion happens here; IsToBePrinted,
        /// IsToBeEmailed and IsTaxIncluded are handled the same way.
        /// </summary>
        [XmlElement(ElementName = "IsPending")]
        public string IsPending { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "CheckNumber")]
        public string CheckNumber { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "PaymentMethodRef")]
        public FieldRefEntity PaymentMethod { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "SalesRepRef")]
        public FieldRefEntity SalesRep { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ShipDate")]
        public string ShipDate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ShipMethodRef")]
        public FieldRefEntity ShipMethod { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "FOB")]
        public string FOB { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Money and rate values such as Subtotal, ExchangeRate, TotalAmount and SalesTaxPercentage
        /// are strings, so any arithmetic or numeric comparison requires the caller to parse them
        /// with a suitable culture.
        /// </summary>
        [XmlElement(ElementName = "Subtotal")]
        public string Subtotal { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ItemSalesTaxRef")]
        public FieldRefEntity ItemSalesTax { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "CurrencyRef")]
        public FieldRefEntity Currency { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ExchangeRate")]
        public string ExchangeRate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "TotalAmountInHomeCurrency")]
        public string AmountInHomeCurrency { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "CustomerMsgRef")]
        public FieldRefEntity CustomerMsg { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "IsToBePrinted")]
        public string IsToBePrinted { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "IsToBeEmailed")]
        public string IsToBeEmailed { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "Other")]
        public string Other { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "SalesTaxTotal")]
        public string TotalTax { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "SalesTaxPercentage")]
        public string TaxPercentage { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "TotalAmount")]
        public string TotalAmount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "CustomerSalesTaxCodeRef")]
        public FieldRefEntity CustomerSalesTaxCode { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "DepositToAccountRef")]
        public FieldRefEntity DepositToAccount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// XmlElement on a list turns each SalesReceiptLineRet element into one list item with no
        /// wrapping element, so repeated lines in the XML appear here in document order.
        /// </summary>
        [XmlElement(ElementName = "SalesReceiptLineRet")]
        public List<SalesLine> SalesLines { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Group lines come from their own repeated element and are kept apart from SalesLines, so
        /// code that totals every line has to walk both lists.
        /// </summary>
        [XmlElement(ElementName = "SalesReceiptLineGroupRet")]
        public List<SalesGroupLine> SalesItemGroupLines { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }


        [XmlElement(ElementName = "IsTaxIncluded")]
        public string IsTaxIncluded { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// This is an overload taking three strings, not an override of object.Equals(object), so
        /// it leaves object.Equals(object) and GetHashCode untouched; it answers whether this
        /// receipt is for the named customer on the given day.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {

            // Because the provider is null, txnStrDate is parsed with the current culture and must
            // match dateFormat exactly; for example, with dateFormat yyyyMMdd an input containing
            // dashes fails, and the method returns false without looking at Customer.
            if (DateTime.TryParseExact(txnStrDate, dateFormat,null, System.Globalization.DateTimeStyles.None, out DateTime txtDateResult))
            {
                // TxnDate is read with the invariant culture and only the date parts are compared.
                // A missing Customer gives false; the name comparison is ordinal and case-sensitive.
                if (IsOnDay(txtDateResult) && this.Customer != null && this.Customer.FullName == customer)
                    return true;
            }

            // Reached when the parse fails, the day differs, Customer is null or the full name
            // does not match.
            return false;
        }
    }
}
