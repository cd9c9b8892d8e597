/*
 * Holds one item record as a set of text values plus a nested custom-fields object, and identifies
 * itself to code that handles the PRIVERIOEntity base type. Every value is a string kept exactly
 * as assigned, with no parsing, trimming or checking, so callers must convert numbers, flags and
 * dates themselves. The constructor creates the custom-fields object so a new item never starts
 * with a null one. Otherwise each property only reads or writes its own private field, and no
 * property depends on another.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
	/// <summary>
	/// Runtime serialization writes every instance field, including _customFields, so
	/// CustomFieldsEntity must also be serializable or serializing an item with a non-null
	/// CustomFields will fail.
	/// </summary>
	[Serializable]
	public class ItemEntity : PRIVERIOEntity
	{
		/// <summary>
		/// Each backing field is hidden from the debugger's variable view, so a debugger shows
		/// these values only through the public properties.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _itemType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _itemSubtype;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _fullName;

		/// <summary>
		/// The active flag is stored as text, not as a bool, so any string is accepted and the
		/// class assigns no meaning to values such as "true" or "1".
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _isActive;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _sublevel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _class;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _unitOfMeasureSet;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _salesTax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _manufacturerPartNumber;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _incomeAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _cogsAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _prefVendor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _assetAccount;

		/// <summary>
		/// The reorder point and the quantity, cost and price fields that follow are numbers held
		/// as strings, so a value like "12.5" is neither parsed nor range-checked here.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _reorderPoint;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _max;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quantityOnHand;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _averageCost;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quantityOnOrder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _quantityOnSalesOrder;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _price;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _salesDescription;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _purchaseDescription;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _purchaseCost;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _purchaseTaxCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _expenseAccount;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _barCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _assignEvenIfUsed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _allowOverride;

		/// <summary>
		/// The total value is stored separately and is never computed here from QuantityOnHand and
		/// AverageCost, so changing either of those leaves it unchanged.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _totalValue;

		/// <summary>
		/// The date is kept as text, so its format is whatever the code filling the record uses,
		/// and it is never parsed into a DateTime.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string _inventoryDate;

		/// <summary>
		/// The constructor sets this field, but the CustomFields setter accepts any value,
		/// including null, afterwards.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CustomFieldsEntity _customFields;

		/// <summary>
		/// The base class constructor runs first, then CustomFields is filled, so an item built
		/// here exposes an empty CustomFieldsEntity rather than null.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ItemEntity()
		{
			// Assigning through the property rather than the field gives the same result, because
			// the setter only stores the value.
			CustomFields = new CustomFieldsEntity();
		}

		public string ItemType
		{
			// NoInlining keeps every accessor a real method call, so reads and writes of these
			// properties show up as separate frames in stack traces and profilers.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _itemType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_itemType = value;
			}
		}

		public string ItemSubtype
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _itemSubtype;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_itemSubtype = value;
			}
		}

		public string FullName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _fullName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_fullName = value;
			}
		}

		public string IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_isActive = value;
			}
		}

		public string Parent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _parent;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_parent = value;
			}
		}

		public string Sublevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _sublevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_sublevel = value;
			}
		}

		/// <summary>
		/// The property is named Class but is an ordinary string value. It has no link to the .NET
		/// type of this object.
		/// </summary>
		public string Class
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _class;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_class = value;
			}
		}

		public string UnitOfMeasureSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _unitOfMeasureSet;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_unitOfMeasureSet = value;
			}
		}

		public string SalesTax
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _salesTax;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_salesTax = value;
			}
		}

		public string ManufacturerPartNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _manufacturerPartNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_manufacturerPartNumber = value;
			}
		}

		public string IncomeAccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _incomeAccount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_incomeAccount = value;
			}
		}

		/// <summary>
		/// The property name is upper-case while its backing field is _cogsAccount. Code that
		/// refers to this value by member name must use COGSAccount.
		/// </summary>
		public string COGSAccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _cogsAccount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_cogsAccount = value;
			}
		}

		public string PrefVendor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _prefVendor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_prefVendor = value;
			}
		}

		public string AssetAccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _assetAccount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_assetAccount = value;
			}
		}

		public string ReorderPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _reorderPoint;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_reorderPoint = value;
			}
		}

		/// <summary>
		/// Max is stored apart from ReorderPoint, and nothing here checks that one is greater than
		/// the other.
		/// </summary>
		public string Max
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _max;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_max = value;
			}
		}

		public string QuantityOnHand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quantityOnHand;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quantityOnHand = value;
			}
		}

		public string AverageCost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _averageCost;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_averageCost = value;
			}
		}

		public string QuantityOnOrder
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quantityOnOrder;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quantityOnOrder = value;
			}
		}

		public string QuantityOnSalesOrder
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _quantityOnSalesOrder;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_quantityOnSalesOrder = value;
			}
		}

		/// <summary>
		/// The sales price and the purchase cost further down are independent strings, so a price
		/// lower than the cost is accepted.
		/// </summary>
		public string Price
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _price;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_price = value;
			}
		}

		public string SalesDescription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _salesDescription;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_salesDescription = value;
			}
		}

		public string PurchaseDescription
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _purchaseDescription;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_purchaseDescription = value;
			}
		}

		public string PurchaseCost
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _purchaseCost;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_purchaseCost = value;
			}
		}

		public string PurchaseTaxCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _purchaseTaxCode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_purchaseTaxCode = value;
			}
		}

		public string ExpenseAccount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _expenseAccount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_expenseAccount = value;
			}
		}

		public string BarCode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _barCode;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_barCode = value;
			}
		}

		/// <summary>
		/// This and AllowOverride hold flag-like values as plain text, with the same lack of
		/// conversion as IsActive.
		/// </summary>
		public string AssignEvenIfUsed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _assignEvenIfUsed;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_assignEvenIfUsed = value;
			}
		}

		public string AllowOverride
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _allowOverride;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_allowOverride = value;
			}
		}

		public string TotalValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _totalValue;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_totalValue = value;
			}
		}

		public string InventoryDate
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _inventoryDate;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_inventoryDate = value;
			}
		}

		/// <summary>
		/// The getter returns the stored instance itself, not a copy. Changes made through it
		/// therefore change this item, and assigning one item's CustomFields to another makes both
		/// items share one object.
		/// </summary>
		public CustomFieldsEntity CustomFields
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _customFields;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_customFields = value;
			}
		}

		/// <summary>
		/// Reports this record as an item so code working on the PRIVERIOEntity base type can tell it
		/// apart from other entity kinds; keep this in step with the class if it is reused for
		/// another kind.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override EntityType GetEntityType()
		{
			// The result is a constant that does not depend on any field, so even an item whose
			// values are all null reports itself as an item.
			return EntityType.Item;
		}
	}
}
