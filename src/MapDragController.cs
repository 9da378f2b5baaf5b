using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// UIの上下左右の動き
/// </summary>
public class MapDragController : MonoBehaviour
{
    public static MapDragController instance;
    public bool isClickUI = false;

    /// <summary>
    /// DRAGオブジェクト
    /// </summary>
    protected void Awake()
    {
        // A later instance replaces the static reference.
        instance = this;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
    }

    /// <summary>
    /// ドラッグを開始する際に、UIを非アクティブ化する
    /// </summary>
    public void StartDrag()
    {
        if (true == isClickUI)
        {
            //UIを触っていたら何もしない
            return;
        }

        // Only reached when the latest press landed on bare map, not on UI.
        MapSelectController.instance.BackGroundClick();
    }

    void Update()
    {
        // マウスの場合
        if (Input.GetMouseButtonDown(0))
        {
            // The flag only changes on a new press and then holds until the next one, so a drag
            // started from the UI stays ignored.
            if (EventSystem.current.IsPointerOverGameObject())
            {
                isClickUI = true;
            }
            else if (true == isClickUI)
            {
                isClickUI = false;
            }
        }

        // タッチの場合
        foreach (Touch touch in Input.touches)
        {
            int tID = touch.fingerId;
            // Like the mouse, only a new touch changes the flag. Touches are checked after the
            // mouse, so when both begin in one frame the last touch decides the flag.
            if (touch.phase != TouchPhase.Began)
            {
                continue;
            }
            if (EventSystem.current.IsPointerOverGameObject(tID))
            {
                isClickUI = true;
            }
            else if (true == isClickUI)
            {
                isClickUI = false;
            }
        }

    }

}
