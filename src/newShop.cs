/*
 * Drives the shop panel: it opens the panel on a chosen tab, refreshes button labels and states
 * from the shared user data, and applies purchases. Real-money items go through the services
 * manager's PurchaseProduct, whose success callback runs an Active* method, and Start registers
 * the same Active* methods as restore handlers. Gold, diamond and skill trades are done locally:
 * they compare counts on the user data, change them, then ask GoldTabController to redraw
 * resources. Show, ShowGoldTab and ShowDiamondTab all pass through ShowShop and InitData before
 * selecting a tab, and BackButtonClick uses the scene saved there to choose where to return.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using EVROVIA.TD;
using System.Collections.Generic;
using TMPro;

public class newShop : MonoBehaviour
{
	public GameObject ShopPanel;

	public Image[] Tabs;

	public Sprite normalButtonSprite;
	public Sprite ChosenButtonSprite;

    public Sprite notBuyButtonSprite;
    public Sprite boughtButtonSprite;

    /// <summary>
    /// TowerLegendaryButtonClick clicks this after it opens the upgrade screen.
    /// </summary>
    [Header("Legendary")]
    public NewUpgradeData RailGunButton;

	[Header ("X2 Gold")]
	public Button DoubleGoldButton;
	public TextMeshProUGUI DoubleGoldButtonText;

	[Header("Tower Slot")]
	public TextMeshProUGUI SkillOwnedText;
	public TextMeshProUGUI TowerSlotOwnedText;
	public Button TowerSlotButton;
	public TextMeshProUGUI TowerSlotButtonText;

	[Header("Packs")]
	public Button[] PackButtons;
	public TextMeshProUGUI[] PackButtonTexts;
    public ScrollRect _scrollRect;
	public HorizontalScrollSnap SnapController;

	private int CurrentID;

	/// <summary>
	/// Cells per tab page in the scroll snap, one entry per tab in order. InitData hands the array
	/// to the snap controller, and TabButtonClick sums the entries before a tab to find that tab's
	/// first cell.
	/// </summary>
	private int[] numberPerIndex = {4, 2, 4, 4, 5};

	private string owned = "OWNED: ";
	/// <summary>
	/// Appended after gold prices; this TextMeshPro sprite tag draws an inline icon.
	/// </summary>
	private string goldText = "<sprite=4>";
	private string maxSlot = "MAXIMUM SLOT";

	/// <summary>
	/// Assigned in Awake, so it refers to the last instance to wake.
	/// </summary>
	public static newShop instance;

	/// <summary>
	/// Product ids passed to the purchase service; the first four also key the restore handlers in
	/// Start.
	/// </summary>
	private const string DoubleGoldKey = "double_gold"; 
	private const string Pack_1_Key = "starter_pack";
	private const string Pack_2_Key = "expert_pack";
	private const string Pack_3_Key = "ultimate_pack";
	private const string Diamond_1_Key = "gem_pack1";
	private const string Diamond_2_Key = "gem_pack2";
	private const string Diamond_3_Key = "gem_pack3";

	protected void Awake() {
		instance = this;
	}

	/// <summary>
	/// Screen the shop was opened from; BackButtonClick reads it and then resets it to none.
	/// </summary>
	private DataController.MenuScene PreviousScene;

	/// <summary>
	/// True only while Show selects the default tab, so that switch plays no click sound.
	/// </summary>
	private bool isDefaultTabShow;

	protected void Start() {
		_DataController = DataController.Instance();
		Singleton<ServicesManager>.Instance.Init();

		// The restore handlers reuse the Active* methods, whose bought flags stop a repeated
		// restore from granting rewards twice. The gem packs have no restore entry.
		var actions = new Dictionary<string, System.Action<bool>>
		{
			{DoubleGoldKey, success => { if (success) ActiveDoubleGold(); }},
			{Pack_1_Key, success => { if (success) ActivePack1(); }},
			{Pack_2_Key, success => { if (success) ActivePack2(); }},
			{Pack_3_Key, success => { if (success) ActivePack3(); }},
		};

		Singleton<ServicesManager>.Instance.SetRestorePurchaseActions(actions);

		ShopPanel.SetActive (false);
	}

	public void Show() {
		ShowShop();

		isDefaultTabShow = true;
		TabButtonClick(0);
		isDefaultTabShow = false;
	}

	public void ShowGoldTab() {
		ShowShop();

		TabButtonClick(3);
	}

	public void ShowDiamondTab() {
		ShowShop();

		TabButtonClick(4);
	}

	private void ShowShop() {
		// The current scene is saved only when the shop is not already current and the saved scene
		// is neither mapSelect nor confirm. Otherwise the existing return target is kept.
		if (DataController.Instance().CurrentMenuScene != DataController.MenuScene.shop && PreviousScene != DataController.MenuScene.mapSelect && PreviousScene != DataController.MenuScene.confirm) {
			PreviousScene = DataController.Instance().CurrentMenuScene;
			DataController.Instance().CurrentMenuScene = DataController.MenuScene.shop;
		}

		InitData();
	}

	private DataController _DataController;

	private void InitData() {
		_DataController = DataController.Instance();

		// The panel is moved back to its parent's origin and shown before the snap controller is
		// initialised with the per-tab cell counts.
		ShopPanel.transform.localPosition = Vector3.zero;
		ShopPanel.SetActive (true);

		SnapController.Init(numberPerIndex);

		// CurrentID survives between openings, so this re-highlights the tab that was selected
		// last.
		Tabs [CurrentID].sprite = ChosenButtonSprite;

		UpdateSkillCountData();
		UpdateTowerSlotData();
		UpdateStatusDoubleGold();
		UpdatePackButtonData1();
		UpdatePackButtonData2();
		UpdatePackButtonData3();
	}

    /// <summary>
    /// When bought, the button is disabled with the purchased sprite and label; otherwise it is
    /// clickable and shows the price.
    /// </summary>
    private void UpdateStatusDoubleGold() {
        if (_DataController._UserData.isDoubleGold) {
            DoubleGoldButton.interactable = false;
            DoubleGoldButton.image.sprite = boughtButtonSprite;

            DoubleGoldButtonText.text = "Purchased";
        } else {
            DoubleGoldButton.interactable = true;
            DoubleGoldButton.image.sprite = notBuyButtonSprite;
            
            DoubleGoldButtonText.text = "$ 0.99";
        }
    }

    private void UpdateSkillCountData() {
        SkillOwnedText.text = owned + _DataController._UserData.SkillCount.ToString();
    }

    private void UpdateTowerSlotData() {
		// Six slots is the cap. A count at or above six is clamped back to six, and the buy button
		// is disabled with the maximum label.
		int maxSlot = 6;
		if (_DataController._UserData.SlotTowerCount >= maxSlot) {
			_DataController._UserData.SlotTowerCount = maxSlot;

			TowerSlotButton.interactable = false;
			TowerSlotButtonText.text = this.maxSlot;
		} else {
			TowerSlotButton.interactable = true;	
			// For example, a count of 4 shows "5000" followed by the gold icon tag.
			int price = getPriceForTowerSlot();
			TowerSlotButtonText.text = price.ToString() + goldText;
		}
		
		TowerSlotOwnedText.text = owned + _DataController._UserData.SlotTowerCount.ToString();
    }

    /// <summary>
    /// Each of the three pack methods switches its button between a disabled purchased state and a
    /// clickable priced state, based on its bought flag.
    /// </summary>
    private void UpdatePackButtonData1() {
        if (_DataController._UserData.isBoughtPack1) {
            PackButtons[0].interactable = false;
            PackButtonTexts[0].text = "Purchased";

            PackButtons[0].image.sprite = boughtButtonSprite;
        } else {
            PackButtons[0].interactable = true;
            PackButtonTexts[0].text = "$ 1.99";

            PackButtons[0].image.sprite = notBuyButtonSprite;
        }
    }

    private void UpdatePackButtonData2() {
        if (_DataController._UserData.isBoughtPack2) {
            PackButtons[1].interactable = false;
            PackButtonTexts[1].text = "Purchased";

            PackButtons[1].image.sprite = boughtButtonSprite;
        } else {
            PackButtons[1].interactable = true;
            PackButtonTexts[1].text = "$ 4.99";

            PackButtons[1].image.sprite = notBuyButtonSprite;
        }
    }

    private void UpdatePackButtonData3() {
		if (_DataController._UserData.isBoughtPack3) {
			PackButtons[2].interactable = false;
			PackButtonTexts[2].text = "Purchased";

			PackButtons[2].image.sprite = boughtButtonSprite;
		} else {
			PackButtons[2].interactable = true;
			PackButtonTexts[2].text = "$ 9.99";

			PackButtons[2].image.sprite = notBuyButtonSprite;
		}
	}

    public void Hide() {
        ShopPanel.SetActive (false);
	}

	public void BackButtonClick()
	{
		SoundManager.Instance.PlayCancelClick();

		// Only confirm, mapSelect and upgrade reopen a screen; any other saved scene, including
		// none, just hides the panel.
		if (PreviousScene == DataController.MenuScene.confirm) {
			newConfirm.instance.Show(-1, -1, -1);
		} else if (PreviousScene == DataController.MenuScene.mapSelect) {
			MapSelectController.instance.Show();
        } else if (PreviousScene == DataController.MenuScene.upgrade) {
            newUpgrade.instance.Show();
        }

		// Reset so the next ShowShop records a fresh return scene.
		PreviousScene = DataController.MenuScene.none;
        Hide();
	}

	/// <summary>
	/// Tab pages sit end to end in one scroll, so a tab's first cell is the sum of the earlier
	/// tabs' counts. For example, ID 3 gives 4+2+4 = 10 and ID 4 gives 14.
	/// </summary>
	public void TabButtonClick(int ID) {
		if (!isDefaultTabShow)
			SoundManager.Instance.PlayNormalClick();
		
		int firstId = 0;

		for (int i = 0; i < ID; i++)
			firstId += numberPerIndex[i];

		SnapController.JumpToIndex(firstId, ID);
		UpdateCurrentIDTab(ID);
	}

	public void UpdateCurrentIDTab(int ID) {
		// Moves the chosen sprite from the old tab to the new one; the same ID leaves both sprites
		// untouched.
		if (ID != CurrentID) {
			Tabs[CurrentID].sprite = normalButtonSprite;

			Tabs [ID].sprite = ChosenButtonSprite;
			CurrentID = ID;
		}
	}

	public void TowerLegendaryButtonClick() {
		SoundManager.Instance.PlayNormalClick();

        // Opens the upgrade screen flagged as coming from the shop, then fires the rail gun
        // upgrade button as if it were clicked.
        Hide();
        newUpgrade.instance.Show();
        newUpgrade.instance.isGoFromShop = true;
        RailGunButton.ButtonClick();
	}

	public void DoubleGoldButtonClick() {
		SoundManager.Instance.PlayNormalClick();

		// The reward is applied only from the callback, and only on success.
		Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(DoubleGoldKey, success => {
			if (success) ActiveDoubleGold();
		});
	}

	private void ActiveDoubleGold() {
		// The flag guard means a purchase callback and a restore callback cannot both grant the
		// bonus.
		if (!_DataController._UserData.isDoubleGold) {
			_DataController._UserData.isDoubleGold = true;

            UpdateStatusDoubleGold();

            WarningController.instance.ShowThankDialog();
        }
    }

	public void TowerSlotButtonClick() {
		SoundManager.Instance.PlayNormalClick();

		int price = getPriceForTowerSlot();
		int maxSlot = 6;
		// Gold is checked before the slot cap. For example, 4 slots and 6000 gold become 1000 gold
		// and 5 slots, and the next price is 25000.
		if (_DataController._UserData.GoldCount >= price) {
			if (_DataController._UserData.SlotTowerCount < maxSlot) {
				_DataController._UserData.GoldCount = _DataController._UserData.GoldCount - price;
				_DataController._UserData.SlotTowerCount++;

				GoldTabController.instance.UpdateResource();
				UpdateTowerSlotData();
			}
		} else {
			// Shortfall shown to the player; a price of 5000 with 3200 gold reports 1800.
			int missing = price - DataController.Instance()._UserData.GoldCount;
			WarningController.instance.ShowWarningGold(missing);
		}
	}

	/// <returns>0 if not any valid slot</returns>
	private int getPriceForTowerSlot() {
		// Price of the next slot: buying the fifth costs 5000 and buying the sixth costs 25000.
		if (_DataController._UserData.SlotTowerCount == 4)
			return 5000;

		if (_DataController._UserData.SlotTowerCount == 5)
			return 25000;
		
		return 0;
	}

	public void SkillButtonClick() {
		SoundManager.Instance.PlayNormalClick();

		// Skills cost a fixed 5 diamonds each; with 3 diamonds the warning reports 2 missing.
		int price = 5;
		if (_DataController._UserData.DiamondCount >= price) {
			_DataController._UserData.DiamondCount = _DataController._UserData.DiamondCount - price;
			_DataController._UserData.SkillCount = _DataController._UserData.SkillCount + 1;

			GoldTabController.instance.UpdateResource();
			UpdateSkillCountData();
		} else {
			int missing = price - _DataController._UserData.DiamondCount;
			WarningController.instance.ShowWarningDiamond(missing);
		}
	}

	public void PackButtonClick(int index) {
		SoundManager.Instance.PlayNormalClick();

		// Indexes 0 to 2 map to the three pack product ids; any other index does nothing.
		switch (index)
		{
		case 0:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Pack_1_Key, success => {
				if (success) ActivePack1();
			});
			break;
		case 1:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Pack_2_Key, success => {
				if (success) ActivePack2();
			});
			break;
		case 2:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Pack_3_Key, success => {
				if (success) ActivePack3();
			});
			break;
		default:
			break;
		}
	}

	public void ActivePack1() {
		if (!_DataController._UserData.isBoughtPack1) {
			// The bought flag is set before anything is granted. The pack calls UnlockNewTower
			// with 20 and adds 5000 gold, 50 diamonds and one tower slot.
			_DataController._UserData.isBoughtPack1 = true;

			_DataController.UnlockNewTower(20);

			_DataController._UserData.GoldCount = _DataController._UserData.GoldCount + 5000;
			_DataController._UserData.DiamondCount = _DataController._UserData.DiamondCount + 50;
			// The added slot is not clamped here; UpdateTowerSlotData below caps the count at six.
			_DataController._UserData.SlotTowerCount++;

            WarningController.instance.ShowThankDialog();

            GoldTabController.instance.UpdateResource();
			UpdateTowerSlotData();
			UpdatePackButtonData1();
		}
	}

	public void ActivePack2() {
		if (!_DataController._UserData.isBoughtPack2) {
			_DataController._UserData.isBoughtPack2 = true;

			_DataController.UnlockNewTower(20);

			// Same pattern as ActivePack1, with 15000 gold and 200 diamonds.
			_DataController._UserData.GoldCount = _DataController._UserData.GoldCount + 15000;
			_DataController._UserData.DiamondCount = _DataController._UserData.DiamondCount + 200;
			_DataController._UserData.SlotTowerCount++;

            WarningController.instance.ShowThankDialog();

            GoldTabController.instance.UpdateResource();
			UpdateTowerSlotData();
            UpdatePackButtonData2();
        }
	}

	public void ActivePack3() {
		if (!_DataController._UserData.isBoughtPack3) {
			_DataController._UserData.isBoughtPack3 = true;

			_DataController.UnlockNewTower(20);

			_DataController._UserData.GoldCount += 100000;
			_DataController._UserData.DiamondCount += 1000;
			// Adds two slots; from 5 slots the count reaches 7, and UpdateTowerSlotData then
			// clamps it to 6.
			_DataController._UserData.SlotTowerCount += 2;

			WarningController.instance.ShowThankDialog();

			GoldTabController.instance.UpdateResource();

			UpdateTowerSlotData();
			UpdatePackButtonData3();
		}
	}

	public void GoldButtonClick(int index) {
		SoundManager.Instance.PlayNormalClick();

		// Diamonds buy gold through the two lookup tables; index 1 costs 40 diamonds and gives
		// 4500 gold. An index outside 0 to 2 costs 0 and gives 0.
		int requireDiamond = getDiamondPriceForGoldPack(index);
		if (_DataController._UserData.DiamondCount >= requireDiamond) {
			_DataController._UserData.DiamondCount -= requireDiamond;

			int goldObtained = getGoldForGoldPack(index);
			_DataController._UserData.GoldCount += goldObtained;

			GoldTabController.instance.UpdateResource();
		} else {
			int missing = requireDiamond - _DataController._UserData.DiamondCount;
			WarningController.instance.ShowWarningDiamond(missing);
		}

	}

	private int getDiamondPriceForGoldPack(int index) {
		switch (index) {
		case 0:
			return 20;
		case 1:
			return 40;
		case 2:
			return 60;
		}

		return 0;
	}

	private int getGoldForGoldPack(int index) {
		switch (index) {
		case 0:
			return 2000;
		case 1:
			return 4500;
		case 2:
			return 10000;
		}

		return 0;
	}

	public void DiamondButtonClick(int index) {
		SoundManager.Instance.PlayNormalClick();
		
		// Gem packs have no bought flag, so every successful purchase adds diamonds again.
		switch (index)
		{
		case 0:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Diamond_1_Key, success => {
				if (success) ActiveDiamondPack1();
			});
			break;
		case 1:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Diamond_2_Key, success => {
				if (success) ActiveDiamondPack2();
			});
			break;
		case 2:
			Singleton<ServicesManager> .Instance.iapService.PurchaseProduct(Diamond_3_Key, success => {
				if (success) ActiveDiamondPack3();
			});
			break;
		default:
			break;
		}
	}

	private void ActiveDiamondPack1() {
		// The three gem packs add 50, 150 and 250 diamonds respectively.
		_DataController._UserData.DiamondCount += 50;
		WarningController.instance.ShowThankDialog();
		GoldTabController.instance.UpdateResource();
	}

	private void ActiveDiamondPack2() {
		_DataController._UserData.DiamondCount += 150;
		WarningController.instance.ShowThankDialog();
		GoldTabController.instance.UpdateResource();
	}

	private void ActiveDiamondPack3() {
		_DataController._UserData.DiamondCount += 250;
		WarningController.instance.ShowThankDialog();
		GoldTabController.instance.UpdateResource();
	}

    public GameObject ImageDoubleGold;
    public GameObject TextInfoDoubleGold;

	private void ToggleInfoButton(GameObject image, GameObject text) {
		// Passes the image's new visibility to PlayToggle. Afterwards the text holds the image's
		// previous state, so exactly one of the pair is active.
		SoundManager.Instance.PlayToggle(!image.activeSelf);

        if (image.activeSelf) {
            image.SetActive(false);
            text.SetActive(true);
        } else {
            image.SetActive(true);
            text.SetActive(false);
        }
    }

	public GameObject ImageTurretSlot;
	public GameObject TextInfoTurretSlot;

	public GameObject ImageOverLoad;
	public GameObject TextInfoOverLoad;

    public GameObject[] ImagePacks;
    public GameObject[] InfoPacks;

    public void DoubleGoldInfo() {
        ToggleInfoButton(ImageDoubleGold, TextInfoDoubleGold);
    }

	public void TurretSlotInfo() {
		ToggleInfoButton (ImageTurretSlot, TextInfoTurretSlot);
	}

	public void BigdaddyInfo() {
		// Plays a click in addition to the toggle sound that the helper plays.
		SoundManager.Instance.PlayNormalClick();
		ToggleInfoButton (ImageOverLoad, TextInfoOverLoad);
	}

    public void PackInfo(int index) {
        // The index selects matching entries in ImagePacks and InfoPacks, so the two arrays must
        // line up.
        TogglePackInfo(ImagePacks[index], InfoPacks[index]);
    }

    /// <summary>
    /// Same swap and sound as ToggleInfoButton.
    /// </summary>
    private void TogglePackInfo(GameObject image, GameObject info) {
		SoundManager.Instance.PlayToggle(!image.activeSelf);

		if (image.activeSelf) {
            image.SetActive(false);
            info.SetActive(true);
        } else {
            image.SetActive(true);
            info.SetActive(false);
        }
    }
}
