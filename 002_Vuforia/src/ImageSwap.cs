/*
 * Toggles a button between two child images, keeping only the button's current target graphic
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ImageSwap : MonoBehaviour {

	Image[] images;

	void Awake(){
		images = GetComponentsInChildren<Image>();


		// Needs at least two Image components under this object, its own Image included; whichever
		// of the first two is not the target starts hidden.
		if(GetComponent<Button>().targetGraphic == images[0]){
			images[1].gameObject.SetActive(false);                      
		}else{                        
			images[0].gameObject.SetActive(false);                      
		}
	}
	
	public void Swap(){

		Button button = GetComponent<Button>();

		if(button.targetGraphic == images[0]){
			images[0].gameObject.SetActive(false);
			images[1].gameObject.SetActive(true);
			button.targetGraphic  = images[1];
		}else{
			images[1].gameObject.SetActive(false);
			images[0].gameObject.SetActive(true);
			button.targetGraphic = images[0];
		}
	}
}
