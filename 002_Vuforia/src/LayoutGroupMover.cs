/*
 * Animates a horizontal layout group's spacing between its starting value and a serialized end
 * value, as a coroutine, either at a fixed rate or over a fixed time. Each finished move flips
 * _open, so calling the same method again plays the move in reverse.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(HorizontalLayoutGroup))]
public class LayoutGroupMover : MonoBehaviour
{
    float begin;
    [SerializeField]
    float end;
    [SerializeField]
    float speed;
    [SerializeField]
    float seconds;
    HorizontalLayoutGroup lg;
    [SerializeField]
    bool _open;

    void Awake()
    {
        //necessary to avoid problems called by Awake in HorizontalOverFlow via CreateNotifInfoBox
        _open = true;
    }


    void Start()
    {
        lg = gameObject.GetComponent<HorizontalLayoutGroup>();
        // begin is taken from the spacing when the object starts, so every return move ends at the
        // spacing the group had then.
        begin = lg.spacing;
    }

    public void MoveOverSeconds()
    {
        // Fetched again so the coroutine has lg even when triggered before Start has run.
        lg = gameObject.GetComponent<HorizontalLayoutGroup>();
        StartCoroutine(MoveOverSeconds(end, seconds, _open));
    }

    public void MoveOverSpeed()
    {
        lg = gameObject.GetComponent<HorizontalLayoutGroup>();
        StartCoroutine(MoveOverSpeed(end, speed, _open));
    }

    public IEnumerator MoveOverSpeed(float end, float speed, bool open)
    {
        if (open)
        {
            // Mathf.MoveTowards lands exactly on the target, so this exact comparison ends the
            // loop as long as speed is positive.
            while (lg.spacing != end)
            {
                lg.spacing = Mathf.MoveTowards(lg.spacing, end, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (lg.spacing != begin)
            {
                lg.spacing = Mathf.MoveTowards(lg.spacing, begin, speed * Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }
        }

        _open = !_open;
    }

    public IEnumerator MoveOverSeconds(float end, float seconds, bool open)
    {
        float elapsedTime = 0;

        float startingPos = lg.spacing;

        // Reads the field rather than the open parameter; each completed move flips it, so the
        // next call goes the other way.
        if (_open)
        {
            while (elapsedTime < seconds)
            {
                // Example: with seconds 1 and frames of 0.25 s, spacing passes through 0, 25, 50
                // and 75 percent of the way, then the line after the loop sets the end exactly;
                // seconds 0 skips the loop and jumps straight there.
                lg.spacing = Mathf.Lerp(startingPos, end, (elapsedTime / seconds));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            lg.spacing = end;
        }
        else
        {
            while (elapsedTime < seconds)
            {
                lg.spacing = Mathf.Lerp(startingPos, begin, (elapsedTime / seconds));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            lg.spacing = begin;
        }

        _open = !_open;
    }

    public void test(bool b)
    {
        Debug.Log(b);
    }
}
