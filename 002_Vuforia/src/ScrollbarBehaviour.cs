/*
 * Drives press-and-hold arrow scrolling for a horizontal ScrollRect and fades the edge arrows and
 * fade images as the content nears either end. CalculateScale, run at Start, sets the edge zone
 * width from the content's child count and sets the scroll speed. OnScrolled reads the position
 * and sets each side's visibility and opacity. OnArrowLeftPress and OnArrowRightPress set flags
 * that Update turns into steady movement until OnArrowLeave clears them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollbarBehaviour : MonoBehaviour
{
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private float _scrollMultiplier;
    [SerializeField] private Image _scrollArrowLeft;
    [SerializeField] private Image _scrollFadeLeft;
    [SerializeField] private Image _scrollArrowRight;
    [SerializeField] private Image _scrollFadeRight;

    private float _scrollSpeed;
    private float _scrollPosition;
    private float _edgetrigger;

    public bool _scrollLeft;
    public bool _scrollRight;

	// Use this for initialization
	void Start ()
    {
        CalculateScale();
	}

    public void CalculateScale()
    {
        if (_scrollRect != null && _scrollRect.content.childCount > 0)
        {
            _scrollRect.horizontalNormalizedPosition = -0.1f;
            // The edge zone is one child's share of the range: 4 children give 0.25, so the arrows
            // fade over the first and last quarter.
            _edgetrigger = 1 / ((float)_scrollRect.content.childCount);
            // Speed is _scrollMultiplier divided by the ScrollRect's preferredWidth, applied per
            // second in Update.
            _scrollSpeed = (1 / _scrollRect.preferredWidth) * _scrollMultiplier;
        }
        else
        {
            _scrollRect.horizontalNormalizedPosition = -0.1f;
            _edgetrigger = 0;
        }

        // A negative sizeDelta.x means the content is narrower than its anchor span, so there is
        // nothing to scroll and all four edge images are hidden.
        if (_scrollRect.content.sizeDelta.x < 0)
        {
            _scrollArrowLeft.gameObject.SetActive(false);
            _scrollFadeLeft.gameObject.SetActive(false);
            _scrollArrowRight.gameObject.SetActive(false);
            _scrollFadeRight.gameObject.SetActive(false);
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (_scrollLeft)
        {
            // Holding left raises the normalized position and holding right lowers it, each by
            // _scrollSpeed per second; both flags together cancel out.
            _scrollRect.horizontalNormalizedPosition = _scrollRect.horizontalNormalizedPosition + (_scrollSpeed * Time.deltaTime);
        }
        if (_scrollRight)
        {
            _scrollRect.horizontalNormalizedPosition = _scrollRect.horizontalNormalizedPosition - (_scrollSpeed * Time.deltaTime);
        }
    }

    public void OnScrolled()
    {
        _scrollPosition = _scrollRect.horizontalNormalizedPosition;

        // Within the left edge zone, opacity scales with distance from the end: position 0.1 in a
        // 0.25 zone gives alpha 0.4. At or past 0 the left images hide and arrow scrolling stops.
        if (_scrollPosition <= _edgetrigger)
        {
            if (_scrollPosition <= 0)
            {
                _scrollPosition = 0;
                _scrollArrowLeft.gameObject.SetActive(false);
                _scrollFadeLeft.gameObject.SetActive(false);
                OnArrowLeave();
            }
            else
            {
                _scrollArrowLeft.gameObject.SetActive(true);
                _scrollFadeLeft.gameObject.SetActive(true);
            }
            float opa = _scrollPosition / _edgetrigger;
            _scrollArrowLeft.color = new Color(1, 1, 1, opa);
            _scrollFadeLeft.color = new Color(1, 1, 1, opa);
        }

        // The right edge mirrors this using 1 minus the position, so 0.9 in a 0.25 zone also gives
        // alpha 0.4.
        if (_scrollPosition >= (1 - _edgetrigger))
        {
            if (_scrollPosition >= 1)
            {
                _scrollPosition = 1;
                _scrollFadeRight.gameObject.SetActive(false);
                _scrollArrowRight.gameObject.SetActive(false);
                OnArrowLeave();
            }
            else
            {
                _scrollFadeRight.gameObject.SetActive(true);
                _scrollArrowRight.gameObject.SetActive(true);
            }
            float opa = (1 - _scrollPosition) / _edgetrigger;
            _scrollArrowRight.color = new Color(1, 1, 1, opa);
            _scrollFadeRight.color = new Color(1, 1, 1, opa);
        }

        // Between both zones everything shows fully opaque. A zone of 0.5 or more, meaning two
        // children or fewer, leaves no middle band.
        if (_scrollPosition > _edgetrigger && _scrollPosition < (1 - _edgetrigger))
        {
            _scrollArrowLeft.gameObject.SetActive(true);
            _scrollFadeLeft.gameObject.SetActive(true);
            _scrollFadeRight.gameObject.SetActive(true);
            _scrollArrowRight.gameObject.SetActive(true);
            _scrollArrowLeft.color = Color.white;
            _scrollFadeLeft.color = Color.white;
            _scrollArrowRight.color = Color.white;
            _scrollFadeRight.color = Color.white;
        }
    }

    public void OnArrowLeftPress()
    {
        _scrollLeft = true;
    }

    public void OnArrowRightPress()
    {
        _scrollRight = true;
    }

    /// <summary>
    /// Clears both directions, which is also how reaching an end stops arrow scrolling.
    /// </summary>
    public void OnArrowLeave()
    {
        _scrollLeft = false;
        _scrollRight = false;
    }
}
