/*
 * One entry in the category list. It keeps its menu and its list index, and a click passes that
 * index to the menu and then asks MenuController to close the other menus, keeping this menu's
 * Animator.
 */
using UnityEngine;
using UnityEngine.UI;

public class CategoryItem : MonoBehaviour
{
    [SerializeField] private CategoryMenu _menu;
    [SerializeField] private int _id;

    public void Create(CategoryMenu menu, int id, string name)
    {
        _menu = menu;
        _id = id;
        GetComponent<Text>().text = name;
    }

    public void EnableItem(bool enable)
    {
        GetComponent<Button>().interactable = enable;
    }

    public void OnMenuItemClick()
    {
        _menu.OnMenuItemClick(_id);
        MenuController.instance.CloseAllButThisAndCategory(_menu.GetComponent<Animator>());
    }
}
