/*
 * Represents one element read from script XML: its tag, parent link, child elements, trimmed own
 * text and attributes by name. XMLReader fills the attributes map directly. Lookups can fall back
 * to a second name and then to a default. The typed getters all read through GetAttribute, so a
 * missing attribute arrives as empty text, fails to parse and gives the default.
 */
using System.Collections.Generic;
using System.Globalization;

namespace BehaviorTree.XMLReader
{
    /// <summary>
    /// One element of a parsed script: its tag, attributes, child elements and own text.
    /// </summary>
    public class XMLNode
    {
        public string tagName;
        public XMLNode parentNode;
        public List<XMLNode> children = new List<XMLNode>();
        public string textValue = string.Empty;
        /// <summary>
        /// Keyed by the attribute name exactly as written, so lookups are case-sensitive.
        /// </summary>
        internal Dictionary<string, string> attributes = new Dictionary<string, string>();

        public XMLNode(string tagName, XMLNode parentNode)
        {
            this.tagName = tagName;
            this.parentNode = parentNode;
        }

        public int GetChildCount()
        {
            return children.Count;
        }

        public bool TryGetAttribute(string name, out string value)
        {
            return attributes.TryGetValue(name, out value);
        }

        public string GetAttribute(string name)
        {
            // Passing the name twice makes the fallback a second lookup of the same key.
            return GetAttribute(name, name, string.Empty);
        }

        public string GetAttribute(string name, string altName)
        {
            return GetAttribute(name, altName, string.Empty);
        }

        /// <summary>
        /// Gives the first present of the two names, else the default.
        /// </summary>
        public string GetAttribute(string name, string altName, string defaultValue)
        {
            string value;
            // The first name wins when both are present: with N='a' and Name='b',
            // GetAttribute("Name", "N") gives b.
            if (TryGetAttribute(name, out value) || TryGetAttribute(altName, out value))
                return value;
            return defaultValue;
        }

        public int GetAttributeAsInt(string name, int defaultValue = 0)
        {
            int value;
            // Invariant culture makes parsing independent of the machine's locale; "12" gives 12,
            // while "x" or a missing attribute gives the default.
            if (int.TryParse(GetAttribute(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public float GetAttributeAsFloat(string name, float defaultValue = 0f)
        {
            float value;
            // "0.5" parses with a period on any machine; a comma-decimal text such as "0,5" falls
            // back to the default.
            if (float.TryParse(GetAttribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return defaultValue;
        }

        public bool GetAttributeAsBool(string name, bool defaultValue = false)
        {
            bool value;
            // Accepts "true" or "false" in any letter case; "1" or "yes" gives the default.
            if (bool.TryParse(GetAttribute(name), out value))
                return value;
            return defaultValue;
        }
    }
}
