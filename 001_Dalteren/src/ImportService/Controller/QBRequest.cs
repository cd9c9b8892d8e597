namespace ImportService.Controller
{
    /// <summary>One look-up request gathered for the fetched lists.</summary>
    public class QBRequest
    {
    }
}
