// Stand-in for Telerik's DataItemCollection: the items a RadGridView shows, read as a sequence of objects.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace Telerik.Windows.Data
{
    public class DataItemCollection : IEnumerable<object>
    {
        private readonly ItemCollection items;

        public DataItemCollection(ItemCollection items)
        {
            this.items = items;
        }

        public int Count => items.Count;

        public object this[int index] => items[index];

        public void Refresh() => items.Refresh();

        public IEnumerator<object> GetEnumerator() => items.Cast<object>().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
