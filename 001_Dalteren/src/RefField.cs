/*
 * Holds a field name and its parent FieldRefEntity as settable properties.
 */
using Dalteren.PRIVERIO;

public class RefField
{
  public string Name { get; set; }

  public FieldRefEntity Parent { get; set; }
}
