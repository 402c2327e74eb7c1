/*
 * A lazily created single instance that fetches and caches product, asset and translation data.
 * The LoadApiData coroutine runs in a fixed order: the product list, then product details in
 * batches of ids, then the platform's asset listing, then translations. Each request builds on the
 * earlier ones, and the first failed request stops the run. Results stay in private fields behind
 * read-only properties. OnLoadFinished reports true only after all four requests succeed, and
 * false at the first failure. The service domain, CDN and data version come from the host plugin
 * when PlayerPrefs marks a native launch; otherwise built-in defaults are used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class WebAPI {
    static WebAPI _instance = null;

    /// <summary>
    /// Each load resets _waps to an empty list and _aaps and _lsa to null; _psa keeps its old value
    /// until the product list loads again.
    /// </summary>
    List<WebApiProduct>	_waps = null;
    AssetApiProducts	_aaps = null;
    ProductsApi			_psa = null;
	LanguagesApi		_lsa = null;

    /// <summary>
    /// Placeholders, in order: service domain, locale, quoted comma-joined ids, data version.
    /// </summary>
    const string _webApiURL =
        "{0}/norvanix/{1}/v1/api/products?where=global_id+in+{2}&dv={3}";

    const string _assetApiURL =
        "{0}/norvanix/v1/services/{1}/arvr/{2}?api_key=YOUR_API_KEY&dv={3}";

    const string _productsApiURL =
        "{0}/assets/arvr_flatfile/products.json?dv={1}";

	const string _languageApiURL =
		"{0}/norvanix/v1/api/translations?where=language_code+is+{1}&where=category+is+twnklsc18&limit=100&dv={2}";

    /// <summary>
    /// The most ids sent in one details request.
    /// </summary>
    const int _webApiLimit = 100;

	private string _cdn;
	private string _serviceDomain;
	private string _dataVersion;

    OnLoadFinished _onLoadFinished = new OnLoadFinished();

    private WebAPI() {
		// Only the exact string "true" selects the host-plugin values.
		if(PlayerPrefs.GetString("LaunchedFromNative")=="true") {
			_cdn = HostPluginInterface.instance.GetCDN();
			_serviceDomain = HostPluginInterface.instance.GetServiceDomain();
			_dataVersion = HostPluginInterface.instance.GetDataVersion();
		} else {
			_cdn = "cdn.example";
			_serviceDomain = "https://cdn.example";
			_dataVersion = "v1";
		}
    }

    public static WebAPI Instance {
        get {
            // Created on first access, so the domain and version are read once at that point, not
            // at each load.
            if (_instance == null) {
                _instance = new WebAPI();
            }
            return _instance;
        }
    }

    public List<WebApiProduct> WebInformation {
        get { return _waps; }
    }
    public AssetApiProducts AssetInformation {
        get { return _aaps; }
    }
    public ProductsApi ProductInformation {
        get { return _psa; }
    }
	public LanguagesApi LanguageInformation {
		get { return _lsa; }
	}

    public IEnumerator LoadApiData(UnityAction<bool> callback)
    {
		string locale = PIYRController.instance.Locale;
		MyDebug.Log(locale);
		// A null or empty locale falls back to en_GB for every request in this run.
		if(string.IsNullOrEmpty(locale)) {
			locale = "en_GB";
		}

      	List<string>	productIds = new List<string>();

        _waps = new List<WebApiProduct>();
        _aaps = null;
		_lsa = null;

        // Only the callback of the most recent call stays registered.
        _onLoadFinished.RemoveAllListeners();
        _onLoadFinished.AddListener(callback);

		WWW www = new WWW(string.Format(_productsApiURL, _serviceDomain, _dataVersion));
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            _psa = ProductsApi.CreateFromJson(www.text);
        } else {
			MyDebug.LogError(www.error);
			_onLoadFinished.Invoke(false);
			yield break;
        }

		foreach (ProductApi product in _psa.products) {
			productIds.Add(product.id);
		}

		int batch = 0;
		string data = string.Empty;

		// Batches cover the ids in blocks of 100. For 250 products, batches 0, 1 and 2 send 100,
		// 100 and 50 ids, and the loop stops once 3*100 reaches 250 or more. An empty list sends
		// no detail requests.
		while(batch * _webApiLimit < _psa.products.Length) {
			data = string.Empty;
			for (int cur = 0; cur < _webApiLimit && (batch * _webApiLimit + cur) < _psa.products.Length; cur++) {
				// Each id is wrapped in %22, which is a URL-encoded double quote, and followed by
				// a comma. For ids A and B this gives %22A%22,%22B%22, once the last comma is
				// removed below.
				data = data + "%22" + _psa.products[batch * _webApiLimit + cur].id + "%22,";
			}
			data = data.Remove(data.Length - 1);

			www = new WWW(string.Format(_webApiURL, _serviceDomain, locale, data, _dataVersion));
			yield return www;

			WebApiProducts batchProducts;
			if (string.IsNullOrEmpty(www.error)) {
				// The response is a bare array, so it is wrapped under a data key for JsonUtility.
				batchProducts = WebApiProducts.CreateFromJson("{ \"data\" : " + www.text + " }");
			}
			else
			{
				MyDebug.LogError(www.error);
				MyDebug.LogError(www.url);
				_onLoadFinished.Invoke(false);
				yield break;
			}

			foreach (WebApiProduct wap in batchProducts.data) {
				_waps.Add(wap);
			}

			batch++;
		}

		// Any platform other than iPhone is treated as android.
		string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";

		www = new WWW(string.Format(_assetApiURL, _serviceDomain, locale, platform, _dataVersion));
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            _aaps = AssetApiProducts.CreateFromJson(www.text);
        } else {
			MyDebug.LogError(www.error);
			_onLoadFinished.Invoke(false);
			yield break;
        }

		www = new WWW(string.Format(_languageApiURL, _serviceDomain, locale, _dataVersion));
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			_lsa = LanguagesApi.CreateFromJson("{ \"data\" : " + www.text + " }");
		} else {
			MyDebug.LogError(www.error);
			_onLoadFinished.Invoke(false);
			yield break;
		}

		// This point is reached only after all four requests succeed.
		_onLoadFinished.Invoke(true);
    }

    /// <summary>
    /// Gives 14 digits (year, month, day, 24-hour hour, minute, second) from the device's local
    /// time.
    /// </summary>
    public string GenerateDayString() {
        return DateTime.Now.ToString("yyyyMMddHHmmss");
    }
}
