// Stand-in for Telerik's visual-tree extensions: ChildrenOfType and FindChildByType walk the WPF visual tree.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Telerik.Windows.Controls
{
    public static class ChildrenOfTypeExtensions
    {
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                    yield return match;
                foreach (var descendant in child.ChildrenOfType<T>())
                    yield return descendant;
            }
        }

        public static T FindChildByType<T>(this DependencyObject element) where T : DependencyObject =>
            element.ChildrenOfType<T>().FirstOrDefault();
    }
}
