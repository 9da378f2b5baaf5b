/*
 * Shows the player's gold and gem counts from DataController's UserData as text, reread on Start,
 * on each Show and whenever UpdateResource is called after a change.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// The resource bar with the player's gold and gems.
/// </summary>
public class GoldTabController : MonoBehaviour
{
    public static GoldTabController instance;

    public TextMeshProUGUI GoldText;
    public TextMeshProUGUI DiamondText;

    protected void Awake()
    {
        // The last instance to wake is the one reached through instance.
        instance = this;
    }

    void Start()
    {
        UpdateResource();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Counts can change while the bar is hidden, so they are reread each time it shows.
        UpdateResource();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateResource()
    {
        GoldText.text = DataController.Instance()._UserData.GoldCount.ToString();
        DiamondText.text = DataController.Instance()._UserData.DiamondCount.ToString();
    }
}
