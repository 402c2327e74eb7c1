using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Root of the saved rooms XML file in persistentDataPath; the file is rewritten whole on each
/// save.
/// </summary>
[XmlRoot("RoomsContainer")]
[System.Serializable]
public class RoomsContainer
{
    [XmlArray("Rooms")]
    [XmlArrayItem("Room")]
    public List<Room> Rooms;

    public RoomsContainer()
    {
        Rooms = new List<Room>();
    }

    /// <summary>
    /// Method is only called when user CLICKS the save button. This will not auto save.
    /// </summary>
    public void AddRoom(Room r)
    {
        Rooms.Add(r);
    }

    public void Serialize()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(RoomsContainer));
        string path = Path.Combine(Application.persistentDataPath, "TEST1.xml");
        // FileMode.Create truncates the old file, so a failed write can leave it partly written.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
            stream.Close();
        }
    }

    /// <summary>
    /// we have to make sure that the file from this location exists
    /// </summary>
    public RoomsContainer Deserialize()
    {
        XmlSerializer serializer = new XmlSerializer(typeof(RoomsContainer));
        string path = Path.Combine(Application.persistentDataPath, "TEST1.xml");
        // On first run there is no file, so an empty container is returned instead of an error.
        if (!File.Exists(path))
        {
            return new RoomsContainer();
        }
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return (serializer.Deserialize(stream) as RoomsContainer);
        }
    }
}
