namespace ImportService.Transformer.List
{
    /// <summary>
    /// Tag names CustomerTransformer reads as QBEntity.* (QBEntity is an interface and cannot hold
    /// them). TAG_CUSTOMER_MOD is what it passes as the region of every field, so it is "ALL".
    /// </summary>
    public static class QBEntityTags
    {
        public const string TAG_CUSTOMER_ADD_RQ = "CustomerAddRq", TAG_CUSTOMER_MOD_RQ = "CustomerModRq", TAG_REQUEST_ID = "requestID";
        public const string TAG_CUSTOMER_ADD = "CustomerAdd", TAG_CUSTOMER_MOD = "ALL", TAG_CUST_SHIP_TO_ADDRESS = "ShipToAddress";
        public const string TAG_DATA_EXT_ADD = "DataExtAdd", TAG_DATA_EXT_MOD = "DataExtMod", TAG_DATA_EXT_NAME = "DataExtName";
        public const string TAG_OWNER_ID = "OwnerID", OWNER_GUID = "0";
    }
}
