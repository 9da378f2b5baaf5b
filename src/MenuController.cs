using EVROVIA.TD;
using UnityEngine;

public class MenuController : MonoBehaviour
{
    public static MenuController instance;

    public MapScrollController mapScrollController;

    protected void Awake()
    {
        instance = this;
    }

    public void PlayClickButtonSound()
    {
        SoundManager.Instance.PlayNormalClick();
    }

    public void ShowMaps()
    {
        mapScrollController.Show();
    }
}
