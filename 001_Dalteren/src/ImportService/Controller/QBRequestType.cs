namespace ImportService.Controller
{
    /// <summary>The field a reference look-up in the fetched lists matches on.</summary>
    public enum QBRequestType
    {
        ListID,
        FullName,
        KeyText
    }
}
