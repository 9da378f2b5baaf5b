/*
 * Tutorial window with a title, body text, a monster texture and a tower texture. While onClose is
 * set, a left mouse press outside the first child's rectangle plays a click sound and calls
 * onClose, without hiding the window.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutWindowMonster : MonoBehaviour {

    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textContent;
    public RawImage imgMonster;
    public RawImage imgTower;
    public System.Action onClose;

    RectTransform imagePanel;

    // Use this for initialization
    void Start () {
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

    /// <summary>
    /// Only the monster image is hidden here. The tower image keeps whatever active state and
    /// texture it already had.
    /// </summary>
    public void ShowContent(string title, string content)
    {
        imgMonster.gameObject.SetActive(false);
        // Set infomation
        textTitle.text = title;
        textContent.text = content;
    }

    public void ShowContent(string title, string content, Texture2D monster, Texture2D tower)
    {
        // The tower image is not activated here. It shows only if it was already active.
        imgMonster.gameObject.SetActive(true);
        // Set infomation
        textTitle.text = title;
        textContent.text = content;
        imgMonster.texture = monster;
        imgTower.texture = tower;
    }

    /// <summary>
    /// Show and Hide return early when the window is already in the requested state.
    /// </summary>
    public void Show()
    {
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
