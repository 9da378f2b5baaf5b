using EVROVIA.TD;
using TMPro;
using UnityEngine;

/// <summary>
/// The bar for the chosen map on the map select screen; its start button loads the map.
/// </summary>
public class newConfirm : MonoBehaviour
{
    public static newConfirm instance;

    public GameObject ConfirmPanel;
    public TextMeshProUGUI MapNameText;
    public GameObject UpgradeBadge;
    public GameObject HardButton;

    private int typeMode;

    protected void Awake()
    {
        instance = this;
    }

    void Start()
    {
        ConfirmPanel.SetActive(false);
    }

    /// <summary>
    /// A value of -1 keeps the current map, type or hard mode.
    /// </summary>
    public void Show(int mapIndex, int typeMode, int hardMode)
    {
        if (mapIndex != -1)
            DataController.Instance().CurrentIndexMap = mapIndex;
        if (typeMode != -1)
            this.typeMode = typeMode;
        if (hardMode != -1)
            DataController.Instance().CurrentHardMode = hardMode;

        MapNameText.text = DataController.GetCurrentMapData().Name;
        ConfirmPanel.transform.localPosition = Vector3.zero;
        ConfirmPanel.SetActive(true);
        DataController.Instance().CurrentMenuScene = DataController.MenuScene.confirm;
        InitReadyObject();
        TutorialManager.OnMapConfirm(DataController.Instance().CurrentIndexMap);
    }

    public void Hide()
    {
        ConfirmPanel.SetActive(false);
    }

    public void InitReadyObject()
    {
        UpgradeBadge.SetActive(newUpgrade.instance.IsAvailableUpgrade());
        HardButton.SetActive(DataController.Instance()._UserData.isUnlockHard);
    }

    /// <summary>
    /// The difficulty buttons: 0 is Normal, 1 is Hard.
    /// </summary>
    public void DifficultyButtonClick(int hardMode)
    {
        SoundManager.Instance.PlayNormalClick();
        Show(-1, -1, hardMode);
    }

    public void ButtonStartClick()
    {
        SoundManager.Instance.PlayNormalClick();
        MapDataBlock map = DataController.GetCurrentMapData();
        UnityAnalyticController.LogMapBegin(DataController.Instance().CurrentIndexMap, map.NameScene, typeMode, DataController.Instance().CurrentHardMode);
        newLoading.instance.LoadNewScene(map.NameScene);
    }
}
