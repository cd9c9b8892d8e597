/*
 * Maps one assembly item to and from XML with XmlSerializer, storing each mapped element in a
 * private field behind a plain get/set property. Links to other records are held as FieldRefEntity
 * objects, and amounts, quantities and counts are kept as raw strings. Component lines are held as
 * a list of ItemInventoryAssemblyLine objects. The properties do no checks or conversion, so
 * callers must parse the text values themselves and handle nulls when elements are absent.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// XmlRoot only takes effect when this type is the document root: the root element is then
    /// named ItemInventoryAssemblyRet instead of the class name. When the type is nested, the
    /// containing member's attribute sets the element name.
    /// </summary>
    [XmlRoot("ItemInventoryAssemblyRet")]
    public class ItemAssembly : ListEntity
    {
        /// <summary>
        /// Only code can fill this field, because its property is XmlIgnore; the barcode that
        /// travels in XML is the plain string in barCodeValue.
        /// </summary>
        private FieldBarCode barCode;
        private string barCodeValue;
        private FieldRefEntity itemClass;
        private string manufacturerPartNumber;
        private FieldRefEntity unitOfMeasureSet;
        private FieldRefEntity salesTaxCode;
        private string salesDescription;
        /// <summary>
        /// Prices, costs and quantities stay as strings, so the serializer copies element text
        /// unchanged, with no numeric parsing or reformatting; a missing element leaves the field
        /// null.
        /// </summary>
        private string salesPrice;
        private FieldRefEntity incomeAccount;
        private string purchaseDescription;
        private string purchaseCost;
        private FieldRefEntity cogsAccount;
        private FieldRefEntity prefVendor;
        private FieldRefEntity assetAccount;
        private string buildPoint;
        private string max;
        private string totalValue;
        private string quantityOnHand;
        private string inventoryDate;
        private string averageCost;
        private string quantityOnOrder;
        private string quantityOnSalesOrder;
        /// <summary>
        /// Stays null until something assigns it, either the serializer or a caller through the
        /// setter.
        /// </summary>
        private List<ItemInventoryAssemblyLine> itemInventoryAssemblyLine;
        /// <summary>
        /// XmlIgnore stops the serializer from writing this value, and an incoming BarCode element
        /// is treated as unknown and skipped.
        /// </summary>
        [XmlIgnore]
        public FieldBarCode BarCode
        {
            get
            {
                return barCode;
            }
            set
            {
                barCode = value;
            }
        }

        [XmlElement(ElementName = "BarCodeValue")]
        public string BarCodeValue
        {
            get
            {
                return barCodeValue;
            }
            set
            {
                barCodeValue = value;
            }
        }

        /// <summary>
        /// The property is named Class but reads and writes the ClassRef element; like every other
        /// *Ref element here, it holds a FieldRefEntity reference.
        /// </summary>
        [XmlElement(ElementName = "ClassRef")]
        public FieldRefEntity Class
        {
            get
            {
                return itemClass;
            }
            set
            {
                itemClass = value;
            }
        }

        [XmlElement(ElementName = "ManufacturerPartNumber")]
        public string ManufacturerPartNumber
        {
            get
            {
                return manufacturerPartNumber;
            }
            set
            {
                manufacturerPartNumber = value;
            }
        }

        [XmlElement(ElementName = "UnitOfMeasureSetRef")]
        public FieldRefEntity UnitOfMeasureSet
        {
            get
            {
                return unitOfMeasureSet;
            }
            set
            {
                unitOfMeasureSet = value;
            }
        }

        [XmlElement(ElementName = "SalesTaxCodeRef")]
        public FieldRefEntity SalesTaxCode
        {
            get
            {
                return salesTaxCode;
            }
            set
            {
                salesTaxCode = value;
            }
        }

        [XmlElement(ElementName = "SalesDesc")]
        public string SalesDescription
        {
            get
            {
                return salesDescription;
            }
            set
            {
                salesDescription = value;
            }
        }

        [XmlElement(ElementName = "SalesPrice")]
        public string SalesPrice
        {
            get
            {
                return salesPrice;
            }
            set
            {
                salesPrice = value;
            }
        }

        [XmlElement(ElementName = "IncomeAccountRef")]
        public FieldRefEntity IncomeAccount
        {
            get
            {
                return incomeAccount;
            }
            set
            {
                incomeAccount = value;
            }
        }

        [XmlElement(ElementName = "PurchaseDesc")]
        public string PurchaseDescription
        {
            get
            {
                return purchaseDescription;
            }
            set
            {
                purchaseDescription = value;
            }
        }

        [XmlElement(ElementName = "PurchaseCost")]
        public string PurchaseCost
        {
            get
            {
                return purchaseCost;
            }
            set
            {
                purchaseCost = value;
            }
        }

        [XmlElement(ElementName = "COGSAccountRef")]
        public FieldRefEntity COGSAccount
        {
            get
            {
                return cogsAccount;
            }
            set
            {
                cogsAccount = value;
            }
        }

        [XmlElement(ElementName = "PrefVendorRef")]
        public FieldRefEntity PrefVendor
        {
            get
            {
                return prefVendor;
            }
            set
            {
                prefVendor = value;
            }
        }

        [XmlElement(ElementName = "AssetAccountRef")]
        public FieldRefEntity AssetAccount
        {
            get
            {
                return assetAccount;
            }
            set
            {
                assetAccount = value;
            }
        }

        /// <summary>
        /// BuildPoint and Max are kept as unvalidated text, so nothing stops Max from being lower
        /// than BuildPoint or either from being non-numeric.
        /// </summary>
        [XmlElement(ElementName = "BuildPoint")]
        public string BuildPoint
        {
            get
            {
                return buildPoint;
            }
            set
            {
                buildPoint = value;
            }
        }

        [XmlElement(ElementName = "Max")]
        public string Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }

        /// <summary>
        /// With XmlIgnore, TotalValue is neither written nor read from XML, so it only holds what
        /// code assigns after deserialization.
        /// </summary>
        [XmlIgnore]
        public string TotalValue
        {
            get
            {
                return totalValue;
            }
            set
            {
                totalValue = value;
            }
        }

        [XmlElement(ElementName = "QuantityOnHand")]
        public string QuantityOnHand
        {
            get
            {
                return quantityOnHand;
            }
            set
            {
                quantityOnHand = value;
            }
        }

        /// <summary>
        /// Also XmlIgnore: InventoryDate never comes from or goes to XML, and as a string it
        /// carries no date format rule.
        /// </summary>
        [XmlIgnore]
        public string InventoryDate
        {
            get
            {
                return inventoryDate;
            }
            set
            {
                inventoryDate = value;
            }
        }

        [XmlElement(ElementName = "AverageCost")]
        public string AverageCost
        {
            get
            {
                return averageCost;
            }
            set
            {
                averageCost = value;
            }
        }

        [XmlElement(ElementName = "QuantityOnOrder")]
        public string QuantityOnOrder
        {
            get
            {
                return quantityOnOrder;
            }
            set
            {
                quantityOnOrder = value;
            }
        }

        [XmlElement(ElementName = "QuantityOnSalesOrder")]
        public string QuantityOnSalesOrder
        {
            get
            {
                return quantityOnSalesOrder;
            }
            set
            {
                quantityOnSalesOrder = value;
            }
        }

        /// <summary>
        /// XmlElement on a List writes each entry as its own ItemInventoryAssemblyLine element
        /// directly under the root, with no wrapping array element, and reads repeated elements
        /// back into the list in document order.
        /// </summary>
        [XmlElement(ElementName = "ItemInventoryAssemblyLine")]
        public List<ItemInventoryAssemblyLine> ItemInventoryAssemblyLine
        {
            get
            {
                return itemInventoryAssemblyLine;
            }
            // The setter stores the caller's list reference itself, so later changes the caller
            // makes to that list show up here too.
            set
            {
                itemInventoryAssemblyLine = value;
            }
        }
    }
}
