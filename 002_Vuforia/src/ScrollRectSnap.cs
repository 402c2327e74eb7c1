/*
 * Snaps a horizontal ScrollRect to evenly spaced pages, each page sitting at a normalized position
 * stored in points. Awake caches the ScrollRect and stretches every child LayoutElement to the
 * panel width. Start then hides items according to the marker mode, which sets screens, and builds
 * points from that count. OnDrag and DragEnd record the page a drag began on and pick a target
 * page on release, while SnapToNext, SnapToPrevious and SnapToCurrent pick one directly. Update
 * eases the scroll toward the target, ends the first-run state once the last page is targeted, and
 * shows or hides the arrow elements by the target.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

//Attach this script as a parent of the panels
public class ScrollRectSnap : MonoBehaviour
{
    /// <summary>
    /// Normalized horizontal positions of the pages, ascending from 0 to 1; null until Start runs
    /// IsUsingMarker.
    /// </summary>
    private float[] points;

    [Tooltip("how many screens or pages are there within the content (steps)")]
    public int screens = 1;

    [Tooltip("How quickly the GUI snaps to each panel")]
    public float snapSpeed;
    /// <summary>
    /// Release speed above which DragEnd moves one page in the flick direction even if the nearest
    /// page has not changed; it is compared squared against the squared velocity.
    /// </summary>
    public float inertiaCutoffMagnitude;
    [Tooltip("Snap horizontally")]
    public bool snapInH = true;
    [Tooltip("Snap vertically")]
    public bool snapInV = true;
	    
    /// <summary>
    /// Normalized distance between neighbouring pages, 1/(screens-1).
    /// </summary>
    private float stepSize;

    private ScrollRect scroll;
    private bool LerpH = false;
    private float targetH;
    [SerializeField]
    private LayoutElement[] _scrollRectItems;

    private bool LerpV = false;
    private float targetV;

    private int dragStartNearest;
    private bool dragInit = true;

    public bool wrapAround = false;

    /// <summary>
    /// Fraction of a step by which a target may pass 0 or 1 before it counts as leaving the ends.
    /// </summary>
    private float stepSizeTolerance = 0.99f;

    [SerializeField] private List<GameObject> items;

    bool _initialized;

    void Awake()
    {
        // _initialized is set before CalculateSize so that call actually resizes the items.
        _initialized = true;
        scroll = gameObject.GetComponent<ScrollRect>();
        scroll.inertia = true;
        CalculateSize();
    }

    void Start()
    {
        IsUsingMarker();
    }

    public void OnEnable()
    {
        // Each time the object is enabled it eases back to the first page.
        targetH = 0;
        LerpH = true;
    }

    public void OnDisable()
    {
    }

    public void CalculateSize()
    {
        if (_initialized)
        {
            float width = GetComponent<RectTransform>().rect.width;
            // Inactive children are included, so pages hidden now already have the right width if
            // shown later.
            LayoutElement[] scrollRectItems = GetComponentsInChildren<LayoutElement>(true);
            foreach (LayoutElement item in scrollRectItems)
            {
                item.minWidth = width;
                item.preferredWidth = width;
            }

            // Before Start has built the snap points there is no page to snap to yet.
            if (points != null)
                SnapToCurrent();
        }
    }

    public void IsUsingMarker()
    {
        bool usesMarker = PIYRController.instance.UsingMarker;
        if (usesMarker)
        {
            // Marker mode hides item 3; otherwise items 0, 1 and 2 are hidden. DisableItems
            // recounts screens from the items left active, so it must run before points are built.
            List<int> itemNrs = new List<int>(1);
            itemNrs.Add(3);
            DisableItems(itemNrs);
        }
        else
        {
            List<int> itemNrs = new List<int>(3);
            itemNrs.Add(0);
            itemNrs.Add(1);
            itemNrs.Add(2);
            DisableItems(itemNrs);
        }

        if (screens > 0)
        {
            points = new float[screens];
            // With exactly one screen the step is infinite and that screen is the last one (1), so
            // every snap lands on it.
            stepSize = 1 / (float)(screens - 1);
            for (int i = 0; i < screens; i++)
            {
                // Example: four screens give stepSize 1/3 and points 0, 0.333, 0.667 and 1.
                points[i] = screens > 1 ? i * stepSize : 1;
            }
        }
        else
        {
            // With no active items, a single point at 0 remains.
            points = new float[1];
        }
    }
    public void EnableItems(List<int> itemNrs)
    {
        // screens becomes the number of items whose index is listed, and every other item is
        // hidden. Neither this method nor DisableItems rebuilds points.
        screens = 0;
        for (int j = 0; j < items.Count; j++)
        {
            if (itemNrs.Contains(j))
            {
                items[j].SetActive(true);
                screens++;
            }
            else
            {
                items[j].SetActive(false);
            }
        }
    }

    public void DisableItems(List<int> itemNrs)
    {
        // Inverse of EnableItems: listed items are hidden and screens counts the ones left active.
        screens = 0;
        for (int j = 0; j < items.Count; j++)
        {
            if (itemNrs.Contains(j))
            {
                items[j].SetActive(false);
            }
            else
            {
                items[j].SetActive(true);
                screens++;
            }
        }
    }

    private void Update()
    {
        if (LerpH) {
            // Lerp by snapSpeed times deltaTime covers a fixed fraction of the remaining gap each
            // frame, so the motion slows near the target; Approximately stops it once the two
            // values are practically equal.
            scroll.horizontalNormalizedPosition = Mathf.Lerp (scroll.horizontalNormalizedPosition, targetH, snapSpeed * Time.deltaTime);
			if (Mathf.Approximately(scroll.horizontalNormalizedPosition, targetH))
            {
                LerpH = false;
            }
        }

        if (LerpV) {
			scroll.verticalNormalizedPosition = Mathf.Lerp (scroll.verticalNormalizedPosition, targetV, snapSpeed * Time.deltaTime);
			if (Mathf.Approximately (scroll.verticalNormalizedPosition, targetV))
            {
                LerpV = false;
            }
        }
        // Targeting the last page while in the first-run state ends that state.
        if (PIYRController.instance.FirstTime && targetH >= 1)
        {
            PIYRController.instance.EndFirstTime();
        }

        // The arrows follow the target page, not the live position. At the first page the left
        // arrow hides, at the last page the right arrow hides, and each end touches only its own
        // arrow.
        if (targetH <= 0)
        {
            GUIController.instance.GetGUIElement("Arrow Left").SetActive(false);
        }
        else if (targetH >= 1)
        {
            GUIController.instance.GetGUIElement("Arrow Right").SetActive(false);
        }
        else
        {
            GUIController.instance.GetGUIElement("Arrow Left").SetActive(true);
            GUIController.instance.GetGUIElement("Arrow Right").SetActive(true);
        }

    }

    public void DragEnd()
    {
        //determine nearest panel
        int nearestH = FindNearest(scroll.horizontalNormalizedPosition, points);
        //check if still the same panel 
        if (nearestH == dragStartNearest)
        {
            //if inertia was large enough
            if (scroll.velocity.sqrMagnitude > (inertiaCutoffMagnitude * inertiaCutoffMagnitude))
            {
                //set it to the next panel in the direction of the intertia (this is to support quick flicks)
                if (scroll.velocity.x < 0)
                    nearestH = dragStartNearest + 1;
                else if (scroll.velocity.x > 0)
                    nearestH = dragStartNearest - 1;
                // Example: starting on page 2 of 4 and flicking left (negative x velocity) targets
                // page 3. The clamp keeps a flick beyond the first or last page on that page.
                nearestH = Mathf.Clamp(nearestH, 0, points.Length - 1);
            }

        }

        //start snapping
        if (scroll.horizontal && snapInH && scroll.horizontalNormalizedPosition > 0 && scroll.horizontalNormalizedPosition < 1)
        {
            targetH = points[nearestH];
            LerpH = true;
        }

        if (scroll.vertical && snapInV && scroll.verticalNormalizedPosition > 0 && scroll.verticalNormalizedPosition < 1)
        {
            // Vertical snapping uses the same points as horizontal, so vertical pages share the
            // horizontal page count.
            targetV = points[FindNearest(scroll.verticalNormalizedPosition, points)];
            LerpV = true;
        }

        // Re-arms OnDrag so the next drag records a fresh start page.
        dragInit = true;
    }

    public void OnDrag()
    {
        //caching the nearest point the scroll was at before the user dragged 
        if (dragInit)
        {
            dragStartNearest = FindNearest(scroll.horizontalNormalizedPosition, points);
            dragInit = false;
        }

        // Dragging cancels any snap in progress so the easing does not fight the finger.
        LerpH = false;
        LerpV = false;
    }

    private int FindNearest(float f, float[] array)
    {
        // The strict < keeps the lowest index on ties, and an empty array returns 0. Example: f
        // 0.4 against points 0, 0.333, 0.667 and 1 gives index 1.
        float distance = Mathf.Infinity;
        int output = new int();

        for (int index = 0; index < array.Length; index++)
        {
            if (Mathf.Abs(array[index] - f) < distance)
            {
                distance = Mathf.Abs(array[index] - f);
                output = index;
            }
        }

        return output;
    }

    public void SnapToNext()
    {
        targetH = scroll.horizontalNormalizedPosition + stepSize;
        // Leaving the end requires the target to exceed 1 by almost a full step. With stepSize
        // 1/3, position 0.9 gives 1.233 and snaps to the last page, while position 1.0 gives
        // 1.333, above 1.33, and wraps to 0 or stays at 1.
        if (targetH > (1 + (stepSizeTolerance * stepSize)))
        {
            if (wrapAround)
            {
                targetH = 0;
            }
            else
            {
                targetH = 1;
            }
        }
        else
        {
            targetH = points[FindNearest(targetH, points)];
        }
        LerpH = true;
    }

    public void SnapToPrevious()
    {
        targetH = scroll.horizontalNormalizedPosition - stepSize;
        // Mirror of SnapToNext at the lower end: only a target below about minus one step wraps to
        // 1 or clamps to 0.
        if (targetH < (0 - (stepSizeTolerance * stepSize)))
        {
            if (wrapAround)
            {
                targetH = 1;
            }
            else
            {
                targetH = 0;
            }
        }
        else
        {
            targetH = points[FindNearest(targetH, points)];
        }
        LerpH = true;
    }

    public void SnapToCurrent()
    {
        // Snaps the current position to its nearest page. Only the lower end is tested; a position
        // above 1 still reaches the last page through FindNearest.
        targetH = scroll.horizontalNormalizedPosition;
        if (targetH < (0 - (stepSizeTolerance * stepSize)))
        {
            if (wrapAround)
            {
                targetH = 1;
            }
            else
            {
                targetH = 0;
            }
        }
        else
        {
            targetH = points[FindNearest(targetH, points)];
        }
        LerpH = true;
    }
}
