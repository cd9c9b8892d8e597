/*
 * Puts the sales side and the purchase side of an item into one object, with each property mapped
 * to a named XML element. Account, tax code and vendor references use FieldRefEntity, so each one
 * nests as an element with its own Name, FullName, ListID and IsActive children. The XmlIgnore
 * members of that class are not written. Prices, costs and the two apply-to-existing flags are
 * plain strings, and this class does not check their format. XmlSerializer leaves out a null
 * property instead of writing an empty element.
 */
using Dalteren.PRIVERIO;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    public class FieldSalesAndPurchase
    {
        public FieldSalesAndPurchase()
        {
        }

        string salesDescription;
        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDescription
        {
            get { return salesDescription; }
            set { salesDescription = value; }
        }

        string salesPrice;
        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice
        {
            get { return salesPrice; }
            set { salesPrice = value; }
        }

        FieldRefEntity incomeAccount;
        [XmlElement(ElementName = "IncomeAccountRef")]
        public FieldRefEntity IncomeAccount
        {
            get { return incomeAccount; }
            set { incomeAccount = value; }
        }

        /// <summary>
        /// The flag is kept as text, not bool, so the assigned string is written unchanged inside
        /// ApplyIncomeAccountRefToExistingTxns.
        /// </summary>
        string applyInAccountRefToExistingTxn;
        [XmlElement(ElementName = "ApplyIncomeAccountRefToExistingTxns")]
        public string ApplyIncomeAccountRefToExistingTxns
        {
            get { return applyInAccountRefToExistingTxn; }
            set { applyInAccountRefToExistingTxn = value; }
        }

        string purchaseDescription;
        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDescription
        {
            get { return purchaseDescription; }
            set { purchaseDescription = value; }
        }

        string purchaseCost;
        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost
        {
            get { return purchaseCost; }
            set { purchaseCost = value; }
        }

        /// <summary>
        /// The field is named purchaseTax, but it is written under the element name
        /// PurchaseTaxCodeRef.
        /// </summary>
        FieldRefEntity purchaseTax;
        [XmlElement(ElementName = "PurchaseTaxCodeRef")]
        public FieldRefEntity PurchaseTaxCode
        {
            get { return purchaseTax; }
            set { purchaseTax = value; }
        }

        FieldRefEntity expenseAccount;
        [XmlElement(ElementName = "ExpenseAccountRef")]
        public FieldRefEntity ExpenseAccount
        {
            get { return expenseAccount; }
            set { expenseAccount = value; }
        }

        /// <summary>
        /// Like the income-side flag, this is a string and is written unchanged, not as a boolean.
        /// </summary>
        string applyExpAccountRefToExistingTxn;
        [XmlElement(ElementName = "ApplyExpenseAccountRefToExistingTxns")]
        public string ApplyExpenseAccountRefToExistingTxns
        {
            get { return applyExpAccountRefToExistingTxn; }
            set { applyExpAccountRefToExistingTxn = value; }
        }

        /// <summary>
        /// The vendor is a full FieldRefEntity, but only its element-mapped fields end up in the
        /// XML.
        /// </summary>
        FieldRefEntity priVendor;
        [XmlElement(ElementName = "PrefVendorRef")]
        public FieldRefEntity PrefVendor
        {
            get { return priVendor; }
            set { priVendor = value; }
        }
    }
}
