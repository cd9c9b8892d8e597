/*
 * Maps a BuildAssemblyRet XML element onto a TxnEntity subclass through XmlSerializer attributes,
 * binding each named child element to one property. Quantities, flags and dates stay as raw
 * strings, so callers must parse them. Component lines are read from repeated ComponentItemLineRet
 * elements into a list of ComponentItemLine.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    [XmlRoot("BuildAssemblyRet")]
    public class BuildAssembly : TxnEntity
    {
        [XmlElement(ElementName = "ItemInventoryAssemblyRef")]
        public FieldRefEntity ItemInventoryAssembly { get; set; }

        [XmlElement(ElementName = "InventorySiteRef")]
        public FieldRefEntity InventorySite { get; set; }

        [XmlElement(ElementName = "InventorySiteLocationRef")]
        public FieldRefEntity InventorySiteLocation { get; set; }

        [XmlElement(ElementName = "SerialNumber")]
        public string SerialNumber { get; set; }

        [XmlElement(ElementName = "LotNumber")]
        public string LotNumber { get; set; }

        [XmlElement(ElementName = "ExpirationDateForSerialLotNumber")]
        public string ExpirationDateForSerialLotNumber { get; set; }

        [XmlElement(ElementName = "Memo")]
        public string Memo { get; set; }

        [XmlElement(ElementName = "IsPending")]
        public string IsPending { get; set; }

        [XmlElement(ElementName = "QuantityToBuild")]
        public string QuantityToBuild { get; set; }

        [XmlElement(ElementName = "QuantityCanBuild")]
        public string QuantityCanBuild { get; set; }

        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand { get; set; }

        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public string QuantityOnSalesOrder { get; set; }

        /// <summary>
        /// The property name differs from the XML element: ExternalGUID is read into ExternalID.
        /// </summary>
        [XmlElement(ElementName = "ExternalGUID")]
        public string ExternalID { get; set; }

        /// <summary>
        /// XmlElement on a list with no wrapper element makes each repeated ComponentItemLineRet
        /// sibling one list entry.
        /// </summary>
        [XmlElement(ElementName = "ComponentItemLineRet")]
        public List<ComponentItemLine> ComponentItemLines { get; set; }

        /// <summary>
        /// XmlIgnore keeps this property and RemovePending out of serialization in both directions.
        /// </summary>
        [XmlIgnore]
        public string MarkPendingIfRequired { get; set; }

        [XmlIgnore]
        public string RemovePending { get; set; }

        public BuildAssembly() { }

    }
}
