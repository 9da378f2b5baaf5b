/*
 * Keeps music and sound-effect volume in two sliders backed by PlayerPrefs. Start loads the saved
 * values, applies them to the sound manager and then hides the panel. Show reloads the sliders and
 * triggers the opening transition. Close writes both values back, saves them, triggers the
 * fade-out and reopens the map list or pause menu when either instance exists.
 */
using EVROVIA.TD;
using UnityEngine;
using UnityEngine.UI;

public class OptionScript : MonoBehaviour
{
    public static OptionScript Instance;

    public TransitionalObject mainTransition;
    public Slider musicVolumeSlider;
    public Slider soundEffectsVolumeSlider;
    string percent = "%";

    const string PPKeyOptionMusicVol = "Option.MusicVolumn";
    const string PPKeyOptionSoundVol = "Option.SoundVolumn";

    void Start()
    {
        // An unset key falls back to the slider's maximum, so a first launch plays at full volume.
        musicVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionMusicVol, musicVolumeSlider.maxValue);
        soundEffectsVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionSoundVol, soundEffectsVolumeSlider.maxValue);

        SoundManager.Instance.SetMusicVolume(musicVolumeSlider.value);
        SoundManager.Instance.SetSfxVolume(soundEffectsVolumeSlider.value);

        Instance = this;
        // Deactivating comes after the volumes are applied, so they take effect even though the
        // panel starts hidden.
        gameObject.SetActive(false);
    }

    public void Show()
    {
        // Reloading here makes the sliders show the last saved values each time the panel opens.
        musicVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionMusicVol, musicVolumeSlider.maxValue);
        soundEffectsVolumeSlider.value = PlayerPrefs.GetFloat(PPKeyOptionSoundVol, soundEffectsVolumeSlider.maxValue);

        transform.localPosition = Vector3.zero;
        mainTransition.TriggerTransition();
        EventManager.GetViewHandler(0).Setting();
    }

    public void Close()
    {
        PlayerPrefs.SetFloat(PPKeyOptionMusicVol, musicVolumeSlider.value);
        PlayerPrefs.SetFloat(PPKeyOptionSoundVol, soundEffectsVolumeSlider.value);
        // Save writes the values to disk now rather than waiting for the application to quit.
        PlayerPrefs.Save();

        SoundManager.Instance.PlayNormalClick();
        mainTransition.TriggerFadeOut();
        if (MenuController.instance != null)
        {
            MenuController.instance.ShowMaps();
        }

        if (TDTK.UIPauseMenu.instance != null)
        {
            TDTK.UIPauseMenu.Show();
        }
    }
    public void EnableButtonPresses() { }

    //These methods are called via the Sliders in the OptionMenu.

    public void SetMusicVolume()
    {
        SoundManager.Instance.SetMusicVolume(musicVolumeSlider.value);
    }
    public void SetSoundEffectsVolume()
    {
        SoundManager.Instance.SetSfxVolume(soundEffectsVolumeSlider.value);
    }
}
