/*
 * Names seven entity groupings; OpenBalance is 0 and therefore the default value.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel {
	public enum EntityKind {
		OpenBalance,
		OpenTransactionList,
		OpenTransactionTxn,
		AllListTransaction,
		AllCustomerTransaction,
		AllVendorTransaction,
		AllOtherTransaction
	}
}
