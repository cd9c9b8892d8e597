/*
 * Holds an additional filter choice shown in a modal dialog. The choice is two filter names,
 * picked from a fixed list of three date kinds, plus an optional date range. The constructor fills
 * the list, and ShowDialog binds the content to this instance so the selections land in the
 * properties. The dialog's result is not read here.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dalteren.transactions.UI.WinUI.Controls;
using Dalteren.transactions.UI.WinUI.CustomControl;
using Dalteren.transactions.UI.WinUI.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Telerik.Windows.Controls;
using SR = Dalteren.transactions.UI.WinUI.Properties.Resources;


namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class AdditionalFilterViewModel : DialogViewModelBase
    {
        #region Fields            
        string selectedFilter1;
        string selectedFilter2;
        /// <summary>
        /// Both range bounds are nullable, so an unset bound stays null until a date is picked.
        /// </summary>
        DateTime? selectedDateFrom;
        DateTime? selectedDateTo;
        #endregion

        public AdditionalFilterViewModel()
        {
            LoadFilterValues();

        }      

        /// <summary>
        /// Gets or sets the list of filter
        /// </summary>
        public ObservableCollection<string> AllFilterValues { get; set; }

        public string SelectedFilter1
        {
            get { return selectedFilter1; }
            set { Set(() => SelectedFilter1, ref selectedFilter1, value); }
        }

        public string SelectedFilter2
        {
            get { return selectedFilter2; }
            set { Set(() => SelectedFilter2, ref selectedFilter2, value); }
        }

        public DateTime? SelectedDateFrom
        {
            get { return selectedDateFrom; }
            set { Set(() => SelectedDateFrom, ref selectedDateFrom, value); }
        }

        public DateTime? SelectedDateTo
        {
            get { return selectedDateTo; }
            set { Set(() => SelectedDateTo, ref selectedDateTo, value); }
        }

        public override void ShowDialog()
        {
            ModernDialog dialog = new ModernDialog();
            // Only OK and Cancel are offered, and the bound selections keep their values whichever
            // button is pressed.
            dialog.Buttons = new List<RadButton> 
            { 
                dialog.OkButton,
                dialog.CancelButton,
            };

            dialog.Title = Properties.Resources.SaveMapping;
            var content = new AdditionalFilterControl();
            content.DataContext = this;
            dialog.Content = content;
            dialog.ShowDialog();
        }

        void LoadFilterValues()
        {
            // The list is replaced with a new collection rather than cleared. Because the property
            // raises no change notification, only bindings made afterwards see it, as in
            // ShowDialog.
            AllFilterValues = new ObservableCollection<string>();
            AllFilterValues.Add(Constants.DATE_LAST_MODIFICATION);
            AllFilterValues.Add(Constants.DATE_CREATED);
            AllFilterValues.Add(Constants.DATE_PURCHASED);
        }
    }
}
