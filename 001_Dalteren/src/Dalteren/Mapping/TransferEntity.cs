/*
 * Holds one account-to-account transfer record as plain string fields and reports itself as
 * EntityType.Transfer through its GetEntityType override. Each property stores and returns its
 * field unchanged, and the empty constructor sets nothing, so every value starts as null until
 * assigned.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using Dalteren.PRIVERIO;

namespace Dalteren.Mapping
{
    [Serializable()]
    public class TransferEntity : PRIVERIOEntity
    {
        /// <summary>
        /// Backing fields are hidden from the debugger so only the public properties show when
        /// inspecting a transfer.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string txnDate;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string transferFromAccount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string fromAccountBalance;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string transferToAccount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string toAccountBalance;
		/// <summary>
		/// Named classValue because class is a C# keyword; the Class property exposes it.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string classValue;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string amount;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string memo;

        public string TxnDate {
            get {
                return txnDate;
            }
            set {
                txnDate = value;
            }
        }

        public string TransferFromAccount {
            get {
                return transferFromAccount;
            }
            set {
                transferFromAccount = value;
            }
        }

        /// <summary>
        /// Balances are stored as given: setting Amount to "100" changes neither FromAccountBalance
        /// nor ToAccountBalance, and nothing checks that the from and to accounts differ.
        /// </summary>
        public string FromAccountBalance {
            get {
                return fromAccountBalance;
            }
            set {
                fromAccountBalance = value;
            }
        }

        public string TransferToAccount {
            get {
                return transferToAccount;
            }
            set {
                transferToAccount = value;
            }
        }

        public string ToAccountBalance {
            get {
                return toAccountBalance;
            }
            set {
                toAccountBalance = value;
            }
        }

        public string Class {
            get {
                return classValue;
            }
            set {
                classValue = value;
            }
        }

        public string Amount {
            get {
                return amount;
            }
            set {
                amount = value;
            }
        }

        public string Memo {
            get {
                return memo;
            }
            set {
                memo = value;
            }
        }

		/// <summary>
		/// Returns the fixed EntityType.Transfer tag so code holding a PRIVERIOEntity reference can
		/// recognise a transfer without a type check.
		/// </summary>
		public override EntityType GetEntityType()
        {
			return EntityType.Transfer;
        }

        /// <summary>
        /// Parameterless constructor with no body; all eight fields remain null until a caller sets
        /// them.
        /// </summary>
        public TransferEntity() 
        {
        }
    }
}
