/*
 * Holds one account record as plain string properties, including numeric and date values such as
 * balances, so no parsing or validation happens here. Its entity-type override reports Account,
 * which lets code holding the base type tell this record apart.
 */
using System;

namespace Dalteren.Mapping
{
	[Serializable]
	public class AccountEntity : PRIVERIOEntity
	{
		public string Name
		{
			get;
			set;
		}

		public string FullName
		{
			get;
			set;
		}

		public string IsActive
		{
			get;
			set;
		}

		public string Parent
		{
			get;
			set;
		}

		public string Sublevel
		{
			get;
			set;
		}

		public string AccountType 
		{ 
			get;
			set; 
		}

		public string SpecialAccountType 
		{ 
			get;
			set; 
		}
		
		public string AccountNumber 
		{
			get;
			set;
		}

		public string BankNumber 
		{ 
			get;
			set; 
		}

		public string Description 
		{ 
			get;
			set; 
		}

		/// <summary>
		/// Kept as text like the other balances and dates; callers must parse it themselves.
		/// </summary>
		public string OpenBalance 
		{ 
			get;
			set; 
		}

		public string OpenBalanceDate 
		{ 
			get;
			set; 
		}

		public string Balance 
		{ 
			get;
			set; 
		}

		public string TotalBalance 
		{ 
			get;
			set; 
		}

		public string Currency 
		{ 
			get;
			set; 
		}

		public string TaxLine 
		{ 
			get;
			set; 
		}

		public string SalesTaxCode 
		{ 
			get;
			set; 
		}

		/// <summary>
		/// Returns a fixed tag that does not depend on any property value.
		/// </summary>
		public override PRIVERIO.EntityType GetEntityType()
		{
			return PRIVERIO.EntityType.Account;
		}
	}
}
