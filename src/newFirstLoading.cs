/*
 * Runs a one-time opening loading screen: the first Start in the process shows the panel and,
 * after five seconds, swaps the text to a tap prompt. Once isDone is set, a background tap plays a
 * click and calls DoneLoading. DoneLoading hides the canvas and panel, then initialises a
 * TutorialManager if one exists in the scene.
 */
using EVROVIA.TD;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class newFirstLoading : MonoBehaviour
{
    public GameObject CanvasH;
    public GameObject LoadingPanel;

    public TextMeshProUGUI LoadingText;
    public static newFirstLoading instance = null;
    /// <summary>
    /// Static, so it outlives scene reloads: each later instance's Start skips the screen and calls
    /// DoneLoading at once.
    /// </summary>
    private static bool isFirstLoading = false;
    private bool isDone = false;

    protected void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    protected void Start()
    {
        if(!isFirstLoading)
        { 
            isFirstLoading = true;
            Show();
            // Taps are ignored for these five seconds, until showDoneLoading sets isDone.
            Invoke("showDoneLoading", 5);
        }    
        else
        {
            isDone = true;
            DoneLoading();
        }
    }

    public void Show()
    {
        CanvasH.SetActive(true);
        LoadingPanel.transform.localPosition = Vector3.zero;
        LoadingPanel.SetActive(true);
    }

    public void Hide()
    {
        CanvasH.SetActive(false);
        LoadingPanel.SetActive(false);
    }

    void showDoneLoading()
    {
        isDone = true;
        LoadingText.text = "Tap to Continue";
    }

    public void BGClick()
    {
        if (!isDone)
            return;

        SoundManager.Instance.PlayNormalClick();
        DoneLoading();
    }

    public void DoneLoading()
    {
        Hide();

        TutorialManager tutData = FindObjectOfType<TutorialManager>();
        if (tutData != null)
        {
            tutData.Init();
        }
    }
}
