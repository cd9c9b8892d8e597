/*
 * Backs a modal filter dialog that offers a fixed list of filter values, two selectable filters
 * and an optional date range. The constructor fills AllFilterValues. ShowDialog places an
 * AdditionalFilterControl bound to this view model inside a ModernDialog with OK and Cancel
 * buttons. The chosen values remain in the four properties after the dialog closes.
 */
using Dalteren.transactions.UI.WinUI.CustomControl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AdditionalFilterViewModel : DialogViewModelBase
    {
        public AdditionalFilterViewModel()
        {
            LoadFilterValues();
        }

        /// <summary>
        /// Filled by LoadFilterValues when the view model is created.
        /// </summary>
        public ObservableCollection<string> AllFilterValues { get; set; }


        private string selectedFilter1;

        public string SelectedFilter1
        {
            get { return selectedFilter1; }
            set
            {
                Set(() => SelectedFilter1, ref selectedFilter1, value);
            }
        }

        private string selectedFilter2;
        public string SelectedFilter2
        {
            get { return selectedFilter2; }
            set
            {
                Set(() => SelectedFilter2, ref selectedFilter2, value);
            }
        }


        /// <summary>
        /// Null until a date is chosen; nothing here checks that it is earlier than SelectedDateTo.
        /// </summary>
        private DateTime? selectedDateFrom;
        public DateTime? SelectedDateFrom
        {
            get { return selectedDateFrom; }
            set
            {
                Set(() => SelectedDateFrom, ref selectedDateFrom, value);
            }
        }

        private DateTime? selectedDateTo;
        public DateTime? SelectedDateTo
        {
            get { return selectedDateTo; }
            set
            {
                Set(() => SelectedDateTo, ref selectedDateTo, value);
            }
        }



        public override void ShowDialog()
        {
            var dlg = new ModernDialog();
            dlg.Buttons = new System.Collections.Generic.List<Telerik.Windows.Controls.RadButton> { dlg.OkButton, dlg.CancelButton };
            dlg.Title = Properties.Resources.SaveMapping;

            var view = new Controls.AdditionalFilterControl();
            view.DataContext = this;
            dlg.Content = view;

            // The button that closed the dialog is not read, so callers cannot tell OK from Cancel
            // through this method.
            dlg.ShowDialog();
        }

        private void LoadFilterValues()
        {
            // A new collection replaces any earlier one, and the property raises no change
            // notification, so a replacement made after the view binds would not reach the view.
            AllFilterValues = new ObservableCollection<string>();
            AllFilterValues.Add("Card Load");
            AllFilterValues.Add("Card Transfer");
            AllFilterValues.Add("Image Created");
        }
    }
}
