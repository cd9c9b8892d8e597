/*
 * Decides whether an import may proceed by checking the import settings for certain entity types.
 * Sales documents always have their settings tabs validated. Purchase and expense documents are
 * validated only when the mapping gives an Expense line a file header. If validation fails, the
 * settings dialog opens and its CanContinue result is returned; every other path returns true.
 */
namespace Dalteren.transactions.UI.WinUI.Helpers
{
    using System.Linq;
    using Dalteren.PRIVERIO;
    using Dalteren.Mapping;
    using Dalteren.transactions.UI.WinUI.ViewModel;

    public static class ImportValidationHelper
    {
		/// <summary>
		/// Check import settings.
		/// </summary>
		/// <param name="SelectedEntity"></param>
		/// <param name="mappingConfig"></param>
		/// <returns>if validation success return true.</returns>
        public static bool CheckImportSettings(EntityType SelectedEntity, MappingConfig mappingConfig)
        {
            switch (SelectedEntity)
            {
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.SalesOrder:
                    // Each check creates a fresh settings view model and calls
                    // ClearAccountsNotInQB before ValidateTabs. HideTabsForImport(false) is called
                    // before the dialog is shown.
                    var vm = new ImportSettingsViewModel();
                    vm.ClearAccountsNotInQB();
                    if (!vm.ValidateTabs())
                    {
                        vm.HideTabsForImport(false);
                        vm.ShowDialog();
                        return vm.CanContinue;
                    }

                    break;
                case EntityType.Bill:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.PurchaseOrder:
                case EntityType.VendorCredit:
                case EntityType.ItemReceipt:
                    // Only the first line keyed Expense is considered. A missing line, or one with
                    // an empty FileHeader, skips validation, and the method returns true.
                    var expenseLine = mappingConfig.Lines.Where(x => x.Key == "Expense").FirstOrDefault();
                    if (expenseLine != null && !string.IsNullOrEmpty(expenseLine.FileHeader))
                    {
                        var importSettingsViewModel = new ImportSettingsViewModel();
                        importSettingsViewModel.ClearAccountsNotInQB();
                        if (!importSettingsViewModel.ValidateTabs())                        
                        {
                            importSettingsViewModel.HideTabsForImport(false);
                            importSettingsViewModel.ShowDialog();
                            return importSettingsViewModel.CanContinue;
                        }
                    }

                    break;
            }

            // Reached when validation passes, when the Expense check skips validation, or for any
            // entity type not listed in the switch.
            return true;
        }
    }
}
