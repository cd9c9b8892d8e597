/*
 * Names three pending filters; All is 0, so it is the default.
 */
namespace Dalteren.transactions.UI.WinUI.Models {
	public enum PendingStatus {
		All,
		PendingOnly,
		NotPendingOnly
	}
}
