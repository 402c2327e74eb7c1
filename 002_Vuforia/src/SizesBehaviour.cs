/*
 * Shows a furniture-size gizmo: the object is scaled to the product's size, and width, depth and
 * height canvases are sized and counter-scaled so their labels and lines keep a fixed size. Every
 * frame, the width and depth labels are moved to the sides facing the camera, and the height label
 * to the nearest corner. One scale unit equals 1000 canvas units.
 */
using UnityEngine;
using UnityEngine.UI;

public class SizesBehaviour : MonoBehaviour
{

    [SerializeField] private RectTransform _widthCanvas;
    [SerializeField] private RectTransform _depthCanvas;
    [SerializeField] private RectTransform _heightCanvas;
    [SerializeField] private RectTransform _widthContainer;
    [SerializeField] private RectTransform _depthContainer;
    [SerializeField] private RectTransform _heightContainer;

    [SerializeField] private Text _widthLabel;
    [SerializeField] private Text _depthLabel;
    [SerializeField] private Text _heightLabel;

    private Vector3 _scale;

    void Start()
    {
        string[] metric = new string[] { "110 cm", "100 cm", "10 cm" };
        string[] imperial = new string[] { "47¼ \"", "31½ \"", "15¾ \"" };
        // Sample sizes applied at start. The imperial array is passed but not read by SetSizes.
        SetSizes(new Vector3(1.5f, 1.0f, 1.1f), metric, imperial);
    }

    public void SetSizes(Vector3 scale, string[] metric, string[] imperial)
    {
        _scale = scale;
        transform.localScale = _scale;

        // Width canvas
        _widthCanvas.sizeDelta = new Vector2(_scale.x * 1000, _scale.y * 1000);
        // With scale (1.5, 1.0, 1.1) the width canvas is 1500 by 1000 units, with local scale
        // (1/1500, 1/1000, 1/1100).
        _widthCanvas.localScale = new Vector3(1 / (_scale.x * 1000), 1 / (_scale.y * 1000), 1 / (_scale.z * 1000));

        // Depth canvas
        _depthCanvas.sizeDelta = new Vector2(scale.z * 1000, scale.y * 1000);
        _depthCanvas.localScale = new Vector3(1 / (_scale.z * 1000), 1 / (_scale.y * 1000), 1 / (_scale.x * 1000));

        // Height canvas
        _heightCanvas.sizeDelta = new Vector2(scale.y * 1000, scale.x * 1000);
        // This reads the sizeDelta values set above, so the width and depth canvases must be sized
        // first. With the sample scale it gives (1/1000, 1/1500, 1/1100).
        _heightCanvas.localScale = new Vector3(1 / (_heightCanvas.sizeDelta.x), 1 / (_widthCanvas.sizeDelta.x), 1 / (_depthCanvas.sizeDelta.x));

        _widthLabel.text = metric[0];
        // The depth label takes metric[2] and the height label takes metric[1].
        _depthLabel.text = metric[2];
        _heightLabel.text = metric[1];
    }

    void Update()
    {
        // Both positions are flattened to y = 0, so only the horizontal direction to the camera
        // counts.
        Vector3 cameraPosition = new Vector3(Camera.main.transform.position.x, 0, Camera.main.transform.position.z);
        Vector3 targetPosition = new Vector3(transform.position.x, 0, transform.position.z);

        Vector3 target = cameraPosition - targetPosition;
        float widthSide = 0;
        float depthSide = 0;

        // Check bootom sizes
        float angle = Vector3.Angle(target, this.transform.forward);
        // An angle above 90° means the camera is behind the object's forward axis, so the width
        // label goes to the back face.
        if (angle > 90)
        {
            // 500 is half of 1000, so the offset is half the scaled depth plus a 64-unit margin.
            // For example scale.z 1.1 gives 614. Setting anchoredPosition afterwards zeroes x and
            // y but keeps this z.
            _widthContainer.localPosition = new Vector3(0, 0, -(_scale.z * 500) - 64);
            _widthContainer.anchoredPosition = Vector2.zero;
            _widthContainer.localEulerAngles = Vector3.zero;
            widthSide = -1;
        }
        else
        {
            _widthContainer.localPosition = new Vector3(0, 0, (_scale.z * 500) + 64);
            _widthContainer.anchoredPosition = Vector2.zero;
            _widthContainer.localEulerAngles = new Vector3(0, 180, 0);
            widthSide = 1;
        }

        angle = Vector3.Angle(target, this.transform.right);
        // Same test against the right axis decides which side gets the depth label, with the half
        // width as offset.
        if (angle > 90)
        {
            _depthContainer.localPosition = new Vector3(0, 0, (_scale.x * 500) + 64);
            _depthContainer.anchoredPosition = Vector2.zero;
            _depthContainer.localEulerAngles = new Vector3(0, 180, 0);
            depthSide = -1;
        }
        else
        {
            _depthContainer.localPosition = new Vector3(0, 0, -(_scale.x * 500) - 64);
            _depthContainer.anchoredPosition = Vector2.zero;
            _depthContainer.localEulerAngles = Vector3.zero;
            depthSide = 1;
        }

        // widthSide and depthSide (±1) move the height line to the corner nearest the camera.
        _heightContainer.localPosition = new Vector3(0, ((_scale.x * 500) + 64) * widthSide, ((_scale.z * 500) + 64) * depthSide);
    }
}
