/*
 * Builds a grid of room tiles: Start sizes the grid cells to the screen's aspect ratio and adds
 * one tile for each stored room. The views dictionary maps each Room to its tile object so the
 * tile can be removed later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GalleryMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject _content;
	[SerializeField]
	private GameObject _galleryRoomPrefab;
	[SerializeField]
	private GameObject _galleryImageOptions;
	[SerializeField]
	private RawImage _galleryPhoto;
	[SerializeField]
	private GridLayoutGroup _grid;
	[SerializeField]
	private float _cellWidth;

	private Dictionary<Room, GameObject> views = new Dictionary<Room, GameObject>();

	private void Start()
	{
		var ratio = ((float)Screen.width) / ((float)Screen.height);

		// Cell height is the width divided by the aspect ratio, so cells match the screen's shape:
		// on a 1920x1080 screen the ratio is about 1.78, and a width of 300 gives a height of
		// about 169.
		_grid.cellSize = new Vector2(_cellWidth, _cellWidth/ratio);

		foreach (var iter in RoomController.instance.RoomsContainer.Rooms)
		{
			AddRoomToGallery(iter);
		}
	}

	public void AddRoomToGallery(Room r)
	{
		GameObject galleryRoom = Instantiate(_galleryRoomPrefab, _content.transform);
		galleryRoom.GetComponent<RoomView>().Initialize(r, _galleryImageOptions, _galleryPhoto);

		// The key is the Room the RoomView reports after Initialize. Adding a room that is already
		// present throws.
		views.Add(galleryRoom.GetComponent<RoomView>().Room, galleryRoom);

		//fix for automatically removed direct listeners
		UnityEngine.Events.UnityAction callback = galleryRoom.GetComponent<RoomView>().PreviewRoom;
		galleryRoom.GetComponent<Button>().onClick.AddListener(delegate {callback();});
	}

	public void RemoveRoomFromGallery(Room r)
	{
		// An unknown room throws KeyNotFoundException. DestroyImmediate removes the tile at once,
		// before its entry is dropped.
		DestroyImmediate(views[r]);
		views.Remove(r);
	}
}
