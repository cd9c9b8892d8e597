/*
 * Holds one trial-balance row as text and can convert it into a journal-entry record for the same
 * ledger line.
 */
using Dalteren.PRIVERIO;
using System;
namespace Dalteren.Mapping
{
    [Serializable]
    public class TrialBalanceEntity : PRIVERIOEntity
    {
        #region Properties
        public string AccountName { get; set; }
        public string Debit { get; set; }
        public string Credit { get; set; }
        public string TrialBalanceDate { get; set; }
        public string DesktopAccountType { get; set; }
        public string OnlineAccountType { get; set; }
        public string OnlineAccountDetailType { get; set; }
        public string Entity { get; set; }
        #endregion
        /// <summary>
        /// Callers use this value to tell this mapping apart from the other entity types that share
        /// the PRIVERIOEntity base.
        /// </summary>
        public override EntityType GetEntityType()
        {
            return EntityType.TrialBalance;
        }

        /// <summary>
        /// Only the account name, debit, credit, date, entity and the inherited Number are copied
        /// across; the three account-type fields are dropped. Values stay strings, so Debit and
        /// Credit are neither parsed nor checked to balance.
        /// </summary>
        public JournalEntryEntity GetJournalEntryEntity()
        {
            JournalEntryEntity journalEntryEntity = new JournalEntryEntity()
            {
                Account = AccountName,
                Debit = Debit,
                Credit = Credit,
                TxnDate = TrialBalanceDate,
                Entity = Entity,
                Number = this.Number
            };
            return journalEntryEntity;
        }
    }

}
