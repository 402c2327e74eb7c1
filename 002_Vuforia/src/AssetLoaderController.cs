/*
 * Downloads an asset bundle from a URL in a coroutine and keeps the outcome in fields read through
 * the getters. LoadBundle records the request and marks DOWNLOADING. Download then fills Error or
 * Bundle, marks FINISHED and invokes the event, so listeners read the result when it fires.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads an asset bundle with WWW and raises OnDownloadFinished when it has arrived or failed.
/// </summary>
public class AssetLoaderController : MonoBehaviour
{
    [SerializeField]
    private OnDownloadFinished _onDownloadFinished = new OnDownloadFinished();

    private AssetLoaderStatus _status = AssetLoaderStatus.IDLE;
    public AssetLoaderStatus Status
    {
        get { return _status; }
    }

    private string _error;
    public string Error
    {
        get { return _error; }
    }

    private AssetBundle _bundle;
    public AssetBundle Bundle
    {
        get { return _bundle; }
    }

    private string _assetName;
    public string AssetName
    {
        get { return _assetName; }
    }

    private string _productID;
    public string ProductID
    {
        get { return _productID; }
    }

    public void LoadBundle(string assetName, string url)
    {
        LoadBundle(assetName, url, null);
    }

    public void LoadBundle(string assetName, string url, string productId)
    {
        _assetName = assetName;
        _productID = productId;
        // Cleared so that an earlier failure is not read while this download runs.
        _error = null;
        _status = AssetLoaderStatus.DOWNLOADING;
        StartCoroutine(Download(url));
    }

    private IEnumerator Download(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        _error = www.error;
        if (string.IsNullOrEmpty(_error))
        {
            _bundle = www.assetBundle;
            // A reply without a transfer error may still hold no bundle, so it gets its own error
            // message and listeners can check Error alone.
            if (_bundle == null)
            {
                _error = "No asset bundle at " + url;
            }
        }
        if (!string.IsNullOrEmpty(_error))
        {
            MyDebug.LogError("Loading " + url + " failed: " + _error);
        }

        // Set before the event so that a listener already sees FINISHED.
        _status = AssetLoaderStatus.FINISHED;
        _onDownloadFinished.Invoke();
    }

    // Models made from the bundle stay in the scene.
    public void DestroyAssetBundle()
    {
        if (_bundle != null)
        {
            _bundle.Unload(false);
            // Nulled so that a second call does nothing.
            _bundle = null;
        }
    }
}
