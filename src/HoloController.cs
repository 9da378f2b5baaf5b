using System.Collections;
using UnityEngine;

/// <summary>
/// A tower hologram that fades in and out.
/// </summary>
public class HoloController : MonoBehaviour
{
    /// <summary>
    /// Shows the hologram at once; it has faded in after the delay and time.
    /// </summary>
    public void ShowHolo(float delay, float time)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
    }

    /// <summary>
    /// Fades the hologram out after the delay, then hides it.
    /// </summary>
    public void HideHolo(float delay, float time)
    {
        if (!gameObject.activeInHierarchy)
            return;

        StopAllCoroutines();
        StartCoroutine(Hide(delay + time));
    }

    IEnumerator Hide(float seconds)
    {
        yield return MathUtils.GetWaitForSeconds(seconds);
        gameObject.SetActive(false);
    }
}
