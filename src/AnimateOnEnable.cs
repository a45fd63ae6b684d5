/*
 * Fades and scales a UI element in each time it is enabled, and lets callers fade and scale it out
 * again. OnEnable resets the element to startScale and zero alpha, and a delay coroutine then
 * calls Show, which eases the scale back to the authored scale and the alpha to 1. Hide eases
 * toward startScale and 0, and it can deactivate the object when done. Each channel's running
 * coroutine is kept in a field and stopped before a new one starts. Because actualScale and
 * actualAlpha hold the progress, reversing mid-animation continues from the current value.
 */
using System.Collections;
using UnityEngine;
[RequireComponent(typeof(CanvasGroup))]
public class AnimateOnEnable : MonoBehaviour
{
    /// <summary>
    /// Factor applied per axis to the authored scale at the hidden end; the default gives 60% width
    /// at full height.
    /// </summary>
    public Vector2 startScale = new Vector2(0.6f, 1f);
    public float onEnableDelay = 0;
    public float animSpeed = 10f;
    public bool animateScale = true;
    public bool animateAlpha = true;
    RectTransform rectTransform;

    Coroutine scaleShowCoroutine;
    Coroutine scaleHideCoroutine;
    Coroutine alphaCoroutine;
    Coroutine enableCoroutine;

    Vector2 actualScale;
    Vector2 originalScale;

    float actualAlpha;
    CanvasGroup canvasGroup;

    public bool setInactiveOnHide = false;
    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        if (animateScale)
        {
            actualScale = startScale;
            // Captured once, so all later scaling is relative to the scale set in the editor.
            originalScale = rectTransform.localScale;
        }

        // Applies the hidden state before the first frame, so the element doesn't flash at full
        // size.
        if (animateScale) rectTransform.localScale = originalScale * actualScale;
        if (animateAlpha) canvasGroup.alpha = 0;
    }
    private void OnEnable()
    {
        if (animateScale)
        {
            actualScale = startScale;
            rectTransform.localScale = originalScale * startScale;
        }
        if (animateAlpha)
        {
            actualAlpha = 0;
            canvasGroup.alpha = 0;
        }
        // Replaces any pending delayed Show, so only one is queued at a time.
        if (enableCoroutine != null) StopCoroutine(enableCoroutine);

        enableCoroutine = StartCoroutine(OnEnableDelay());
    }

    IEnumerator OnEnableDelay()
    {
        yield return new WaitForSeconds(onEnableDelay);
        Show();
    }

    public void Show()
    {
        // Coroutines can't start on an inactive object, so calls made while it is inactive are
        // ignored.
        if (gameObject.activeSelf)
        {
            if (scaleHideCoroutine != null) StopCoroutine(scaleHideCoroutine);
            if (scaleShowCoroutine != null) StopCoroutine(scaleShowCoroutine);
            if (alphaCoroutine != null) StopCoroutine(alphaCoroutine);

            if (animateScale) scaleShowCoroutine = StartCoroutine(ScaleShowCoroutine());
            if (animateAlpha) alphaCoroutine = StartCoroutine(AlphaCoroutine(1));
        }
    }

    public void Hide()
    {
        if (gameObject.activeSelf)
        {
            // Also cancels a pending delayed Show, so the element doesn't reopen after hiding.
            if (enableCoroutine != null) StopCoroutine(enableCoroutine);
            if (scaleShowCoroutine != null) StopCoroutine(scaleShowCoroutine);
            if (scaleHideCoroutine != null) StopCoroutine(scaleHideCoroutine);
            if (alphaCoroutine != null) StopCoroutine(alphaCoroutine);

            if (animateScale) scaleHideCoroutine = StartCoroutine(ScaleHideCoroutine());
            if (animateAlpha) alphaCoroutine = StartCoroutine(AlphaCoroutine(0));
        }
    }

    IEnumerator ScaleShowCoroutine()
    {
        while (actualScale != Vector2.one)
        {
            // Lerp with t = animSpeed × deltaTime eases exponentially: at speed 10 and 60 fps, t
            // is about 0.17, so each frame closes about a sixth of the remaining gap. The snap
            // below ends the loop, because Lerp alone never lands exactly on the target.
            actualScale = Vector2.Lerp(actualScale, Vector2.one, animSpeed * Time.deltaTime);
            if (Vector2.Distance(actualScale, Vector2.one) < 0.001f) actualScale = Vector2.one;
            rectTransform.localScale = originalScale * actualScale;
            yield return null;
        }
    }

    IEnumerator ScaleHideCoroutine()
    {
        while (actualScale != startScale)
        {
            actualScale = Vector2.Lerp(actualScale, startScale, animSpeed * Time.deltaTime);
            if (Vector2.Distance(actualScale, startScale) < 0.001f) actualScale = startScale;
            rectTransform.localScale = originalScale * actualScale;
            yield return null;
        }

        // Deactivates here only when alpha isn't animated; otherwise the fade-out does it, so the
        // object stays active until it is invisible.
        if (setInactiveOnHide && gameObject.activeSelf && !animateAlpha) gameObject.SetActive(false);
    }

    IEnumerator AlphaCoroutine(float nextAlpha)
    {
        while (actualAlpha != nextAlpha)
        {
            // Alpha moves at half the scale rate, with t about 0.083 per frame at speed 10 and 60
            // fps, and snaps to the target once within 0.01.
            actualAlpha = Mathf.Lerp(actualAlpha, nextAlpha, 0.5f * animSpeed * Time.deltaTime);
            if (Mathf.Abs(nextAlpha - actualAlpha) < 0.01f) actualAlpha = nextAlpha;
            canvasGroup.alpha = actualAlpha;
            yield return null;
        }
        if (setInactiveOnHide && gameObject.activeSelf && nextAlpha == 0) gameObject.SetActive(false);
    }

    public void Activate()
    {
        // Activating runs OnEnable, which queues a delayed Show. This Show starts at once, and the
        // queued one later restarts the animation from the values reached.
        gameObject.SetActive(true);
        Show();
    }
}
