/*
 * Holds one placed product in the scene: its ProductObject record, its catalogue Product and the
 * model loaded from a downloaded asset bundle. A SetProductObject overload has to run first, since
 * PlaceContainer reads ProductObject and its saved pose. PlaceContainer then sets the pose, and
 * LoadObject, called afterwards, instantiates the model and grows it from zero to whatever scale
 * placement left. Update spins the spinner while the asset loader reports DOWNLOADING and steps
 * the grow-in animation each frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class ProductObjectContainer : MonoBehaviour
{
    [SerializeField]
    private ProductObject _productObject;
    [SerializeField]
    private AssetLoaderController _alc;

    [SerializeField]
    private Product _product;

    [SerializeField]
    private GameObject _spinner;

    [SerializeField, ReadOnly]
    private GameObject _model;
    public GameObject Model
    {
        get { return _model; }
    }

    public ProductObject ProductObject { get { return _productObject; } }
    public Product Product { get { return _product; } }

    private bool _loadedFromRoom;

    public bool EnableSwapping;

    [SerializeField]
    private float _appearDuration;
    private float _appearProgress;
    private	Vector3 _targetScale;
    private bool _appearAnimating;

    /// <summary>
    /// Uniform scale used in Gyro and Photo modes and for poses passed in directly; 2 gives a scale
    /// of (2, 2, 2).
    /// </summary>
    private float _deviceScaleMultiplier = 2.0f;

    void Start()
    {
    }

    public virtual void Update()
    {
        if (_alc.Status == AssetLoaderStatus.DOWNLOADING)
        {
            // Turns the spinner 628 degrees per second about Y, scaled by frame time.
            _spinner.transform.localEulerAngles += new Vector3(
                0.0f,
                Time.deltaTime * 628.0f,
                0.0f);
        }

        if (_appearAnimating)
        {
            AnimateAppear();
        }
    }

    public void SetModel(GameObject model)
    {
        _model = model;
    }

    /// <summary>
    /// When the dictionary has no entry for the ID, a stub Product is made with only that ID and
    /// the tutorial's active category as its single category. loadedFromRoom decides which branch
    /// PlaceContainer takes.
    /// </summary>
    public void SetProductObject(string productID, bool loadedFromRoom)
    {        
        _productObject = new ProductObject(productID,
            transform,
            this);
        if (ExternalAssetController.instance.ProductDictionary.ContainsKey(productID))
        {
            _product = ExternalAssetController.instance.ProductDictionary[productID];
        }
        else
        {
            _product = new Product();
            _product.Id = productID;
            _product.Categories = new int[] { TutorialController.instance.GetActiveCategory() };
        }
        _loadedFromRoom = loadedFromRoom;
    }

    public void SetProductObject(ProductObject po, bool loadedFromRoom)
    {
        _productObject = new ProductObject(po, transform, this);
        // Unlike the other overloads there is no stub fallback here, so the ID is expected to be
        // in ProductDictionary.
        _product = ExternalAssetController.instance.ProductDictionary[po._productID];
        _loadedFromRoom = loadedFromRoom;
    }

    /// <summary>
    /// Stores the given pose and marks the container as loaded from a room, so PlaceContainer
    /// applies exactly this pose. For example, rotation (0, 90, 0) becomes a quarter turn about Y,
    /// and the scale is set to (2, 2, 2).
    /// </summary>
    public void SetProductObject(string productID, Vector3 position,
        Vector3 rotation)
    {
        _productObject = new ProductObject(productID, transform, this);
        _productObject.Pos = position;
        _productObject.Rot = Quaternion.Euler(rotation);
        _productObject.Scale = Vector3.one * _deviceScaleMultiplier;
        if (ExternalAssetController.instance.ProductDictionary.ContainsKey(productID))
        {
            _product = ExternalAssetController.instance.ProductDictionary[productID];
        }
        else
        {
            _product = new Product();
            _product.Id = productID;
            _product.Categories = new int[] { TutorialController.instance.GetActiveCategory() };
        }
        _loadedFromRoom = true;
    }

    public void SetProduct(Product product)
    {
        _product = product;
    }

    public void SetActiveProduct()
    {
        PIYRController.instance.SetActiveProduct(_product);
    }

    public bool IsLoading()
    {
        // Loading is judged only by whether the spinner is active, so this stays true until
        // FinishedLoading hides it.
        return _spinner.activeSelf;
    }

    public void FinishedLoading()
    {
        MyDebug.Log("Finished loading");
        if (_spinner != null)
        {
            _spinner.SetActive(false);
        }
    }

    public void PlaceContainer()
    {
        if (_loadedFromRoom)
        {
            transform.localPosition = ProductObject.Pos;
            transform.localRotation = ProductObject.Rot;
            transform.localScale = ProductObject.Scale;
            MyDebug.Log("pp: " + transform.position + ", pr: " + transform.rotation.eulerAngles);
        }
        else
        {
            ObjectManipulationController omc = ExternalAssetController.instance.Models.GetComponent<ObjectManipulationController>();

            // Swapping: the new container takes the active container's local pose and swapping
            // flag, and the active one is deleted from the room, so the new product appears in its
            // place.
            if (PIYRController.instance.ActiveProductObjectContainer && PIYRController.instance.ActiveProductObjectContainer.EnableSwapping)
            {
                transform.localPosition = PIYRController.instance.ActiveProductObjectContainer.transform.localPosition;
                transform.localScale = PIYRController.instance.ActiveProductObjectContainer.transform.localScale;
                transform.localRotation = PIYRController.instance.ActiveProductObjectContainer.transform.localRotation;
                RoomController.instance.DeleteProductFromCurrentRoom();
                EnableSwapping = true;
            }
            else
            {
                // A fresh placement faces 180 degrees about world Y, at a point found on the plane
                // within the manipulation controller's MaxDistance.
                transform.rotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                transform.position = ObjectManipulationController.FindPointOnPlane(omc.MaxDistance);
                if (PIYRController.instance.CurrentMode == PIYRController.Mode.MarkerTracked)
                {
                    // In marker mode the scale is the inverse of CreateLocaleToSize, e.g. a result
                    // of 4 gives (0.25, 0.25, 0.25). In any mode other than the three handled
                    // here, the scale is left as it was.
                    transform.localScale = Vector3.one * (1.0f / PIYRController.instance.CreateLocaleToSize());
                }
                else if (PIYRController.instance.CurrentMode == PIYRController.Mode.Gyro ||
                    PIYRController.instance.CurrentMode == PIYRController.Mode.Photo)
                {
                    transform.localScale = Vector3.one * _deviceScaleMultiplier;
                }

                // Clearing X and Z keeps only the yaw relative to the parent, so the product
                // stands upright even when the parent is tilted.
                Vector3 euler = transform.localRotation.eulerAngles;
                euler.x = euler.z = 0.0f;
                transform.localRotation = Quaternion.Euler(euler);
            }
            omc.ToggleManupulation(transform);
            omc.ToggleManupulation(null);

        }
        // Runs after every branch, so the info tray always shows this container's product ID.
        PIYRController.instance.SetProductInfoTray(ProductObject._productID);
    }

    private IEnumerator TestLoad()
    {
        if (String.IsNullOrEmpty(_alc.Error))
        {
            GameObject model = Instantiate(_alc.Bundle.LoadAsset("rootObject")) as GameObject;
            model.transform.SetParent(transform, true);
            model.name = "model";
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            model.transform.localScale = Vector3.one;

            if (PIYRController.instance.CurrentFSM.IsCurrentState("SelectItem"))
            {
                PIYRController.instance.CurrentFSM.SwitchState("LiveView", null);
            }

            // Add colliders
            foreach (Transform t in model.transform)
            {
                t.gameObject.layer = LayerMask.NameToLayer("3D");
                Renderer render = t.GetComponent<Renderer>();
                if (render != null)
                {
                    if (!render.material.name.Contains("groundplane"))
                    {
                        t.gameObject.AddComponent<BoxCollider>();
                    }
                }
            }

            ExternalAssetController.instance.ApplyEnvironmentMap(new GameObject[] { model });
            _alc.DestroyAssetBundle();
        }
        yield break;
    }

    /// <summary>
    /// Call after PlaceContainer, and once the asset loader holds either an error or a bundle.
    /// PlaceObject reads both and captures the current scale as the grow-in target.
    /// </summary>
    public void LoadObject()
    {
        StartCoroutine(PlaceObject());      
    }

    private IEnumerator PlaceObject()
    {   
        if (String.IsNullOrEmpty(_alc.Error))
        {
            AssetBundleRequest abr =
                _alc.Bundle.LoadAssetAsync<GameObject>(_alc.Bundle.GetAllAssetNames()[0]);
            yield return abr;
            GameObject model = Instantiate(abr.asset as GameObject,
                transform);
            model.name = "model";
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.identity;
            _model = model;

            if (PIYRController.instance.CurrentFSM.IsCurrentState("SelectItem"))
            {
                PIYRController.instance.CurrentFSM.SwitchState("LiveView", null);
            }

            // Holds the local position of the last direct child whose material name contains
            // groundplane; it stays zero when there is no such child.
            Vector3 globalOffset = new Vector3();
            // Add colliders
            foreach (Transform t in model.transform)
            {
                t.gameObject.layer = LayerMask.NameToLayer("3D");
                Renderer render = t.GetComponent<Renderer>();
                if (render != null)
                {
                    if (!render.material.name.Contains("groundplane"))
                    {
                        t.gameObject.AddComponent<BoxCollider>();
                    }
                    else
                    {
                        globalOffset = t.localPosition;
                    }
                }
            }

            // Shifts every direct child by that offset so the ground plane sits at the container's
            // origin; e.g. a plane at (0.5, 0, -0.2) moves all children by (-0.5, 0, 0.2).
            foreach(Transform t in model.transform)
            {
                Vector3 temp = t.localPosition;
                temp -= globalOffset;
                t.localPosition = temp;
            }

            ExternalAssetController.instance.ApplyEnvironmentMap(new GameObject[] { model });

            _alc.DestroyAssetBundle();      
            
            // Grow-in starts here: the target is the scale PlaceContainer set, and the container
            // stays at zero scale until AnimateAppear brings it back up.
            _appearAnimating = true;
            _targetScale = transform.localScale;
            transform.localScale = Vector3.zero;

            string json = "{\"navigation_event\": \"auto\"," +
                          "\"site_level_1\": \"piyr\"," +
                          "\"page_name\": \"piyr\"," +
                          "\"previous_page_name\": \"piyr\", " +
                          "\"content_event\": \"piyr_rendered\"," +
                          "\"product_ids\": \"" + this.ProductObject._productID +
                          "\"}";
            
            HostPluginInterface.instance.LogStats("link", "piyr", json);
        }
        else
        {
            // A failed download removes the container and its product from the room, so no empty
            // spinner is left and the room is saved without it.
            RoomController.instance.RemoveProductFromCurrentRoom(_productObject);
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each frame lerps from the current scale toward the target by progress/duration, so the
    /// growth eases out, and it snaps to the target once progress reaches the duration. With a
    /// duration of 0.5 and 0.1 s frames, the factor goes 0, 0.2, 0.4 and the scale goes 0, 0.2,
    /// 0.52 of the target. A duration of 0 snaps on the first frame.
    /// </summary>
    private void AnimateAppear()
    {
        if (_appearProgress >= _appearDuration)
        {
            transform.localScale = _targetScale;
            _appearAnimating = false;
        }
        else
        {
            transform.localScale = Vector3.Lerp(
                transform.localScale,
                _targetScale,
                _appearProgress / _appearDuration);
            _appearProgress += Time.deltaTime;
        }
    }
}
