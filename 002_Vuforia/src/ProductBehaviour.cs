/*
 * Holds the Product for one catalogue entry: choosing it logs a stats event, makes it
 * PIYRController's active product, which starts loading its bundle, and shows a loader until
 * FinishedLoading hides it. SetProduct must run first, since the product's Id is read.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductBehaviour : MonoBehaviour
{
    [SerializeField]
    private Product _product;
    [SerializeField]
    private GameObject _loader;

    // Use this for initialization
    void Start()
    {

    }

    public void SetProduct(Product product)
    {
        _product = product;
    }

    public void SetActiveProduct()
    {
        string data = "{\"piyr_model_event\" : \"model_chosen\",  \"product\" : \"" + _product.Id + "\"}";
        HostPluginInterface.instance.LogStats("piyr>product", data);

        PIYRController.instance.SetActiveProduct(_product);

        if (_loader != null)
        {
            _loader.SetActive(true);
        }
    }
    
    public void FinishedLoading()
    {
        if (_loader != null)
        {
            _loader.SetActive(false);
        }
    }
}
