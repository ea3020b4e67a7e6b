/*
 * Parses an XML property list: dict to Hashtable, array to ArrayList, string to string, integer
 * to int, real to float, true/false to bool. Returns false when the text is not a plist.
 */
using System.Collections;
using System.Globalization;
using System.Xml;

public class PlistManager
{
    /// <summary>
    /// Takes XML text, not a path. Returns false, leaving plist as it was, when the text is not
    /// well-formed XML, the root is not plist or it has no dict child, so a top-level array is
    /// refused.
    /// </summary>
    public static bool ParsePListFile(string xmlFile, ref Hashtable plist)
    {
        XmlDocument xml = new XmlDocument();
        try
        {
            xml.LoadXml(xmlFile);
        }
        catch (XmlException)
        {
            return false;
        }

        XmlElement dict = xml.DocumentElement["dict"];
        if (xml.DocumentElement.Name != "plist" || dict == null)
        {
            return false;
        }
        plist = (Hashtable)ParseValue(dict);
        return true;
    }

    static object ParseValue(XmlNode node)
    {
        switch (node.Name)
        {
            case "dict":
                Hashtable dict = new Hashtable();
                string key = null;
                // Each value goes under the latest key, so a repeated key keeps its last value:
                // key a, integer 1, key a, integer 2 gives a = 2.
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (!(child is XmlElement))
                    {
                        continue;
                    }
                    if (child.Name == "key")
                    {
                        key = child.InnerText;
                    }
                    else
                    {
                        dict[key] = ParseValue(child);
                    }
                }
                return dict;
            case "array":
                ArrayList array = new ArrayList();
                foreach (XmlNode child in node.ChildNodes)
                {
                    if (child is XmlElement)
                    {
                        array.Add(ParseValue(child));
                    }
                }
                return array;
            case "integer":
                // Here and in the real case, InvariantCulture makes parsing ignore the device
                // locale; text that is not a number throws, since this runs outside the try in
                // ParsePListFile.
                return int.Parse(node.InnerText, CultureInfo.InvariantCulture);
            case "real":
                return float.Parse(node.InnerText, CultureInfo.InvariantCulture);
            case "true":
                return true;
            case "false":
                return false;
            // string, and any other tag such as date or data, comes back as its raw text.
            default:
                return node.InnerText;
        }
    }
}
