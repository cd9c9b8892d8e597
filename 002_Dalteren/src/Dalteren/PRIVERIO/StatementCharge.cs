/*
 * Maps one statement charge from XML onto an object: XmlSerializer reads the ChargeRet element,
 * and each property follows the child element named in its XmlElement attribute. Quantities,
 * rates, amounts and dates are kept as raw strings, and related records as FieldRefEntity
 * references or a list of LinkedTxn entries. Equals then matches a loaded charge against a
 * customer name and a day given as text, using IsOnDay from TxnEntity for the date test.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("ChargeRet")]
    public class StatementCharge : TxnEntity
    {
        [XmlElement(ElementName = "CustomerRef")]
        public FieldRefEntity Customer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ItemRef")]
        public FieldRefEntity Item { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Rate, Quantity, Amount and BalanceRemaining all stay as element text; nothing here
        /// parses them or checks that Amount equals Rate times Quantity.
        /// </summary>
        [XmlElement(ElementName = "Rate")]
        public string Rate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "Quantity")]
        public string Quantity { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "UnitOfMeasure")]
        public string UnitOfMeasure { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "OptionForPriceRuleConflict")]
        public string OptionForPriceRuleConflict { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "Amount")]
        public string Amount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "BalanceRemaining")]
        public string BalanceRemaining { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The XML element is Desc while the property is Description; renaming the property is
        /// harmless, but changing ElementName changes which element is read.
        /// </summary>
        [XmlElement(ElementName = "Desc")]
        public string Description { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ARAccountRef")]
        public FieldRefEntity ARAccount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "BilledDate")]
        public string BilledDate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [XmlElement(ElementName = "DueDate")]
        public string DueDate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Each LinkedTxn element becomes one list entry, without a wrapper element, in document
        /// order.
        /// </summary>
        [XmlElement(ElementName = "LinkedTxn")]
        public List<LinkedTxn> LinkedTxns { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Like the SalesReceipt method, this is an overload taking three strings rather than an
        /// override, so object.Equals(object) and GetHashCode keep their inherited behaviour.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(string customer, string txnStrDate, string dateFormat)
        {
            // With a null provider, txnStrDate must match dateFormat exactly under the current
            // culture; a failed parse returns false before Customer is read, so only parsable
            // dates reach the name check.
            if (DateTime.TryParseExact(txnStrDate, dateFormat,null, System.Globalization.DateTimeStyles.None, out DateTime txtDateResult))
            {
                // TxnDate is read with the invariant culture and only the date parts are compared,
                // then a case-sensitive name match; a null Customer throws once the date parses.
                if (IsOnDay(txtDateResult) && this.Customer.FullName == customer)
                    return true;

            }
            // Reached when the date does not parse, the day differs or the name does not match.
            return false;

        }
    }

}
