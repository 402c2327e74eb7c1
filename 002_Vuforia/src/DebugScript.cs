using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
[XmlRoot("Product")]
public class Product
{
    private string category;
    [XmlAttribute]
    public string Id { get; set; }
    [XmlElement]
    public string Name { get; set; }
    [XmlElement]
    public string Type { get; set; }
    [XmlElement]
    public string Category
    {
        get
        {
            return category;
        }
        // Fills Categories from a comma-separated list, for example "3,7" gives [3, 7]. A null,
        // empty or non-numeric entry throws.
        set
        {
            category = value;
            if (category.Contains(","))
            {
                Categories = Array.ConvertAll<string, int>(category.Split(','), s => int.Parse(s));
            }
            else
            {
                Categories = new int[] { Int32.Parse(category) };
            }
        }
    }
    [XmlElement]
    public string Price { get; set; }

    public int[] Categories { get; set; }
}

[Serializable]
[XmlRoot("Room")]
public class Room
{
    [XmlAttribute]
    public string Region { get; set; }
    [XmlElement]
    public string Name { get; set; }
}
