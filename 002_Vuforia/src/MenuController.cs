/*
 * Keeps one scene-wide instance that coordinates a serialized list of menu Animators, opening or
 * closing each one by firing its "Toggle" trigger. A menu counts as open when the current state on
 * layer 0 is named after its controller plus "_Open", and as closed at "_Close" or "_Entry".
 * Callers pass the menu being opened so that the other open menus are toggled shut. The swap
 * variant also drives the CategoryMenu component on the second listed animator. Back closes open
 * menus and toggles an open CategoryMenu only when no ProductsMenu was closed.
 */
using System.Collections.Generic;
using UnityEngine;


public class MenuController : MonoBehaviour {
  /// <summary>
  /// Set by the first Awake; later copies only log an error and leave it pointing at the first
  /// instance.
  /// </summary>
  private static MenuController _instance = null;

  [SerializeField] private List<Animator> _animators;

  public static MenuController instance {
    get {
      return _instance; 
    }
  }

  void Awake() {
    if (!_instance) {
      _instance = this;
    } else {
      MyDebug.LogError ("Only one instance of this class is allowed.");
    }
  }

  public void CloseAllButThis(Animator menu) {
    MyDebug.Log ("CAMERAROTDOTS: " + Camera.main.transform.localRotation.eulerAngles);
    foreach (var animator in _animators) {
      // The comparison is by reference, so menu is skipped even if it is open; animators in any
      // state other than _Open, such as mid-transition, are left untouched.
      if (animator !=menu && animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open")) {
        animator.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAll() {
    foreach (var animator in _animators) {
      if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open")) {
        animator.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAllButThisSwap(Animator menu) {
    // Returns without any change when the active product container disables swapping.
    if (!PIYRController.instance.ActiveProductObjectContainer.EnableSwapping) return;
    foreach (var animator in _animators) {
      if (animator == menu) {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Close") || animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Entry")) {
          animator.SetTrigger("Toggle");
        }
      } else if (animator == _animators[2]) {
        if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Close") || animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Entry")) {
          _animators[1].gameObject.GetComponent<CategoryMenu>().OnMenuItemClick(PIYRController.instance.ActiveProductObjectContainer.Product.Categories[0], true);
        } else {
          _animators[1].gameObject.GetComponent<CategoryMenu>().OnMenuItemClick(PIYRController.instance.ActiveProductObjectContainer.Product.Categories[0], false);
        }
      } else if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open")) {
        animator.SetTrigger("Toggle");
      }
    }
  }

  public void CloseAllButThisAndCategory(Animator menu) {
    foreach (var animator in _animators) {
      // Matching on the controller name keeps an open CategoryMenu open alongside menu.
      if (animator != menu && animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open") && animator.runtimeAnimatorController.name != "CategoryMenu") {
        animator.SetTrigger("Toggle");
      }
    }
  }

  public void Back() {
    bool productsMenuClosed = false;
    //reopen category if needed
    Animator categoryAnimator = null;
    foreach (var animator in _animators) {
      if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open") && animator.runtimeAnimatorController.name != "CategoryMenu") {
        animator.SetTrigger("Toggle");
        if (animator.runtimeAnimatorController.name == "ProductsMenu" ) {
          productsMenuClosed = true;
        }
      } else if (animator.GetCurrentAnimatorStateInfo(0).IsName(animator.runtimeAnimatorController.name + "_Open") && animator.runtimeAnimatorController.name == "CategoryMenu" ) {
        categoryAnimator = animator;
      }
    }

    // For example, with Category and Products open, only Products toggles; with only Category
    // open, Category toggles closed.
    if (!productsMenuClosed && categoryAnimator) {
      categoryAnimator.SetTrigger("Toggle");
    }
  }

}
