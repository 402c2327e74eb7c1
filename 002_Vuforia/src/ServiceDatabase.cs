/*
 * Plain serializable data classes that JsonUtility fills from service responses: product details,
 * asset-model listings, the product id and category list, and translation key/value pairs.
 * JsonUtility maps fields by name, so each field name must match its JSON key exactly. Each
 * CreateFromJson helper needs a top-level JSON object.
 */
using System;
using UnityEngine;

[Serializable]
public class WebApiProducts
{
    public WebApiProduct[] data;

	/// <summary>
	/// JsonUtility cannot parse a bare top-level array, so WebAPI wraps the details response as
	/// {"data": ...} before calling this.
	/// </summary>
	public static WebApiProducts CreateFromJson(string json) {
        return JsonUtility.FromJson<WebApiProducts>(json);
    }
}

[Serializable]
public class WebApiProduct
{
    public string article_number;
    public string details_image;
    public string global_id;
    public string id;
    public string itemname;
    public string name;
    public string facts;
    public string price;
    public string thumbnail;
    public string url;
    /// <summary>
    /// Nested objects are filled only because their classes are also marked Serializable.
    /// </summary>
    public WebApiLabels labels;
    public WebApiProperties properties;
}

[Serializable]
public class WebApiLabels
{
    public bool active;
}

[Serializable]
public class WebApiProperties
{
    public WebApiDimension[] dimensions;
}

[Serializable]
public class WebApiDimension
{
    public string textimperial;
    public string textmetric;
    public string typename;
}

[Serializable]
public class AssetApiProducts
{
	public AssetApiUrl config;
    public AssetApiModel[] models;

    /// <summary>
    /// Expects config and models as top-level keys of the asset response.
    /// </summary>
    public static AssetApiProducts CreateFromJson(string json) {
        return JsonUtility.FromJson<AssetApiProducts>(json);
    }
}

[Serializable]
public class AssetApiUrl
{
	public string asset_path;
}

[Serializable]
public class AssetApiModel
{
    public long checksum;
    public string product;
    public string version;
}

[Serializable]
public class ProductsApi
{
    public ProductApi[] products;

    /// <summary>
    /// Expects an object with a "products" array. WebAPI takes these ids to build its batched
    /// detail queries.
    /// </summary>
    public static ProductsApi CreateFromJson(string json) {
        return JsonUtility.FromJson<ProductsApi>(json);
    }
}

[Serializable]
public class ProductApi
{
    public string id;
    public int[] categories;
    public bool active;
}

[Serializable]
public class LanguagesApi
{
	public LanguageApi[] data;

	/// <summary>
	/// The translations response is also a bare array, so WebAPI wraps it as data before parsing.
	/// </summary>
	public static LanguagesApi CreateFromJson(string json) {
		return JsonUtility.FromJson<LanguagesApi>(json);
	}
}

[Serializable]
public class LanguageApi
{
	public string key;
	public string value;
}
