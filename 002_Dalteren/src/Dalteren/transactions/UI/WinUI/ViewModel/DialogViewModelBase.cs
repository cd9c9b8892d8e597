namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    using System.Windows.Controls;

    /// <summary>
    /// Dialog view model base class.
    /// </summary>
    public abstract class DialogViewModelBase : ViewModelBaseEx
    {
        /// <summary>
        /// Set only through the property; assigning it raises no change notification, so a view
        /// bound to Content does not see later changes.
        /// </summary>
        private Control content;

        /// <summary>
        /// Show a dialog.
        /// </summary>
        public abstract void ShowDialog();
        
        /// <summary>
        /// Gets or sets the content of the dialog.
        /// </summary>
        public Control Content
        {
            get => this.content;
            set => this.content = value;
        }
    }
}
