// Stand-in for Telerik's wizard event arguments: page loading, page changing and the navigation buttons.
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class PageEventArgs : RoutedEventArgs
    {
        public WizardPage Page { get; set; }
    }

    public class NavigationButtonsEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    public class SelectedPageChangingEventArgs : RoutedEventArgs
    {
        public WizardDirection Direction { get; set; }

        public bool Cancel { get; set; }
    }
}
