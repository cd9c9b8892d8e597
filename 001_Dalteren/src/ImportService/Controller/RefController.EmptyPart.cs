namespace ImportService.Controller
{
    public partial class RefController
    {
    }
}
