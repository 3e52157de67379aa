/*
 * Reads an attribute by name and gives the default when it is missing; GetAttributeInt also gives
 * the default when the text is not an int, such as "12a".
 */
using System.Xml;

public static class XmlNodeExtensions {

	public static string GetAttributeString(this XmlNode node, string name, string defaultValue) {
		XmlAttribute attribute = node.Attributes[name];
		return attribute != null ? attribute.Value : defaultValue;
	}

	public static int GetAttributeInt(this XmlNode node, string name, int defaultValue) {
		int value;
		return int.TryParse(node.GetAttributeString(name, null), out value) ? value : defaultValue;
	}
}
