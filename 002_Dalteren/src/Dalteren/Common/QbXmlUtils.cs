/*
 * Static helpers for building and reading XML message strings. Outgoing text is cleaned with fixed
 * string replacements, and characters above 255 or on an ignore list are filtered out. Requests
 * are built by creating an envelope and appending elements made by the element factories to the
 * returned inner element. Responses are read either through XPath on a loaded document or by
 * scanning a forward-only XmlReader for the first, or every, element with a given name. The three
 * lookup tables are built once, when the class is first used, and are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Dalteren.Common
{
    public class QbXmlUtils
    {
        private static JobLogger LOG = JobLogger.getLogger(typeof(QbXmlUtils));

        /// <summary>
        /// Built by GetASCIICodeList; integer keys map to replacement strings.
        /// </summary>
        private static Dictionary<int, string> asciiCode = GetASCIICodeList();

        /// <summary>
        /// Substring-to-substring table read only by replaceSpecicalCharacters; an empty value
        /// means the key is deleted from the text.
        /// </summary>
        private static Dictionary<string, string> higherOrder = GetHigherOrderList();

        /// <summary>
        /// Code points that GetASCIIString drops even though they are at most 255; it currently
        /// holds only 157.
        /// </summary>
        private static Dictionary<int, string> ignoreAscii = GetIgnoreASCIICodeList();

        public static Dictionary<int, string> GetASCIICodeList()
        {
            return new Dictionary<int, string>()
            {
                { 8364, "UNREADABLE_19652" },
                { 8218, "UNREADABLE_19668" },
                { 402, "UNREADABLE_19684" },
                { 8222, "UNREADABLE_19700" },
                { 8230, "UNREADABLE_19716" },
                { 8224, "UNREADABLE_19732" },
                { 8225, "UNREADABLE_19748" },
                { 710, "UNREADABLE_19764" },
                { 8240, "UNREADABLE_19780" },
                { 352, "UNREADABLE_19796" },
                { 8249, "UNREADABLE_19812" },
                { 338, "UNREADABLE_19828" },
                { 381, "UNREADABLE_19844" },
                { 8216, "UNREADABLE_19860" },
                { 8217, "UNREADABLE_19876" },
                { 8220, "UNREADABLE_19892" },
                { 8221, "UNREADABLE_19908" },
                { 8226, "UNREADABLE_19924" },
                { 8211, "UNREADABLE_19940" },
                { 8212, "UNREADABLE_19956" },
                { 732, "UNREADABLE_19972" },
                { 8482, "UNREADABLE_19988" },
                { 353, "UNREADABLE_20004" },
                { 8250, "UNREADABLE_20020" },
                { 339, "UNREADABLE_20036" },
                { 382, "UNREADABLE_20052" },
                { 376, "UNREADABLE_20068" }
            };
        }

        /// <summary>
        /// Returns a new one-entry dictionary on each call; only the keys are consulted by
        /// GetASCIIString.
        /// </summary>
        public static Dictionary<int, string> GetIgnoreASCIICodeList()
        {
            return new Dictionary<int, string>()
            {
                { 157, "UNREADABLE_19908" }
            };
        }

        /// <summary>
        /// Returns a new dictionary on each call; two entries map to the empty string, so
        /// replaceSpecicalCharacters removes those substrings rather than swapping them.
        /// </summary>
        public static Dictionary<string, string> GetHigherOrderList()
        {
            return new Dictionary<string, string>()
            {
                { "UNREADABLE_19652", "UNREADABLE_20084" },
                { "UNREADABLE_19668", "UNREADABLE_20090" },
                { "UNREADABLE_19684", "UNREADABLE_20096" },
                { "UNREADABLE_19700", "UNREADABLE_20102" },
                { "UNREADABLE_19716", "UNREADABLE_20108" },
                { "UNREADABLE_19732", "UNREADABLE_20114" },
                { "UNREADABLE_19748", "UNREADABLE_20120" },
                { "UNREADABLE_19764", "UNREADABLE_20126" },
                { "UNREADABLE_19780", "UNREADABLE_20132" },
                { "UNREADABLE_19796", "UNREADABLE_20138" },
                { "UNREADABLE_19812", "UNREADABLE_20144" },
                { "UNREADABLE_19828", "UNREADABLE_20150" },
                { "UNREADABLE_19844", "UNREADABLE_20156" },
                { "UNREADABLE_19860", "UNREADABLE_20162" },
                { "UNREADABLE_19876", "UNREADABLE_20168" },
                { "UNREADABLE_19892", "UNREADABLE_20174" },
                { "UNREADABLE_19908", "UNREADABLE_20180" },
                { "UNREADABLE_19924", "UNREADABLE_20186" },
                { "UNREADABLE_19940", "UNREADABLE_20192" },
                { "UNREADABLE_19956", "UNREADABLE_20198" },
                { "UNREADABLE_19972", "UNREADABLE_20204" },
                { "UNREADABLE_19988", "UNREADABLE_20210" },
                { "UNREADABLE_20004", "UNREADABLE_20216" },
                { "UNREADABLE_20020", "UNREADABLE_20222" },
                { "UNREADABLE_20036", "UNREADABLE_20228" },
                { "UNREADABLE_20234", "" },
                { "UNREADABLE_20052", "UNREADABLE_20250" },
                { "UNREADABLE_20068", "UNREADABLE_20256" },
                { "UNREADABLE_20262", "" },
                { "UNREADABLE_20278", "UNREADABLE_20294" },
                { "UNREADABLE_20300", "UNREADABLE_20316" },
                { "UNREADABLE_20322", "UNREADABLE_20338" },
                { "UNREADABLE_20344", "UNREADABLE_20360" },
                { "UNREADABLE_20366", "UNREADABLE_20382" }
            };
        }

        /// <summary>
        /// Keeps a character only when its code is at most 255 and is not a key of ignoreAscii, so
        /// for input with codes 97, 300, 157, 65 the result has 97 and 65. Any exception, such as
        /// the one from a null input at source.Length, is caught and the input is returned
        /// unchanged.
        /// </summary>
        public static string GetASCIIString(string xml)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                string source = xml;
                // Works one UTF-16 code unit at a time, so each half of a surrogate pair is above
                // 255 and is dropped.
                for (int i = 0; i < source.Length; i++)
                {
                    char ch = Convert.ToChar(source[i]);
                    if (ch <= 255 && !ignoreAscii.ContainsKey((int)ch))
                    {
                        builder.Append(ch);
                    }
                }
                return builder.ToString();
            }
            catch (Exception)
            {
                // Gives back the untouched input, so on failure the caller gets unfiltered text
                // rather than an error.
                return xml;
            }
        }

        /// <summary>
        /// Applies every pair of higherOrder in the dictionary's enumeration order, each to the
        /// output of the previous one, so text produced by one replacement can be matched by a
        /// later key. A null input is returned as null.
        /// </summary>
        public static string replaceSpecicalCharacters(string input)
        {
            if (input != null)
            {
                foreach (KeyValuePair<string, string> pair in higherOrder)
                {
                    input = input.Replace(pair.Key, pair.Value);
                }
            }
            return input;
        }

        /// <summary>
        /// Runs six literal replacements first and then the character filter, so characters added
        /// by the replacements are also subject to the range and ignore-list check. A null argument
        /// throws at the first Replace, which is outside any try block.
        /// </summary>
        public static string GetEscapedString(string xml)
        {
            xml = xml.Replace("UNREADABLE_20388", "UNREADABLE_20404");
            xml = xml.Replace("UNREADABLE_20412", "UNREADABLE_20434");
            xml = xml.Replace("UNREADABLE_20448", "UNREADABLE_20472");
            xml = xml.Replace("UNREADABLE_20488", "UNREADABLE_20508");
            xml = xml.Replace("UNREADABLE_20520", "UNREADABLE_20540");
            xml = xml.Replace("UNREADABLE_20552", "UNREADABLE_20576");
            // Filtering comes last, so the returned string only contains codes of 255 or less,
            // minus the ignored ones.
            xml = GetASCIIString(xml);
            return xml;
        }

        /// <summary>
        /// Returns the named attribute of the first node that a fixed XPath prefix plus responseRs
        /// selects, or null when the response is null or empty (logged with the current stack
        /// trace) or when nothing matches.
        /// </summary>
        public static string FetchStatusCode(string response, string responseRs)
        {
            string statusCode = null;
            if (!string.IsNullOrEmpty(response))
            {
                XmlDocument doc = new XmlDocument();
                // With the resolver cleared, LoadXml does not fetch external resources such as
                // DTDs referenced by the response.
                doc.XmlResolver = null;
                doc.LoadXml(response);
                // responseRs is concatenated into the XPath text as is, so it must form a valid
                // expression together with the prefix.
                XmlNodeList nodes = doc.SelectNodes("UNREADABLE_20592" + responseRs);
                if (nodes != null && nodes.Count > 0)
                {
                    // Only the first match is read; if it lacks the attribute, GetNamedItem
                    // returns null and the dereference throws.
                    statusCode = nodes[0].Attributes.GetNamedItem("UNREADABLE_20634").InnerText;
                }
            }
            else
            {
                LOG.Error("UNREADABLE_20658", null, new object[] { Environment.StackTrace });
            }
            return statusCode;
        }

        /// <summary>
        /// Call this on a new, empty document: it appends a declaration, a processing instruction
        /// and a root element, and XmlDocument refuses a second declaration or document element.
        /// Callers append their request elements to the returned inner element, not to the root.
        /// </summary>
        public static XmlElement PrepareXmlEnvelope(XmlDocument doc, string maxVersion)
        {
            doc.AppendChild(doc.CreateXmlDeclaration("UNREADABLE_20736", "UNREADABLE_20746", null));
            // maxVersion is placed between two fixed strings inside the instruction's data with no
            // escaping.
            doc.AppendChild(doc.CreateProcessingInstruction("UNREADABLE_20760", "UNREADABLE_20774" + maxVersion + "UNREADABLE_14078"));
            XmlElement outer = doc.CreateElement("UNREADABLE_20796");
            doc.AppendChild(outer);
            // This inner element is nested under the root and is what the method returns.
            XmlElement msgsRq = doc.CreateElement("UNREADABLE_20810");
            outer.AppendChild(msgsRq);
            msgsRq.SetAttribute("UNREADABLE_20836", "UNREADABLE_20854");
            return msgsRq;
        }

        /// <summary>
        /// Returns null for a null or empty response. Otherwise the text first goes through
        /// replaceSpecicalCharacters and then has a fixed substring removed, both before parsing.
        /// The caller owns the reader and must dispose it.
        /// </summary>
        public static XmlReader GetXMLReader(string response, string descendant)
        {
            XmlReader reader = null;
            if (!string.IsNullOrEmpty(response))
            {
                response = replaceSpecicalCharacters(response);
                response = response.Replace("UNREADABLE_13772", "");
                reader = XmlReader.Create(new StringReader(response));
                if (!string.IsNullOrEmpty(descendant))
                {
                    // Leaves the reader on the first element with this name; if there is none, the
                    // reader ends at EOF and the return value is ignored here.
                    reader.ReadToDescendant(descendant);
                }
            }
            return reader;
        }

        /// <summary>
        /// Builds a parent element holding one child with the given text and returns the parent.
        /// Neither element is attached to the document yet.
        /// </summary>
        public static XmlElement CreateXmlElementAndAppend(XmlDocument xmlDoc, string refName, string tagName, string tagVal)
        {
            XmlElement refElement = xmlDoc.CreateElement(refName);
            XmlElement element = xmlDoc.CreateElement(tagName);
            element.InnerText = tagVal;
            refElement.AppendChild(element);
            return refElement;
        }

        /// <summary>
        /// The element is created by the document but not appended; the caller must attach it.
        /// </summary>
        public static XmlElement CreateXmlElement(XmlDocument xmlDoc, string tagName, string tagVal)
        {
            XmlElement element = xmlDoc.CreateElement(tagName);
            element.InnerText = tagVal;
            return element;
        }

        /// <summary>
        /// Sets the attribute before the text; neither value is escaped here, because XmlDocument
        /// escapes them when writing.
        /// </summary>
        public static XmlElement CreateXmlElementWithAttribute(XmlDocument xmlDoc, string tagName, string tagVal, string attributeName, string attributeValue)
        {
            XmlElement element = xmlDoc.CreateElement(tagName);
            element.SetAttribute(attributeName, attributeValue);
            element.InnerText = tagVal;
            return element;
        }

        /// <summary>
        /// Returns null for a null or empty response and otherwise a list, possibly empty, of the
        /// inner XML of every element whose name is in tags, in document order. Duplicates are
        /// kept. If the XML is malformed, the error is logged and the values read so far are
        /// returned.
        /// </summary>
        public static List<string> ProcessResponseForTags(string response, string[] tags)
        {
            List<string> values = null;
            if (!string.IsNullOrEmpty(response))
            {
                // The removed text is applied as a regular expression pattern here, not as a
                // literal.
                response = Regex.Replace(response, "UNREADABLE_13772", "");
                XmlReader reader = XmlReader.Create(new StringReader(response));
                values = new List<string>();
                try
                {
                    while (!reader.EOF)
                    {
                        if (reader.NodeType == XmlNodeType.Element && Array.IndexOf(tags, reader.Name) > -1)
                        {
                            // ReadInnerXml moves the reader past the matched element, so the loop
                            // must not also call Read; a matching tag nested inside an already
                            // matched one is not reported separately.
                            values.Add(reader.ReadInnerXml());
                        }
                        else
                        {
                            // This is the only advance for nodes that do not match; without it the
                            // loop would never end.
                            reader.Read();
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("UNREADABLE_20888", ex, new object[] { response });
                }
            }
            return values;
        }

        /// <summary>
        /// Returns the inner XML of the first node whose name equals tag. It returns null if there
        /// is no such node, if the response is null or empty, or after logging a parse error.
        /// </summary>
        public static string ProcessResponseForTag(string response, string tag)
        {
            if (!string.IsNullOrEmpty(response))
            {
                response = Regex.Replace(response, "UNREADABLE_13772", "");
                XmlReader reader = XmlReader.Create(new StringReader(response));
                try
                {
                    while (reader.Read())
                    {
                        // Compares names exactly and case-sensitively, including any prefix,
                        // against any node type; the start tag is reached before its end tag.
                        if (string.Equals(reader.Name, tag))
                        {
                            return reader.ReadInnerXml();
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("UNREADABLE_20988", ex, new object[] { response });
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first node named tag and returns the value of the given attribute, or null
        /// when the response is null or empty, no node matches, or parsing fails.
        /// </summary>
        public static string ProcessResponseForTagAttribute(string response, string tag, string attribute)
        {
            if (!string.IsNullOrEmpty(response))
            {
                response = Regex.Replace(response, "UNREADABLE_13772", "");
                XmlReader reader = XmlReader.Create(new StringReader(response));
                try
                {
                    while (reader.Read())
                    {
                        if (reader.Name.Equals(tag))
                        {
                            // If the attribute is absent, MoveToAttribute returns false and the
                            // reader stays on the element, so the element's empty Value is
                            // returned instead of null.
                            reader.MoveToAttribute(attribute);
                            return reader.Value;
                        }
                    }
                }
                catch (XmlException ex)
                {
                    LOG.Error("UNREADABLE_21086", ex, new object[] { response });
                }
            }
            return null;
        }
    }
}
