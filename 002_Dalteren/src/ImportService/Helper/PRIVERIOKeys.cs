namespace Dalteren.PRIVERIO
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class PRIVERIOKeys
    {
        public const string ACCOUNTNUMBER = "Accountnumber";
        public const string ACCOUNTTYPE = "Accounttype";
        public const string ACTIVESTATUS = "Activestatus";
        public const string ASOFDATE = "Asofdate";
        public const string COMPANYNAME = "Companyname";
        public const string CUSTOMERSINCE = "Customersince";
        public const string DESCRIPTION = "Description";
        public const string EDITSEQUENCENUMBER = "Editsequencenumber";
        public const string EMAIL = "Email";
        public const string EXCHANGERATE = "Exchangerate";
        public const string EXTENSION = "Extension";
        public const string GLOBALECODE = "Globalecode";
        public const string ISBASEUMUSED = "Isbaseumused";
        public const string ISCUSTOMCURRENCY = "Iscustomcurrency";
        public const string ISUOMSUSED = "Isuomsused";
        public const string NAME = "NAME";
        public const string POSTINGCODE = "Postingcode";
        public const string PRICELEVELFIX = "Pricelevelfix";
        public const string PRICELEVELPER = "Pricelevelper";
        public const string PRICELEVELTYPE = "Priceleveltype";
        public const string SALESREPENTITYREF = "Salesrepentityref";
        public const string SALESREPINITIAL = "Salesrepinitial";
        public const string SHIPADDRESS = "Shipaddress";
        public const string SITEBINSALEDATA = "Sitebinsaledata";
        public const string TAXIDENT = "Taxident";
        public const string TAXRATE = "Taxrate";
        public const string TAXVENDOR = "Taxvendor";
        public const string VENDORTYPEREF = "Vendortyperef";
    }
}
