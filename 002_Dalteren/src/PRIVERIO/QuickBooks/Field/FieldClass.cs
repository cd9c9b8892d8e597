/*
 * Plain data types that XmlSerializer maps to and from XML, each property bound to an element by
 * the name in its XmlElement attribute. Two flat records carry credit card transaction input and
 * result values. FieldUnitOfMeasureSet is read from a root element named UnitOfMeasureSetRet and
 * holds a nested BaseUnit under a BaseUnit element. Every leaf value, including flags and times,
 * is kept as a string, so no parsing or range checking happens here and callers do any conversion.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace PRIVERIO.QuickBooks.Field
{
	# region CreditCardTxnInputInfo

	/// <summary>
	/// Has no XmlRoot attribute, so when serialized on its own its root element takes the class
	/// name; its property element names still come from the attributes below.
	/// </summary>
	public class CreditCardTxnInputInfo
	{
		private string creditCardNumber;

        private string expirationMonth;

        /// <summary>
        /// Kept as a string, so whatever text the element holds is stored as is, with no numeric or
        /// range check.
        /// </summary>
        private string expirationYear;

        private string nameOnCard;

        private string creditCardAddress;

        private string transactionMode;

        private string creditCardPostalCode;

		/// <summary>
		/// Element name matching is case-sensitive, so an incoming element spelled creditCardNumber
		/// is ignored and this property stays null.
		/// </summary>
		[XmlElement( ElementName = "CreditCardNumber" )]
		public string CreditCardNumber
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( creditCardNumber ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { creditCardNumber = value; }
		}

		[XmlElement( ElementName = "ExpirationMonth" )]
		public string ExpirationMonth
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( expirationMonth ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { expirationMonth = value; }
		}

		[XmlElement( ElementName = "ExpirationYear" )]
		public string ExpirationYear
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( expirationYear ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { expirationYear = value; }
		}

		[XmlElement( ElementName = "NameOnCard" )]
		public string NameOnCard
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( nameOnCard ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { nameOnCard = value; }
		}

		[XmlElement( ElementName = "CreditCardAddress" )]
		public string CreditCardAddress
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( creditCardAddress ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { creditCardAddress = value; }
		}

		[XmlElement( ElementName = "TransactionMode" )]
		public string TransactionMode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( transactionMode ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { transactionMode = value; }
		}

		[XmlElement( ElementName = "CreditCardPostalCode" )]
		public string CreditCardPostalCode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( creditCardPostalCode ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { creditCardPostalCode = value; }
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public CreditCardTxnInputInfo()
		{
		}
	}

	# endregion

	# region CreditCardTxnResultInfo

	/// <summary>
	/// Same layout as the input record: seven string properties, each bound to one element, with no
	/// parsing of codes or times.
	/// </summary>
	public class CreditCardTxnResultInfo
	{
		private string resultCode;

        private string resultMessage;

        private string creditCardTransID;

        private string merchantAccountNumber;

        private string authorizationCode;

        private string paymentStatus;

        private string txnAuthorizationTime;

		[XmlElement( ElementName = "ResultCode" )]
		public string ResultCode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( resultCode ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { resultCode = value; }
		}

		[XmlElement( ElementName = "ResultMessage" )]
		public string ResultMessage
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( resultMessage ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { resultMessage = value; }
		}

		[XmlElement( ElementName = "CreditCardTransID" )]
		public string CreditCardTransID
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( creditCardTransID ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { creditCardTransID = value; }
		}

		[XmlElement( ElementName = "MerchantAccountNumber" )]
		public string MerchantAccountNumber
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( merchantAccountNumber ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { merchantAccountNumber = value; }
		}

		[XmlElement( ElementName = "AuthorizationCode" )]
		public string AuthorizationCode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( authorizationCode ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { authorizationCode = value; }
		}

		[XmlElement( ElementName = "PaymentStatus" )]
		public string PaymentStatus
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( paymentStatus ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { paymentStatus = value; }
		}

		/// <summary>
		/// Stored as the element's raw text; turning it into a date, and choosing its format, is
		/// left to the caller.
		/// </summary>
		[XmlElement( ElementName = "TxnAuthorizationTime" )]
		public string TxnAuthorizationTime
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( txnAuthorizationTime ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { txnAuthorizationTime = value; }
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public CreditCardTxnResultInfo()
		{
		}
	}

	# endregion

	# region FieldUnitOfMeasureSet

	/// <summary>
	/// XmlRoot lets an XmlSerializer built for this type read a document whose root element is
	/// UnitOfMeasureSetRet; a root with another name makes Deserialize throw
	/// InvalidOperationException.
	/// </summary>
	[XmlRoot( "UnitOfMeasureSetRet" )]
	public class FieldUnitOfMeasureSet
	{
		private string name;

        private string listId;

        private string isActive;

        private BaseUnit baseUnit;

		[XmlElement( ElementName = "Name" )]
		public string Name
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( name ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { name = value; }
		}

		[XmlElement( ElementName = "ListID" )]
		public string ListID
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( listId ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { listId = value; }
		}

		/// <summary>
		/// Held as text, so a value such as "true" is not turned into a bool here.
		/// </summary>
		[XmlElement( ElementName = "IsActive" )]
		public string IsActive
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( isActive ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { isActive = value; }
		}

		/// <summary>
		/// Filled from a nested BaseUnit element; when that element is absent the property stays
		/// null, so callers must check it before reading Name or Abbreviation.
		/// </summary>
		[XmlElement( ElementName = "BaseUnit" )]
		public BaseUnit BaseUnit
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( baseUnit ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { baseUnit = value; }
		}

		/// <summary>
		/// XmlSerializer requires a public parameterless constructor to create instances while
		/// deserializing, and each type here declares one.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public FieldUnitOfMeasureSet()
		{
		}
	}

	# endregion

	# region BaseUnit

	/// <summary>
	/// Holds the base unit's name and abbreviation; serialized alone, its root element would be
	/// named BaseUnit after the class, and null properties are left out of the output.
	/// </summary>
	public class BaseUnit
	{
		private string name;

		private string abbreviation;

		[XmlElement( ElementName = "Name" )]
		public string Name
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( name ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { name = value; }
		}

		[XmlElement( ElementName = "Abbreviation" )]
		public string Abbreviation
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( abbreviation ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { abbreviation = value; }
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BaseUnit()
		{
		}
	}

	#endregion
}
