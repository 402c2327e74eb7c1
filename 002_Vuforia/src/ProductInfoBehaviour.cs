/*
 * Fills a product panel from a Product: a formatted article id, the name and the type. It loads a
 * thumbnail PNG named by the id from a ProductImages folder under StreamingAssets, then sets the
 * favorite button to on.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ProductInfoBehaviour : MonoBehaviour
{

    [SerializeField]
    private Text _idText;
    [SerializeField]
    private Text _titleText;
    [SerializeField]
    private Text _typeText;
    [SerializeField]
    private Text _priceText;
    [SerializeField]
    private RawImage _thumbnailImage;

    [SerializeField]
    private ButtonSwapBehaviour _favoriteButton;

    public void SetProduct(Product product)
    {
        _idText.text = IdToArticle(product.Id);
        _titleText.text = product.Name;
        _typeText.text = product.Type;
        

        string url = Path.Combine(Application.streamingAssetsPath, "ProductImages" + Path.DirectorySeparatorChar + product.Id + ".png");

        WWW www = new WWW(url);
        // Polls isDone in a loop, so SetProduct returns only once the image request has finished.
        while (!www.isDone)
        {
            if (www.isDone)
            {
                break;
            }
        }

        _thumbnailImage.texture = www.texture;
        _favoriteButton.ToggleButton(true);
    }

    private string IdToArticle(string id)
    {
        // Only eight-character ids are dotted in a 3-3-2 pattern, so "12345678" becomes
        // "123.456.78"; ids of any other length are returned as given.
        if (id.Length == 8)
        {
            id = id.Substring(0, 3) + "." + id.Substring(3, 3) + "." + id.Substring(6);
        }
        return id;
    }

}
