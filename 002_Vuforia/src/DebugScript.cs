/*
 * Defines two data classes marked for XML serialization: Product, which describes a catalogue
 * item, and Room, which stores a captured scene. Setting Product.Category also parses it into the
 * integer array that HasCategory searches. GetThumbnail is a coroutine that downloads the
 * thumbnail image and hands back a sprite. Room.Snapshot grabs the screen into a PNG and records
 * the camera rig and tracking handler poses. Save then writes a quarter-size thumbnail and
 * serializes each placed product. The Load methods read the images back from disk only when they
 * are not already in memory, and SelectRoom re-places the stored products.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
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
        set
        {
            category = value;
            // The value must be a comma-separated list of integers: "1,4" gives Categories {1, 4}
            // and "7" gives {7}; an empty or non-numeric part makes the parse throw.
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
    [XmlElement]
    public string Url { get; set; }
    [XmlElement]
    public string Facts { get; set; }
    [XmlElement]
    public string Thumbnail { get; set; }

    public bool HasCategory(int id)
    {
        // This is false for every id until Category has been assigned, because Categories stays
        // null until then.
        return Categories != null && Array.IndexOf(Categories, id) != -1;
    }

    // Hands over null when there is no thumbnail or it fails to load.
    public IEnumerator GetThumbnail(Action<Sprite> callback)
    {
        WWW www = string.IsNullOrEmpty(Thumbnail) ? null : new WWW(Thumbnail);
        // With no URL this yields null, which only waits one frame, so the callback still runs and
        // receives null.
        yield return www;
        Texture2D tex = (www != null && string.IsNullOrEmpty(www.error)) ? www.texture : null;
        callback(tex == null ? null : Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)));
    }
}

[Serializable]
[XmlRoot("Room")]
public class Room
{
    [XmlAttribute]
    public string Region { get; set; }
    [XmlElement]
    public string Name { get; set; }

    public int _id;
    public List<ProductObject> _productObjects = new List<ProductObject>();
    public string _photoLocation;
    public string _thumbnailLocation;
    public string _backgroundLocation;
    // Local poses of the camera rig (the main camera's parent) and of the tracking handler.
    public Vector3 CameraPos;
    public Quaternion CameraRot;
    public Vector3 CameraScale;
    public Vector3 MarkerPos;
    public Quaternion MarkerRot;
    public Vector3 MarkerScale;

    private Texture2D _photo;
    private Texture2D _thumbnail;

    public Room() { }

    public Room(int id)
    {
        _id = id;
    }

    // The photo file is written here already, so the current room can be shared before it is saved.
    public void Snapshot()
    {
        // ReadPixels copies from the render target that is active at call time, so what the photo
        // shows depends on when in the frame Snapshot is called.
        _photo = new Texture2D(Screen.width, Screen.height);
        _photo.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _photo.Apply();
        // The name depends only on the id, so id 3 gives "room3.png", and a second snapshot with
        // the same id overwrites it.
        _photoLocation = Path.Combine(Application.persistentDataPath, "room" + _id + ".png");
        File.WriteAllBytes(_photoLocation, _photo.EncodeToPNG());

        Transform rig = Camera.main.transform.parent;
        CameraPos = rig.localPosition;
        CameraRot = rig.localRotation;
        CameraScale = rig.localScale;
        Transform marker = PIYRController.instance.TrackingHandler.transform;
        MarkerPos = marker.localPosition;
        MarkerRot = marker.localRotation;
        MarkerScale = marker.localScale;
    }

    // Needs a Snapshot first; the thumbnail is the photo at a quarter of its size.
    public void Save()
    {
        // The thumbnail is nearest-neighbour sampled from every fourth pixel. A 1080x1920 photo
        // gives 270x480, and thumbnail pixel (10, 20) takes photo pixel (40, 80); integer division
        // drops leftover edge pixels.
        _thumbnail = new Texture2D(_photo.width / 4, _photo.height / 4);
        for (int y = 0; y < _thumbnail.height; y++)
        {
            for (int x = 0; x < _thumbnail.width; x++)
            {
                _thumbnail.SetPixel(x, y, _photo.GetPixel(x * 4, y * 4));
            }
        }
        _thumbnail.Apply();
        _thumbnailLocation = Path.Combine(Application.persistentDataPath, "room" + _id + "_thumbnail.png");
        File.WriteAllBytes(_thumbnailLocation, _thumbnail.EncodeToPNG());

        foreach (ProductObject po in _productObjects)
        {
            po.Serialize();
        }
    }

    public Texture2D GetPhoto()
    {
        return _photo;
    }

    public void LoadPhoto()
    {
        // If the file is missing, _photo stays null and a later call tries again.
        if (_photo == null) _photo = LoadTexture(_photoLocation);
    }

    public Texture2D GetThumbnail()
    {
        return _thumbnail;
    }

    public void LoadThumbnails()
    {
        if (_thumbnail == null) _thumbnail = LoadTexture(_thumbnailLocation);
    }

    // Null when the file is missing.
    private static Texture2D LoadTexture(string path)
    {
        if (!File.Exists(path)) return null;
        // The 2x2 size is only a placeholder; LoadImage resizes the texture to the decoded image.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(path));
        return tex;
    }

    // Each saved product gets a new container in the current room at its saved pose.
    public Room SelectRoom()
    {
        foreach (ProductObject po in _productObjects)
        {
            ExternalAssetController.instance.PlaceProduct(po);
        }
        return this;
    }
}
