/*
 * Shows one product in the info list: a rich-text label with name, count, facts, article number
 * and price, a thumbnail loaded by coroutine, and a button that opens the product's shop URL.
 * CreatePanel must run before AddCount, because UpdateText reads the product it stores.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InfoViewItemBehaviour : MonoBehaviour
{

    [SerializeField] private Text _infoLabel;
    [SerializeField] private GameObject _thumbnailLoader;
    [SerializeField] private GameObject _thumbnailError;
    [SerializeField] private Image _thumbnailImage;

    private Product _product;
    private int _count;

    public void AddCount()
    {
        _count++;
        UpdateText();
    }

    public void CreatePanel(Product product)
    {
        _product = product;
        _count = 1;

        UpdateText();

        StartCoroutine(_product.GetThumbnail(UpdateThumbnail));
        UnityAction<string> openShop = PIYRController.instance.OpenShop;
        // The delegate reads the _product field when the button is clicked, not when the listener
        // is added.
        GetComponentInChildren<Button>().onClick.AddListener(delegate { openShop(_product.Url); });
    }

    private void UpdateText()
    {
        // The suffix appears only for counts above one, for example " (x3)".
        string productCount = (_count > 1) ? string.Format(" (x{0})", _count) : string.Empty;
        string text = string.Format("<b>{0}</b>{1}\n", _product.Name, productCount);
        text += _product.Facts + "\n";

        text += string.Format("<size=24>{0} {1}</size>\n", LanguageController.Instance.GetTranslation("info_product_article"), _product.Id);
        text += string.Format("<size=47><b>{0}</b></size>", _product.Price);

        _infoLabel.text = text;
    }

    private void UpdateThumbnail(Sprite thumbnail)
    {
        // The loader is hidden whether or not the thumbnail arrived. A null sprite shows the error
        // object instead.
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

}
