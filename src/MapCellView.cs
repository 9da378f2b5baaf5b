using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cell view the map carousel recycles for each MapCellData; a click reports its data index.
/// </summary>
public class MapCellView : EnhancedScrollerCellView
{
    public Text NameText;
    public Text StarText;
    public GameObject LockObject;
    public GameObject NewObject;

    public System.Action<int> OnViewClick;

    public void SetData(MapCellData data)
    {
        NameText.text = data.Name;
        StarText.text = data.mapdata != null && data.IsOpen ? data.Star.ToString() : "";
        LockObject.SetActive(data.mapdata != null && !data.IsOpen);
        NewObject.SetActive(data.IsNew);
    }

    public void SetScrollRect(RectTransform rect)
    {
    }

    public void OnClick()
    {
        if (OnViewClick != null)
        {
            OnViewClick(dataIndex);
        }
    }
}
