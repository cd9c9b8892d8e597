// Stand-in for Telerik's AlertScreenPosition: the screen corner where RadDesktopAlertManager shows its alerts.
namespace Telerik.Windows.Controls
{
    public enum AlertScreenPosition
    {
        TopLeft,
        BottomRight
    }
}
