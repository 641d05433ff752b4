// Stands in for U8Xml.XmlNode of the U8XmlParser library (not served): an element of a parsed XML
// document. Here it wraps a System.Xml.Linq element; only the member the code calls.
using System.Xml.Linq;

namespace U8Xml;

public readonly struct XmlNode
{
    private readonly XElement element;

    public XmlNode(XElement element) => this.element = element;

    /// <summary>Whether the element's namespace URI and local name are these (the prefix does not count).</summary>
    public bool IsName(string namespaceName, string name) =>
        element.Name.NamespaceName == namespaceName && element.Name.LocalName == name;
}
