using UnityEngine;

/// <summary>
/// Class to clear the currently previewed room with a button
/// </summary>
public class ClosePreviewedRoom : MonoBehaviour
{

    public void ClearCurrentlyPreviewedRoom()
    {
        // null means no room is being previewed.
        RoomController.instance.CurrentlyPreviewedRoom = null;
    }

}
