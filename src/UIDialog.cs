/*
 * A single dialog panel, reached through the static instance, shows a title, content and DPS text
 * and pauses the game while open; Hide resumes it.
 */
using UnityEngine;
using TMPro;
using TDTK;

public class UIDialog : MonoBehaviour
{
    public GameObject InfoDialogObject;
    public TextMeshProUGUI InfoTextTitle;
    public TextMeshProUGUI InfoTextConntent;
    public TextMeshProUGUI DPSText;

    public static UIDialog instance;
    /// <summary>
    /// Set by Show and cleared by Hide, so a Hide without a prior Show neither hides the panel nor
    /// resumes the game.
    /// </summary>
    private bool isShow = false;
    

    protected void Awake()
    {
        instance = this;
        InfoDialogObject.SetActive(false);
    }

    public void Show(string title,string content,string dps)
    {
        // Each Show puts the panel back 90 units above its parent's origin.
        InfoDialogObject.transform.localPosition = new UnityEngine.Vector3(0f, 90f, 0f);
        InfoDialogObject.SetActive(true);
        InfoTextTitle.text = title;
        InfoTextConntent.text = content;
        DPSText.text = dps;
        GameControl.PauseGame();

        if(!isShow)
        {
            isShow = true;
        }
    }

    public void Hide()
    {
        if(isShow)
        {
            isShow = false;
            InfoDialogObject.SetActive(false);
            GameControl.ResumeGame();
        }
    }
}
