/*
 * Shows a texture taken from under the main camera in a RawImage, with its shape set by an
 * AspectRatioFitter.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArRoomBehaviour : MonoBehaviour
{
    [SerializeField] private AspectRatioFitter _arf;
    [SerializeField] private RawImage _webcam;
    private Texture _texture;
    private bool _firstTime = true;

    public void Start()
    {
        
    }

    /// <summary>
    /// After two seconds, reads the texture of the first MeshRenderer under the main camera and
    /// sets the fitter's ratio from it; for example, 1280 by 720 gives about 1.78.
    /// </summary>
    public System.Collections.IEnumerator StartWebcam()
    {
        yield return new WaitForSeconds(2f);
        _texture = Camera.main.GetComponentInChildren<MeshRenderer>().material.mainTexture;
        _arf.aspectRatio = (float)_texture.width / (float)_texture.height;
        MyDebug.Log("WIDTH: " + _texture.width + ", HEIGHT: " + _texture.height);
        MyDebug.Log("UV.W: " + _webcam.uvRect.width + ", UV.H: " + _webcam.uvRect.height);
        yield return new WaitForSeconds(2f);
    }

    public void OnEnable()
    {
        // This is null until StartWebcam has stored a texture.
        _webcam.texture = _texture;
    }

    public void OnDisable()
    {
        _webcam.texture = null;
    }
}
