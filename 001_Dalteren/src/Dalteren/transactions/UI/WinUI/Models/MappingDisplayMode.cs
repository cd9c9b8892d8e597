/*
 * Names three mapping display modes; Import is 0 and therefore the default.
 */
namespace Dalteren.transactions.UI.WinUI.Models {
	public enum MappingDisplayMode {
		Import,
		Export,
		Mapping
	}
}
