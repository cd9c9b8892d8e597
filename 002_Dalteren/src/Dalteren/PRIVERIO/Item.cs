/*
 * Holds item data that XmlSerializer maps to child elements, with the tax code, class and
 * unit-of-measure set held as references. ItemType and ItemSubtype are excluded from XML, so after
 * deserializing they stay null until code sets them.
 */
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Dalteren.PRIVERIO
{
	/// <summary>
	/// Without XmlRoot, an Item serialized as the top-level object uses Item as its root element
	/// name.
	/// </summary>
	public class Item : ListEntity
	{
		private string itemType;

		private string itemSubtype;

		private FieldRefEntity salesTaxCode;

		private FieldBarCode barCode;

		private string barCodeValue;

		private FieldRefEntity itemClass;

		private FieldRefEntity unitOfMeasureSet;

		/// <summary>
		/// XmlIgnore keeps these two properties out of both reading and writing.
		/// </summary>
		[XmlIgnore]
		public string ItemType
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return itemType;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				itemType = value;
			}
		}

		[XmlIgnore]
		public string ItemSubtype
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return itemSubtype;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				itemSubtype = value;
			}
		}

		[XmlElement( ElementName = "SalesTaxCodeRef" )]
		public FieldRefEntity SalesTaxCode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return salesTaxCode;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				salesTaxCode = value;
			}
		}

		/// <summary>
		/// BarCode and BarCodeValue are serialized independently, and nothing keeps them in
		/// agreement.
		/// </summary>
		[XmlElement( ElementName = "BarCode" )]
		public FieldBarCode BarCode
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return barCode;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				barCode = value;
			}
		}

		[XmlElement( ElementName = "BarCodeValue" )]
		public string BarCodeValue
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return barCodeValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				barCodeValue = value;
			}
		}

		/// <summary>
		/// The backing field is itemClass because class is a C# keyword.
		/// </summary>
		[XmlElement( ElementName = "ClassRef" )]
		public FieldRefEntity Class
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return itemClass;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				itemClass = value;
			}
		}

		[XmlElement( ElementName = "UnitOfMeasureSetRef" )]
		public FieldRefEntity UnitOfMeasureSet
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return unitOfMeasureSet;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				unitOfMeasureSet = value;
			}
		}

		/// <summary>
		/// Required by XmlSerializer; every field starts null.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public Item()
		{
		}
	}
}
