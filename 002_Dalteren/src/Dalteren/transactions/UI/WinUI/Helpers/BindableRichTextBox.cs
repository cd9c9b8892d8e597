using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Dalteren.transactions.UI.WinUI.Helpers
{
    ///<summary>
    /// This is an extension of RichTextBox which allows the Document property to be bindable.
    ///</summary>
    public class BindableRichTextBox : RichTextBox
    {
        /// <summary>
        /// The RichTextBox Document is not a dependency property, so it cannot be a binding target;
        /// this property is, and it forwards changes to the real Document.
        /// </summary>
        public static readonly DependencyProperty DocumentProperty =
            DependencyProperty.Register(
                "Document",
                typeof(FlowDocument),
                typeof(BindableRichTextBox),
                new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnDocumentChanged)));

        /// <summary>
        /// new hides the base property, so a caller using a RichTextBox reference bypasses this
        /// one.
        /// </summary>
        public new FlowDocument Document
        {
            get { return (FlowDocument)GetValue(DocumentProperty); }
            set { SetValue(DocumentProperty, value); }
        }

        public static void OnDocumentChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            RichTextBox richTextBox = (RichTextBox)obj;
            // The cast to RichTextBox makes the assignment go to the base Document, which shows
            // the new document; the base rejects null, so null shows an empty document.
            richTextBox.Document = (FlowDocument)args.NewValue ?? new FlowDocument();
        }
    }
}
