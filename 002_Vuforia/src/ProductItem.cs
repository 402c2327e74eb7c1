/*
 * One thumbnail entry in the product menu. Create must be called first to set the owning menu and
 * product and start the thumbnail download. A click logs a stats event and passes the product ID
 * to the menu, and EnableItem dims the entry and blocks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductItem : MonoBehaviour
{

    [SerializeField] private Image _thumbnailImage;
    [SerializeField] private GameObject _thumbnailLoader;
    [SerializeField] private GameObject _thumbnailError;

    private ProductMenu _menu;
    [SerializeField, ReadOnly] private Product _product;

    public void Create(ProductMenu menu, Product product)
    {
        _menu = menu;
        _product = product;
        LoadThumbnail();
    }

    public void OnMenuItemClick()
    {
        //Picked a product: piyr
        string stat = "{\"navigation_event\": \"tap\"," + 
            "\"site_level_1\": \"piyr\"," +
            "\"page_name\": \"piyr\"," +
            "\"previous_page_name\": \"piyr\", " +
            "\"content_event\": \"piyr_chosen\"," + 
            "\"product_ids\": \"" + _product.Id + "\"}";
        // The stat is logged before the menu reacts to the selection.
        HostPluginInterface.instance.LogStats("link", "piyr", stat);
        _menu.OnMenuItemClick(_product.Id);
    }

    private void LoadThumbnail()
    {
        StartCoroutine(_product.GetThumbnail(SetThumbnail));
    }

    /// <summary>
    /// A null thumbnail shows the error object; either way the loader is hidden.
    /// </summary>
    private void SetThumbnail(Sprite thumbnail)
    {
        _thumbnailLoader.SetActive(false);

        if (thumbnail == null)
        {
            _thumbnailError.SetActive(true);
        }
        else
        {
            _thumbnailImage.sprite = thumbnail;
            _thumbnailImage.gameObject.SetActive(true);
        }
    }

    public void EnableItem(bool enable)
    {
        // A disabled item is drawn at half opacity, and its button stops taking clicks.
        _thumbnailImage.color = enable ? Color.white : new Color(1, 1, 1, .5f);
        GetComponentInChildren<Button>().interactable = enable;
    }

}
