// Stand-in for the DOTween asset (DG.Tweening): float tweens that advance with the engine's frames in scaled time.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public enum Ease { InQuint }

    public class Tweener
    {
        internal float from, to, duration, elapsed;
        internal DOSetter<float> setter;
        internal Ease ease;
        internal TweenCallback onComplete;

        public Tweener SetEase(Ease e) { ease = e; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public void Kill() { DOTween.running.Remove(this); }

        /// <summary>Returns true when the tween has finished.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            // Any ease other than InQuint is linear here, while in DOTween a tween that sets no
            // ease uses the default OutQuad.
            float k = ease == Ease.InQuint ? t * t * t * t * t : t;
            setter(from + (to - from) * k);
            if (t < 1) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> running = new List<Tweener>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            if (!Runner.instance)
            {
                GameObject go = new GameObject("[DOTween]");
                Runner.instance = go.AddComponent<Runner>();
                Object.DontDestroyOnLoad(go);
            }
            Tweener t = new Tweener { from = getter(), to = endValue, duration = duration, setter = setter };
            running.Add(t);
            return t;
        }

        public class Runner : MonoBehaviour
        {
            internal static Runner instance;

            void Update()
            {
                foreach (Tweener t in running.ToList())
                    if (t.Advance(Time.deltaTime)) running.Remove(t);
            }

            void OnDestroy() { running.Clear(); }
        }
    }
}
