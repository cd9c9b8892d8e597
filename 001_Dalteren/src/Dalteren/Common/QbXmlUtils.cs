/*
 * Helpers for building qbXML request documents and for pulling values out of qbXML responses held
 * as strings. PrepareXmlEnvelope creates the QBXML/QBXMLMsgsRq skeleton, and callers append the
 * elements made by the Create helpers to it. FetchStatusCode and the ProcessResponseFor methods
 * read status codes, inner XML or attributes back from the reply text, and the latter strip
 * single-line CDATA sections with a regex first. GetXMLReader turns the characters in the
 * higherOrder table into numeric character references before parsing. GetEscapedString undoes
 * double-escaped entities and then keeps only characters up to 255, using the ignoreAscii table
 * built once in the static fields.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Dalteren.Common
{
    public class QbXmlUtils
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QbXmlUtils));
        /// <summary>
        /// Values of the statusCode attribute read by FetchStatusCode, kept as strings because that
        /// method returns the attribute text unparsed.
        /// </summary>
        public const string QBXML_ERR_STATUS_CODE_OK = "0";
        public const string QBXML_STATUS_CODE_DUPLICATE_ENTRY = "3100";
        public const string QBXML_STATUS_CODE_REQUIRED_ELEMENT_MISSING = "3270";
        /// <summary>The declaration the host puts before each response.</summary>
        public const string XML_VERSION_ENCODING = "<?xml version=\"1.0\" ?>";
        /// <summary>The namespace of the host's event messages, stripped before tags are read.</summary>
        public const string StrEventNS = " xmlns=\"http://developer.intuit.com/\"";
        /// <summary>
        /// Built once when the class is first used; each getter returns a new dictionary, so
        /// changing a returned one leaves these tables untouched.
        /// </summary>
        private static Dictionary<int, string> asciiCode = GetASCIICodeList();
        private static Dictionary<string, string> higherOrder = GetHigherOrderList();
        private static Dictionary<int, string> ignoreAscii = GetIgnoreASCIICodeList();

        /// <summary>
        /// Keys are Unicode code points and values the characters themselves, the same 27
        /// characters that GetHigherOrderList maps.
        /// </summary>
        public static Dictionary<int, string> GetASCIICodeList()
        {
            Dictionary<int, string> dicChars = new Dictionary<int, string>();
            dicChars.Add(8364, "€"); //0x20AC - Euro Currency Sign 
            dicChars.Add(8218, "‚"); //0x201A - Single Low-9 Quotation Mark
            dicChars.Add(402, "ƒ"); //0x0192 - Latin Small Letter F With Hook
            dicChars.Add(8222, "„"); //0x201E - Double Low-9 Quotation Mark
            dicChars.Add(8230, "…"); //0x2026 - Horizontal Ellipsis
            dicChars.Add(8224, "†"); //0x2020 - Dagger
            dicChars.Add(8225, "‡"); //0x2021 - Double Dagger
            dicChars.Add(710, "ˆ"); //0x02C6 - Modifier Letter Circumflex Accent
            dicChars.Add(8240, "‰"); //0x2030 - Promille Sign
            dicChars.Add(352, "Š"); //0x0160 - Latin Capital Letter S With Caron
            dicChars.Add(8249, "‹"); //0x2039 - Single Left-Pointing Angle Quotation Mark
            dicChars.Add(338, "Œ"); //0x0152 - Latin Capital Ligature Oe
            dicChars.Add(381, "Ž"); //0x017D - Latin Capital Letter Z With Caron
            dicChars.Add(8216, "‘"); //0x2018 - Left Single Quotation Mark
            dicChars.Add(8217, "’"); //0x2019 - Right Single Quotation Mark
            dicChars.Add(8220, "“"); //0x201C - Left Double Quotation Mark
            dicChars.Add(8221, "”"); //0x201D - Right Double Quotation Mark
            dicChars.Add(8226, "•"); //0x2022 - Bullet
            dicChars.Add(8211, "–"); //0x2013 - En Dash
            dicChars.Add(8212, "—"); //0x2014 - Em Dash
            dicChars.Add(732, "˜"); //0x02DC - Small Tilde
            dicChars.Add(8482, "™"); //0x2122 - Trade Mark Sign
            dicChars.Add(353, "š"); //0x0161 - Latin Small Letter S With Caron
            dicChars.Add(8250, "›"); //0x203A - Single Right-Pointing Angle Quotation Mark
            dicChars.Add(339, "œ"); //0x0153 - Latin Small Ligature Oe
            dicChars.Add(382, "ž"); //0x017E - Latin Small Letter Z With Caron
            dicChars.Add(376, "Ÿ"); //0x0178 - Latin Capital Letter Y With Diaeresis

            return dicChars;
        }

        /// <summary>
        /// Code points that GetASCIIString drops even though they are at most 255; it holds a
        /// single entry.
        /// </summary>
        public static Dictionary<int, string> GetIgnoreASCIICodeList()
        {
            Dictionary<int, string> dicChars = new Dictionary<int, string>();
            dicChars.Add(157, "”");
            return dicChars;
        }

        /// <summary>
        /// Maps each character to its decimal numeric character reference, so
        /// replaceSpecicalCharacters turns "™" into "&amp;#8482;".
        /// </summary>
        public static Dictionary<string, string> GetHigherOrderList()
        {
            Dictionary<string, string> dicChars = new Dictionary<string, string>();
            dicChars.Add("€", "&#8364;");
            dicChars.Add("‚", "&#8218;");
            dicChars.Add("ƒ", "&#402;");
            dicChars.Add("„", "&#8222;");
            dicChars.Add("…", "&#8230;");
            dicChars.Add("†", "&#8224;");
            dicChars.Add("‡", "&#8225;");
            dicChars.Add("ˆ", "&#710;");
            dicChars.Add("‰", "&#8240;");
            dicChars.Add("Š", "&#352;");
            dicChars.Add("‹", "&#8249;");
            dicChars.Add("Œ", "&#338;");
            dicChars.Add("Ž", "&#381;");
            dicChars.Add("‘", "&#8216;");
            dicChars.Add("’", "&#8217;");
            dicChars.Add("“", "&#8220;");
            dicChars.Add("”", "&#8221;");
            dicChars.Add("•", "&#8226;");
            dicChars.Add("–", "&#8211;");
            dicChars.Add("—", "&#8212;");
            dicChars.Add("˜", "&#732;");
            dicChars.Add("™", "&#8482;");
            dicChars.Add("š", "&#353;");
            dicChars.Add("›", "&#8250;");
            dicChars.Add("œ", "&#339;");
            dicChars.Add("ž", "&#382;");
            dicChars.Add("Ÿ", "&#376;");

            return dicChars;
        }

        /// <summary>
        /// Keeps each character whose code is at most 255 and is not a key of ignoreAscii, dropping
        /// the rest, so "a€b" becomes "ab" because € is 8364. If anything throws, such as a null
        /// input failing in the foreach, the input is returned unchanged.
        /// </summary>
        public static string GetASCIIString(String xml)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                foreach (char c in xml)
                {
                    char ch = Convert.ToChar(c);
                    if (ch <= 255 && !ignoreAscii.ContainsKey((int)ch))
                    {
                        sb.Append(ch);
                    }
                }
                return sb.ToString();
            }
            catch (Exception)
            {
            }

            return xml;
        }

        /// <summary>
        /// Replaces each character from the higherOrder table with its numeric reference; the
        /// replacement text is plain ASCII, so one replacement never creates input for another.
        /// Null is returned as null.
        /// </summary>
        public static string replaceSpecicalCharacters(string input)
        {
            if (input != null)
            {
                foreach (var item in higherOrder)
                {
                    input = input.Replace(item.Key, item.Value);
                }
            }

            return input;
        }

        /// <summary>
        /// Collapses each double-escaped entity by one level, so "Tom &amp;amp;amp; Jerry" becomes
        /// "Tom &amp;amp; Jerry", then filters characters through GetASCIIString. A null input
        /// throws at the first Replace.
        /// </summary>
        public static string GetEscapedString(string xml)
        {
            // The document's own serializer has escaped the values already; escapes that were
            // escaped a second time are undone, as the lengths in the other part's table show.
            xml = xml.Replace("&amp;amp;", "&amp;");
            xml = xml.Replace("&amp;apos;", "&apos;");
            xml = xml.Replace("&amp;lt;", "&lt;");
            xml = xml.Replace("&amp;gt;", "&gt;");
            xml = xml.Replace("&amp;quot;", "&quot;");
            // Runs after the entity fixes, whose text is all ASCII, so the filter leaves the
            // entities intact.
            xml = GetASCIIString(xml);
            return xml;
        }

        /// <summary>
        /// Returns the statusCode attribute text of the first element at
        /// /QBXML/QBXMLMsgsRs/{responseRs}, such as a responseRs of "CustomerAddRs", for comparison
        /// with the constants above. Returns null when the response is empty or no element matches;
        /// malformed XML makes LoadXml throw.
        /// </summary>
        public static String FetchStatusCode(string response, String responseRs)
        {
            String statusCode = null;
            if (!string.IsNullOrEmpty(response))
            {
                //Parse the xml response
                XmlDocument doc = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities the
                // response refers to.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                XmlNodeList nodes = doc.SelectNodes("/QBXML/QBXMLMsgsRs/" + responseRs);
                if (nodes != null && nodes.Count > 0)
                {
                    statusCode = nodes[0].Attributes.GetNamedItem("statusCode").InnerText;
                }
            }
            else
            {
                LOG.Error("XML Response is empty", null, Environment.StackTrace);
            }

            return statusCode;
        }

        /// <summary>
        /// Expects an empty document, because it appends the declaration, the qbxml processing
        /// instruction and the QBXML root, and a document may hold only one root element. With
        /// maxVersion "13.0" the result begins &lt;?xml version="1.0"
        /// encoding="UTF-8"?&gt;&lt;?qbxml version="13.0"?&gt;&lt;QBXML&gt;&lt;QBXMLMsgsRq
        /// onError="continueOnError"&gt;.
        /// </summary>
        public static XmlElement PrepareXmlEnvelope(XmlDocument doc, String maxVersion)
        {
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-8", null));
            doc.AppendChild(doc.CreateProcessingInstruction("qbxml", "version=\"" + maxVersion + "\""));
            XmlElement root = doc.CreateElement("QBXML");
            doc.AppendChild(root);
            XmlElement qbxmlMsgsRq = doc.CreateElement("QBXMLMsgsRq");
            root.AppendChild(qbxmlMsgsRq);
            // continueOnError asks the host to keep processing later requests in the message set
            // after one fails.
            qbxmlMsgsRq.SetAttribute("onError", "continueOnError");
            return qbxmlMsgsRq;
        }

        /// <summary>
        /// Returns null for an empty response. The result of ReadToDescendant is not checked, so
        /// the caller must test the reader's Name or state before trusting its position; the caller
        /// also owns the reader and should dispose it.
        /// </summary>
        public static XmlReader GetXMLReader(String response, String descendant)
        {
            XmlReader xReader = null;
            if (!string.IsNullOrEmpty(response))
            {
                response = replaceSpecicalCharacters(response);
                response = response.Replace(@"<!\[CDATA\[(.*?)\]\]>", "");
                //Read the response using XmlReader
                xReader = XmlReader.Create(new StringReader(response));
                if (!string.IsNullOrEmpty(descendant))
                {
                    xReader.ReadToDescendant(descendant);
                }
            }

            return xReader;
        }

        #region Common Xml Operations
        /// <summary>
        /// Builds &lt;refName&gt;&lt;tagName&gt;tagVal&lt;/tagName&gt;&lt;/refName&gt;, for example
        /// a CustomerRef holding a ListID. Neither element is attached, so the caller appends the
        /// returned parent; setting InnerText escapes characters such as &amp; and &lt;.
        /// </summary>
        public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, String refName, string tagName, string tagVal)
        {
            XmlElement refName_El = xmlDoc.CreateElement(refName);
            XmlElement tagName_El = xmlDoc.CreateElement(tagName);
            tagName_El.InnerText = tagVal;
            refName_El.AppendChild(tagName_El);
            return refName_El;
        }

        public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
        {
            XmlElement tagName_El = xmlDoc.CreateElement(tagName);
            tagName_El.InnerText = tagVal;
            return tagName_El;
        }

        /// <summary>
        /// Sets one attribute on the new element; like the other builders it leaves the element
        /// unattached.
        /// </summary>
        public static XmlElement CreateXmlElementWithAttribute(XmlDocument xmlDoc, String tagName, string tagVal, string attributeName, string attributeValue)
        {
            XmlElement tagName_El = xmlDoc.CreateElement(tagName);
            tagName_El.SetAttribute(attributeName, attributeValue);
            tagName_El.InnerText = tagVal;
            return tagName_El;
        }

        /// <summary>
        /// Collects the inner XML of every element whose name is in tags, in document order: tags
        /// {"ListID"} on
        /// "&lt;a&gt;&lt;ListID&gt;1&lt;/ListID&gt;&lt;ListID&gt;2&lt;/ListID&gt;&lt;/a&gt;" give
        /// ["1","2"]. A match nested in another match is consumed with its parent. Returns null for
        /// an empty response and, after an XmlException, the items found so far.
        /// </summary>
        public static List<String> ProcessResponseForTags(string response, String[] tags)
        {
            List<String> returnLst = null;
            if (!string.IsNullOrEmpty(response))
            {
                // The regex's dot does not match line breaks, so only CDATA sections on a single
                // line are removed.
                response = Regex.Replace(response, @"<!\[CDATA\[(.*?)\]\]>", "");
                XmlReader xReader = XmlReader.Create(new StringReader(response));
                returnLst = new List<String>();
                try
                {
                    while (!xReader.EOF)
                    {
                        // The comparison is an exact match against the node name, prefix included.
                        // ReadInnerXml already moves to the next node, so Read runs only otherwise.
                        if (xReader.NodeType == XmlNodeType.Element && Array.IndexOf(tags, xReader.Name) > -1)
                        {
                            returnLst.Add(xReader.ReadInnerXml());
                        }
                        else
                        {
                            xReader.Read();
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("XMLReader failed while reading the response", ex, response);
                }
            }

            return returnLst;
        }

        /// <summary>
        /// Returns the inner XML of the first node named tag, or null when none is found, the
        /// response is empty or parsing fails. A start tag is always reached before its end tag, so
        /// the match is the element itself.
        /// </summary>
        public static String ProcessResponseForTag(string response, String tag)
        {
            if (!string.IsNullOrEmpty(response))
            {
                response = response = Regex.Replace(response, @"<!\[CDATA\[(.*?)\]\]>", "");

                XmlReader xReader = XmlReader.Create(new StringReader(response));
                try
                {
                    while (xReader.Read())
                    {
                        if (String.Equals(xReader.Name, tag))
                        {
                            return xReader.ReadInnerXml();
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("XMLReader failed while reading the response", ex, response);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the named attribute of the first node named tag. If the element lacks that
        /// attribute, MoveToAttribute leaves the reader on the element, whose Value is an empty
        /// string, so "" comes back; null means no such tag, an empty response or a parse error.
        /// </summary>
        public static String ProcessResponseForTagAttribute(string response, String tag, string attribute)
        {
            if (!string.IsNullOrEmpty(response))
            {
                response = Regex.Replace(response, @"<!\[CDATA\[(.*?)\]\]>", "");
                XmlReader xReader = XmlReader.Create(new StringReader(response));
                try
                {
                    while (xReader.Read())
                    {
                        if (xReader.Name.Equals(tag))
                        {
                            xReader.MoveToAttribute(attribute);
                            return xReader.Value;
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("XMLReader failed while reading the response", ex, response);
                }
            }
            return null;
        }
        #endregion
    }
}
