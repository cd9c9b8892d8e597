/*
 * Holds a discount item's settings as plain strings plus a CustomFieldsEntity, and identifies
 * itself to the PRIVERIOEntity base as ItemDiscount through GetEntityType. The constructor creates
 * the custom fields container, and each property simply stores or returns its private field
 * without validation.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
	[Serializable]
	public class ItemDiscountEntity : PRIVERIOEntity
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string fullName;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string isActive;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string parent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string sublevel;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string className;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string itemDesc;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string salesTax;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string discountRate;

		/// <summary>
		/// Kept separately from discountRate, and neither setter updates the other, so a caller
		/// that sets one leaves the other at its old value or null.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string discountRatePercent;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string account;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string barCode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string assignEvenIfUsed;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string allowOverride;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private CustomFieldsEntity customFields;

		/// <summary>
		/// Assigns through the CustomFields property, not the field; because that setter only
		/// stores the value, the effect is the same as writing customFields directly.
		/// </summary>
		public ItemDiscountEntity()
		{
			this.CustomFields = new CustomFieldsEntity();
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

		public string Sublevel
		{
			get
			{
				return this.sublevel;
			}
			set
			{
				this.sublevel = value;
			}
		}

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

		public string ItemDesc
		{
			get
			{
				return this.itemDesc;
			}
			set
			{
				this.itemDesc = value;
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

		/// <summary>
		/// Stored as whatever text the caller supplies; nothing parses it or checks it against
		/// DiscountRatePercent.
		/// </summary>
		public string DiscountRate
		{
			get
			{
				return this.discountRate;
			}
			set
			{
				this.discountRate = value;
			}
		}

		public string DiscountRatePercent
		{
			get
			{
				return this.discountRatePercent;
			}
			set
			{
				this.discountRatePercent = value;
			}
		}

		public string Account
		{
			get
			{
				return this.account;
			}
			set
			{
				this.account = value;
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

		/// <summary>
		/// Non-null after construction, but replaceable or nullable through this setter.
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
		/// Always returns ItemDiscount, so the base class sees every instance of this type as the
		/// same entity kind.
		/// </summary>
		public override EntityType GetEntityType()
		{
			return EntityType.ItemDiscount;
		}
	}
}
