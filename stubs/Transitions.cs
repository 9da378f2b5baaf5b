// Stand-in for the screen-transition asset (TransitionalObject, TransitionGroup, LaireonGames.TextStepper): transitions show and hide at once, the stepper counts its text.
using UnityEngine;
using UnityEngine.UI;

public class TransitionalObject : MonoBehaviour
{
    public void TriggerTransition() { gameObject.SetActive(true); }
    public void TriggerFadeOut() { gameObject.SetActive(false); }
    public void Stop() { }
}

public class TransitionGroup : MonoBehaviour
{
    public void TriggerGroupTransition(bool fromStart = true) { gameObject.SetActive(true); }
    public void TriggerGroupFadeOut() { gameObject.SetActive(false); }
}

namespace LaireonGames
{
    /// <summary>Counts the Text on its object from the shown number to the target over the duration.</summary>
    public class TextStepper : MonoBehaviour
    {
        public float FinalValue;
        private float from, elapsed, duration;
        private bool playing;

        public void PlayStepper(float time) { PlayStepper(Shown(), FinalValue, time); }

        public void PlayStepper(float start, float end, float time)
        {
            from = start;
            FinalValue = end;
            duration = time;
            elapsed = 0;
            playing = true;
            Show(start);
        }

        float Shown()
        {
            float v;
            return float.TryParse(GetComponent<Text>().text, out v) ? v : 0;
        }

        void Show(float v) { GetComponent<Text>().text = ((int)v).ToString(); }

        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime;
            playing = elapsed < duration;
            Show(playing ? Mathf.Lerp(from, FinalValue, elapsed / duration) : FinalValue);
        }
    }
}
