/*
 * Builds the category list and, on a click, gathers the ids of all products tagged with that
 * category index and hands them to ProductMenu. The tutorial can lock the list to a single item
 * and later unlock it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CategoryMenu : MonoBehaviour
{
    [SerializeField] private GameObject _menuItemPrefab;
    [SerializeField] private Transform _menuItemParent;
    [SerializeField] private ProductMenu _productMenu;

    private List<string> _categories;
    private List<CategoryItem> _items;

    public Transform MenuItemParent { get { return _menuItemParent; } }

    public void LoadCategories(List<string> categories)
    {
        _items = new List<CategoryItem>();
        _categories = categories;
        for (int i = 0; i < _categories.Count; i++)
        {
            GameObject obj = Instantiate<GameObject>(_menuItemPrefab, _menuItemParent);
            obj.name = _categories[i];
            CategoryItem ci = obj.GetComponent<CategoryItem>();
            // The list index becomes the category id, so id 2 both picks _categories[2] and is the
            // value HasCategory tests.
            ci.Create(this, i, _categories[i]);
            _items.Add(ci);
        }
    }

    public void OnMenuItemClick(int id, bool toggle = true)
    {
        List<string> products = new List<string>();
        foreach (KeyValuePair<string, Product> kv in ExternalAssetController.instance.ProductDictionary)
        {
            // Null entries in the product dictionary are skipped.
            if (kv.Value == null) continue;
            if (kv.Value.HasCategory(id))
            {
                products.Add(kv.Value.Id);
            }
        }

        _productMenu.LoadProducts(_categories[id], products, toggle);
    }

    public void SetTutorial(int index)
    {
        for(int i = 0; i < _items.Count; i++)
        {
            // Only the item at index stays clickable, and an index past the end disables every
            // item.
            _items[i].EnableItem(index == i);
        }
    }

    public void ResetTutorial()
    {
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].EnableItem(true);
        }
    }
}
