/*
 * Loads product and room asset bundles into the AR scene, then places, poses and lights the
 * objects they produce. Start reads a local product list, and a coroutine prunes it to the ids the
 * JSON catalogue knows once that catalogue is initialized; SetProducts builds one category's menu
 * items from that list. A product reaches the scene either through LoadBundle, which drives the
 * shared _assetLoader and clears _models first, or through PlaceProduct, which spawns a container
 * with its own loader. PlaceObject and PlaceRoom read the shared loader's Bundle and AssetName, so
 * they only make sense after it has finished. The singleton is set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using Vuforia;

public class ExternalAssetController : MonoBehaviour {

    /// <summary>
    /// Shared loader behind both LoadBundle overloads; PlaceObject and PlaceRoom read its Bundle,
    /// AssetName, Error and ProductID once it is done.
    /// </summary>
    [SerializeField]
    private AssetLoaderController _assetLoader;

    /// <summary>
    /// Update and ReposeObject look directly under this transform for a child named "model".
    /// </summary>
    [SerializeField]
    private Transform _markerParent;

    /// <summary>
    /// Used by ReposeObject when no marker is in use; a model is only searched for here when it has
    /// more than one child.
    /// </summary>
    [SerializeField]
    private Transform _markerlessParent;

    [SerializeField]
    private GameObject _productMenuPrefab;

    [SerializeField]
    private Transform _productMenuParent;

    [SerializeField]
    private ScrollbarBehaviour _productScroll;

    [SerializeField]
    private PopupBehaviour _internetPopup;

    /// <summary>
    /// Parent of spawned products: PlaceObject and PlaceProduct put objects here, RemoveObjects
    /// clears it except for the child named ImageTargetFound, and its ObjectManipulationController
    /// moves the placed object.
    /// </summary>
    [SerializeField]
    private Transform _models;
    public Transform Models { get { return _models; } }
    /// <summary>
    /// Holds the last product bundle URL built by LoadBundle(Product); LoadBundle(Room) uses a
    /// local of the same name instead.
    /// </summary>
    public string url;

    [SerializeField]
    private GameObject _productObjectContainerPrefab;
    [SerializeField]
    private GameObject _tutorialObjectContainerPrefab;
    [SerializeField]
    private CategoryMenu _categoryMenu;
    [SerializeField]
    private FavoriteMenu _favoriteMenu;

    [SerializeField]
    Text _productId = null;

    [SerializeField]
    Text _objectTransform = null;

    [SerializeField]
    Text _cameraTransform = null;

    /// <summary>
    /// Created on first use by ReattachLight, then moved under each newly placed object rather than
    /// being recreated.
    /// </summary>
    Light _defaultLight;

    /// <summary>
    /// Lazy caches for the two base-path properties below; null means the path has not been built
    /// yet.
    /// </summary>
    private string _productsBaseUrl;
    private string _roomsBaseUrl;

    // Internal static reference to the singleton instance
    static ExternalAssetController _instance = null;

    // Static accessor for the singleton instance
    public static ExternalAssetController instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Filled from products.xml in Start and later pruned by RemoveProductsNotInJSON, so menus
    /// built before pruning ends can include ids the JSON lacks.
    /// </summary>
    public List<Product> ProductList { get; set; }

    // Every id of WebAPI's product list; an id without details maps to null.
    public Dictionary<string, Product> ProductDictionary { get; private set; }

    /// <summary>
    /// A second instance logs an error but stays alive, and _instance keeps pointing at the first
    /// one.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Only one instance of this class is allowed.");
        }
    }

    /// <summary>
    /// The XML load is synchronous, but pruning waits in a coroutine for the JSON catalogue, so
    /// ProductList briefly holds every XML entry.
    /// </summary>
    public void Start()
    {
        string productsPath = Path.Combine(Application.streamingAssetsPath, "products.xml");
        ProductList = new ProductInfoDownloader().LoadProductInfo(productsPath);
        

        StartCoroutine(RemoveProductsNotInJSON());
    }

    /// <summary>
    /// Rebuilds ProductDictionary from WebAPI's product list, matching each entry to its details by
    /// global_id, then makes one translated title per category index from 0 to the highest index
    /// seen. For example, categories {2} and {0,5} give highest 5 and six titles, Products_title_0
    /// to Products_title_5, including titles for unused indices. With no categories, highest stays
    /// -1 and the title list is empty. A repeated id overwrites the earlier entry.
    /// </summary>
    public void AddProducts()
    {
        ProductDictionary = new Dictionary<string, Product>();
        int highest = -1;
        foreach (ProductApi pa in WebAPI.Instance.ProductInformation.products)
        {
            // Find returns null when WebInformation has no entry with this id, and the dictionary
            // then stores null for it.
            WebApiProduct wap = WebAPI.Instance.WebInformation.Find(w => w.global_id == pa.id);
            ProductDictionary[pa.id] = wap == null ? null : new Product { Id = pa.id, Name = wap.name, Type = wap.itemname,
                Price = wap.price, Url = wap.url, Facts = wap.facts, Thumbnail = wap.thumbnail, Categories = pa.categories };
            foreach (int c in pa.categories)
            {
                highest = Math.Max(highest, c);
            }
        }

        List<string> categories = new List<string>();
        for (int i = 0; i <= highest; i++)
        {
            categories.Add(LanguageController.instance.GetTranslation("Products_title_" + i));
        }
        _categoryMenu.LoadCategories(categories);
        _favoriteMenu.LoadFavorites();
    }

    /// <summary>
    /// Uses the regular container prefab; the container is not returned, and an id missing from the
    /// JSON catalogue places nothing.
    /// </summary>
    public void ProductSelectedFromMenu(string id)
    {
        PlaceProduct(_productObjectContainerPrefab, id, poc => poc.SetProductObject(id, false));
    }

    /// <summary>
    /// Uses the tutorial prefab and an explicit pose. A missing id yields null, which casts to
    /// null; if the prefab's component is not a TutorialObjectContainer, the cast throws.
    /// </summary>
    public TutorialObjectContainer ProductSelectedFromTutorial(Vector3 position, Vector3 rotation, string id)
    {
        return (TutorialObjectContainer)PlaceProduct(_tutorialObjectContainerPrefab, id, poc => poc.SetProductObject(id, position, rotation));
    }

    /// <summary>
    /// Same as the overload above, but without an explicit pose.
    /// </summary>
    public TutorialObjectContainer ProductSelectedFromTutorial(string id)
    {
        return (TutorialObjectContainer)PlaceProduct(_tutorialObjectContainerPrefab, id, poc => poc.SetProductObject(id, false));
    }

    // Places a saved or copied product at the pose po holds.
    public ProductObjectContainer PlaceProduct(ProductObject po)
    {
        return PlaceProduct(_productObjectContainerPrefab, po._productID, poc => poc.SetProductObject(po, true));
    }

    // A new container under Models, added to the current room and made the active one; its own
    // AssetLoaderController downloads the bundle. Ids missing from the asset list give null.
    private ProductObjectContainer PlaceProduct(GameObject prefab, string id, Action<ProductObjectContainer> setProductObject)
    {
        AssetApiModel productInfo;
        if (!ProductInfoDownloaderJSON.instance.ProductsFromJSON.TryGetValue(id, out productInfo))
        {
            MyDebug.Log(id + " not found in the JSON");
            return null;
        }

        // The callback runs before PlaceContainer and before the room and the controller receive
        // poc.ProductObject, so those steps see the object it set.
        ProductObjectContainer poc = Instantiate(prefab, _models).GetComponent<ProductObjectContainer>();
        setProductObject(poc);
        poc.PlaceContainer();
        RoomController.instance.AddProductToCurrentRoom(poc.ProductObject);
        PIYRController.instance.ActiveProductObjectContainer = poc;
        // Fills both placeholders of the configured asset path; for example,
        // ".../$file$_$version$" with id 42 and version 3 becomes ".../42_3".
        string bundleUrl = ProductInfoDownloaderJSON.instance.GetProductInfoFromJson.config.asset_path.Replace("$file$", id).Replace("$version$", productInfo.version);
        // The download starts last, so the container is already placed, registered and active
        // while its bundle is still loading.
        poc.GetComponent<AssetLoaderController>().LoadBundle("rootObject", bundleUrl, id);
        return poc;
    }

    /// <summary>
    /// Checks once per frame until the JSON catalogue is initialized, then drops each ProductList
    /// entry whose id the catalogue lacks.
    /// </summary>
    IEnumerator RemoveProductsNotInJSON()
    {
        while (!ProductInfoDownloaderJSON.instance.Initialized)
        {
            yield return null;
        }

        // Walking backwards keeps RemoveAt from shifting entries that have not been checked yet.
        for (int i = ProductList.Count - 1; i >= 0; i--)
        {
            if (!ProductInfoDownloaderJSON.instance.ProductsFromJSON.ContainsKey(ProductList[i].Id))
            {
                ProductList.RemoveAt(i);
            }
        }
        
    }

    /// <summary>
    /// Each frame writes the main camera's position and Euler rotation to a debug text, and the
    /// marker model's as well when a "model" child exists; the object text keeps its last value
    /// once the model is gone.
    /// </summary>
    void Update()
    {
        Transform model = _markerParent.FindChild("model");
        
        _cameraTransform.text = Camera.main.transform.position + Environment.NewLine + Camera.main.transform.rotation.eulerAngles;

        if (model)
        {
            _objectTransform.text = model.transform.position + Environment.NewLine + model.transform.rotation.eulerAngles;
        }
    }

    /// <summary>
    /// Shows the product menu for one category. It sets the header from UnusedTextComponents under
    /// the key Products_title_&lt;index&gt;, reflows the header for right-to-left text if that
    /// component is present, and replaces every menu item. It then starts one thumbnail load per
    /// product whose Categories contains index; for index 3 the key is Products_title_3 and only
    /// products listing 3 get items.
    /// </summary>
    public void SetProducts(int index)
    {
        // Set correct headers
        string text_key = "Products_title_" + index.ToString();
        Text header = GUIController.instance.GetGUIElement("Products_title").GetComponent<Text>();
        header.text = LanguageController.instance.UnusedTextComponents[text_key];
        RightToLeftText rtlt = header.GetComponent<RightToLeftText>();
        if (rtlt)
        {
            rtlt.Execute();
        }

        // Remove all children from productMenuParent
        int childs = _productMenuParent.childCount - 1;
        for (int i = childs; i >= 0; i--)
        {
            Destroy(_productMenuParent.GetChild(i).gameObject);
        }

        // Change items in ProductMenu
        foreach (Product p in ProductList)
        {
            if (Array.IndexOf(p.Categories, index) == -1)
            {
                continue;
            }

            GameObject item = Instantiate(_productMenuPrefab);
            item.name = p.Id.ToString();
            // SetParent keeps the world transform by default, which changes the local scale, so
            // the scale is reset to one afterwards.
            item.transform.SetParent(_productMenuParent);
            item.transform.localScale = Vector3.one;
            
            // Set product
            ProductBehaviour productBehaviour = item.GetComponent<ProductBehaviour>();
            productBehaviour.SetProduct(p);
            
            RawImage img = item.GetComponentInChildren<RawImage>();

            // Thumbnails come from StreamingAssets/ProductImages/<id>.jpg; for example, id 42
            // gives .../ProductImages/42.jpg.
            string url = Path.Combine(Application.streamingAssetsPath, "ProductImages" + Path.DirectorySeparatorChar +(p.Id) + ".jpg");

            StartCoroutine(SetTexture(url, img));
        }
    }

    /// <summary>
    /// Sets the Texture of the thumbnail using the content of the url
    /// </summary>
    public IEnumerator SetTexture(string _url, RawImage thumb)
    {
        var www = new WWW(_url);
        yield return www;
        // On a failed load the thumbnail keeps whatever texture it already had.
        if (www.error == null)
            thumb.texture = www.texture;
    }

    /// <summary>
    /// Ignored while the shared loader is downloading, so it never interrupts a running load; the
    /// path is RoomsBaseUrl plus the room name.
    /// </summary>
    public void LoadBundle(Room r)
    {
        if (_assetLoader.Status == AssetLoaderStatus.DOWNLOADING)
        {
            return;
        }

        string url = Path.Combine(RoomsBaseUrl, r.Name);
        _assetLoader.LoadBundle("rootObject", url);
    }

    /// <summary>
    /// Replaces the current product with p. If the shared loader is busy, it clears the active
    /// product and returns. Otherwise it destroys the previous bundle and scene objects, sets the
    /// three action buttons according to connectivity, builds the versioned bundle URL and starts
    /// the download.
    /// </summary>
    public void LoadBundle(Product p)
    {
        // The product id label is only written in development builds.
        if (UnityEngine.Debug.isDebugBuild)
        { 
            _productId.text = "Product: " + p.Id;
        }

        if (_assetLoader.Status == AssetLoaderStatus.DOWNLOADING)
        {
            PIYRController.instance.SetActiveProduct(null);
            return;
        }

        // The old bundle and objects are removed before the JSON lookup, so an id missing from the
        // JSON leaves the scene empty.
        _assetLoader.DestroyAssetBundle();
        RemoveObjects();

        if (CheckInternetConnection())
        {
            GUIController.instance.GetGUIElement("Item Button").GetComponent<Button>().interactable = true;
            GUIController.instance.GetGUIElement("Repose Button").GetComponent<Button>().interactable = true;
            GUIController.instance.GetGUIElement("Photo Button").GetComponent<Button>().interactable = true;
        }
        else
        {
            GUIController.instance.GetGUIElement("Item Button").GetComponent<Button>().interactable = false;
            GUIController.instance.GetGUIElement("Repose Button").GetComponent<Button>().interactable = false;
            GUIController.instance.GetGUIElement("Photo Button").GetComponent<Button>().interactable = false;
            _internetPopup.ShowPopup();

            // Every menu item is told that loading finished; execution then continues to the URL
            // step, just as in the connected case.
            foreach (ProductBehaviour item in _productMenuParent.GetComponentsInChildren<ProductBehaviour>())
            {
                item.FinishedLoading();
            }
        }

        // $file$ is filled first, and $version$ only once the id is found in the JSON; the result
        // goes into the public url field.
        url = ProductInfoDownloaderJSON.instance.GetProductInfoFromJson.config.asset_path.Replace("$file$", p.Id.ToString());
        AssetApiModel productInfo;
        if (ProductInfoDownloaderJSON.instance.ProductsFromJSON.TryGetValue(p.Id, out productInfo))
        {
            url = url.Replace("$version$", productInfo.version);
        } else
        {
            MyDebug.Log(p.Id + " not found in the JSON");
            return;
        }

        MyDebug.Log("URL =========== " + url);

        // Load the new model.
        _assetLoader.LoadBundle("rootObject", url, p.Id);

    }

    /// <summary>
    /// Called from PlaceObject once the object is spawned: it moves the FSM from SelectItem to
    /// LiveView if it is in SelectItem, and tells each menu item that loading ended.
    /// </summary>
    private void FinishedLoadingBundle()
    {
        if (PIYRController.instance.CurrentFSM.IsCurrentState("SelectItem"))
        {
            PIYRController.instance.CurrentFSM.SwitchState("LiveView");
        } 

        foreach (ProductBehaviour item in _productMenuParent.GetComponentsInChildren<ProductBehaviour>())
        {
            item.FinishedLoading();
        }
    }

    /// <summary>
    /// For each MeshRenderer under each object, every non-null material with an unsupported shader
    /// gets the shader found by the same name, and _RSRM is set wherever the shader has it. Because
    /// sharedMaterials is used, the change reaches every renderer sharing those materials.
    /// </summary>
    public void ApplyEnvironmentMap(params GameObject[] objs)
    {
        Texture rsrm = EnvironmentController.RSRM;

        foreach (GameObject obj in objs)
        {
            MeshRenderer[] renderers = obj.GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in renderers)
            {
                foreach (Material mat in mr.sharedMaterials)
                {
                    if (mat == null || mat.shader == null)
                    {
                        continue;
                    }

                    if (!mat.shader.isSupported)
                    {
                        mat.shader = Shader.Find(mat.shader.name);
                    }

                    if (mat.HasProperty("_RSRM"))
                    {
                        mat.SetTexture("_RSRM", rsrm);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if the shared loader reports an error. Otherwise it instantiates the room,
    /// applies the environment map, moves the camera rig to Functional/CameraOrigin using that
    /// origin's yaw as the base, and adds world buttons at the animation triggers.
    /// </summary>
    public void PlaceRoom()
    {
        if (string.IsNullOrEmpty(_assetLoader.Error))
        {
            GameObject go = Instantiate(_assetLoader.Bundle.LoadAsset(_assetLoader.AssetName)) as GameObject;
            
            ApplyEnvironmentMap(go);

            Transform cameraOrigin = go.transform.FindChild("Functional/CameraOrigin");

            if (cameraOrigin == null)
            {
                Debug.LogWarning("Unable to find camera origin in loaded room");
            }
            else
            {
                MoveController mc = GameObject.Find("MoveController").GetComponent<MoveController>();
                // The move goes through the Rigidbody found on the camera or one of its parents.
                Rigidbody rb = mc.UnityCamera.GetComponentInParent<Rigidbody>();

                // Only the origin's yaw is used; its pitch and roll are ignored.
                float yaw = cameraOrigin.rotation.eulerAngles.y;
                mc.SetYawBase(yaw);
                rb.MovePosition(cameraOrigin.position);
            }
            // The button prefab comes from a WIYRController on this object's parent; without a
            // prefab, no buttons are made. Each controller gets one button for TriggerA and one
            // for TriggerB.
            GameObject animationButtonPrefab = gameObject.transform.parent.gameObject.GetComponent<WIYRController>().AnimationButtonPrefab;
            if (animationButtonPrefab != null)
            {
                ObjectAnimationController[] controllers = go.GetComponentsInChildren<ObjectAnimationController>();
                foreach (ObjectAnimationController c in controllers)
                {
                    InstantiateButtonAtTrigger(animationButtonPrefab, c, c.TriggerA);
                    InstantiateButtonAtTrigger(animationButtonPrefab, c, c.TriggerB);
                }
            }            
        }
    }

    /// <summary>
    /// Replaces whatever hangs under the trigger with one new button. The button takes the local
    /// scale of the last child removed (index 0, since the loop runs backwards), or one if the
    /// trigger had no children.
    /// </summary>
    void InstantiateButtonAtTrigger(GameObject buttonPrefab, ObjectAnimationController controller, GameObject trigger)
    {
        if (trigger == null)
        {
            Debug.LogWarning("No trigger connected to animation");
            return;
        }

        //remove any children from trigger
        Transform triggerTransform = trigger.transform;
        // Local scales under the trigger: one keeps the trigger's own scale.
        Vector3 scale = Vector3.one;
        for (int i = triggerTransform.childCount - 1; i >= 0; i--)
        {
            Transform t = triggerTransform.GetChild(i);
            scale = t.localScale;
            // Detaching first empties the trigger at once, since the destroy itself only happens
            // later in the frame.
            t.SetParent(null);
            DestroyObject(t.gameObject);
        }

        GameObject button = Instantiate(buttonPrefab);
        // Assigning parent keeps the button's world pose, which is why only the scale is set
        // explicitly afterwards.
        button.transform.parent = triggerTransform;
        button.transform.localScale = scale;
        button.GetComponent<WorldButton>().parentController = controller;
    }

    /// <summary>
    /// Parents the single default directional light to the given object at a fixed local angle of
    /// 50 degrees pitch and 330 yaw, so the light turns with the object.
    /// </summary>
    private void ReattachLight(GameObject parent)
    {
        if (_defaultLight == null)
        {
            GameObject lightObj = new GameObject();
            _defaultLight = lightObj.AddComponent<Light>();
            _defaultLight.type = LightType.Directional;
            _defaultLight.shadows = LightShadows.None;
            _defaultLight.name = "Light";
        }
        _defaultLight.transform.parent = parent.transform;
        _defaultLight.transform.localRotation = Quaternion.Euler(50, 330, 0);
    }

    /// <summary>
    /// Instantiates the loaded product under _models and names it "model". Each direct child with a
    /// renderer gets a BoxCollider unless its material name contains "groundplane", and then the
    /// environment map is applied. With a marker, the object sits at the origin turned 180 degrees,
    /// scaled by the inverse of CreateLocaleToSize, with scaling disabled. Without a marker, it
    /// keeps scale one, scaling stays allowed, and it is turned to face the camera.
    /// </summary>
    public void PlaceObject()
    {
        if (string.IsNullOrEmpty(_assetLoader.Error))
        {
            GameObject go = Instantiate(_assetLoader.Bundle.LoadAsset(_assetLoader.AssetName)) as GameObject;
            ReattachLight(go);    
            FinishedLoadingBundle();

            if (PIYRController.instance.UsingMarker)
            {
                // Restarting the object tracker with extended tracking reset drops the
                // extended-tracking state from before the new model.
                TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
                TrackerManager.Instance.GetTracker<ObjectTracker>().ResetExtendedTracking();
                TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

                // Add it to the marker parent.
                go.transform.SetParent(_models);

                MyTrackableEventHandler MTEH = GUIController.instance.GetGUIElement("ImageTarget").GetComponent<MyTrackableEventHandler>();
                // If the image target is currently reported as lost, rendering is switched off
                // straight away.
                if (MTEH.TrackingState == "lost")
                {
                    MTEH.DisableRendering();
                }

                // Reset the local position and rotation. Disable the manipulation controller to prevent it from moving.
                go.transform.localPosition = Vector3.zero;
                // For example, a CreateLocaleToSize of 4 gives a uniform local scale of 0.25.
                float scale = 1f / PIYRController.instance.CreateLocaleToSize();
                go.transform.localScale = new Vector3(scale, scale, scale);
                // The 180 degree yaw turns the model so it faces back along the marker's forward
                // axis.
                go.transform.localRotation = Quaternion.Euler(0, 180, 0);
                ObjectManipulationController omc = _models.GetComponent<ObjectManipulationController>();

                omc.ToggleManupulation(go.transform);
                omc.Scalable = false;

                string extraTrackingJson = "{\"piyr_model_event\" : \"model_rendered\",  \"product\" : \"" + _assetLoader.ProductID + "\"}";
                HostPluginInterface.instance.LogStats("piyr>product", extraTrackingJson);
            }
            else
            {
                // Add it to the marker parent.
                go.transform.SetParent(_models);

                // Reset the local position and rotation. Enable the manipulation controller to allow manipulation.
                float scale = 1f;
                go.transform.localScale = new Vector3(scale, scale, scale);
                ObjectManipulationController omc = _models.GetComponent<ObjectManipulationController>();
                omc.ToggleManupulation(go.transform);
                omc.Scalable = true;

                _models.GetComponent<ObjectManipulationController>().ReposePosition();
                // Rotating the camera's forward by 180 degrees about up points the model toward
                // the viewer; the next line keeps only the yaw, so the model stays upright when
                // the camera looks down.
                go.transform.localRotation = Quaternion.LookRotation(Quaternion.AngleAxis(180, Vector3.up) * Camera.main.transform.forward, Vector3.up);
                go.transform.localRotation = Quaternion.Euler(0, go.transform.localRotation.eulerAngles.y, 0);


                string extraTrackingJson = "{\"piyr_model_event\" : \"model_rendered\",  \"product\" : \"" + _assetLoader.ProductID + "\"}";
                HostPluginInterface.instance.LogStats("piyr>product", extraTrackingJson);
            }

            // Update and FindModel find the placed object by this name.
            go.name = "model";

            // Only direct children are visited, so renderers nested deeper get no collider.
            foreach (Transform n in go.transform)
            {
                // Add box colliders to all objects (for dragging around).
                Renderer renderer = n.GetComponent<Renderer>();
                if (renderer != null)
                {
                    if (!renderer.material.name.Contains("groundplane"))
                        n.gameObject.AddComponent<BoxCollider>();
                }
            }

            ApplyEnvironmentMap(go);
        }
    }

    /// <summary>
    /// Removes the previously loaded objects
    /// </summary>
    public void RemoveObjects()
    {
        // Destroy all children of the models object
        for (int i = _models.childCount - 1; i >= 0; i--)
        {
            // The child named ImageTargetFound is kept; every other child is destroyed at the end
            // of the frame.
            if (_models.GetChild(i).name != "ImageTargetFound")
                Destroy(_models.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Resets the model to its start position
    /// </summary>
    public void ReposeObject()
    {
        // When no object is activated, we stop the repose function
        if (PIYRController.instance.ActiveProduct == null)
            return;

        // Stays null when no model is found, or when the parent has one child or none, and then
        // nothing is moved.
        Transform child = null;
        // When using a marker
        if (PIYRController.instance.UsingMarker)
        {
            // Retrack
            TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
            // Same tracker restart that PlaceObject performs for a marker model.
            TrackerManager.Instance.GetTracker<ObjectTracker>().ResetExtendedTracking();
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();

            // Check if a model is present
            if (_markerParent.childCount > 1)
                child = FindModel(_markerParent);

            // Reset its position to default
            if (child != null)
            {
                // Matches the pose PlaceObject gives a marker model: at the origin, turned 180
                // degrees about up.
                child.localRotation = Quaternion.Euler(0, 180, 0);
                child.localPosition = new Vector3(0, 0, 0);
            }
        }
        else if (_markerlessParent.childCount > 1)
        {
            // Check if a model is present
            child = FindModel(_markerlessParent);

            // Rotate it to face the camera
            if (child != null)
            {
                // Same repose and camera-facing yaw as PlaceObject's markerless branch.
                _models.GetComponent<ObjectManipulationController>().ReposePosition();
                child.localRotation = Quaternion.LookRotation(Quaternion.AngleAxis(180, Vector3.up) * Camera.main.transform.forward, Vector3.up);
                child.localRotation = Quaternion.Euler(0, child.localRotation.eulerAngles.y, 0);
            }
        }

        if (child == null)
        {
            return;
        }
    }

    // The model LoadBundle placed, else the active product's container (products placed from the menus).
    private Transform FindModel(Transform parent)
    {
        Transform model = parent.FindChild("model");
        if (model == null && PIYRController.instance.ActiveProductObjectContainer != null)
        {
            model = PIYRController.instance.ActiveProductObjectContainer.transform;
        }
        return model;
    }

    /// <summary>
    /// On first read, builds and caches StreamingAssets/ProductBundles/Android with a trailing
    /// separator.
    /// </summary>
    private string ProductsBaseUrl
    {
        get
        {
            if (_productsBaseUrl == null)
            {
                string url = PathCombine(Application.streamingAssetsPath, "ProductBundles", "Android");
                _productsBaseUrl = url + Path.DirectorySeparatorChar;
            }
            return _productsBaseUrl;
        }
    }

    /// <summary>
    /// On first read, builds and caches StreamingAssets/RoomBundles/Android with a trailing
    /// separator; LoadBundle(Room) appends the room name to it.
    /// </summary>
    private string RoomsBaseUrl
    {
        get
        {
            if (_roomsBaseUrl == null)
            {
                string url = PathCombine(Application.streamingAssetsPath, "RoomBundles", "Android");
                _roomsBaseUrl = url + Path.DirectorySeparatorChar;
            }
            return _roomsBaseUrl;
        }
    }

    /// <summary>
    /// Joins the parts with the platform separator; unlike Path.Combine, a later rooted part does
    /// not discard the earlier ones.
    /// </summary>
    private string PathCombine(params string[] paths)
    {
        return String.Join(Path.DirectorySeparatorChar.ToString(), paths);
    }

    /// <summary>
    /// Only tells whether the device reports any network route; it does not show that a particular
    /// server can be reached.
    /// </summary>
    public bool CheckInternetConnection()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }
}
