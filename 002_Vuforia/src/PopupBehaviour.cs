/*
 * Shows a popup that fades its first child Image and Text in, stays for _showPopup seconds, then
 * fades out and deactivates itself. ShowPopup resets the timer and makes both colors transparent
 * before calling FadeIn, and Update counts time from then on. Both fades run as coroutines that
 * lerp one alpha value, read from the image, onto the white image and the black text together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupBehaviour : MonoBehaviour
{
    float _elapsedTime;
    [SerializeField]
    float _showPopup = 2.0f;

    public void ShowPopup()
    {
        gameObject.SetActive(true);
        _elapsedTime = 0;
        // Starting at alpha 0 matters because each fade interpolates from the image's current
        // alpha.
        gameObject.GetComponentInChildren<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        gameObject.GetComponentInChildren<Text>().color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        FadeIn();
    }

    public void FadeIn()
    {
        StartCoroutine(FadeTo(1.0f, 0.5f));
    }

    public void FadeOut()
    {
        StartCoroutine(FadeToAndHide(0f, 0.5F));
    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = gameObject.GetComponentInChildren<Image>().color.a;

        // t advances by the frame time divided by aTime, so a 0.5 second fade at 60 frames per
        // second takes about 30 frames.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            Color newTextColor = new Color(0, 0, 0, Mathf.Lerp(alpha, aValue, t));

            gameObject.GetComponentInChildren<Image>().color = newColor;
            gameObject.GetComponentInChildren<Text>().color = newTextColor;
            yield return null;
        }
    }

    IEnumerator FadeToAndHide(float aValue, float aTime)
    {
        float alpha = gameObject.GetComponentInChildren<Image>().color.a;

        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            Color newTextColor = new Color(0, 0, 0, Mathf.Lerp(alpha, aValue, t));
            gameObject.GetComponentInChildren<Image>().color = newColor;
            gameObject.GetComponentInChildren<Text>().color = newTextColor;
            yield return null;
        }
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (_elapsedTime >= _showPopup){
            FadeOut();
        }
        _elapsedTime += Time.deltaTime;
    }
}
