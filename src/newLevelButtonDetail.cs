/*
 * Drives one level row in the tower upgrade detail list. The list builder calls SetData2DPS to
 * fill the stat face and SetData to fill identity, price and status, which also shows the first
 * face. The info button flips between the two faces. The buy button charges gold when cost is zero
 * or positive and diamonds when it is negative. It then either calls UnlockNewTower at level 0 or
 * raises the stored unlock level, and asks the upgrade screen to rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class newLevelButtonDetail : MonoBehaviour
{
    public GameObject Detail1;
    public TMPro.TextMeshProUGUI LevelText;
    public Image icon;
    public Image ImageButtonStatus;
    public TMPro.TextMeshProUGUI ButtonStatusText;

    public GameObject Detail2;
    public TMPro.TextMeshProUGUI firstTextIcons;
    public TMPro.TextMeshProUGUI[] infoTexts;


    /// <summary>
    /// -1 marks a row that SetData has not filled yet. The list builder sets typeStatus to 0 for
    /// locked, 1 for completed and 2 for buyable.
    /// </summary>
    public int prefabID = -1;
    public int level = -1;
    /// <summary>
    /// Positive is a gold price, negative a diamond price of its absolute value, and zero is free.
    /// </summary>
    public int cost = -1;
    public int typeStatus = -1;

    public void SetData(int _prefabID, int _level, Sprite _icon, Sprite ButtonStatus, string StatusText, int _cost , int _typeStatus)
    {
        prefabID = _prefabID;
        level = _level;
        cost = _cost;
        typeStatus = _typeStatus;
        // Level is zero-based, so level 0 shows LV1.
        LevelText.text = "LV" + (level + 1).ToString();

        icon.sprite = _icon;
        ImageButtonStatus.sprite = ButtonStatus;

        if (typeStatus == 0)
        {
            ButtonStatusText.fontMaterial = newFontManager.instance.MediumFonts[4];
        }
        else if(typeStatus == 1)
        {
            ButtonStatusText.fontMaterial = newFontManager.instance.MediumFonts[3];
        }
        else
        {
            ButtonStatusText.fontMaterial = newFontManager.instance.MediumFonts[1];
        }

        ButtonStatusText.text = StatusText;

        // Only completed rows disable the status button; other statuses do not touch its
        // interactable state.
        if (typeStatus == 1)
        {
            ImageButtonStatus.GetComponent<Button>().interactable = false;
        }
        ShowDetail1();
    }

    /// <summary>
    /// DPS carries the first stat for every type: damage per second for 0, slow percentage for 1
    /// and boost percentage for 2. Any other type leaves the first label and value unchanged but
    /// still writes range and cost.
    /// </summary>
    public void SetData2DPS(float DPS, float Range, float Cost, int type =0)
    {
        infoTexts[1].text = Range.ToString();
        infoTexts[2].text = Cost.ToString();

        switch (type)
        {
            case(0):
                firstTextIcons.text = "<sprite=2>DPS";
                infoTexts[0].text = DPS.ToString();
                break;
            case (1):
                firstTextIcons.text = "<sprite=3>Slow";
                infoTexts[0].text = DPS.ToString() + "%";
                break;
            case (2):
                firstTextIcons.text = "<sprite=7>Boost ";
                infoTexts[0].text = DPS.ToString() + "%";
                break;

            default:
                break;
        }

    }

    void ShowDetail1()
    {
        Detail1.SetActive(true);
        Detail2.SetActive(false);
    }

    void ShowDetail2()
    {
        Detail1.SetActive(false);
        Detail2.SetActive(true);
    }

    public void ButtonBuyClick()
    {
        EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
        TutorialManager.OnButtonClick();

        // Locked rows only show a warning; nothing is charged.
        if (typeStatus == 0)
        {
            Debug.Log("Lock");
            WarningController.instance.ShowWarning("Tower Locked", "Unlock the previous Tower first", false);
        }
        else
        {
            // Zero or positive cost is paid in gold, so a free level goes through this branch and
            // deducts nothing.
            if (cost >= 0)
            {
                if (DataController.Instance()._UserData.GoldCount >= cost)
                {
                    DataController.Instance()._UserData.GoldCount -= cost;
                    GoldTabController.instance.UpdateResource();
                    // Level 0 means the tower has no TowerUnlocked entry yet, so UnlockNewTower is
                    // called. Higher levels increment the matching entry's UnlockLevel, which the
                    // upgrade screen reads as the highest owned level.
                    if (level == 0)
                    {
                        DataController.Instance().UnlockNewTower(prefabID);
                    }
                    else
                    {
                        for (int i = 0; i < DataController.Instance()._UserData.TowerUnlocked.Count; i++)
                        {
                            if (DataController.Instance()._UserData.TowerUnlocked[i].IDPrefab == prefabID)
                            {
                                DataController.Instance()._UserData.TowerUnlocked[i].UnlockLevel++;
                                break;
                            }
                        }
                    }

                    // Passing true also refreshes the ready marks on the upgrade, confirm and map
                    // select screens, since the balance changed.
                    newUpgrade.instance.ReloadData(true);
                }
                else
                {
                    Debug.Log("Not Enough Gold");
                    // Shortfall example: a cost of 300 with 200 gold gives 100.
                    int remainGold = cost - DataController.Instance()._UserData.GoldCount;
                    //Show shop or show Warning
                    WarningController.instance.ShowWarningGold(remainGold);
                }
            }
            else
            {
                // A diamond price is stored negated. For example, cost -50 charges 50 diamonds,
                // and with 20 owned the warning receives 30.
                int gemCost = Mathf.Abs(cost);
                if (DataController.Instance()._UserData.DiamondCount >= gemCost)
                {
                    DataController.Instance()._UserData.DiamondCount -= gemCost;
                    GoldTabController.instance.UpdateResource();

                    if (level == 0)
                    {
                        DataController.Instance().UnlockNewTower(prefabID);
                    }
                    else
                    {
                        for (int i = 0; i < DataController.Instance()._UserData.TowerUnlocked.Count; i++)
                        {
                            if (DataController.Instance()._UserData.TowerUnlocked[i].IDPrefab == prefabID)
                            {
                                DataController.Instance()._UserData.TowerUnlocked[i].UnlockLevel++;
                                break;
                            }
                        }
                    }
                    newUpgrade.instance.ReloadData(true);
                }
                else
                {
                    Debug.Log("Not Enough Diamond");
                    int requreDiamondCount = gemCost - DataController.Instance()._UserData.DiamondCount;
                    //Show shop or show Warning
                    WarningController.instance.ShowWarningDiamond(requreDiamondCount);
                }
            }
        }
    }

    public void ButtonInfoClick()
    {
        // The toggle sound receives whether the first face was showing before the flip.
        EVROVIA.TD.SoundManager.Instance.PlayToggle(Detail1.activeSelf);
        if (Detail1.activeSelf)
        {
            ShowDetail2();
        }
        else
        {
            ShowDetail1();
        }
    }

}
