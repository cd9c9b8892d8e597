/*
 * Bundles an ICollectionView with a header and a detailed header; the constructor fills all three,
 * and each property stays settable afterwards.
 */
using System.ComponentModel;

namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    public class EntitiesView
    {
        public EntitiesView( ICollectionView source, string header, string detailedHeader )
        {
            Source = source;
            Header = header;
            DetailedHeader = detailedHeader;
        }

        public ICollectionView Source { get; set; }
        public string Header { get; set; }
        public string DetailedHeader { get; set; }
    }
}
