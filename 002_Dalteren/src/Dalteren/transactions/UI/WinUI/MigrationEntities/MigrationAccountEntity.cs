/*
 * Extends an account entity with the QBO account type and sub-type used in migration. Both are
 * derived through QBOMapper from the copied account's type and name.
 */
using Dalteren.Mapping;
using ExportService.Mapper;

namespace Dalteren.transactions.UI.WinUI.MigrationEntities
{
    public class MigrationAccountEntity : AccountEntity
    {
        private string m_qboAccountType;

        public string QBOAccountType
        {
            get { return m_qboAccountType; }
            set { m_qboAccountType = value; }
        }

        private string m_accountSubType;

        public string AccountSubType
        {
            get { return m_accountSubType; }
            set { m_accountSubType = value; }
        }

        /// <summary>
        /// Leaves QBOAccountType and AccountSubType null; callers must set them if they need them.
        /// </summary>
        public MigrationAccountEntity()
        {

        }

        /// <summary>
        /// Copies the listed base fields one by one, so any base field not named here keeps its
        /// default. accountEntity must not be null, or the first read throws
        /// NullReferenceException.
        /// </summary>
        public MigrationAccountEntity(AccountEntity accountEntity)
        {
            Name = accountEntity.Name;
            IsActive = accountEntity.IsActive;
            Parent = accountEntity.Parent;
            Sublevel = accountEntity.Sublevel;
            AccountType = accountEntity.AccountType;
            SpecialAccountType = accountEntity.SpecialAccountType;
            AccountNumber = accountEntity.AccountNumber;
            BankNumber = accountEntity.BankNumber;
            Description = accountEntity.Description;
            OpenBalance = accountEntity.OpenBalance;
            OpenBalanceDate = accountEntity.OpenBalanceDate;
            Balance = accountEntity.Balance;
            TotalBalance = accountEntity.TotalBalance;
            Currency = accountEntity.Currency;
            Id = accountEntity.Id;
            TaxLine = accountEntity.TaxLine;
            SalesTaxCode = accountEntity.SalesTaxCode;
            CreatedDate = accountEntity.CreatedDate;
            ModifiedDate = accountEntity.ModifiedDate;

            // These two lines must stay after the copies, since they read the AccountType and Name
            // just assigned. The sub-type depends on both the type and the name.
            QBOAccountType = QBOMapper.GetOnlineAccountType(AccountType);
            AccountSubType = QBOMapper.GetAccountDetailType(AccountType, Name);
        }
    }
}
