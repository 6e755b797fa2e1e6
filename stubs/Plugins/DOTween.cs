// Stand-in for the DOTween tweening package (DG.Tweening): the tweens the game starts, run over the frames; not the package.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, OutQuad, OutCirc }
    public enum RotateMode { WorldAxisAdd, LocalAxisAdd }
    public delegate void TweenCallback();

    public class Tweener
    {
        internal Component target;
        internal float duration;
        double time;
        internal Action<float> step;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        TweenCallback onComplete;

        public Tweener SetEase(Ease e) { ease = e; return this; }
        // With isIndependentUpdate the tween runs on unscaled time.
        public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        // One frame; true when the tween is over (finished, or dropped because its target is gone).
        internal bool Advance()
        {
            if (target == null || target.gameObject == null) return true;
            time += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            // A tenth of a millisecond of slack, so 60 frames of 1/60 s make one second.
            float k = duration > 0 ? (float)Math.Min((time + 1e-4) / duration, 1) : 1f;
            step(k >= 1f ? 1f : ease == Ease.Linear ? k : ease == Ease.OutCirc ? (float)Math.Sqrt(1 - (k - 1) * (k - 1)) : k * (2 - k));
            if (k < 1f) return false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    // The hidden object whose Update drives every tween.
    class TweenDriver : MonoBehaviour
    {
        static TweenDriver driver;
        static readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Component target, float duration, Action<float> step)
        {
            if (driver == null)
            {
                tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<TweenDriver>();
            }
            Tweener t = new Tweener { target = target, duration = duration, step = step };
            tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tweener t in tweens.ToArray())
                if (t.Advance()) tweens.Remove(t);
        }
    }

    public static class ShortcutExtensions
    {
        // k is 1 exactly at the end, which gives the end value exactly.
        static float L(float a, float b, float k) => k >= 1 ? b : a + (b - a) * k;
        static Vector3 L(Vector3 a, Vector3 b, float k) => k >= 1 ? b : a + (b - a) * k;

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            Vector3 a = t.localScale;
            return TweenDriver.Add(t, duration, k => t.localScale = new Vector3(a.x, L(a.y, endValue, k), a.z));
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            Vector3 a = t.localPosition;
            return TweenDriver.Add(t, duration, k => t.localPosition = new Vector3(a.x, L(a.y, endValue, k), a.z));
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 a = t.position;
            return TweenDriver.Add(t, duration, k => t.position = L(a, endValue, k));
        }

        // WorldAxisAdd / LocalAxisAdd: adds that rotation in world / local space.
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion a = t.rotation;
            if (mode == RotateMode.WorldAxisAdd) return TweenDriver.Add(t, duration, k => t.rotation = Quaternion.Euler(endValue * k) * a);
            return TweenDriver.Add(t, duration, k => t.rotation = a * Quaternion.Euler(endValue * k));
        }

        // Shakes around where the camera was and ends back there.
        public static Tweener DOShakePosition(this Camera cam, float duration, float strength = 3, int vibrato = 10)
        {
            Transform t = cam.transform;
            Vector3 a = t.localPosition;
            return TweenDriver.Add(cam, duration, k => t.localPosition = k >= 1 ? a :
                a + new Vector3((float)Math.Sin(k * vibrato * 6.28), (float)Math.Cos(k * vibrato * 5.1), 0) * strength * (1 - k));
        }

        public static Tweener DOFillAmount(this Image img, float endValue, float duration)
        {
            float a = img.fillAmount;
            return TweenDriver.Add(img, duration, k => img.fillAmount = L(a, endValue, k));
        }
    }
}
