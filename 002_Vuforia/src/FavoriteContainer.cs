using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FavoriteContainer : MonoBehaviour
{
	[SerializeField]
	private GameObject _thumbnailLoader;
	[SerializeField]
	private GameObject _thumbnailError;
	[SerializeField]
	private Image _thumbnailImage;

	private FavoriteMenu _menu;
	[SerializeField, ReadOnly]
	private string _productID;

	/// <summary>
	/// Returns false, and the object is destroyed at once, when the product is not in the current
	/// product dictionary or has no details there.
	/// </summary>
	public bool Create(FavoriteMenu menu, string productID)
	{
		_menu = menu;
		_productID = productID;

		if(GetThumbnail()) {
			Button button = gameObject.AddComponent<Button>();
			button.onClick.AddListener(OnMenuItemClick);

			return true;
		}
		else {
			MyDebug.Log("Favorite '" + productID + "' is not available in this locale: " + PIYRController.instance.Locale + " !");
			return false;
		}
	}

	public void OnMenuItemClick()
	{
		string stat = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"product_ids\": \"" + _productID + "\", \"content_event\": [\"piyr_favorite_selected\",\"piyr_chosen\"]}";

		HostPluginInterface.instance.LogStats("link", "piyr", stat);

		ExternalAssetController.instance.ProductSelectedFromMenu(_productID);
	}

	/// <summary>
	/// With modal true, deletion waits for the Yes button in the alert.
	/// </summary>
	public void Unfavorite(bool modal)
	{
		//check for modal window
		if(modal) {
			AlertController.instance.CreateAlert("favourite_delete_modal", new string[2] {"modal_PrintedCatalogue_Button_No", "modal_PrintedCatalogue_Button_Yes"}, new System.Action[2] {AlertController.instance.RemoveAlert, DeleteFavorite}, true);
		}
		else {
			DeleteFavorite();
		}
	}

	/// <summary>
	/// Also used as the alert's Yes action, so it removes the alert first.
	/// </summary>
	private void DeleteFavorite()
	{
		//delete alert
		AlertController.instance.RemoveAlert();

		//remove favorite
		_menu.RemoveFavorites(_productID);

		//destroy element
		Destroy(gameObject);
	}

	private bool GetThumbnail()
	{

		//get image from API
		if(ExternalAssetController.instance.ProductDictionary.ContainsKey(_productID) && ExternalAssetController.instance.ProductDictionary[_productID] != null) {
			StartCoroutine(ExternalAssetController.instance.ProductDictionary[_productID].GetThumbnail(SetThumbnail));
			return true;
		}
		else {
			// Immediate destroy, so the caller sees the item gone in the same frame.
			DestroyImmediate(gameObject);
			return false;
		}
	}

	private void SetThumbnail(Sprite thumbnail)
	{
		//disable loading animation
		_thumbnailLoader.SetActive(false);

		//check for empty image
		if(thumbnail==null) {
			//enable error image
			_thumbnailError.SetActive(true);
		}
		else {
			//assign image
			_thumbnailImage.sprite = thumbnail;

			//enable image
			_thumbnailImage.gameObject.SetActive(true);
		}
	}
}
