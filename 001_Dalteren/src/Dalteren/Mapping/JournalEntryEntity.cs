/*
 * Holds one journal entry's fields as plain text properties plus a nested CustomFieldsEntity, and
 * identifies itself as EntityType.JournalEntry through GetEntityType. The constructor creates the
 * custom-fields object at once, so a new instance starts with a non-null CustomFields. Clone makes
 * a shallow copy: the copy gets its own string fields, but the copy and the original point to the
 * same CustomFieldsEntity.
 */
using Dalteren.PRIVERIO;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;

namespace Dalteren.Mapping
{
    [Serializable]
    public class JournalEntryEntity : PRIVERIOEntity, ICloneable
    {
        /// <summary>
        /// Every value, including the date, the flags, the rate and the amounts, is kept as a
        /// string and stored unchanged by its setter, with no parsing or validation.
        /// </summary>
        private string _TxnDate;
        private string _IsAdjustment;
        private string _IsHomeCurrencyAdjustment;
        /// <summary>
        /// The Is... flags are strings, not bools, so any text is accepted and a caller must decide
        /// how to read values such as "true", "True" or "1".
        /// </summary>
        private string _IsAmountsEnteredInHomeCurrency;
        private string _Currency;
        private string _ExchangeRate;
        private string _TxnLineID;
        private string _Account;
        private string _Amount;
        private string _Memo;
        private string _Entity;
        private string _Class;
        private string _BillableStatus;
        private string _TaxItem;
        /// <summary>
        /// Debit, Credit and Amount are set on their own; nothing here keeps them in step, so
        /// setting Debit to "100" leaves Amount as it was.
        /// </summary>
        private string _Debit;
        private string _Credit;
        /// <summary>
        /// This is the only field that is not a string, and it is the one that Clone shares between
        /// the copy and the original.
        /// </summary>
        private CustomFieldsEntity _CustomFields;

        public string TxnDate
        {
            get
            {
                return _TxnDate;
            }
            set
            {
                _TxnDate = value;
            }
        }

        public string IsAdjustment
        {
            get
            {
                return _IsAdjustment;
            }
            set
            {
                _IsAdjustment = value;
            }
        }

        public string IsHomeCurrencyAdjustment
        {
            get
            {
                return _IsHomeCurrencyAdjustment;
            }
            set
            {
                _IsHomeCurrencyAdjustment = value;
            }
        }

        public string IsAmountsEnteredInHomeCurrency
        {
            get
            {
                return _IsAmountsEnteredInHomeCurrency;
            }
            set
            {
                _IsAmountsEnteredInHomeCurrency = value;
            }
        }

        public string Currency
        {
            get
            {
                return _Currency;
            }
            set
            {
                _Currency = value;
            }
        }

        public string ExchangeRate
        {
            get
            {
                return _ExchangeRate;
            }
            set
            {
                _ExchangeRate = value;
            }
        }

        public string TxnLineID
        {
            get
            {
                return _TxnLineID;
            }
            set
            {
                _TxnLineID = value;
            }
        }

        public string Account
        {
            get
            {
                return _Account;
            }
            set
            {
                _Account = value;
            }
        }

        public string Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                _Amount = value;
            }
        }

        public string Memo
        {
            get
            {
                return _Memo;
            }
            set
            {
                _Memo = value;
            }
        }

        public string Entity
        {
            get
            {
                return _Entity;
            }
            set
            {
                _Entity = value;
            }
        }

        public string Class
        {
            get
            {
                return _Class;
            }
            set
            {
                _Class = value;
            }
        }
        
        public string BillableStatus
        {
            get
            {
                return _BillableStatus;
            }
            set
            {
                _BillableStatus = value;
            }
        }
        
        public string TaxItem
        {
            get
            {
                return _TaxItem;
            }
            set
            {
                _TaxItem = value;
            }
        }

        public string Debit
        {
            get
            {
                return _Debit;
            }
            set
            {
                _Debit = value;
            }
        }

        public string Credit
        {
            get
            {
                return _Credit;
            }
            set
            {
                _Credit = value;
            }
        }

        /// <summary>
        /// The setter replaces the object outright and accepts null, which makes later reads return
        /// null even though the constructor filled it.
        /// </summary>
        public CustomFieldsEntity CustomFields
        {
            get
            {
                return _CustomFields;
            }
            set
            {
                _CustomFields = value;
            }
        }

        /// <summary>
        /// MemberwiseClone copies each field. Strings cannot be changed in place, so setting Memo
        /// on the copy leaves the original alone, but edits made through copy.CustomFields change
        /// the original's custom fields too. To get a separate object, the caller must assign a new
        /// CustomFieldsEntity to the copy. The result is typed object and must be cast back to
        /// JournalEntryEntity.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Returns a fixed tag, so every instance and every clone reports JournalEntry.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.JournalEntry;
        }

        /// <summary>
        /// Creating CustomFieldsEntity here lets callers set custom fields right after construction
        /// without a null check first.
        /// </summary>
        public JournalEntryEntity()
        {
            _CustomFields = new CustomFieldsEntity();
        }
    }
}
