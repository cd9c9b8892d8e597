/*
 * Holds the fields of an inventory assembly item as plain strings plus a CustomFieldsEntity, and
 * reports its kind to the PRIVERIOEntity base through GetEntityType. Every property is a bare
 * get/set over a private field, with no parsing, validation or change tracking, so whatever text a
 * caller assigns, including null or empty, is kept as is. The constructor is the only place that
 * builds state, creating the custom fields container so a new instance starts with a non-null
 * CustomFields. Nothing here relates one field to another; quantities, costs and totals are
 * independent strings.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
	/// <summary>
	/// Serializable makes runtime serialization walk every private field below, including
	/// customFields, so the object assigned there has to be serializable as well for an instance to
	/// serialize.
	/// </summary>
	[Serializable]
	public class ItemAssemblyEntity : PRIVERIOEntity
	{
		/// <summary>
		/// Each backing field is hidden from the debugger so a watch window lists every value once,
		/// under its public property, rather than twice.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string className;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fullName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string manufacturerPartNumber;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string unitOfMeasureSet;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string salesTax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string incomeAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string cogsAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string prefVendor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string assetAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string buildPoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string max;

		/// <summary>
		/// Quantities, costs and prices are stored as strings, so a value such as "12.5" stays text
		/// until a caller parses it, and any number format is accepted unchecked.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string quantityOnHand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string averageCost;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string quantityOnOrder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string quantityOnSalesOrder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string inventoryItem;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string quantity;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string salesPrice;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string salesDescription;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string purchaseDescription;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string purchaseCost;

		/// <summary>
		/// totalValue is stored as given and is not computed from quantityOnHand and averageCost,
		/// so the three can disagree.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string totalValue;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string inventoryDate;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string barCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string assignEvenIfUsed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string allowOverride;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string isActive;

		/// <summary>
		/// Starts as the instance made in the constructor, but the setter can swap it or set it to
		/// null later.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CustomFieldsEntity customFields;

		/// <summary>
		/// Exposed as Class but backed by className, since a field cannot be named class in C#
		/// without an escape.
		/// </summary>
		public string Class
		{
			get
			{
				return this.className;
			}
			set
			{
				this.className = value;
			}
		}

		public string FullName
		{
			get
			{
				return this.fullName;
			}
			set
			{
				this.fullName = value;
			}
		}

		public string ManufacturerPartNumber
		{
			get
			{
				return this.manufacturerPartNumber;
			}
			set
			{
				this.manufacturerPartNumber = value;
			}
		}

		public string UnitOfMeasureSet
		{
			get
			{
				return this.unitOfMeasureSet;
			}
			set
			{
				this.unitOfMeasureSet = value;
			}
		}

		public string SalesTax
		{
			get
			{
				return this.salesTax;
			}
			set
			{
				this.salesTax = value;
			}
		}

		public string IncomeAccount
		{
			get
			{
				return this.incomeAccount;
			}
			set
			{
				this.incomeAccount = value;
			}
		}

		public string COGSAccount
		{
			get
			{
				return this.cogsAccount;
			}
			set
			{
				this.cogsAccount = value;
			}
		}

		public string PrefVendor
		{
			get
			{
				return this.prefVendor;
			}
			set
			{
				this.prefVendor = value;
			}
		}

		public string AssetAccount
		{
			get
			{
				return this.assetAccount;
			}
			set
			{
				this.assetAccount = value;
			}
		}

		public string BuildPoint
		{
			get
			{
				return this.buildPoint;
			}
			set
			{
				this.buildPoint = value;
			}
		}

		public string Max
		{
			get
			{
				return this.max;
			}
			set
			{
				this.max = value;
			}
		}

		/// <summary>
		/// The setter stores any string without checking that it is numeric, so text such as "abc"
		/// is accepted here and only fails where the value is later parsed.
		/// </summary>
		public string QuantityOnHand
		{
			get
			{
				return this.quantityOnHand;
			}
			set
			{
				this.quantityOnHand = value;
			}
		}

		public string AverageCost
		{
			get
			{
				return this.averageCost;
			}
			set
			{
				this.averageCost = value;
			}
		}

		public string QuantityOnOrder
		{
			get
			{
				return this.quantityOnOrder;
			}
			set
			{
				this.quantityOnOrder = value;
			}
		}

		public string QuantityOnSalesOrder
		{
			get
			{
				return this.quantityOnSalesOrder;
			}
			set
			{
				this.quantityOnSalesOrder = value;
			}
		}

		public string InventoryItem
		{
			get
			{
				return this.inventoryItem;
			}
			set
			{
				this.inventoryItem = value;
			}
		}

		public string Quantity
		{
			get
			{
				return this.quantity;
			}
			set
			{
				this.quantity = value;
			}
		}

		public string SalesPrice
		{
			get
			{
				return this.salesPrice;
			}
			set
			{
				this.salesPrice = value;
			}
		}

		public string SalesDescription
		{
			get
			{
				return this.salesDescription;
			}
			set
			{
				this.salesDescription = value;
			}
		}

		public string PurchaseDescription
		{
			get
			{
				return this.purchaseDescription;
			}
			set
			{
				this.purchaseDescription = value;
			}
		}

		public string PurchaseCost
		{
			get
			{
				return this.purchaseCost;
			}
			set
			{
				this.purchaseCost = value;
			}
		}

		/// <summary>
		/// Returns the stored text only; changing QuantityOnHand or AverageCost does not update it.
		/// </summary>
		public string TotalValue
		{
			get
			{
				return this.totalValue;
			}
			set
			{
				this.totalValue = value;
			}
		}

		public string InventoryDate
		{
			get
			{
				return this.inventoryDate;
			}
			set
			{
				this.inventoryDate = value;
			}
		}

		public string Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
			}
		}

		public string BarCode
		{
			get
			{
				return this.barCode;
			}
			set
			{
				this.barCode = value;
			}
		}

		public string AssignEvenIfUsed
		{
			get
			{
				return this.assignEvenIfUsed;
			}
			set
			{
				this.assignEvenIfUsed = value;
			}
		}

		public string AllowOverride
		{
			get
			{
				return this.allowOverride;
			}
			set
			{
				this.allowOverride = value;
			}
		}

		public string IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}

		/// <summary>
		/// Callers that read CustomFields can rely on it being non-null only while nothing has
		/// assigned null through this setter.
		/// </summary>
		public CustomFieldsEntity CustomFields
		{
			get
			{
				return this.customFields;
			}
			set
			{
				this.customFields = value;
			}
		}

		/// <summary>
		/// The base class uses this override to identify the entity kind; it always returns
		/// ItemInventoryAssembly, whatever the field values are.
		/// </summary>
		public override EntityType GetEntityType()
		{
            return EntityType.ItemInventoryAssembly;
		}

		/// <summary>
		/// Creating the container here means CustomFields is usable right after construction
		/// without a null check.
		/// </summary>
		public ItemAssemblyEntity()
		{
			this.customFields = new CustomFieldsEntity();
		}
	}
}
