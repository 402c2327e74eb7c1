/*
 * Keeps the list of saved rooms, persisted through RoomsContainer, and the room being built now,
 * whose ProductObject list mirrors the product containers in the scene. Awake loads the saved
 * rooms and opens a new empty room. Save stores the current room and starts a new one that holds
 * the same products. The gallery preview, CurrentlyPreviewedRoom, drives deleting, sharing and
 * loading a saved room. Product removal and copying act on PIYRController's active container, and
 * deleting clears the active selection.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RoomController : MonoBehaviour
{
    [SerializeField]
    private GalleryMenu _galleryMenu;
    [SerializeField]
    private RawImage _photoboxPhoto;

    [SerializeField]
    private RoomsContainer _RoomsContainer;
    public RoomsContainer RoomsContainer { get { return _RoomsContainer; } }

    [SerializeField, ReadOnly]
    private Room _currentRoom;
    public Room CurrentRoom { get { return _currentRoom; } }

    private int _currentRoomID;

    public Room CurrentlyPreviewedRoom;

    [SerializeField, ReadOnly]
    private Room deletethis;

    [SerializeField]
    private Animator _galleryImageAnimator;

    static RoomController _instance = null;
    public static RoomController instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The first instance becomes the shared one; a second only logs an error but still runs the
    /// loading below.
    /// </summary>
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

        _RoomsContainer = new RoomsContainer();
        _RoomsContainer = _RoomsContainer.Deserialize();
        foreach (Room r in _RoomsContainer.Rooms)
        {
            r.LoadThumbnails();
            deletethis = r;
        }

        // The new room's ID is one more than the last saved room's ID, e.g. 7 gives 8, or 0 when
        // nothing is saved. It follows list order, not the largest ID.
        if (_RoomsContainer.Rooms.Count == 0)
        {
            _currentRoomID = -1;
        }
        else
        {
            _currentRoomID = _RoomsContainer.Rooms[_RoomsContainer.Rooms.Count - 1]._id;
        }
        NewRoom();
    }

    public void DeleteCurrentRoomModal()
    {
        // Button labels and actions pair by index: No closes the alert, Yes deletes the previewed
        // room.
        AlertController.instance.CreateAlert(
			"gallery_delete_message",
			new string[] { "modal_PrintedCatalogue_Button_No",
				"modal_PrintedCatalogue_Button_Yes" },
			new System.Action[] { AlertController.instance.RemoveAlert,
                DeleteCurrentRoom },
            true);
    }

    private void DeleteCurrentRoom()
    {
        AlertController.instance.RemoveAlert();
        DeleteRoom(CurrentlyPreviewedRoom);
        _galleryImageAnimator.SetTrigger("Delete");
    }

    /// <summary>
    /// Also clears the preview, and rewrites the saved file so the deletion persists.
    /// </summary>
    public void DeleteRoom(Room room)
    {
        CurrentlyPreviewedRoom = null;
        AlertController.instance.RemoveAlert();
        _galleryMenu.RemoveRoomFromGallery(room);
        _RoomsContainer.Rooms.Remove(room);
        _RoomsContainer.Serialize();
    }

    public void Snapshot()
    {
        _currentRoom.Snapshot();
        _photoboxPhoto.texture = _currentRoom.GetPhoto();
        // The photo box keeps the photo's aspect ratio, e.g. 1920 by 1080 gives about 1.78.
        _photoboxPhoto.transform.parent.GetComponent<AspectRatioFitter>().aspectRatio =
            (float)_photoboxPhoto.texture.width / (float)_photoboxPhoto.texture.height;
    }

    public void Save()
    {
		string json = "{\"navigation_event\": \"tap\"," +
					  "\"site_level_1\": \"piyr\"," +
					  "\"page_name\": \"piyr\"," +
					  "\"previous_page_name\": \"piyr\", " +
					  "\"content_event\": \"picture_download\"}";
			HostPluginInterface.instance.LogStats("link", "piyr", json);
        // The room joins the list and saves itself before the whole list is written to disk, so
        // the file includes it.
        _RoomsContainer.AddRoom(_currentRoom);
        instance.CurrentRoom.Save();
        _RoomsContainer.Serialize();
        _galleryMenu.AddRoomToGallery(_currentRoom);
        // The placed products carry into the new room, each container with a new ProductObject on
        // its transform: the saved room's ones keep the saved poses.
        System.Collections.Generic.List<ProductObject> currentObjects = new System.Collections.Generic.List<ProductObject>();
        // This loop has to run before NewRoom replaces _currentRoom, since it reads the saved
        // room's list.
        foreach (ProductObject po in _currentRoom._productObjects)
        {
            po.Container.SetProductObject(po._productID, false);
            currentObjects.Add(po.Container.ProductObject);
        }
        NewRoom();
        _currentRoom._productObjects = currentObjects;
    }

    /// <summary>
    /// Drops the active selection, then destroys every container of the current room at once and
    /// empties its list, so nothing points at a destroyed container.
    /// </summary>
    public void ClearCurrentRoom()
    {
        PIYRController.instance.ActiveProductObjectContainer = null;
        PIYRController.instance.ActiveProduct = null;
        foreach (ProductObject po in _currentRoom._productObjects)
        {
            DestroyImmediate(po.Container.gameObject);
        }

        _currentRoom._productObjects.Clear();
    }

    public void ClearRoom()
    {
        PIYRController.instance.ActiveProductObjectContainer = null;
        PIYRController.instance.ActiveProduct = null;
        foreach (ProductObject po in _currentRoom._productObjects)
        {
            DestroyImmediate(po.Container.gameObject);
        }

        _currentRoom._productObjects.Clear();
        
        // Beyond clearing, a previewed room with a photo is selected, and its saved camera and
        // marker poses are applied.
        if (CurrentlyPreviewedRoom != null && CurrentlyPreviewedRoom.GetPhoto() != null)
        {
			string json = "{\"navigation_event\": \"tap\"," +
						  "\"site_level_1\": \"piyr\"," +
						  "\"page_name\": \"piyr\"," +
						  "\"previous_page_name\": \"piyr\", " +
						  "\"content_event\": \"piyr_load_room\"}";
			HostPluginInterface.instance.LogStats("link", "piyr", json);

            Room r = CurrentlyPreviewedRoom.SelectRoom();
            
            StartCoroutine(Helper(r._productObjects,
                r.CameraPos,
                r.CameraRot,
                r.CameraScale,
                r.MarkerPos,
                r.MarkerRot,
                r.MarkerScale
                ));
        }
    }

    /// <summary>
    /// Applies the camera rig and tracking handler poses ten times, half a second apart, so for
    /// about five seconds any other change to them is overwritten.
    /// </summary>
    public IEnumerator Helper(System.Collections.Generic.List<ProductObject> _productObjects,
                Vector3 CameraPos,
                Quaternion CameraRot,
                Vector3 CameraScale,
                Vector3 MarkerPos,
                Quaternion MarkerRot,
                Vector3 MarkerScale)
    {
        int count = 0;
        while (count < 10)
        {
            Camera.main.transform.parent.localPosition = CameraPos;
            Camera.main.transform.parent.localRotation = CameraRot;
            Camera.main.transform.parent.localScale = CameraScale;
            PIYRController.instance.TrackingHandler.transform.localPosition = MarkerPos;
            PIYRController.instance.TrackingHandler.transform.localRotation = MarkerRot;
            PIYRController.instance.TrackingHandler.transform.localScale = MarkerScale;

            MyDebug.Log("arcamera: " + Camera.main.transform.parent.position +
                ", arcamerarot: " + Camera.main.transform.parent.rotation.eulerAngles);
            MyDebug.Log("camera: " + Camera.main.transform.position +
                ", cameratrot: " + Camera.main.transform.rotation.eulerAngles);
            MyDebug.Log("thpos: " + MarkerPos +
                "throt: " + PIYRController.instance.TrackingHandler.transform.localRotation.eulerAngles);
            count++;
            yield return new WaitForSeconds(0.5f);
        }
    }

    public void Load()
    {
        ClearRoom();
        // ClearRoom runs first because it reads CurrentlyPreviewedRoom; the image locations are
        // then copied so the current room uses the loaded room's images.
        _currentRoom._photoLocation = CurrentlyPreviewedRoom._photoLocation;
        _currentRoom._thumbnailLocation = CurrentlyPreviewedRoom._thumbnailLocation;
        _currentRoom._backgroundLocation = CurrentlyPreviewedRoom._backgroundLocation;
    }

    public void AddProductToCurrentRoom(ProductObject po)
    {
        _currentRoom._productObjects.Add(po);
    }

    public void RemoveProductFromCurrentRoom(ProductObject po)
    {
        _currentRoom._productObjects.Remove(po);
    }

    public void NewRoom()
    {
        // Increments the ID before building the room, so each new room gets the next number.
        _currentRoom = new Room(_currentRoomID = _currentRoomID + 1);
    }

    /// <summary>
    /// A null container is only logged; otherwise its record leaves the current room before its
    /// object is destroyed.
    /// </summary>
    public void DeleteProductFromCurrentRoom(ProductObjectContainer poc)
    {
        if (poc == null)
        {
            MyDebug.Log("This shouldn't happen!");
            return;
        }
        RemoveProductFromCurrentRoom(poc.ProductObject);
        DestroyImmediate(poc.gameObject);
        PIYRController.instance.ActiveProductObjectContainer = null;
        PIYRController.instance.ActiveProduct = null;
    }

    /// <summary>
    /// Same as the overload above, but acts on PIYRController's active container.
    /// </summary>
    public void DeleteProductFromCurrentRoom()
    {
        if (PIYRController.instance.ActiveProductObjectContainer == null)
        {
            MyDebug.Log("This shouldn't happen!");
            return;
        }
        RemoveProductFromCurrentRoom(PIYRController.instance.ActiveProductObjectContainer.ProductObject);
        DestroyImmediate(PIYRController.instance.ActiveProductObjectContainer.gameObject);
        PIYRController.instance.ActiveProductObjectContainer = null;
        PIYRController.instance.ActiveProduct = null;
    }

    public void CopyProduct()
    {
        CopyProduct(PIYRController.instance.ActiveProductObjectContainer);
    }

    public void CopyProduct(ProductObjectContainer poc)
    {
        if (poc == null)
        {
            MyDebug.Log("This shouldn't happen!");
            return;
        }
        ProductObject sourcePO = poc.ProductObject;
        // The copy is placed one unit toward local negative X with the same rotation and scale,
        // e.g. (2, 0, 3) becomes (1, 0, 3).
        PIYRController.instance.SetActiveProduct(
            sourcePO,
            poc.transform.localPosition - new Vector3(1, 0, 0),
            poc.transform.localRotation,
            poc.transform.localScale);
    }
}
