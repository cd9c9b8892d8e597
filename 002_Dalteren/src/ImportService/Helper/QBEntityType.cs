namespace ImportService
{
    /// <summary>Names and messages that the import reads, by constant name.</summary>
    public static class QBEntityType
    {
        public const string JOURNAL_ENTRY = "JournalEntryQueryRq";
        public const string VEHICLE_MILEAGE = "VehicleMileageQueryRq";
    }
}
