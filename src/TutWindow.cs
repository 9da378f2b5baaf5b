/*
 * Tutorial window with a title, body text and an optional texture. While onClose is set, every
 * frame with a left mouse press outside the panel plays a click sound and calls onClose. The
 * window itself stays shown; hiding is left to Hide.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutWindow : MonoBehaviour {

    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textContent;
    public RawImage imgContent;
    public System.Action onClose;

    RectTransform imagePanel;

    // Use this for initialization
    void Start () {
        // GetComponentInChildren checks the object itself first, so this returns the first child's
        // own RectTransform. That rectangle is the area where clicks do not close the window.
        imagePanel = transform.GetChild(0).GetComponentInChildren<RectTransform>();
	}
	
	// Update is called once per frame
	void Update () {
		if (onClose != null && Input.GetMouseButtonDown(0) && !RectTransformUtility.RectangleContainsScreenPoint(imagePanel, Input.mousePosition))
        {
            EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
            onClose();
        }
	}

    public void ShowContent(string title, string content)
    {
        if(imgContent != null)
        {
            imgContent.gameObject.SetActive(false);
        }
        // Set infomation
        textTitle.text = title;
        textContent.text = content;
    }

    public void ShowContent(string title, string content, Texture2D sprite)
    {
        if(imgContent != null)
        {
            imgContent.gameObject.SetActive(true);
        }
        // Set infomation
        textTitle.text = title;
        textContent.text = content;
        imgContent.texture = sprite;
        RectTransform contentRect = imgContent.GetComponent<RectTransform>();
        Vector2 size = contentRect.sizeDelta;
        // Only the width changes, so the image keeps its current height and takes the texture's
        // aspect ratio. For example, a height of 300 and a 400x200 texture give a width of 600.
        size.x = size.y * sprite.width / sprite.height;
        contentRect.sizeDelta = size;
    }

    public void Show()
    {
        // Show and Hide return early when the window is already in the requested state.
        if (this.gameObject.activeSelf)
        {
            return;
        }
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        if (!this.gameObject.activeSelf)
        {
            return;
        }
        this.gameObject.SetActive(false);
    }
}
