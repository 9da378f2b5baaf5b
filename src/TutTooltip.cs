/*
 * Shows tutorial tooltip text, either alone, with a texture, or with a caller-supplied GameObject
 * placed first in the layout. It closes after a delay (CloseAfterSeconds), on click unless
 * SetNotCloseOnClick was called after the last Show, or at once through CloseImmediately. The
 * timer and click paths invoke onClose but do not hide the tooltip themselves. CloseImmediately
 * hides the tooltip without invoking onClose. Only one close coroutine is kept, and any adopted
 * image object is destroyed on close or when new content is shown.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TutTooltip : MonoBehaviour
{
    public HorizontalLayoutGroup layoutGroup;
    public TextMeshProUGUI textContent;
    public RawImage imgContent;
    public System.Action onClose;

    Coroutine _coroutineClose = null;
    GameObject _imageObject = null;
    bool _isCloseOnClick = true;

    // Use this for initialization
    void Start ()
    {
		
	}

    IEnumerator IECountDownClose(float timeDelay)
    {
        yield return MathUtils.GetWaitForSeconds(timeDelay);
        if (onClose != null)
        {
            onClose();
        }
        // The handle is cleared here so a later close call does not try to stop a coroutine that
        // has already finished.
        _coroutineClose = null;
        ClearTempImageObject();
    }

    public void SetNotCloseOnClick()
    {
        _isCloseOnClick = false;
    }

    public void CloseImmediately()
    {
        if(_coroutineClose != null)
        {
            StopCoroutine(_coroutineClose);
        }
        _coroutineClose = null;
        ClearTempImageObject();
        Hide();
    }

    public void CloseAfterSeconds(float timeDelay)
    {
        if (_coroutineClose != null)
        {
            StopCoroutine(_coroutineClose);
        }
        // Restarting replaces any pending countdown, so only the most recent delay decides when
        // onClose fires.
        _coroutineClose = StartCoroutine(IECountDownClose(timeDelay));
    }

    public void ShowContent(string content)
    {
        ClearTempImageObject();
        // Set infomation
        imgContent.gameObject.SetActive(false);
        textContent.text = content;
    }

    public void ShowContent(string content, Texture2D sprite)
    {
        ClearTempImageObject();
        imgContent.gameObject.SetActive(true);
        // Set infomation
        textContent.text = content;
        imgContent.texture = sprite;
        var layout = imgContent.GetComponent<LayoutElement>();
        // The image width follows the texture's aspect ratio at the layout's fixed min height. For
        // example, a min height of 100 and a 200x100 texture give a min width of 200.
        layout.minWidth = layout.minHeight * sprite.width / sprite.height;
    }

    /// <summary>
    /// Takes ownership of imageObj: it is placed first in the layout and destroyed when the tooltip
    /// closes or shows other content.
    /// </summary>
    public void ShowContent(string content, GameObject imageObj)
    {
        ClearTempImageObject();
        imgContent.gameObject.SetActive(false);

        // The object is moved into the layout group ahead of the text, and its scale is reset so
        // the new parent's scale does not distort it.
        imageObj.transform.SetParent(layoutGroup.transform);
        imageObj.transform.SetAsFirstSibling();
        imageObj.transform.localScale = Vector3.one;

        // Set infomation
        textContent.text = content;
        _imageObject = imageObj;
    }

    void ClearTempImageObject()
    {
        if (_imageObject != null)
        {
            Destroy(_imageObject);
            _imageObject = null;
        }
    }

    public void OnTooltipClick()
    {
        if (!_isCloseOnClick)
            return;
        
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        if(_coroutineClose != null)
        {
            StopCoroutine(_coroutineClose);
        }
        if (onClose != null)
        {
            onClose();
        }
        _coroutineClose = null;
        // The click path mirrors the countdown ending early: the pending timer is stopped, onClose
        // runs once, and the adopted image is destroyed.
        ClearTempImageObject();
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        // Every Show turns click-to-close back on, so SetNotCloseOnClick must be called after Show
        // to take effect.
        _isCloseOnClick = true;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
