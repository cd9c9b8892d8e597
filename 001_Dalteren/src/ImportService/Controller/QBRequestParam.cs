namespace ImportService.Controller
{
    /// <summary>The values a reference look-up searches the fetched lists for.</summary>
    public class QBRequestParam
    {
        public string KeyText { get; set; }
        public string FullName { get; set; }
        public string ListID { get; set; }
    }
}
