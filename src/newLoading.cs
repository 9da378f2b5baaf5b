using DG.Tweening;
using EVROVIA.TD;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class newLoading : MonoBehaviour
{
    public GameObject LoadingPanel;
    public Image LoadingBar;
    public TextMeshProUGUI TipText;

    public static newLoading instance;

    protected void Awake()
    {
        instance = this;
    }

    Tweener routine;

    void Start()
    {
        SoundManager.Instance.StartSound();

        Hide();
    }

    public void LoadNewScene(string newScene)
    {
        LoadingPanel.transform.localPosition = Vector3.zero;
        LoadingPanel.SetActive(true);
        showTip();

        if (routine != null)
        {
            routine.Kill();
            routine = null;
        }

        LoadingBar.fillAmount = 0;

        // Tweens the bar from 0 to 1 over 2 seconds with InQuint, so it barely moves at first and
        // fills mostly near the end. The scene loads only when the tween completes; a new call
        // kills the earlier tween.
        routine = DOTween.To(() => LoadingBar.fillAmount, x => LoadingBar.fillAmount = x, 1, 2).SetEase(Ease.InQuint).OnComplete(() =>
        {
            Debug.Log("Done");
            SceneManager.LoadScene(newScene);
        });
    }

    void showTip()
    {
        // With no DataController, the previous tip text stays.
        if (DataController.Instance() != null)
            TipText.text = DataController.Instance().GetTip();
    }

    public void Hide()
    {
        LoadingPanel.SetActive(false);
    }
}
