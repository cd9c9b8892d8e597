/*
 * Names three status values; UPDATED is 0 and therefore the default.
 */
using System.Runtime.CompilerServices;
using GalaSoft.MvvmLight;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public enum Status
    {
        UPDATED,
        BUGFIX,
        NEW
    }
}
