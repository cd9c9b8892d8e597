using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    /// <summary>
    /// RichTextBox.Document is not a dependency property, so it cannot be a binding target; this
    /// adds a bindable Document that forwards to it.
    /// </summary>
    public class BindableRichTextBox : RichTextBox
    {
        public static readonly DependencyProperty DocumentProperty = DependencyProperty.Register(
            "Document", typeof(FlowDocument), typeof(BindableRichTextBox),
            new FrameworkPropertyMetadata(null, OnDocumentChanged)
        );
        public FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        /// <summary>
        /// Forwards each new bound value to the base Document; a null value is replaced with
        /// an empty document.
        /// </summary>
        public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var richTextBox = (RichTextBox)obj;
            richTextBox.Document = (FlowDocument)args.NewValue ?? new FlowDocument();
        }
    }
}
