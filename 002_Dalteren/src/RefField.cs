/*
 * A plain holder pairing a field name with the FieldRefEntity it belongs to; both properties read
 * and write their backing fields unchecked.
 */
using Dalteren.PRIVERIO;

public class RefField
{
    private string name;
    private FieldRefEntity parent;
    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }
    public FieldRefEntity Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
        }
    }
}
