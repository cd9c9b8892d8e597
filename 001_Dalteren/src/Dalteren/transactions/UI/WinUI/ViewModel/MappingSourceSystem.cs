namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    /// <summary>
    /// The MappingConfig.SourceSystem of the default mappings made for a source system (see
    /// MappingFactory); the import hands it on to the job context.
    /// </summary>
    public static class MappingSourceSystem
    {
        public const string Xero = "Xero System";
    }
}
