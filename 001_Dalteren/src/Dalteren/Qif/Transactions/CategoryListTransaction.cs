/*
 * A plain holder for one category record's fields. Its flags stay false and BudgetAmount stays
 * zero until they are set.
 */
namespace DalteRen.Qif.Transactions
{
    /// <summary>
    /// A category record (!Type:Cat).
    /// </summary>
    public class CategoryListTransaction : TransactionBase
    {
        public string CategoryName { get; set; }
        public string Description { get; set; }
        public bool TaxRelated { get; set; }
        public string TaxSchedule { get; set; }
        public decimal BudgetAmount { get; set; }
        public bool ExpenseCategory { get; set; }
        public bool IncomeCategory { get; set; }
    }
}
