/*
 * Abstract base for dialog view models: subclasses implement ShowDialog to open their own dialog,
 * and Content can hold a Control.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public abstract class DialogViewModelBase : ViewModelBaseEx
    {
        Control content;
        public Control Content
        {
            get
            {
                return this.content;
            }
            set
            {
                this.content = value;
            }
        }

        public abstract void ShowDialog(); 
    }
}
