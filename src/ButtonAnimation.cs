/*
 * Gives a UI element a press-and-release bounce by tweening its RectTransform scale with
 * coroutines. Start caches the resting scale along with 95% and 105% versions of it. Pointer down
 * shrinks the element to 95%. Pointer up grows it to 105% and then settles it back, with the
 * second tween chained through the first one's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonAnimation : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    private Vector3 originalScale;
    private Vector3 minimizedScale;
    private Vector3 maximizedScale;
    private RectTransform rect;

    float minimizeRatio = 0.95f;
    float maximizeRatio = 1.05f;

    /// <summary>
    /// This must run before any pointer event, because every target scale is derived here from the
    /// scale the element has at startup.
    /// </summary>
    void Start()
    {
        rect = gameObject.GetComponent<RectTransform>();
        originalScale = rect.localScale;
        minimizedScale = originalScale * minimizeRatio;
        maximizedScale = originalScale * maximizeRatio;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        DoScale(originalScale, minimizedScale, 0.06f);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        DoScale(minimizedScale, maximizedScale, 0.04f, () => {
            DoScale(maximizedScale, originalScale, 0.02f);
        });
    }

    public void DoScale(Vector3 startScale, Vector3 endScale, float time, System.Action Callback = null)
    {
        StartCoroutine(DoingScale(startScale, endScale, time, Callback));
    }

    IEnumerator DoingScale(Vector3 startScale, Vector3 endScale, float time, System.Action Callback = null)
    {
        float p = 0f;
        float t = 0f;
        while (t <= time)
        {
            p = t / time;
            rect.localScale = Vector3.Lerp(startScale, endScale, p);
            yield return null;
            t += Time.deltaTime;
        }
        // The loop usually exits with t already past time, so this snap makes the scale land
        // exactly on the end value.
        rect.localScale = endScale;
        if (Callback != null)
        {
            Callback();
        }
    }
}
