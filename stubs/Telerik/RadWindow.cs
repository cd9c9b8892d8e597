// Stand-in for Telerik's RadWindow: a WPF Window with a Header, and the predefined Alert and Confirm dialogs.
using System;
using System.Windows;

namespace Telerik.Windows.Controls
{
    public class RadWindow : Window
    {
        public event EventHandler<WindowPreviewClosedEventArgs> PreviewClosed;

        public new System.Windows.Controls.ContentControl Owner
        {
            get => base.Owner;
            set => base.Owner = value as Window ?? (value == null ? null : Window.GetWindow(value));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            var args = new WindowPreviewClosedEventArgs { DialogResult = DialogResult };
            PreviewClosed?.Invoke(this, args);
            e.Cancel = args.Cancel == true;
            base.OnClosing(e);
        }

        /// <summary>False hides the close button in Telerik; kept here for the callers that set it.</summary>
        public bool CanClose { get; set; } = true;

        public new bool SizeToContent
        {
            get => base.SizeToContent != System.Windows.SizeToContent.Manual;
            set => base.SizeToContent = value ? System.Windows.SizeToContent.WidthAndHeight : System.Windows.SizeToContent.Manual;
        }

        public object Header
        {
            get => Title;
            // A Header that is not a string only appears here as its ToString text in the title,
            // whereas Telerik's RadWindow presents Header as content that may be any element.
            set => Title = Convert.ToString(value);
        }

        public static void Alert(object content) => Alert(new DialogParameters { Content = content });

        public static void Alert(DialogParameters parameters)
        {
            MessageBox.Show(Convert.ToString(parameters.Content), Convert.ToString(parameters.Header));
            parameters.Closed?.Invoke(null, new WindowClosedEventArgs { DialogResult = true });
        }

        public static void Confirm(object content, EventHandler<WindowClosedEventArgs> closed) =>
            Confirm(new DialogParameters { Content = content, Closed = closed });

        public static void Confirm(DialogParameters parameters)
        {
            var answer = MessageBox.Show(Convert.ToString(parameters.Content), Convert.ToString(parameters.Header), MessageBoxButton.OKCancel);
            parameters.Closed?.Invoke(null, new WindowClosedEventArgs { DialogResult = answer == MessageBoxResult.OK });
        }
    }
}
