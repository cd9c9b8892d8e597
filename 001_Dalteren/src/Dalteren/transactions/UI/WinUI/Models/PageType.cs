/*
 * Names ten page kinds, numbered in declaration order; Home is 0, so it is the default.
 */
namespace Dalteren.transactions.UI.WinUI.Models
{
    public enum PageType
    {
        Home,
        Import,
        Export,
        Delete,
        History,
        ExportScheduleList,
        ImportAutomation,
        Migration,
        UPSStore,
        Backup
    }
}
