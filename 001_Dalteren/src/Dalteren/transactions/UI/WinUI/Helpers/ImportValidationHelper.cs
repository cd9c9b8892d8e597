/*
 * Decides whether an import of the given entity type may proceed, and shows the import settings
 * dialog when the saved settings do not validate. Sales documents are always checked. Purchase
 * documents are checked only when the mapping has a TaxCode line bound to a file column, and every
 * other type passes.
 */
using Dalteren.PRIVERIO;
using Dalteren.Mapping;
using Dalteren.transactions.UI.WinUI.ViewModel;
using System.Linq;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    public static class ImportValidationHelper
    {
        public static bool CheckImportSettings(EntityType SelectedEntity, MappingConfig mappingConfig)
        {
            switch (SelectedEntity)
            {
                case EntityType.Invoice:
                case EntityType.SalesReceipt:
                case EntityType.CreditMemo:
                case EntityType.Estimate:
                case EntityType.SalesOrder:
                    // A new ImportSettingsViewModel is built on each call, and
                    // ClearAccountsNotInQB runs before ValidateTabs. Passing validation falls
                    // through to return true without showing anything.
                    ImportSettingsViewModel importSettings = new ImportSettingsViewModel();
                    importSettings.ClearAccountsNotInQB();
                    if (!importSettings.ValidateTabs())
                    {
                        importSettings.HideTabsForImport();
                        importSettings.ShowDialog();
                        // When validation fails, the dialog is shown with its import tabs hidden
                        // and its CanContinue becomes the result, so cancelling the dialog blocks
                        // the import.
                        return importSettings.CanContinue;
                    }
                    break;

                case EntityType.Bill:
                case EntityType.Check:
                case EntityType.CreditCardCharge:
                case EntityType.CreditCardCredit:
                case EntityType.PurchaseOrder:
                case EntityType.VendorCredit:
                case EntityType.ItemReceipt:
                    // mappingConfig is read only here, for purchase documents. If there is no
                    // TaxCode line, or its FileHeader is empty, validation is skipped and the
                    // import proceeds.
                    var taxCodeLine = mappingConfig.Lines.Where(x => x.Key == "TaxCode").FirstOrDefault();
                    if (taxCodeLine != null && !string.IsNullOrEmpty(taxCodeLine.FileHeader))
                    {
                        ImportSettingsViewModel importSettingsViewModel = new ImportSettingsViewModel();
                        importSettingsViewModel.ClearAccountsNotInQB();
                        if (!importSettingsViewModel.ValidateTabs())
                        {
                            importSettingsViewModel.HideTabsForImport();
                            importSettingsViewModel.ShowDialog();
                            return importSettingsViewModel.CanContinue;
                        }
                    }
                    break;
            }
            // Reached for types outside both groups and for any settings that validated, so the
            // default is to allow the import.
            return true;
        }
    }
}
