/*
 * Keeps the view model's ScheduleExport.DaysOfWeek list of three-letter day abbreviations in step
 * with seven day check boxes. The check and uncheck handlers map a box's Name to its abbreviation
 * and add or remove it. When the control loads, any saved days are pushed back onto the boxes. All
 * three paths assume DataContext is a ScheduleViewModel and cast it with no null check.
 */
using Dalteren.transactions.UI.WinUI.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dalteren.transactions.UI.WinUI.Controls
{
    public partial class ScheduleControl : UserControl
    {
        public ScheduleControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The Name-to-day mapping is by exact string match, so a box whose Name matches none of
        /// the seven is ignored. Add does not skip duplicates, so a day already in the list gets a
        /// second entry.
        /// </summary>
        private void OnCheckBoxChecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            var viewModel = this.DataContext as ScheduleViewModel;
            // Creates the list on first use, so checking a day works even when the export has no
            // days yet.
            if (viewModel.ScheduleExport.DaysOfWeek==null)
            {
                viewModel.ScheduleExport.DaysOfWeek = new List<string>();
            }
            if (checkBox.Name == "SunCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Sun");
            }
            else if (checkBox.Name == "MonCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Mon");
            }
            else if (checkBox.Name == "TueCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Tue");
            }
            else if (checkBox.Name == "WedCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Wed");
            }
            else if (checkBox.Name == "ThuCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Thu");
            }
            else if (checkBox.Name == "FriCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Fri");
            }
            else if (checkBox.Name == "SatCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Add("Sat");
            }
        }

        /// <summary>
        /// Mirrors OnCheckBoxChecked, but it has no null guard for DaysOfWeek. List.Remove deletes
        /// only the first matching entry and does nothing if the day is absent.
        /// </summary>
        private void OnCheckBoxUnChecked(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as CheckBox;
            var viewModel = this.DataContext as ScheduleViewModel;
            if (checkBox.Name == "SunCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Sun");
            }
            else if (checkBox.Name == "MonCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Mon");
            }
            else if (checkBox.Name == "TueCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Tue");
            }
            else if (checkBox.Name == "WedCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Wed");
            }
            else if (checkBox.Name == "ThuCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Thu");
            }
            else if (checkBox.Name == "FriCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Fri");
            }
            else if (checkBox.Name == "SatCheckBox")
            {
                viewModel.ScheduleExport.DaysOfWeek.Remove("Sat");
            }
        }

        /// <summary>
        /// Runs only when the saved list holds at least one day, so a null or empty list leaves the
        /// boxes in their XAML state. For a saved list of "Mon" and "Fri", the copy keeps both,
        /// every box is cleared, the list is emptied, and then only MonCheckBox and FriCheckBox are
        /// set. The boxes are set in Sunday-to-Saturday order, whatever order the saved list used.
        /// </summary>
        private void SelectCheckBoxes()
        {
            var viewModel = this.DataContext as ScheduleViewModel;
            if (viewModel.ScheduleExport.DaysOfWeek!= null && viewModel.ScheduleExport.DaysOfWeek.Count > 0)
            {
                // Snapshots the days first, because the list itself is cleared before the boxes
                // are re-checked.
                var tempList = viewModel.ScheduleExport.DaysOfWeek.ToList();
                // WPF raises Checked only when IsChecked actually changes, so every box is cleared
                // first to make each later true assignment a real change.
                foreach (var dayCheckBox in new[] { SunCheckBox, MonCheckBox, TueCheckBox, WedCheckBox, ThuCheckBox, FriCheckBox, SatCheckBox })
                {
                    dayCheckBox.IsChecked = false;
                }
                // After this point, the list holds only what the check-box event handling adds
                // back.
                viewModel.ScheduleExport.DaysOfWeek.Clear();
                if (tempList.Contains("Sun"))
                {
                    SunCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Mon"))
                {
                    MonCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Tue"))
                {
                    TueCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Wed"))
                {
                    WedCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Thu"))
                {
                    ThuCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Fri"))
                {
                    FriCheckBox.IsChecked = true;
                }
                if (tempList.Contains("Sat"))
                {
                    SatCheckBox.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Restores the boxes from the view model once the control is loaded and its DataContext is
        /// available.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            SelectCheckBoxes();
        }
    }
}
