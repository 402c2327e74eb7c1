/*
 * Shows the device camera's live feed in a RawImage. Callers only set IsPlaying and IsShowing;
 * Update then starts or stops the webcam and enables or hides the image to match. ScaleWebcamImage
 * sizes the image to cover the canvas at the camera's aspect ratio and turns it against the video
 * rotation, keeping that size in a static field so ScaleStillImage can give a still the same size.
 * RecalcSize defers a rescale to the next LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PhotoBehaviour : MonoBehaviour
{
    [SerializeField]
    RectTransform _canvas;
    [SerializeField]
    bool _isShowing;
    [SerializeField]
    bool _isPlaying;
    [SerializeField]
    RawImage _image;
    [SerializeField]
    WebCamTexture _webcamTexture;

    private bool _rotateOnce;


    static Vector2 _stillImageSize = Vector2.zero;

    // Use this for initialization
    void Start()
    {
        // Requests 1280x720 at 15 fps; the device may supply another size, which ScaleWebcamImage
        // reads back.
        _webcamTexture = new WebCamTexture(1280, 720, 15);
        _image.texture = _webcamTexture;

        IsPlaying = _isPlaying;
        IsShowing = _isShowing;
    }
   
    // Update is called once per frame
    void Update()
    {
        if (_isPlaying && _webcamTexture.isPlaying == false)
        {
            _webcamTexture.Play();

            // Scaling runs each time playback starts, since size and rotation are read from the
            // running texture.
            ScaleWebcamImage();
        }
        else if (_isPlaying == false && _webcamTexture.isPlaying)
        {
            _webcamTexture.Stop();
        }

        if (_isShowing == true && _image.enabled == false)
        {
            _image.enabled = true;
        }
        else if (_isShowing == false && _image.enabled == true)
        {
            _image.enabled = false;
        }
    }

    public void StopCamera()
    {
        if (_isPlaying && _webcamTexture)
        {
            _webcamTexture.Stop();
            // Clearing the flag keeps Update from starting the camera again next frame.
            _isPlaying = false;
        }
    }

    public void ScaleWebcamImage()
    {
        if (!_webcamTexture.isPlaying)
            return;

        float cameraRatio = _webcamTexture.width / (float)_webcamTexture.height;     //16/9
        float canvasRatio;
        Vector2 canvasSize;
        if (_canvas != null)
        {
            canvasRatio = (_canvas.sizeDelta.x) / (_canvas.sizeDelta.y);
            canvasSize = new Vector2(_canvas.sizeDelta.x, _canvas.sizeDelta.y);
        }
        else
        {
            canvasRatio = ((float)Screen.width / (float)Screen.height);
            canvasSize = new Vector2(Screen.width, Screen.height);
        }

        // The image covers the canvas: a canvas wider than the feed matches width and overflows
        // height. With a 2000x1000 canvas and a 1280x720 feed, 2.0 > 1.78, so the scale is 1.5625
        // and the size 2000x1125.
        if (canvasRatio > cameraRatio)
        {
            float scale = canvasSize.x / _webcamTexture.width;
            _stillImageSize = new Vector2(canvasSize.x, _webcamTexture.height * scale);
        }
        else
        {
            float scale = canvasSize.y / _webcamTexture.height;
            _stillImageSize = new Vector2(_webcamTexture.width * scale, canvasSize.y);
        }

        _image.rectTransform.sizeDelta = _stillImageSize;

        Vector3 euler = new Vector3(0f, 0f, 0f);
        // Negated so the image turns against the reported video rotation.
        euler.z = -_webcamTexture.videoRotationAngle;
        _image.rectTransform.localEulerAngles = euler;
    }

    public void RecalcSize()
    {
        _rotateOnce = true;
    }

    private void LateUpdate()
    {
        if (_rotateOnce)
        {
            _rotateOnce = false;
            ScaleWebcamImage();
            MyDebug.Log("now");
        }
    }

    public static void ScaleStillImage(RawImage image)
    {
        image.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        image.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        // Uses the size the last ScaleWebcamImage stored, zero before any has run; the static
        // field is shared by every instance.
        image.rectTransform.sizeDelta = _stillImageSize;
    }

    public bool IsShowing
    {
        get { return _isShowing; }
        set { _isShowing = value; }
    }

    public bool IsPlaying
    {
        get { return _isPlaying; }
        set { _isPlaying = value; }
    }
}
