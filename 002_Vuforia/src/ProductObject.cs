/*
 * Record of one placed product that can be written to XML: its product ID and its local position,
 * rotation and scale, plus runtime links to the Transform and container that show it. Serialize
 * copies the live pose into these fields before saving. The copying constructor and Initialize go
 * the other way, applying a saved pose to a new Transform.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class ProductObject
{
    [XmlElement]
    public string _productID;

    [SerializeField]
    private Transform _transform;

    [XmlElement]
    public Vector3 Pos;

    [XmlElement]
    public Quaternion Rot;

    [XmlElement]
    public Vector3 Scale;    

    private ProductObjectContainer _container;
    public ProductObjectContainer Container
    {
        get { return _container; }
    }

    public Product ProductInformation;

    public ProductObject(string productID,
        Transform transform,
        ProductObjectContainer container)
    {
        _productID = productID;
        _transform = transform;
        _container = container;
    }

    /// <summary>
    /// Writes po's saved pose onto the transform, then reads it back into this record's fields.
    /// </summary>
    public ProductObject(ProductObject po,
        Transform transform,
        ProductObjectContainer container)
    {
        _productID = po._productID;
        _transform = transform;
        _transform.localPosition = po.Pos;
        _transform.localRotation = po.Rot;
        _transform.localScale = po.Scale;
        Pos = _transform.localPosition;
        Rot = _transform.localRotation;
        Scale = _transform.localScale;
        _container = container;
    }

    public ProductObject() { }

    /// <summary>
    /// Does nothing once the transform link has been dropped, so the last copied pose stays; call
    /// it while the Transform still exists.
    /// </summary>
    public void Serialize()
    {
        if (_transform != null)
        {
            Pos = _transform.localPosition;
            Rot = _transform.localRotation;
            Scale = _transform.localScale;
            _transform = null;
        }
    }

    public void Initialize(ProductObject po,
        Transform transform,
        ProductObjectContainer container)
    {
        _productID = po._productID;
        _transform = transform;
        _transform.localPosition = po.Pos;
        _transform.localRotation = po.Rot;
        _transform.localScale = po.Scale;
        Pos = _transform.localPosition;
        Rot = _transform.localRotation;
        Scale = _transform.localScale;
        _container = container;
    }
}
