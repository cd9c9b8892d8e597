/*
 * Holds one assembly-build record read from or written to an XML element named BuildAssemblyRet by
 * XmlSerializer, on top of whatever the unshown TxnEntity base carries. Each property maps to the
 * child element named in its attribute, so the XML name can differ from the C# name. Quantities,
 * dates and flags are kept as raw strings, so no parsing or range checking happens here and
 * callers must convert them. Component lines sit as repeated ComponentItemLineRet children
 * directly under the root, and the two XmlIgnore properties exist only in memory.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot sets the element name only when this type is the top-level object being serialized.
    /// </summary>
    [XmlRoot("BuildAssemblyRet")]
    public class BuildAssembly : TxnEntity
    {
        /// <summary>
        /// The three reference fields start null, and XmlSerializer writes no element for a null
        /// reference property.
        /// </summary>
        private FieldRefEntity _itemInventoryAssembly = null;

        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssembly
        {
            get { return _itemInventoryAssembly; }
            set { _itemInventoryAssembly = value; }
        }

        private FieldRefEntity _inventorysite = null;
        
        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite
        {
            get { return _inventorysite; }
            set { _inventorysite = value; }
        }

        private FieldRefEntity _inventorysitelocation = null;

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation
        {
            get { return _inventorysitelocation; }
            set { _inventorysitelocation = value; }
        }
		private string _serialnumber;
        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber
        {
            get { return _serialnumber; }
            set { _serialnumber = value; }
        }
		private string _lotnumber;
        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber
        {
            get { return _lotnumber; }
            set { _lotnumber = value; }
        }
		private string _expirationdate;
        /// <summary>
        /// Kept as text, so an expiration date passes through exactly as written, with no date
        /// parsing or format check.
        /// </summary>
        [XmlElement(ElementName = "ExpirationDateForSerialLotNumber")]
        public string ExpirationDateForSerialLotNumber
        {
            get { return _expirationdate; }
            set { _expirationdate = value; }
        }
		private string _memo;
        [XmlElement(ElementName = "Memo")]
        public string Memo
        {
            get { return _memo; }
            set { _memo = value; }
        }
		private string _ripending;
        /// <summary>
        /// A string rather than a bool, so any text is accepted here and never checked against true
        /// or false.
        /// </summary>
        [XmlElement(ElementName = "IsPending")]
        public string IsPending
        {
            get { return _ripending; }
            set { _ripending = value; }

        }
		private string _quantitytobuild;
        /// <summary>
        /// Quantities are strings, so comparing or adding them, for example to build against
        /// QuantityCanBuild, needs the caller to parse them first.
        /// </summary>
        [XmlElement(ElementName = "QuantityToBuild")]

        public string QuantityToBuild
        {
            get { return _quantitytobuild; }
            set { _quantitytobuild = value; }
        }
		private string _quantitycanbuild;
        [XmlElement(ElementName = "QuantityCanBuild")]
        public string QuantityCanBuild
        {
            get { return _quantitycanbuild; }
            set { _quantitycanbuild = value; }
        }
		private string _quantityonhand;
        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand
        {
            get { return _quantityonhand; }
            set { _quantityonhand = value; }
        }
		private string _quantityonsalesorder;
        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public string QuantityOnSalesOrder
        {
            get { return _quantityonsalesorder; }
            set { _quantityonsalesorder = value; }
        }
		private string _externalid;
        /// <summary>
        /// The XML element is ExternalGUID while the property is ExternalID; only the element name
        /// matters to the serializer.
        /// </summary>
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalID
        {
            get { return _externalid; }
            set { _externalid = value; }
        }
        private List<ComponentItemLine> _componentitemline;
        /// <summary>
        /// With XmlElement on a list there is no wrapping element: each ComponentItemLineRet child
        /// becomes one entry in this list.
        /// </summary>
        [XmlElement(ElementName = "ComponentItemLineRet")]
        public List<ComponentItemLine> ComponentItemLines
        {
            get { return _componentitemline; }
            set { _componentitemline = value; }
        }
		
		/// <summary>
		/// XmlIgnore keeps this and RemovePending out of the XML in both directions, so their
		/// values are lost across a serialize and deserialize round trip.
		/// </summary>
		[XmlIgnore]
		public string MarkPendingIfRequired
        {
			get;
			set;
		}
		[XmlIgnore]
		public string RemovePending
        {
			get;
			set;
		}

    }       
}
