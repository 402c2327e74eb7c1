/*
 * Slides a RectTransform's anchored position between where it starts and a settable end point, as
 * a coroutine, either at a fixed speed or over a fixed time. _open records which way the next move
 * goes and each finished move flips it. Open exposes that state, and End and Begin let other code
 * change the two points.
 */
using System.Collections;
using UnityEngine;

/*
 * This class moves an object to 'end' over seconds or with speed - depending on the function name you choose to call.
 */


public class Mover : MonoBehaviour
{
    [SerializeField]
    Vector2 begin;
    [SerializeField]
    Vector2 end;
    [SerializeField]
    float speed;
    [SerializeField]
    float seconds;
    RectTransform rt;
    [SerializeField]
    bool _open;

    public Vector2 End
    {
        set { this.end = value; }
    }

    public Vector2 Begin
    {
        set { this.begin = value; }
    }

    public bool Open
    {
        get { return this._open; }
    }

    void Awake()
    {
        //necessary to avoid problems called by Awake in HorizontalOverFlow via CreateNotifInfoBox
        _open = true;
    }


    void Start()
    {
        // Captured once when the object starts, so a value given through Begin before then is
        // overwritten.
        begin = gameObject.GetComponent<RectTransform>().anchoredPosition;
    }

    public void MoveOverSeconds()
    {
        rt = gameObject.GetComponent<RectTransform>();
        StartCoroutine(MoveOverSeconds(end, seconds, _open));
    }

    public void MoveOverSpeed()
    {
        rt = gameObject.GetComponent<RectTransform>();
        StartCoroutine(MoveOverSpeed(end, speed, _open));
    }

    public IEnumerator MoveOverSpeed(Vector2 end, float speed, bool open)
    {
        if (open)
        {
            // Vector2.MoveTowards reaches the target exactly, so the loop ends as long as speed is
            // positive.
            while (rt.anchoredPosition != end)
            {
                rt.anchoredPosition = Vector2.MoveTowards(rt.anchoredPosition, end, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (rt.anchoredPosition != begin)
            {
                rt.anchoredPosition = Vector2.MoveTowards(rt.anchoredPosition, begin, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        _open = !_open;
    }

    public IEnumerator MoveOverSeconds(Vector2 end, float seconds, bool open)
    {
        float elapsedTime = 0;

        Vector2 startingPos = rt.anchoredPosition;

        // The direction comes from the _open field, not from the open parameter, so the argument
        // passed in has no effect here.
        if (_open)
        {
            while (elapsedTime < seconds)
            {
                // Example: startingPos (0, 0), end (100, 0), seconds 1 and 0.25 s frames give x of
                // 0, 25, 50 and 75, then the line after the loop sets the end exactly.
                rt.anchoredPosition = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            rt.anchoredPosition = end;
        }
        else
        {
            while (elapsedTime < seconds)
            {
                rt.anchoredPosition = Vector2.Lerp(startingPos, begin, (elapsedTime / seconds));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            rt.anchoredPosition = begin;
        }

        _open = !_open;
    }

    public void test(bool b)
    {
        Debug.Log(b);
    }
}
