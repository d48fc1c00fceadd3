/*
 * Reads balance values from an XML text asset named balanceSettings. It loads the asset lazily on
 * the first lookup and caches the last matched node. GetFloat and GetInt parse the string that
 * GetString returns. The file-test helpers write a small sample XML to persistentDataPath and read
 * it back to the log.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;


public class XMLTest 
{

    /// <summary>
    /// Caches the node from the previous lookup, so repeated reads of different attributes of one
    /// key skip the scan.
    /// </summary>
    static XmlNode lastNode;

    static XmlDocument xmlDoc = null;

    static bool loaded;
    public static float GetFloat(string key, string attr)
    {
        string attrb = GetString(key, attr);

        // float.Parse uses the invariant culture, so the decimal separator in the file is a dot
        // on every device; a missing key gives an empty string and the parse throws.
        return float.Parse(attrb, CultureInfo.InvariantCulture);
    }

    public static int GetInt(string key, string attr)
    {
        return int.Parse(GetString(key, attr), CultureInfo.InvariantCulture);
    }

    public static string GetString(string key, string attr)
    {

        if (!loaded)
        {
            xmlDoc = new XmlDocument(); 
            // With the resolver set to null, no external DTDs or entities are fetched while
            // parsing.
            xmlDoc.XmlResolver = null;
            // The asset's ToString output is parsed as the whole XML text, and Resources.Load runs
            // only once because of the loaded flag.
            xmlDoc.LoadXml(Resources.Load("balanceSettings").ToString());
            loaded = true;
            Debug.Log("loaded = " + loaded + " type = " + xmlDoc.GetType() + " []  xmlDoc = " + xmlDoc);
        }
        if(lastNode != null)
        {
            if(lastNode.InnerText == key)
            {
                return lastNode.Attributes[attr].Value;
            }
        }


        // Only the children of the document's first child node are scanned, and the key is matched
        // against each node's InnerText. If the matched node lacks the attribute, the indexer
        // returns null and reading Value throws.
        foreach (XmlNode node in xmlDoc.ChildNodes[0].ChildNodes)
        {
            if (node.InnerText == key)
            {
                lastNode = node;
                return node.Attributes[attr].Value;
            }
        }
        Debug.LogError("Key = " + key + " attr = " + attr);
        // GetInt fails on this empty result with a FormatException, as GetFloat does.
        return string.Empty;
    }

    public static void CreateFileTest()
    {
       
        XmlDocument doc = new XmlDocument();
        XmlNode rootnode = doc.CreateElement("cars");
        doc.AppendChild(rootnode);


        XmlNode node = doc.CreateElement("car");
        XmlAttribute marka = doc.CreateAttribute("mark");
        marka.Value = "Toyota";
        node.Attributes.Append(marka);
        XmlAttribute age = doc.CreateAttribute("year");
        age.Value = "1991";
        node.Attributes.Append(age);
        node.InnerText = "ToyotaCar";
        rootnode.AppendChild(node);
          
        // Overwrites any earlier cars.xml in persistentDataPath.
        doc.Save(Application.persistentDataPath + "/cars.xml");

    }
    public static void ReadFileTest()
    {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        // The file must already exist, as written by CreateFileTest, or Load throws.
        doc.Load(Application.persistentDataPath + "/cars.xml");
        Debug.Log("Document = " + doc.DocumentElement.ChildNodes[0].Attributes["mark"].Value + "  Childes = " + doc.ChildNodes.Count);
        foreach(XmlNode node in doc.DocumentElement.ChildNodes)
        {
            Debug.Log("InnerText = " + node.InnerText);
            foreach(XmlAttribute att in node.Attributes)
            {
                Debug.Log("Attar= " + att.Name + "  Value =" + att.Value);
            }

        }
    }




}
