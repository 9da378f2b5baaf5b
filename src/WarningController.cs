/*
 * Opens one of three dialogs through TransitionalObject transitions; the warning dialog is filled
 * with a title and text, and the gold and gem shortfall variants also show a button to the
 * matching shop.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Warning, thank-you and reset dialogs. Their buttons are wired in the scene.
/// </summary>
public class WarningController : MonoBehaviour
{
    public static WarningController instance;

    public TransitionalObject WarningDialog;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI ContentText;
    public GameObject InfoIcon;
    public GameObject GoldShopButton;
    public GameObject DiamondShopButton;

    public TransitionalObject ThankDialog;
    public TransitionalObject ConfirmResetDialog;

    protected void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// isInfo shows the info icon, for notices that are not a refusal.
    /// </summary>
    public void ShowWarning(string title, string content, bool isInfo)
    {
        WarningDialog.TriggerTransition();
        TitleText.text = title;
        ContentText.text = content;
        InfoIcon.SetActive(isInfo);
        // Both shop buttons are hidden on every call, so a plain warning never keeps a button that
        // an earlier shortfall warning showed; the shortfall methods turn one back on afterwards.
        GoldShopButton.SetActive(false);
        DiamondShopButton.SetActive(false);
    }

    public void ShowWarningGold(int missing)
    {
        // missing goes into the text as given; for example 50 gives "You need 50 more gold."
        ShowWarning("Not Enough Gold", "You need " + missing + " more gold.", false);
        GoldShopButton.SetActive(true);
    }

    public void ShowWarningDiamond(int missing)
    {
        ShowWarning("Not Enough Gems", "You need " + missing + " more gems.", false);
        DiamondShopButton.SetActive(true);
    }

    public void ShowThankDialog()
    {
        ThankDialog.TriggerTransition();
    }

    public void ConfirmResetGame()
    {
        ConfirmResetDialog.TriggerTransition();
    }
}
