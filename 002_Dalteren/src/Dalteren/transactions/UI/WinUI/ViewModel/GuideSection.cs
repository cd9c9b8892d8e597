/*
 * Plain data holder for one help section: heading, body text, link label and link target.
 */
namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class GuideSection
    {
        public string Header { get; set; }
        public string Content { get; set; }
        public string HotText { get; set; }
        public string URL { get; set; }
    }
}
