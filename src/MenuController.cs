using EVROVIA.TD;
using UnityEngine;

/// <summary>
/// The menu's click sound and its way back to the map carousel.
/// </summary>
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
