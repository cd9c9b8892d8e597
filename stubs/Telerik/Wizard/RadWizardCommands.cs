// Stand-in for Telerik's RadWizardCommands: routed commands that move a RadWizard between its pages.
using System.Windows.Input;

namespace Telerik.Windows.Controls.Wizard
{
    public static class RadWizardCommands
    {
        public static ICommand MoveCurrentToNext { get; } = new RoutedUICommand("Next", "MoveCurrentToNext", typeof(RadWizardCommands));

        public static ICommand MoveCurrentToPrevious { get; } = new RoutedUICommand("Previous", "MoveCurrentToPrevious", typeof(RadWizardCommands));
    }
}
