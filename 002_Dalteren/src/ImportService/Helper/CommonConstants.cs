namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class CommonConstants
    {
        public const string File_ImportSetting_Name = "ImportSetting";
        public const string FindCustomerByCustomFieldName_DEFAULT = "";
        public const string Folder_CsvImport = "CsvImport";
    }
}
