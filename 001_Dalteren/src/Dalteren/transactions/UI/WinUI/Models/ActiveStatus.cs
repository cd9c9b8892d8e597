/*
 * Names three active-status filters; ActiveOnly is 0, so the default is not All.
 */
namespace Dalteren.transactions.UI.WinUI.Models {
	public enum ActiveStatus {
		ActiveOnly,
		InactiveOnly,
		All
	}
}
