/*
 * Checks a U8Xml node's name against a LINQ to XML XName.
 */
namespace Vallavan.Syntax.Xliff;

using System.Xml.Linq;
using U8Xml;

public static class XliffU8
{
	public static bool IsName(XmlNode @this, XName name)
	{
		// Matches on namespace URI and local name together.
		return @this.IsName(name.Namespace.NamespaceName, name.LocalName);
	}
}
