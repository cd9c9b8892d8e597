namespace Dalteren.transactions.UI.WinUI.ViewModel
{
    #region Using

    using System.ComponentModel;

    #endregion

    #region Entities View
    /// <summary>
    /// Entities View stores source - what the collection which Radio Button List(Entity) View Binding
    /// Header - Header name from resource
    /// DetailedHeader - DetailedHeader from resource
    /// </summary>
    public class EntitiesView
    {
        /// <summary>
        /// Holds one entity group for the radio button list; the constructor sets all three values
        /// and nothing here checks them, so a null source or header passes straight to the binding.
        /// </summary>
        private ICollectionView m_source;
        private string m_header;
        private string m_detailedHeader;

        public EntitiesView(ICollectionView source, string header, string detailedHeader)
        {
            Source = source;
            Header = header;
            DetailedHeader = detailedHeader;
        }

        /// <summary>
        /// Plain property with no change notification, so replacing Source after binding does not
        /// refresh the view.
        /// </summary>
        public ICollectionView Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        public string Header
        {
            get { return m_header; }
            set { m_header = value; }
        }

        public string DetailedHeader
        {
            get { return m_detailedHeader; }
            set { m_detailedHeader = value; }
        }
    } 
    #endregion
}
