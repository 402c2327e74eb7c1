/*
 * Builds a lookup of asset models by product once WebAPI holds the asset list. Initialize starts a
 * coroutine that checks WebAPI.Instance.AssetInformation every frame until it is non-null. It then
 * keeps that list, fills ProductsFromJSON and sets Initialized.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The asset list (bundle URL template, model versions), taken from WebAPI once it has arrived.
/// </summary>
public class ProductInfoDownloaderJSON : MonoBehaviour
{
    private AssetApiProducts _assetApiProducts;
    public AssetApiProducts GetProductInfoFromJson
    {
        get { return _assetApiProducts; }
    }

    private Dictionary<string, AssetApiModel> _productsFromJSON = new Dictionary<string, AssetApiModel>();
    public Dictionary<string, AssetApiModel> ProductsFromJSON
    {
        get { return _productsFromJSON; }
    }

    private bool _initialized = false;
    public bool Initialized
    {
        get { return _initialized; }
    }

    private static ProductInfoDownloaderJSON _instance = null;
    public static ProductInfoDownloaderJSON instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            MyDebug.LogError("Only one instance of this class is allowed.");
        }
    }

    public void Initialize()
    {
        StartCoroutine(WaitForAssetList());
    }

    // Waits for WebAPI's download; a retried download is waited for too.
    private IEnumerator WaitForAssetList()
    {
        while (WebAPI.Instance.AssetInformation == null)
        {
            yield return null;
        }

        _assetApiProducts = WebAPI.Instance.AssetInformation;
        // Cleared so that a repeated Initialize rebuilds the map rather than adding to it.
        _productsFromJSON.Clear();
        foreach (AssetApiModel model in _assetApiProducts.models)
        {
            // Assigning by key makes a duplicate product keep its last model, where Add would
            // throw.
            _productsFromJSON[model.product] = model;
        }
        // Set only after the map is full, so callers polling Initialized never see it half built.
        _initialized = true;
        MyDebug.Log("Asset list: " + _productsFromJSON.Count + " models");
    }
}
