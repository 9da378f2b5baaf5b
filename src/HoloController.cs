using System.Collections;
using UnityEngine;

/// <summary>
/// A tower hologram, shown at once and hidden after a delay.
/// </summary>
public class HoloController : MonoBehaviour
{
    /// <summary>
    /// Shows the hologram at once.
    /// </summary>
    public void ShowHolo(float delay, float time)
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
    }

    /// <summary>
    /// Hides the hologram after delay + time.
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
