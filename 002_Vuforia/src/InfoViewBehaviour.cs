/*
 * Fills a list with one panel per distinct product in the current room, showing a message when the
 * room has none. Products that appear several times share a panel whose count goes up.
 */
using System.Collections.Generic;

using UnityEngine;

public class InfoViewBehaviour : MonoBehaviour
{

    [SerializeField] private GameObject _productPrefab;
    [SerializeField] private GameObject _noProductsMessage;
    [SerializeField] private Transform _parent;

    public void CreateProducts()
    {
        // Maps product ID to its panel for this call only, so duplicates in the room collapse into
        // one panel.
        Dictionary<string, InfoViewItemBehaviour> initiedProducts = new Dictionary<string, InfoViewItemBehaviour>();
        DeleteProducts();

        // The message is toggled before the loop, based on the raw product count.
        _noProductsMessage.SetActive(RoomController.instance.CurrentRoom._productObjects.Count == 0);

        foreach (ProductObject productObject in RoomController.instance.CurrentRoom._productObjects)
        {
            if (initiedProducts.ContainsKey(productObject._productID))
            {
                // Add count to an existing product
                initiedProducts[productObject._productID].AddCount();
            }
            else
            {
                // Create new product
                GameObject newProduct = Instantiate(_productPrefab, _parent);
                InfoViewItemBehaviour infoItemBehaviour = newProduct.GetComponent<InfoViewItemBehaviour>();

                Product data = ExternalAssetController.instance.ProductDictionary[productObject._productID];
                infoItemBehaviour.CreatePanel(data);

                initiedProducts[productObject._productID] = infoItemBehaviour;
            }
        }
    }

    public void DeleteProducts()
    {
        List<GameObject> children = new List<GameObject>();
        foreach (Transform child in _parent)
        {
            // The no-products message sits under the same parent, so it is matched by name and
            // kept.
            if (child.name == _noProductsMessage.name)
            {
                continue;
            }
            children.Add(child.gameObject);
        }
        children.ForEach(child => Destroy(child));
    }

}
