// Stand-in for Telerik's RadWizard: a WPF content control that shows its selected wizard page above the page's footer,
// and moves between pages on RadWizardCommands, raising SelectionChanging, PageLoaded and Finish.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls.Wizard;

namespace Telerik.Windows.Controls
{
    public class RadWizard : ContentControl
    {
        public static readonly DependencyProperty SelectedPageIndexProperty =
            DependencyProperty.Register(nameof(SelectedPageIndex), typeof(int), typeof(RadWizard),
                new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((RadWizard)d).ShowPage()));

        public RadWizard()
        {
            WizardPages.CollectionChanged += (s, e) => ShowPage();
            CommandBindings.Add(new CommandBinding(RadWizardCommands.MoveCurrentToNext, (s, e) => Move(WizardDirection.Forward)));
            CommandBindings.Add(new CommandBinding(RadWizardCommands.MoveCurrentToPrevious, (s, e) => Move(WizardDirection.Backward)));
        }

        public ObservableCollection<WizardPage> WizardPages { get; } = new ObservableCollection<WizardPage>();

        public int SelectedPageIndex
        {
            get => (int)GetValue(SelectedPageIndexProperty);
            set => SetValue(SelectedPageIndexProperty, value);
        }

        public event EventHandler<SelectedPageChangingEventArgs> SelectionChanging;

        public event EventHandler<PageEventArgs> PageLoaded;

        public event EventHandler<NavigationButtonsEventArgs> Finish;

        private void Move(WizardDirection direction)
        {
            if (direction == WizardDirection.Forward && SelectedPageIndex >= WizardPages.Count - 1)
            {
                Finish?.Invoke(this, new NavigationButtonsEventArgs());
                return;
            }
            if (direction == WizardDirection.Backward && SelectedPageIndex <= 0)
                return;
            var args = new SelectedPageChangingEventArgs { Direction = direction };
            SelectionChanging?.Invoke(this, args);
            if (!args.Cancel)
                SelectedPageIndex += direction == WizardDirection.Forward ? 1 : -1;
        }

        private void ShowPage()
        {
            if (SelectedPageIndex < 0 || SelectedPageIndex >= WizardPages.Count)
                return;
            var page = WizardPages[SelectedPageIndex];
            if (!(Content is DockPanel panel))
                Content = panel = new DockPanel();
            panel.Children.Clear();
            // This default footer holds only Back and a Next button that reads Finish on a
            // CompletionWizardPage. Telerik's default wizard footer also offers Cancel and Help
            // buttons.
            var footer = page.FooterTemplate != null
                ? (UIElement)new ContentControl { ContentTemplate = page.FooterTemplate }
                : new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Children =
                    {
                        new RadButton { Content = "Back", Command = RadWizardCommands.MoveCurrentToPrevious, CommandTarget = this },
                        new RadButton { Content = page is CompletionWizardPage ? "Finish" : "Next", Command = RadWizardCommands.MoveCurrentToNext, CommandTarget = this }
                    }
                };
            DockPanel.SetDock(footer, Dock.Bottom);
            panel.Children.Add(footer);
            panel.Children.Add(page);
            PageLoaded?.Invoke(this, new PageEventArgs { Page = page });
        }
    }
}
