/*
 * Builds the product menu for a category. LoadProducts clears the old entries, sets the title,
 * creates one ProductItem per known product ID and, during the tutorial, disables them all and
 * puts the tutorial's product entry first. A click on an item is forwarded here and then to
 * ExternalAssetController.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ProductMenu : MonoBehaviour
{

    [SerializeField] private GameObject _productItemPrefab;
    [SerializeField] private Transform _productItemParent;
    [SerializeField] private Text _title;

    private List<string> _productIds;
    private List<ProductItem> _items;

    public void LoadProducts(string categoryName, List<string> productIds, bool toggle = true)
    {
        // _items is replaced on every load, so SetTutorial only touches the items from this load.
        _items = new List<ProductItem>();

        //load room products
        DeleteAllProducts();
        // The count is the number of IDs passed in, including any later skipped as not found. For
        // example "Sofas (3)".
        _title.text = string.Format("{0} ({1})", categoryName, productIds.Count);

        if (toggle)
        {
            GetComponent<Animator>().SetTrigger("Toggle");
        }

        foreach (string productId in productIds)
        {
            Product productInfo = ExternalAssetController.instance.ProductDictionary[productId];
            // A null entry is logged and skipped, so no item is created for it.
            if (productInfo == null)
            {
                MyDebug.Log("Product not found: " + productId);
                continue;
            }

            GameObject newProduct = Instantiate(_productItemPrefab, _productItemParent);
            newProduct.name = productInfo.Name;
            ProductItem productItem = newProduct.GetComponent<ProductItem>();
            productItem.Create(this, productInfo);

            _items.Add(productItem);
        }

        // Only tutorial product
        if (TutorialController.instance.IsTutorial())
        {
            GameObject activeProduct = TutorialController.instance.GetActiveProduct();
            if (activeProduct != null)
            {
                // SetTutorial runs after the loop has filled _items, so every regular item gets
                // disabled.
                SetTutorial();
                GameObject newTutorialProduct = Instantiate(activeProduct, _productItemParent);
                // The copied tutorial entry is moved to the top of the list.
                newTutorialProduct.transform.SetAsFirstSibling();
            }
        }
    }

    public void DeleteAllProducts()
    {
        // Children are gathered into a list first, then destroyed.
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in _productItemParent)
        {
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));
    }

    public void OnMenuItemClick(string productId)
    {
        ExternalAssetController.instance.ProductSelectedFromMenu(productId);
    }

    public void SetTutorial()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].EnableItem(false);
        }
    }

}
