/*
 * Holds one trial balance row as plain text fields and can turn it into a journal entry. Every
 * value is kept as a string, so nothing here parses, checks or balances the amounts or the date.
 * GetEntityType tells code working with the PRIVERIOEntity base which kind of record this is.
 * GetJournalEntryEntity builds a new JournalEntryEntity from the account, debit, credit, date,
 * entity and the inherited Number, and leaves the three account type fields behind.
 */
using Dalteren.PRIVERIO;
using System;

namespace Dalteren.Mapping
{
    /// <summary>
    /// Marked serializable so whole instances can be serialized. Every field declared here is a
    /// string, so all of them are included, and the PRIVERIOEntity base has to be serializable too.
    /// </summary>
    [Serializable]
    public class TrialBalanceEntity : PRIVERIOEntity
    {
        /// <summary>
        /// The DebuggerBrowsable Never attribute, used on every backing field in these classes,
        /// hides the raw field from debugger variable windows, so the value is read through its
        /// property instead.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_AccountName;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_Debit;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_Credit;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_TrialBalanceDate;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_DesktopAccountType;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_OnlineAccountType;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string m_OnlineAccountDetailType;
        /// <summary>
        /// The only backing field without the m_ prefix; it backs Entity, which
        /// GetJournalEntryEntity passes through unchanged.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string entity;
        public string AccountName
        {
            // NoInlining keeps each accessor a real method call that the JIT compiler will not
            // fold into its callers; every accessor and method in these classes carries the same
            // attribute.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_AccountName;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_AccountName = value;
            }
        }

        /// <summary>
        /// Debit and Credit are two independent strings, and nothing here stops both from being
        /// filled or both from being empty.
        /// </summary>
        public string Debit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Debit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Debit = value;
            }
        }

        public string Credit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_Credit;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_Credit = value;
            }
        }

        public string TrialBalanceDate
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_TrialBalanceDate;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_TrialBalanceDate = value;
            }
        }


        public string DesktopAccountType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_DesktopAccountType;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_DesktopAccountType = value;
            }
        }

        public string OnlineAccountType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_OnlineAccountType;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_OnlineAccountType = value;
            }
        }

        public string OnlineAccountDetailType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_OnlineAccountDetailType;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                m_OnlineAccountDetailType = value;
            }
        }

        public string Entity
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return entity;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                entity = value;
            }
        }


        /// <summary>
        /// Overrides the base so code that holds only a PRIVERIOEntity can tell this record is a
        /// trial balance row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override EntityType GetEntityType()
        {
            return EntityType.TrialBalance;
        }

        /// <summary>
        /// Maps onto a journal entry by renaming two fields: AccountName becomes Account and
        /// TrialBalanceDate becomes TxnDate. Debit, Credit, Entity and Number keep their names. For
        /// example, a row with AccountName "Cash", Debit "100" and an empty Credit yields a journal
        /// entry with Account "Cash", Debit "100" and an empty Credit.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public JournalEntryEntity GetJournalEntryEntity()
        {
            // Number is not declared in this class; it comes from the base type and is read at the
            // time of the call.
            JournalEntryEntity journalEntity = new JournalEntryEntity()
            {
                Account = this.AccountName,
                Debit = this.Debit,
                Credit = this.Credit,
                TxnDate = this.TrialBalanceDate,
                Entity = this.Entity,
                Number=this.Number
            };
            // Each call returns a new object, so later changes to this row do not reach an entry
            // that was already built.
            return journalEntity;
        }
    }
}
