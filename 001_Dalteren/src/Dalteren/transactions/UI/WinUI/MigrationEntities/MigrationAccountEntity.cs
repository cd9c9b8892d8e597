/*
 * An account entity extended with two fields for the online target: QBOAccountType and
 * AccountSubType. The copy constructor takes every listed field from a base AccountEntity, then
 * derives the two new values through QBOMapper from the copied AccountType (and Name for the
 * subtype). The default constructor leaves both new fields null.
 */
using ExportService.Mapper;

namespace Dalteren.transactions.UI.WinUI.MigrationEntities
{
    public class MigrationAccountEntity : Mapping.AccountEntity
    {
        private string m_QBOAccountType;
        private string m_AccountSubType;

        public MigrationAccountEntity()
        {
            //Default Constructor
        }

        /// <summary>
        /// Copies field by field, so any AccountEntity property not listed here keeps its default
        /// in the new object.
        /// </summary>
        public MigrationAccountEntity(Mapping.AccountEntity accountEntity)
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
            // These two lines read the AccountType and Name already copied above, so they must
            // stay after those assignments or the mapper would see unset values.
            QBOAccountType = QBOMapper.GetOnlineAccountType(AccountType);
            // The detail type depends on both the account type and the account name, so two
            // accounts of the same type can map to different subtypes.
            AccountSubType = QBOMapper.GetAccountDetailType(AccountType,Name);
        }

        public string QBOAccountType
        {
            get
            {
                return m_QBOAccountType;
            }
            set
            {
                m_QBOAccountType = value;
            }
        }

        public string AccountSubType
        {
            get
            {
                return m_AccountSubType;
            }
            set
            {
                m_AccountSubType = value;
            }
        }
    }
}
