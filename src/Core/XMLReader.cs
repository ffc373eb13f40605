/*
 * Loads XML text with XmlDocument and copies the document element, recursively, into XMLNode
 * objects, each linked to its parent. Element children become child nodes in order; text and CDATA
 * pieces are joined into the node's text, and other node kinds such as comments are dropped.
 */
using System.Xml;
using BehaviorTree.XMLReader;

namespace Core
{
    /// <summary>
    /// Parses XML text into a tree of XMLNode; the document element's children are the scripts.
    /// </summary>
    public class XMLReader
    {
        private XMLNode rootNode;

        public void Parse(string xml)
        {
            XmlDocument document = new XmlDocument();
            // LoadXml throws on malformed text before rootNode is assigned, so the earlier root
            // stays.
            document.LoadXml(xml);
            rootNode = CreateNode(document.DocumentElement, null);
        }

        public XMLNode GetRootNode()
        {
            return rootNode;
        }

        private static XMLNode CreateNode(XmlElement element, XMLNode parent)
        {
            XMLNode node = new XMLNode(element.Name, parent);
            foreach (XmlAttribute attribute in element.Attributes)
                node.attributes[attribute.Name] = attribute.Value;

            string text = string.Empty;
            foreach (XmlNode child in element.ChildNodes)
            {
                if (child is XmlElement)
                    node.children.Add(CreateNode((XmlElement)child, node));
                else if (child is XmlText || child is XmlCDataSection)
                    text += child.Value;
            }
            // Trimmed once after joining, so spacing between text pieces is kept.
            node.textValue = text.Trim();
            return node;
        }
    }
}
