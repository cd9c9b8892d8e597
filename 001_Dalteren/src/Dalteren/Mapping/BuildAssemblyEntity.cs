using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;

namespace Dalteren.Mapping
{
/// <summary>
/// Serializable lets runtime serializers that walk fields copy every private field here, including
/// customFields, so anything reachable from CustomFieldsEntity must also be serializable for such a
/// copy to succeed.
/// </summary>
[Serializable]
public class BuildAssemblyEntity : PRIVERIOEntity
{
    /// <summary>
    /// Overrides the base entity's type query with a fixed answer, so code holding only a
    /// PRIVERIOEntity reference can tell it has a build assembly without a cast. NoInlining makes
    /// the JIT keep this as a real call instead of folding the constant into callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override Dalteren.PRIVERIO.EntityType GetEntityType()
    {
        // The result depends on no field, so every instance returns BuildAssembly whatever it
        // holds, even a freshly constructed one with all strings still null.
        Dalteren.PRIVERIO.EntityType entityType = Dalteren.PRIVERIO.EntityType.BuildAssembly;
        return entityType;
    }
    // Class properties
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string txnDate;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string itemInventoryAssembly;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string inventorySite;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string inventorySiteLocation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string serialNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lotNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string expirationDateForSerialLotNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string markPendingIfRequired;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string removePending;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string memo;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string isPending;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string quantityToBuild;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string quantityCanBuild;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string quantityOnHand;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string quantityOnSalesOrder;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string externalId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItem;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemInventorySite;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemInventorySiteLocation;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemSerialNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemLotNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemExpirationDateForSerialLotNumber;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemDesc;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemQuantityOnHand;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string lineItemQuantityNeeded;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private CustomFieldsEntity customFields;
    /// <summary>
    /// Every property from here on is a plain pass-through to its backing field, with no
    /// validation, trimming or change notification. Each accessor is marked NoInlining, so reads
    /// and writes stay separate method calls at run time.
    /// </summary>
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
    public string ItemInventoryAssembly
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return itemInventoryAssembly;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            itemInventoryAssembly = value;
        }
    }
    public string InventorySite
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return inventorySite;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            inventorySite = value;
        }
    }
    public string InventorySiteLocation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return inventorySiteLocation;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            inventorySiteLocation = value;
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
    public string ExpirationDateForSerialLotNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return expirationDateForSerialLotNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            expirationDateForSerialLotNumber = value;
        }
    }
    public string MarkPendingIfRequired
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return markPendingIfRequired;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            markPendingIfRequired = value;
        }
    }
    public string RemovePending
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return removePending;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            removePending = value;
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
    public string IsPending
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return isPending;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            isPending = value;
        }
    }
    public string QuantityToBuild
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return quantityToBuild;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            quantityToBuild = value;
        }
    }
    public string QuantityCanBuild
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return quantityCanBuild;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            quantityCanBuild = value;
        }
    }
    public string QuantityOnHand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return quantityOnHand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            quantityOnHand = value;
        }
    }
    public string QuantityOnSalesOrder
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return quantityOnSalesOrder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            quantityOnSalesOrder = value;
        }
    }
    /// <summary>
    /// Stored like the rest as a string with no uniqueness or format check, so two instances may
    /// carry the same value.
    /// </summary>
    public string ExternalId
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return externalId;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            externalId = value;
        }
    }
    public string LineItem
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItem = value;
        }
    }
    public string LineItemInventorySite
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemInventorySite;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemInventorySite = value;
        }
    }
    public string LineItemInventorySiteLocation
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemInventorySiteLocation;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemInventorySiteLocation = value;
        }
    }
    public string LineItemSerialNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemSerialNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemSerialNumber = value;
        }
    }
    public string LineItemLotNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemLotNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemLotNumber = value;
        }
    }
    public string LineItemExpirationDateForSerialLotNumber
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemExpirationDateForSerialLotNumber;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemExpirationDateForSerialLotNumber = value;
        }
    }
    public string LineItemDesc
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemDesc;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemDesc = value;
        }
    }
    public string LineItemQuantityOnHand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemQuantityOnHand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemQuantityOnHand = value;
        }
    }
    public string LineItemQuantityNeeded
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return lineItemQuantityNeeded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            lineItemQuantityNeeded = value;
        }
    }
    /// <summary>
    /// The setter swaps out the instance made in the constructor rather than copying into it, so
    /// code that kept the earlier reference goes on editing an object this entity no longer points
    /// to. Assigning null is allowed and later reads then return null.
    /// </summary>
    public CustomFieldsEntity CustomFields
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get
        {
            return customFields;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            customFields = value;
        }
    }
    // Default constructor
    [MethodImpl(MethodImplOptions.NoInlining)]
    public BuildAssemblyEntity()
    {
        customFields = new CustomFieldsEntity();
    }
}
}
