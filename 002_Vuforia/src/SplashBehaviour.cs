/*
 * Runs the splash screen. It waits at least _minimumLoading seconds and until the product download
 * has succeeded, then opens the new-features walkthrough, the tutorial, or the AR trackers and
 * marker modal, and hides itself. A failed download shows a no-internet alert whose retry starts
 * the download again, and the splash keeps waiting meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;

using Vuforia;

public class SplashBehaviour : MonoBehaviour
{

    [SerializeField] private NewFeaturesBehaviour _nfb;
    private float _loadingTime;
    private bool _loadingFinished;
    [SerializeField] private float _minimumLoading = 3;
    private bool _loading = true;

    public void Awake()
    {
        GetComponentInChildren<Text>().text = string.Empty;
    }

    /// <summary>
    /// Unity does not call Start2 by itself, so the download begins only when something else calls
    /// it.
    /// </summary>
    public void Start2()
    {
        DownloadProducts();
    }

    private void Update()
    {
        if (_loading)
        {
            // The timer keeps running while the download is in progress, so a slow download does
            // not add to the minimum time.
            _loadingTime += Time.deltaTime;
            if (_loadingTime >= _minimumLoading)
            {
                if (_loadingFinished)
                {
                    _loading = false;

                    //launch new features or tutorial or camera
                    if (!PIYRController.instance.DoneNewFeatures)
                    {
                        _nfb.gameObject.SetActive(true);
                    }
                    else if (!PIYRController.instance.DoneTutorial)
                    {
                        TutorialController.instance.NextPhase();
                    }
                    else
                    {
                        // The device and object trackers are started only on this last path, once
                        // both new features and tutorial are done.
                        TrackerManager.Instance.GetTracker<DeviceTracker>().Start();
                        TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
                        PIYRController.instance.CreateMarkerModal();
                    }

                    gameObject.SetActive(false);
                }
            }
        }
    }

    private void DownloadProducts()
    {
        // A retry goes through here, so the earlier no-internet alert is removed before the next
        // attempt.
        AlertController.instance.RemoveAlert();

        StartCoroutine(WebAPI.Instance.LoadApiData(DownloadingProductsFinished));
    }

    private void DownloadingProductsFinished(bool success)
    {
        if (!success)
        {
            // _loadingFinished stays false, so Update keeps the splash up until a retry succeeds.
            AlertController.instance.CreateAlert("modal_No_Internet", new string[] { "modal_No_Internet_Retry" }, new System.Action[] { DownloadProducts }, true);
        }
        else
        {
            // Products are registered before loading is marked finished, so the next screen finds
            // them; their category names are among the downloaded translations.
            LanguageController.instance.AddTranslations(WebAPI.Instance.LanguageInformation);
            ExternalAssetController.instance.AddProducts();
            _loadingFinished = true;
        }
    }

}
