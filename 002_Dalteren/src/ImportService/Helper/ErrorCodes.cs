namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class ErrorCodes
    {
        public const string CUSTOMER_CREATE_FAILED = "CUSTOMER_CREATE_FAILED";
        public const string ENTITY_LOOKUP_FAILED = "EntityLookupFailed";
        public const string MANDATORY_FIELD = "MandatoryField";
        public const string SUB_ACCOUNT_OVER_ONE_LEVEL_NOT_SUPPORTED = "SubAccountOverOneLevelNotSupported";
    }
}
