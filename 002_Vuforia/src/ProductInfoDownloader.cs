using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Reads the product list file: a Products root holding one Product element per product.
/// </summary>
public class ProductInfoDownloader
{
    // WWW, as StreamingAssets on Android are inside the package; it busy-waits, as the caller needs
    // the list at once. An unreadable file gives an empty list.
    public List<Product> LoadProductInfo(string path)
    {
        WWW www = new WWW(path);
        while (!www.isDone)
        {
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            MyDebug.LogError("Loading " + path + " failed: " + www.error);
            return new List<Product>();
        }

        XmlSerializer serializer = new XmlSerializer(typeof(List<Product>), new XmlRootAttribute("Products"));
        using (StringReader reader = new StringReader(www.text))
        {
            return (List<Product>)serializer.Deserialize(reader);
        }
    }
}
