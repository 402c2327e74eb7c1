/*
 * Stores inspector-set font, size and color (fully transparent by default), plus a flag that
 * defaults to true.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFixerController : MonoBehaviour
{
	[SerializeField] 
	Font _font;
	
	[SerializeField] 
	int _fontSize;
	
	[SerializeField] 
	Color _fontColor = Color.clear;
	
	[SerializeField]
	bool _onlyChangeAriel = true;
}
