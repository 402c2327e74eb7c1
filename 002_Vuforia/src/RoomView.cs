/*
 * Gallery entry for one saved Room. Initialize shows the room's thumbnail and keeps the gallery
 * photo and options panel. PreviewRoom later uses these to make the room the previewed one and
 * display its full photo, so Initialize must run before PreviewRoom.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomView : MonoBehaviour
{
    [SerializeField]
    private Room _room;
    public Room Room { get { return _room; } }

    private GameObject _galleryImageOptions;
    private RawImage _galleryPhoto;

    public void Initialize(Room r, GameObject galleryImageOptions, RawImage galleryPhoto)
    {
        _room = r;
        GetComponentInChildren<RawImage>().texture = _room.GetThumbnail();
        _galleryImageOptions = galleryImageOptions;
        _galleryPhoto = galleryPhoto;
    }

    /// <summary>
    /// Yes deletes this entry's room through RoomController; No only closes the alert.
    /// </summary>
    public void DeleteRoomModal()
    {
        AlertController.instance.CreateAlert(
            "gallery_delete_message",
            new string[] {
                "modal_PrintedCatalogue_Button_No",
				"modal_PrintedCatalogue_Button_Yes"
            },
            new System.Action[] {
                AlertController.instance.RemoveAlert,
                DeleteRoom
            },
            true);
    }

    private void DeleteRoom()
    {
        RoomController.instance.DeleteRoom(_room);
    }

    public void PreviewRoom()
    {
        RoomController.instance.CurrentlyPreviewedRoom = _room;
        // The full photo is loaded only on preview; the aspect ratio then comes from its width
        // over its height.
        _room.LoadPhoto();
        _galleryPhoto.texture = _room.GetPhoto();
        _galleryImageOptions.GetComponent<Animator>().SetTrigger("Toggle");
        _galleryImageOptions.transform.Find("Container/Photo Box")
            .GetComponent<AspectRatioFitter>().aspectRatio =
            (float)_galleryPhoto.texture.width / (float)_galleryPhoto.texture.height;
    }
}
