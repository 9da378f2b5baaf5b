/*
 * Drives a settings panel. Show loads the saved music and effect volumes from PlayerPrefs into the
 * sliders and SoundManager, defaulting to each slider's maximum, and sets the vibrate button
 * sprite. The slider callbacks apply volume changes live, and Hide writes both volumes back to
 * PlayerPrefs. ResetData wipes every PlayerPrefs key, destroys the DataController's object and
 * reloads the active scene. UnlockAll also reloads the scene after unlocking.
 */
using EVROVIA.TD;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class newSetting : MonoBehaviour
{
    public GameObject SettingPanel;

    public Button VibrateButton;

    public Sprite[] VibrateSprites;

    public Slider musicVolumeSlider;
    public Slider soundEffectsVolumeSlider;

    public static newSetting instance;
    /// <summary>
    /// These are the stored key names, so renaming them would make saved volumes unreadable.
    /// </summary>
    private const string PPKeyOptionMusicVol = "Option.MusicVolumn";
    private const string PPKeyOptionSoundVol = "Option.SoundVolumn";

    protected void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    protected void Start()
    {
        SettingPanel.SetActive(false);
    }

    public void Show()
    {
        SettingPanel.SetActive(true);
        SettingPanel.transform.localPosition = Vector3.zero;
        InitData();
        InitSound();
    }

    void InitSound()
    {
        // On first run no key exists, so both sliders start at their maximum value.
        musicVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionMusicVol, musicVolumeSlider.maxValue);
        soundEffectsVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionSoundVol, soundEffectsVolumeSlider.maxValue);

        SoundManager.Instance.SetMusicVolume(musicVolumeSlider.value);
        SoundManager.Instance.SetSfxVolume(soundEffectsVolumeSlider.value);
    }

    public void SetMusicVolume()
    {
        SoundManager.Instance.SetMusicVolume(musicVolumeSlider.value);
    }

    public void SetSoundEffectsVolume()
    {
        SoundManager.Instance.SetSfxVolume(soundEffectsVolumeSlider.value);
    }

    void InitData()
    {
        SetSpriteVibrateButton();
    }

    public void Hide()
    {
        // Volumes reach PlayerPrefs only here. Reloads triggered by ResetData or UnlockAll do not
        // pass through this method.
        PlayerPrefs.SetFloat(PPKeyOptionMusicVol, musicVolumeSlider.value);
        PlayerPrefs.SetFloat(PPKeyOptionSoundVol, soundEffectsVolumeSlider.value);
        PlayerPrefs.Save();

        SettingPanel.SetActive(false);
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
        // The DataController's object is destroyed before the active scene reloads, so the old
        // instance is gone when the scene starts again.
        Destroy(DataController.Instance().gameObject);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void UnlockAll()
    {
        SoundManager.Instance.PlayNormalClick();

        DataController.Instance().UnlockAllData();
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void VibrationButton()
    {
        SoundManager.Instance.PlayNormalClick();

        // Only the in-memory flag flips here, and the sprite is refreshed to match.
        DataController.Instance()._UserData.isVibrate = !DataController.Instance()._UserData.isVibrate;
        SetSpriteVibrateButton();
    }

    void SetSpriteVibrateButton()
    {
        // Sprite 0 marks vibration on, and sprite 1 marks it off.
        if (DataController.Instance()._UserData.isVibrate)
            VibrateButton.image.sprite = VibrateSprites[0];
        else
            VibrateButton.image.sprite = VibrateSprites[1];

    }

    public void BackGroundButtonClick()
    {
        SoundManager.Instance.PlayCancelClick();
        Hide();
    }

    public void TutorialButton()
    {
        SoundManager.Instance.PlayNormalClick();
        WarningController.instance.ShowWarning("Coming Soon", "Coming Soon", true);
    }

    public void RestorePurchaseButton()
    {
        SoundManager.Instance.PlayNormalClick();

        Singleton<ServicesManager>.Instance.RestorePurchase();
    }

    public void ResetDataButton()
    {
        SoundManager.Instance.PlayNormalClick();
        // This does not call ResetData directly. It hands the reset request to WarningController.
        WarningController.instance.ConfirmResetGame();
    }
}
