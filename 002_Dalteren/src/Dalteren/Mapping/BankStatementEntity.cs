/*
 * Extends a purchase line with bank-statement fields, all held as strings, and reports
 * BankStatement as its entity type in place of the base type's answer.
 */
using System;

namespace Dalteren.Mapping
{
	[Serializable]
	public class BankStatementEntity : PurchaseLineEntity
	{
		public string TxnDate
		{
			get;
			set;
		}

		public string BankAccount
		{
			get;
			set;
		}

		public string Payee
		{
			get;
			set;
		}

		public string Amount
		{
			get;
			set;
		}

		public string CheckNumber
		{
			get;
			set;
		}

		public string Currency
		{
			get;
			set;
		}

		public string ExchangeRate
		{
			get;
			set;
		}

		/// <summary>
		/// Debit and Credit sit beside Amount, and no code here links or checks them against each
		/// other.
		/// </summary>
		public string Debit
		{
			get;
			set;
		}

		public string Credit
		{
			get;
			set;
		}

		public string IsToBePrinted
		{
			get;
			set;
		}

		public override PRIVERIO.EntityType GetEntityType()
		{
			return PRIVERIO.EntityType.BankStatement;
		}
	}
}
