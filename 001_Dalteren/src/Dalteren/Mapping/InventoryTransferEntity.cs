/*
 * Holds one inventory transfer as a serializable record of string values: a transaction date,
 * source and destination sites with their locations, an item, a transferred quantity, serial and
 * lot numbers and a memo. Each property reads or writes its backing field directly, with no
 * parsing or checks, so dates and quantities stay in whatever text form callers supply. The record
 * reports its kind through GetEntityType and copies itself through Clone.
 */
using Dalteren.PRIVERIO;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Dalteren.Mapping;

[Serializable]
public class InventoryTransferEntity : PRIVERIOEntity, ICloneable
{
	/// <summary>
	/// Hiding the backing fields from the debugger leaves only the public properties shown when an
	/// instance is inspected.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string txnDate;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string fromInventorySite;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string toInventorySite;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string memo;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string item;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string fromInventorySiteLocation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string toInventorySiteLocation;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string quantityTransferred;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string serialNumber;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private string lotNumber;

	public string TxnDate
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return txnDate;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			txnDate = value;
		}
	}

	public string FromInventorySite
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return fromInventorySite;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			fromInventorySite = value;
		}
	}

	public string ToInventorySite
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return toInventorySite;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			toInventorySite = value;
		}
	}

	public string Memo
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return memo;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			memo = value;
		}
	}

	public string Item
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return item;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			item = value;
		}
	}

	public string FromInventorySiteLocation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return fromInventorySiteLocation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			fromInventorySiteLocation = value;
		}
	}

	public string ToInventorySiteLocation
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return toInventorySiteLocation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			toInventorySiteLocation = value;
		}
	}

	/// <summary>
	/// Kept as text, so a value such as "2.5" is stored and returned unchanged; any numeric
	/// conversion happens outside this class.
	/// </summary>
	public string QuantityTransferred
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return quantityTransferred;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			quantityTransferred = value;
		}
	}

	public string SerialNumber
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return serialNumber;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			serialNumber = value;
		}
	}

	public string LotNumber
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return lotNumber;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			lotNumber = value;
		}
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy that includes the fields declared in the base class;
	/// because these fields are immutable strings, setting a property on the copy leaves the
	/// original unchanged.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public object Clone()
	{
		return MemberwiseClone();
	}

	/// <summary>
	/// Overrides the base entity's kind query so code holding a PRIVERIOEntity can tell that this
	/// record is an inventory transfer.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override EntityType GetEntityType()
	{
		return EntityType.TransferInventory;
	}

	/// <summary>
	/// The parameterless constructor leaves all ten fields of this class null until their
	/// properties are set.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public InventoryTransferEntity()
	{
	}
}
