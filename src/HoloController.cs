using System.Collections;
using UnityEngine;

/// <summary>
/// A tower hologram that fades in and out.
/// </summary>
public class HoloController : MonoBehaviour
{
    public float alpha;

    /// <summary>
    /// Shows the hologram at once, then fades it in after the delay.
    /// </summary>
    public void ShowHolo(float delay, float time)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Fade(delay, time, 1f));
    }

    /// <summary>
    /// Fades the hologram out after the delay, then hides it.
    /// </summary>
    public void HideHolo(float delay, float time)
    {
        if (!gameObject.activeInHierarchy)
            return;

        StopAllCoroutines();
        StartCoroutine(Fade(delay, time, 0f));
    }

    IEnumerator Fade(float delay, float time, float target)
    {
        yield return MathUtils.GetWaitForSeconds(delay);
        float start = alpha;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            alpha = Mathf.Lerp(start, target, t / time);
            yield return null;
        }
        alpha = target;
        if (target == 0f)
        {
            gameObject.SetActive(false);
        }
    }
}
