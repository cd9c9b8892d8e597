/*
 * Shows a completion marker on steps that come before the current step of a step list. The first
 * value is the item's ContentPresenter and the second is the current step index. The converter
 * finds the presenter's position in its owning ItemsControl and returns Visible only when that
 * position is lower.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dalteren.transactions.UI.WinUI.Converters
{
    public class IsStepCompletedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // If either value has another type, as it does while still
            // DependencyProperty.UnsetValue, the marker stays collapsed.
            if ((values[0] is ContentPresenter) && (values[1] is int))
            {
                bool toConvert = System.Convert.ToBoolean(parameter.ToString());

                ContentPresenter submittedElement = values[0] as ContentPresenter;
                int currentIndex = (int)values[1];
                // The result is null when the presenter isn't a generated item container, which
                // leaves the marker collapsed.
                ItemsControl owner = ItemsControl.ItemsControlFromItemContainer(submittedElement);
                // The comparison is strict: with currentIndex 2, items 0 and 1 are Visible and
                // item 2, the current step, is Collapsed.
                if (owner != null && submittedElement != null && owner.ItemContainerGenerator.IndexFromContainer(submittedElement) < currentIndex)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
