namespace Dalteren.PRIVERIO
{
    /// <summary>
    /// Base of every *QueryRs reply class; QBQueryResponse picks the concrete class and reads its
    /// Entities.
    /// </summary>
    public class QueryResponse
    {
    }
}
