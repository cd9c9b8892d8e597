/*
 * Decides whether a step in an ItemsControl shows as completed: a step is visible when its
 * position comes before the selected index. With a selected index of 2, steps 0 and 1 are visible
 * and step 2 onward is collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class IsStepCompletedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects at least two values, the item's ContentPresenter container and the selected
            // index as an int; any other input collapses the step.
            if (values[0] is ContentPresenter && values[1] is int)
            {
                bool parameterValue = System.Convert.ToBoolean(parameter.ToString());
                ContentPresenter item = (values[0] as ContentPresenter);
                int selectedIndex = (int)values[1];
                // This is null when the presenter is not a generated item container, which also
                // collapses the step.
                ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
                if (itemsControl != null && item != null)
                {
                    int index = itemsControl.ItemContainerGenerator.IndexFromContainer(item);
                    if (index < selectedIndex)
                    {
                        return Visibility.Visible;
                    }
                }

            }
            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
