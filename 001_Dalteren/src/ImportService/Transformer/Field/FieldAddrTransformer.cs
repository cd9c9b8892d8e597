/*
 * Converts a FieldAddr into an XML address element for a request document. Each address part is
 * tested with the inherited IsQualified check against the job. If it passes, the part is passed
 * through GetAlphaNumericString and appended as a child, in a fixed order. Both builders return
 * null instead of an empty element when no part qualifies, so callers must check the result before
 * appending it. The second builder writes a smaller set of children: the first two lines, city,
 * state and postal code.
 */
using System.Xml;
using Dalteren.Common;
using Dalteren.PRIVERIO;
using System.Runtime.CompilerServices;
using ImportService.Helper;

namespace ImportService.Transformer.Field
{
    class FieldAddrTransformer : XMLTransformer
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(FieldAddrTransformer));

        /// <summary>
        /// Builds the full address: Addr1 through Addr5, then City, State, PostalCode and Country,
        /// in that order. The element is created in xmlDoc but not attached anywhere, so the caller
        /// decides where it goes. fieldAddr must not be null, because each of its properties is
        /// read directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildElement(ImportJob job, XmlDocument xmlDoc, string element, FieldAddr fieldAddr)
        {

            XmlElement addressElement = xmlDoc.CreateElement(element);
            // hasField records whether any child was appended, and it alone decides between
            // returning the element and returning null. Any new address part added here must set
            // it too.
            bool hasField = false;
            if (IsQualified(fieldAddr.AddrLine1, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr1", GetAlphaNumericString(fieldAddr.AddrLine1, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrLine2, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr2", GetAlphaNumericString(fieldAddr.AddrLine2, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrLine3, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr3", GetAlphaNumericString(fieldAddr.AddrLine3, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrLine4, 2, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr4", GetAlphaNumericString(fieldAddr.AddrLine4, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrLine5, 2, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr5", GetAlphaNumericString(fieldAddr.AddrLine5, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrCity, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "City", GetAlphaNumericString(fieldAddr.AddrCity, 31)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrState, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "State", GetAlphaNumericString(fieldAddr.AddrState, 21)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrPostalCode, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PostalCode", GetAlphaNumericString(fieldAddr.AddrPostalCode, 13)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrCountry, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Country", GetAlphaNumericString(fieldAddr.AddrCountry, 41)));
                hasField = true;
            }

            // Example: an address with only City set yields the element holding a single City
            // child. An address where every part fails the check yields null, and the created
            // element is simply discarded.
            if (!hasField)
            {
                return null;
            }
            return addressElement;
        }

        /// <summary>
        /// Follows the same pattern as BuildElement but writes only Addr1, Addr2, City, State and
        /// PostalCode. Addr3, Addr4, Addr5 and Country are never read. An address holding only
        /// those parts returns null here, even though BuildElement would return an element for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static XmlElement BuildElementWithEssentialChildren(ImportJob job, XmlDocument xmlDoc, string element, FieldAddr fieldAddr)
        {

            XmlElement addressElement = xmlDoc.CreateElement(element);
            bool hasField = false;
            if (IsQualified(fieldAddr.AddrLine1, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr1", GetAlphaNumericString(fieldAddr.AddrLine1, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrLine2, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "Addr2", GetAlphaNumericString(fieldAddr.AddrLine2, 41)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrCity, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "City", GetAlphaNumericString(fieldAddr.AddrCity, 31)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrState, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "State", GetAlphaNumericString(fieldAddr.AddrState, 21)));
                hasField = true;
            }
            if (IsQualified(fieldAddr.AddrPostalCode, 1, job))
            {
                addressElement.AppendChild(XmlHelper.CreateXmlElement(xmlDoc, "PostalCode", GetAlphaNumericString(fieldAddr.AddrPostalCode, 13)));
                hasField = true;
            }

            if (!hasField)
            {
                return null;
            }
            return addressElement;
        }
    }
}
