/*
 * Gives access to a TextMeshPro label, a background Image and a CanvasGroup on one object. It lets
 * callers toggle only the Image component, leaving the GameObject and its text active.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Performance light weight background overlaying text
/// </summary>
public class TextWithImgOverlay : MonoBehaviour {

    public TextMeshProUGUI textMesh;
    public Image image;
    public CanvasGroup canvasGroup;

    private RectTransform _rectT;
    /// <summary>
    /// Looks up the RectTransform on first use and returns the cached reference afterwards.
    /// </summary>
    public RectTransform RectT()
    {
        if (_rectT == null)
        {
            _rectT = GetComponent<RectTransform>();
        }
        return _rectT;
    }

    public void ShowImg()
    {
        image.enabled = true;
    }

    public void HideImg()
    {
        image.enabled = false;
    }

}
