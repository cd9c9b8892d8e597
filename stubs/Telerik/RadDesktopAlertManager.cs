// Stand-in for Telerik's RadDesktopAlertManager: shows a RadDesktopAlert in a small window that closes after its duration.
using System;
using System.Windows;
using System.Windows.Threading;

namespace Telerik.Windows.Controls
{
    public class RadDesktopAlertManager
    {
        private readonly AlertScreenPosition position = AlertScreenPosition.BottomRight;

        public RadDesktopAlertManager() { }

        public RadDesktopAlertManager(AlertScreenPosition position) { this.position = position; }

        public void ShowAlert(RadDesktopAlert alert, bool useAnimations)
        {
            var window = new Window
            {
                Title = Convert.ToString(alert.Header),
                Content = alert,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowActivated = false,
                Topmost = true
            };
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(alert.ShowDuration > 0 ? alert.ShowDuration : 3000) };
            timer.Tick += (s, e) => { timer.Stop(); window.Close(); };
            // Only TopLeft is placed. Other positions keep the window's default placement, whereas
            // Telerik puts the alert in the chosen screen corner.
            if (position == AlertScreenPosition.TopLeft)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Left = SystemParameters.WorkArea.Left;
                window.Top = SystemParameters.WorkArea.Top;
            }
            window.Show();
            timer.Start();
        }
    }
}
