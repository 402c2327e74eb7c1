using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Singleton that opens and closes the menu animators, judging each menu's state by an animator
/// state named after its controller plus "_Open", "_Close" or "_Entry".
/// </summary>
public class MenuController : MonoBehaviour {
  private static MenuController _instance = null;

  [SerializeField] private List<Animator> _animators;

  public static MenuController instance {
    get {
      return _instance; 
    }
  }

  /// <summary>
  /// A second instance only logs an error and does not replace the first, so the instance getter
  /// keeps returning the earliest one.
  /// </summary>
  void Awake() {
    if (!_instance) {
      _instance = this;
    } else {
      MyDebug.LogError ("Only one instance of this class is allowed.");
    }
  }

  public void CloseAllButThis(Animator a) {
    MyDebug.Log ("CAMERAROTDOTS: " + Camera.main.transform.localRotation.eulerAngles);
    foreach (var b in _animators) {
      // Only menus currently in their "_Open" state get the toggle, so a closed menu is never
      // reopened by mistake.
      if (b !=a && b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open")) {
        b.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAll() {
    foreach (var b in _animators) {
      if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open")) {
        b.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAllButThisSwap(Animator a) {
    // Does nothing at all when the active product container does not allow swapping.
    if (!PIYRController.instance.ActiveProductObjectContainer.EnableSwapping) return;
    foreach (var b in _animators) {
      if (b == a) {
        // The requested menu is toggled only from "_Close" or "_Entry", so a second tap never
        // closes it again.
        if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Close") || b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Entry")) {
          b.SetTrigger("Toggle");
        }
      } else if (b == _animators[2]) {
        // The third animator is never toggled here; instead the category menu on the second
        // animator is told to show the product's first category, with the flag telling it whether
        // that menu was closed. This needs at least three animators and a non-empty category list.
        if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Close") || b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Entry")) {
          _animators[1].gameObject.GetComponent<CategoryMenu>().OnMenuItemClick(PIYRController.instance.ActiveProductObjectContainer.Product.Categories[0], true);
        } else {
          _animators[1].gameObject.GetComponent<CategoryMenu>().OnMenuItemClick(PIYRController.instance.ActiveProductObjectContainer.Product.Categories[0], false);
        }
      } else if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open")) {
        b.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAllButThisAndCategory(Animator a) {
    foreach (var b in _animators) {
      // Same as closing all but one, except the category menu is left open.
      if (b != a && b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open") && b.runtimeAnimatorController.name != "CategoryMenu") {
        b.SetTrigger("Toggle");
      }
    }
  }

  /// <summary>
  /// Closes every open menu except the category menu, then closes the category menu too unless a
  /// products menu was among those just closed, so backing out of products lands on categories.
  /// </summary>
  public void Back() {
    bool id = false;
    //reopen category if needed
    Animator categoryAnimator = null;
    foreach (var b in _animators) {
      if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open") && b.runtimeAnimatorController.name != "CategoryMenu") {
        b.SetTrigger("Toggle");
        if (b.runtimeAnimatorController.name == "ProductsMenu" ) {
          id = true;
        }
      } else if (b.GetCurrentAnimatorStateInfo(0).IsName(b.runtimeAnimatorController.name.ToString() + "_Open") && b.runtimeAnimatorController.name == "CategoryMenu" ) {
        categoryAnimator = b;
      }
    }

    if (!id && categoryAnimator) {
      categoryAnimator.SetTrigger("Toggle");
    }
  }

}
