namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class Const
    {
        public const string DefaultRefNumber = "AUTOAPPLY";
        public const string NonUSCountries = "CA,UK,AU";
    }
}
