/*
 * Tutorial entry in the product menu: a click closes all menus and asks the tutorial to place the
 * product with the set ID at the configured position and rotation.
 */
using UnityEngine;

public class TutorialProductItem : MonoBehaviour
{

    [SerializeField] private TutorialPhase _phase;
    [SerializeField] private Vector3 _modelPosition;
    [SerializeField] private Vector3 _modelRotation;
    [SerializeField] private string _productId;

    public void OnMenuItemClick()
    {
        MenuController.instance.CloseAll();
        TutorialController.instance.PlaceModel(_modelPosition, _modelRotation, _productId);
    }

}
