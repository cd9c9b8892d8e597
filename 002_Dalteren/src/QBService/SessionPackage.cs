namespace QBService
{
    /// <summary>
    /// Pieces of the host's response package.
    /// </summary>
    public class SessionPackage
    {
        /// <summary>
        /// The XML declaration that tops every response of the host.
        /// </summary>
        public const string _resultXMLTopSection = "<?xml version=\"1.0\" ?>";
    }
}
