/*
 * Holds one statement charge record as a flat set of string fields plus a nested custom-field
 * container, and reports itself as EntityType.Charge through its GetEntityType override of
 * PRIVERIOEntity. Every property simply stores and returns its backing field with no parsing or
 * validation, so numbers and dates stay exactly as the caller set them. The constructor creates
 * the custom-field container up front, so CustomFields starts non-null and stays that way unless a
 * caller assigns null to it.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Serializable lets runtime formatters copy this object field by field; every field declared
    /// here is either a string or the CustomFieldsEntity reference.
    /// </summary>
    [Serializable()]
    public class StatementChargeEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Each backing field is hidden from the debugger so watch windows list only the matching
        /// public property instead of showing every value twice.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customer;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string customerAccountNumber;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string txnDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string item;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string quantity;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string rate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string amount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string balanceRemaining;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string arAccount;
		/// <summary>
		/// Named classValue because class is a C# keyword; the Class property exposes it under the
		/// plain name.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string classValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string billedDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string dueDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string inventorySite;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string inventorySiteLocation;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string unitOfMeasure;
		/// <summary>
		/// Starts as a fresh instance created in the constructor; the CustomFields setter replaces
		/// this reference outright rather than merging values into the existing container.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private CustomFieldsEntity customFields;

        public string Customer {
            get {
                return customer;
            }
            set {
                customer = value;
            }
        }

        public string CustomerAccountNumber {
            get {
                return customerAccountNumber;
            }
            set {
                customerAccountNumber = value;
            }
        }

        public string TxnDate {
            get {
                return txnDate;
            }
            set {
                txnDate = value;
            }
        }

        public string Item {
            get {
                return item;
            }
            set {
                item = value;
            }
        }

        /// <summary>
        /// Quantity, Rate and Amount are independent strings: setting Quantity to "2" and Rate to
        /// "10" leaves Amount untouched, so whoever fills the record must set Amount itself.
        /// </summary>
        public string Quantity {
            get {
                return quantity;
            }
            set {
                quantity = value;
            }
        }

        public string Rate {
            get {
                return rate;
            }
            set {
                rate = value;
            }
        }

        public string Amount {
            get {
                return amount;
            }
            set {
                amount = value;
            }
        }

        /// <summary>
        /// BalanceRemaining is likewise stored as given and is never derived from Amount or
        /// adjusted when Amount changes.
        /// </summary>
        public string BalanceRemaining {
            get {
                return balanceRemaining;
            }
            set {
                balanceRemaining = value;
            }
        }

        public string Description {
            get {
                return description;
            }
            set {
                description = value;
            }
        }

        public string ARAccount {
            get {
                return arAccount;
            }
            set {
                arAccount = value;
            }
        }

        public string Class {
            get {
                return classValue;
            }
            set {
                classValue = value;
            }
        }

        /// <summary>
        /// Dates are kept as text in whatever format the caller supplies; nothing here compares
        /// BilledDate with DueDate or TxnDate or checks their order.
        /// </summary>
        public string BilledDate {
            get {
                return billedDate;
            }
            set {
                billedDate = value;
            }
        }

        public string DueDate {
            get {
                return dueDate;
            }
            set {
                dueDate = value;
            }
        }

        public string InventorySite {
            get {
                return inventorySite;
            }
            set {
                inventorySite = value;
            }
        }

        public string InventorySiteLocation {
            get {
                return inventorySiteLocation;
            }
            set {
                inventorySiteLocation = value;
            }
        }

        public string UnitOfMeasure {
            get {
                return unitOfMeasure;
            }
            set {
                unitOfMeasure = value;
            }
        }

		/// <summary>
		/// The setter accepts null, which discards the container the constructor created, so code
		/// reading CustomFields after an outside assignment cannot assume it is non-null.
		/// </summary>
		public CustomFieldsEntity CustomFields
        {
			get{
				return customFields;
			}

			set{
				customFields = value;
			}
        }

		/// <summary>
		/// Returns the fixed EntityType.Charge tag so code holding only a PRIVERIOEntity reference
		/// can tell this record kind apart without a type check.
		/// </summary>
		public override EntityType GetEntityType()
        {
			return EntityType.Charge;
        }

        /// <summary>
        /// The only constructor; it allocates customFields so a new entity can take custom values
        /// through CustomFields without a null check first.
        /// </summary>
        public StatementChargeEntity() 
        {
			customFields = new CustomFieldsEntity ();
        }
    }
}
