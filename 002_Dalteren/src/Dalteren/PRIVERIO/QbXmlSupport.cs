/*
 * Maps each entity type to the lowest version at which query, add, modify and delete requests work
 * for it, and answers whether a given version reaches one of those thresholds. The static
 * constructor fills a private dictionary once, before any static member runs. Each of the four
 * Is...Supported methods looks the entity up there and compares the caller's version against one
 * threshold with >=. GetMaxVersion turns a version string into a double of the same form those
 * methods take, falling back to 13.0 when the text does not parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Dalteren.PRIVERIO
{
	public class QbXmlSupport
    {
		/// <summary>
		/// Filled by the static constructor and read by the four support checks; an entity type
		/// with no entry here makes those checks throw KeyNotFoundException from the dictionary
		/// indexer.
		/// </summary>
		private static Dictionary<EntityType, QbXmlSupport> QbXmlEntitySupportMap;

        /// <summary>
        /// Each threshold is inclusive: a request kind counts as supported when the caller's
        /// version is greater than or equal to it.
        /// </summary>
        private double queryVersion;

        private double addVersion;

        private double modVersion;

        private double deleteVersion;

		/// <summary>
		/// Arguments are taken in the order query, add, modify, delete, which is also the column
		/// order of the table in the static constructor.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public QbXmlSupport( double queryVersion, double addVersion, double modVersion, double deleteVersion )
		{
			QueryVersion	= queryVersion;
			AddVersion		= addVersion;
			ModVersion		= modVersion;
			DeleteVersion	= deleteVersion;
		}

		public double QueryVersion
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( queryVersion ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { queryVersion = value; }
		}

		public double AddVersion
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( addVersion ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { addVersion = value; }
		}

		public double ModVersion
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( modVersion ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { modVersion = value; }
		}

		public double DeleteVersion
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get { return ( deleteVersion ); }
			[MethodImpl( MethodImplOptions.NoInlining )]
			set { deleteVersion = value; }
		}

		/// <summary>
		/// Looks the entity up and compares against its query threshold; for CustomField at version
		/// 13.0 the threshold is 100.0, so 13.0 &gt;= 100.0 gives false, while Customer's threshold
		/// of 1.0 gives true.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsQuerySupported( EntityType entity, double currentQbxmlVersion )
		{
			QbXmlSupport	qbxmlSupport	= QbXmlEntitySupportMap[ entity ];
			bool			isQuerySupported = currentQbxmlVersion >= qbxmlSupport.QueryVersion;
			return ( isQuerySupported );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public static double GetMaxVersion( string currentQbxmlVersion )
		{
			// This starting value never reaches the caller on failure, because TryParse writes its
			// out argument and sets it to 0 when parsing fails; the reassignment inside the if
			// restores 13.0.
			double maxVersion = 13.0;

			// A null argument throws NullReferenceException here; "  12.0 " trims to "12.0" and
			// parses to 12.0, while text such as "abc" falls through to 13.0.
			currentQbxmlVersion = currentQbxmlVersion.Trim();
			// TryParse uses the invariant culture, so a dot is read as the decimal separator
			// whatever the current culture is.
			if ( !Double.TryParse( currentQbxmlVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out maxVersion ) )
				maxVersion = 13.0;

			return ( maxVersion );
		}

		/// <summary>
		/// Same lookup as the query check, against the add threshold; Item has an add threshold of
		/// 100.0, so version 13.0 returns false even though querying Item passes from 1.0.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsAddSupported( EntityType entity, double currentQbxmlVersion )
		{
			QbXmlSupport	qbxmlSupport	= QbXmlEntitySupportMap[ entity ];
			bool			isAddSupported	= currentQbxmlVersion >= qbxmlSupport.AddVersion;

			return ( isAddSupported );
		}

		/// <summary>
		/// Compares against the modify threshold; Invoice needs 2.1, so 2.1 returns true and 2.0
		/// returns false, and a 2.1 parsed from text equals the 2.1 literal in the table.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsModSupported( EntityType entity, double currentQbxmlVersion )
		{
			QbXmlSupport	qbxmlSupport	= QbXmlEntitySupportMap[ entity ];
			bool			isModSupported	= currentQbxmlVersion >= qbxmlSupport.ModVersion;

			return ( isModSupported );
		}

		/// <summary>
		/// Compares against the delete threshold, which is 1.1 for most rows, so any version from
		/// 1.1 upward passes for them; Transfer's 100.0 makes the check fail at 13.0.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public static bool IsDeleteSupported( EntityType entity, double currentQbxmlVersion )
		{
			QbXmlSupport	qbxmlSupport		= QbXmlEntitySupportMap[ entity ];
			bool			isDeleteSupported	= currentQbxmlVersion >= qbxmlSupport.DeleteVersion;

			return ( isDeleteSupported );
		}

		/// <summary>
		/// Runs once before the first use of any static member, so the support checks always find
		/// the map filled.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		static QbXmlSupport()
		{
			// Columns are query, add, modify, delete thresholds; for example the ItemReceipt row
			// allows query from 3.0 but add and modify from 4.0. A duplicate key in this
			// initializer would throw ArgumentException during type initialization.
			QbXmlEntitySupportMap	=	new Dictionary<EntityType, QbXmlSupport>
										{
											{ EntityType.Account					, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.Bill						, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.BillPaymentCheck			, new QbXmlSupport( 2.0,	2.0,	6.0,	1.1 ) },
											{ EntityType.BillPaymentCreditCard		, new QbXmlSupport( 2.0,	2.0,	100.0,	1.1 ) },
											{ EntityType.Charge						, new QbXmlSupport( 2.0,	2.0,	3.0,	1.1 ) },
											{ EntityType.Check						, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.Class						, new QbXmlSupport( 1.0,	1.0,	8.0,	1.1 ) },
											{ EntityType.CreditCardCharge			, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.CreditCardCredit			, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.CreditMemo					, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.Currency					, new QbXmlSupport( 8.0,	8.0,	8.0,	1.1 ) },
											{ EntityType.Customer					, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.CustomerMsg				, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.CustomerType				, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.CustomField				, new QbXmlSupport( 100.0,	2.0,	2.0,	2.0 ) },
											{ EntityType.DateDrivenTerms			, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.Deposit					, new QbXmlSupport( 2.0,	2.0,	7.0,	1.1 ) },
											{ EntityType.Employee					, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.Estimate					, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.InventoryAdjustment		, new QbXmlSupport( 2.0,	2.0,	9.0,	1.1 ) },
											{ EntityType.InventorySite				, new QbXmlSupport( 10.0,	10.0,	10.0,	1.1 ) },
											{ EntityType.Invoice					, new QbXmlSupport( 1.0,	1.0,	2.1,	1.1 ) },
											{ EntityType.Item						, new QbXmlSupport( 1.0,	100.0,	100.0,	100.0 ) },
											{ EntityType.ItemDiscount				, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.ItemFixedAsset				, new QbXmlSupport( 3.0,	3.0,	3.0,	1.1 ) },
											{ EntityType.ItemGroup					, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.ItemInventory				, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.ItemInventoryAssembly		, new QbXmlSupport( 2.0,	2.0,	3.0,	1.1 ) },
											{ EntityType.ItemNonInventory			, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.ItemPayment				, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.ItemReceipt				, new QbXmlSupport( 3.0,	4.0,	4.0,	1.1 ) },
											{ EntityType.ItemSalesTax				, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.ItemSalesTaxGroup			, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.ItemService				, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.ItemSites					, new QbXmlSupport( 10.0,	100.0,	100.0,	100.0 ) },
											{ EntityType.JobType					, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.JournalEntry				, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.OtherName					, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.PaymentMethod				, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.PayrollItemWage			, new QbXmlSupport( 1.0,	2.0,	100.0,	1.1 ) },
											{ EntityType.PriceLevel					, new QbXmlSupport( 4.0,	4.0,	4.0,	1.1 ) },
											{ EntityType.PurchaseOrder				, new QbXmlSupport( 1.0,	1.0,	2.1,	1.1 ) },
											{ EntityType.ReceivePayment				, new QbXmlSupport( 1.1,	1.1,	6.0,	1.1 ) },
											{ EntityType.SalesOrder					, new QbXmlSupport( 2.1,	2.1,	3.0,	1.1 )	},
											{ EntityType.SalesReceipt				, new QbXmlSupport( 1.0,	1.0,	5.0,	1.1 ) },
											{ EntityType.SalesRep					, new QbXmlSupport( 1.0,	1.0,	3.0,	1.1 ) },
											{ EntityType.SalesTaxCode				, new QbXmlSupport( 1.0,	1.0,	8.0,	1.1 ) },
											{ EntityType.ShipMethod					, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.StandardTerms				, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) },
											{ EntityType.Template					, new QbXmlSupport( 3.0,	100.0,	100.0,	100.0 ) },
											{ EntityType.Terms						, new QbXmlSupport( 1.0,	100.0,	100.0,	100.0 ) },
											{ EntityType.TimeTracking				, new QbXmlSupport( 1.0,	1.0,	6.0,	1.1 ) },
											{ EntityType.Transfer					, new QbXmlSupport( 12.0,	12.0,	12.0,	100.0 ) },
											{ EntityType.TransferInventory			, new QbXmlSupport( 10.0,	10.0,	10.0,	1.1 ) },
											{ EntityType.Vehicle					, new QbXmlSupport( 6.0,	6.0,	6.0,	1.1 ) },
											{ EntityType.VehicleMileage				, new QbXmlSupport( 6.0,	6.0,	100.0,	1.1 ) },
											{ EntityType.Vendor						, new QbXmlSupport( 1.0,	1.0,	1.0,	1.1 ) },
											{ EntityType.VendorCredit				, new QbXmlSupport( 1.0,	1.0,	8.0,	1.1 ) },
											{ EntityType.VendorType					, new QbXmlSupport( 1.0,	1.0,	100.0,	1.1 ) }
										};
		}
	}
}
