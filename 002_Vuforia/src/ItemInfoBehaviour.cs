/*
 * A single panel that shows the active product's details and holds the swap toggle. ToggleItemInfo
 * flips the open flag and fires the Animator trigger. On opening it also fills in the text fields
 * and logs a product_view stat, then tints the info button. The swap methods write EnableSwapping
 * on PIYRController's active container and tint the swap button to match. OnDisable puts the panel
 * back into its collapsed, closed state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoBehaviour : MonoBehaviour {

    private static ItemInfoBehaviour _instance = null;

    public static ItemInfoBehaviour instance
    {
        get
        {
            return _instance;
        }
    }

    public void Awake()
    {
        // The first Awake claims the static slot. Later instances are only logged as errors; they
        // stay alive but never replace the first one.
        if (null == _instance)
        {
            _instance = this;
        }
        else
        {
            MyDebug.LogError("Only one instance of this class is allowed.");
        }
    }

    [SerializeField, ReadOnly]
    private bool _itemInfoIsOpen;
    [SerializeField]
    private Transform _popup;
    [SerializeField]
    private GameObject _infoButton;
    [SerializeField]
    private GameObject _swapButton;
    [SerializeField]
    private GameObject _prodName, _prodFacts, _prodArtNo, _prodPrice;

    public void ToggleItemInfo()
    {
        // The flag flips first, so both the trigger choice and ToggleInfoButton read the new
        // state.
        _itemInfoIsOpen = !_itemInfoIsOpen;

        if (_itemInfoIsOpen) {
            gameObject.GetComponent<Animator>().SetTrigger("Open");

            FillInInformation();

            // The stat is logged only on opening and carries the active container's product id.
            string stat = "{\"navigation_event\": \"tap\",\"site_level_1\": \"piyr\",\"page_name\": \"piyr\",\"previous_page_name\": \"piyr\", \"product_ids\": \"" + PIYRController.instance.ActiveProductObjectContainer.ProductObject._productID + "\", \"content_event\": \"product_view\"}";

            HostPluginInterface.instance.LogStats("link", "piyr", stat);
        }
        else {
            gameObject.GetComponent<Animator>().SetTrigger("Close");
        }

        ToggleInfoButton();
    }

    public void FillInInformation()
    {
        // With no product set, the texts keep whatever they showed before. ToggleItemInfo still
        // opens the panel and logs its stat.
        if (PIYRController.instance.ActiveProductObjectContainer.Product == null)
            return;

        Product activeProduct = PIYRController.instance.ActiveProductObjectContainer.Product;

        _prodName.GetComponent<Text>().text = activeProduct.Name;
        _prodFacts.GetComponent<Text>().text = activeProduct.Facts;
        // The article line is the translated label, one space, then the product Id.
        _prodArtNo.GetComponent<Text>().text = LanguageController.Instance.GetTranslation("info_product_article") + " " + activeProduct.Id;
        _prodPrice.GetComponent<Text>().text = activeProduct.Price;
    }

    public void ToggleSwapping()
    {
        // The flag is flipped on the shared container, so every reader of EnableSwapping sees the
        // change.
        PIYRController.instance.ActiveProductObjectContainer.EnableSwapping = !PIYRController.instance.ActiveProductObjectContainer.EnableSwapping;
        
        if (PIYRController.instance.ActiveProductObjectContainer.EnableSwapping) {
			// The "B3B3B3" tint marks the enabled (or open) state and "D8D8D8FF" the disabled (or
			// closed) state, the same pairing the info button uses.
			_swapButton.GetComponent < Image > ().color = PIYRController.hexToColor("B3B3B3");
        }
        else {
			_swapButton.GetComponent<Image>().color = PIYRController.hexToColor("D8D8D8FF");
        }
    }

    /// <summary>
    /// Sets the state outright instead of flipping it, for callers that know the value they want.
    /// </summary>
    public void ToggleSwapping(bool swap)
    {
        PIYRController.instance.ActiveProductObjectContainer.EnableSwapping = swap;

        if (swap) {
			_swapButton.GetComponent<Image>().color = PIYRController.hexToColor("B3B3B3");
        }
        else {
			_swapButton.GetComponent<Image>().color = PIYRController.hexToColor("D8D8D8FF");
        }
    }

    /// <summary>
    /// Only syncs the button tint with the container's current state and changes no state.
    /// </summary>
    public void SetSwapButon()
    {
        if (PIYRController.instance.ActiveProductObjectContainer.EnableSwapping) {
			_swapButton.GetComponent<Image>().color = PIYRController.hexToColor("B3B3B3");
        }
        else {
			_swapButton.GetComponent<Image>().color = PIYRController.hexToColor("D8D8D8FF");
        }
    }

    private void OnDisable()
    {
        // A y scale of 0 flattens the popup so it is hidden. Clearing the flag makes the next
        // toggle open the panel.
        _popup.GetComponent<RectTransform>().localScale = new Vector3(1, 0, 1);
        _itemInfoIsOpen = false;
        gameObject.GetComponent<Animator>().SetTrigger("Reset");
		// The info button goes back to its closed tint, so it matches the reset flag.
		_infoButton.GetComponent<Image>().color = PIYRController.hexToColor("D8D8D8FF");
    }

    private void ToggleInfoButton()
    {
        if (_itemInfoIsOpen) {
			_infoButton.GetComponent<Image>().color = PIYRController.hexToColor("B3B3B3");
        }
        else {
			_infoButton.GetComponent<Image>().color = PIYRController.hexToColor("D8D8D8FF");
        }
    }
}
