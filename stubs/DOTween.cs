// Stand-in for DOTween: float and local-move tweens, sequences and four eases (OutQuad the
// default). Tweens advance by Time.deltaTime on each engine frame through a behaviour of their own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InCirc,
        OutQuad,
    }

    public delegate void TweenCallback();
    public delegate void DOSetter<T>(T pNewValue);

    public class Tween
    {
        internal Transform target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        float elapsed;
        bool playing = true;

        public bool IsPlaying()
        {
            return playing;
        }

        public void Pause()
        {
            playing = false;
        }

        public void Kill()
        {
            playing = false;
            DOTweenComponent.tweens.Remove(this);
        }

        internal virtual void Goto(float time)
        {
        }

        internal float Eased(float time)
        {
            float t = duration > 0 ? Mathf.Clamp(time / duration, 0, 1) : 1;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InCirc: return 1 - (float)Math.Sqrt(1 - t * t);
                case Ease.OutQuad: return t * (2 - t);
                default: return t;
            }
        }

        /// <summary>Returns true when the tween has completed.</summary>
        internal bool Step(float deltaTime)
        {
            if (!playing) return false;
            elapsed += deltaTime;
            Goto(elapsed);
            if (elapsed < duration) return false;
            playing = false;
            if (onComplete != null) onComplete();
            return true;
        }
    }

    public class Tweener : Tween
    {
        internal DOSetter<float> setter;
        internal float from, to;

        internal override void Goto(float time)
        {
            setter(from + (to - from) * Eased(time));
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> tweens = new List<(float at, Tween tween)>();
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float at, TweenCallback callback)>();

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTweenComponent.tweens.Remove(t);
            tweens.Add((atPosition, t));
            target = target ?? t.target;
            duration = Math.Max(duration, atPosition + t.duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            callbacks.Add((atPosition, callback));
            duration = Math.Max(duration, atPosition);
            return this;
        }

        /// <summary>
        /// This ignores the sequence's own ease, and nested tweens are only moved here, so their
        /// OnComplete never runs. DOTween, by contrast, eases the whole sequence and fires the
        /// callbacks of nested tweens.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach (var item in tweens)
            {
                if (time >= item.at) item.tween.Goto(time - item.at);
            }
            foreach (var item in callbacks.FindAll(c => time >= c.at))
            {
                callbacks.Remove(item);
                item.callback();
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return DOTweenComponent.Add(new Tweener { setter = setter, from = startValue, to = endValue, duration = duration });
        }

        public static Sequence Sequence()
        {
            return DOTweenComponent.Add(new Sequence());
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localPosition;
            var tweener = DOTween.To(value => target.localPosition = Vector3.Lerp(start, endValue, value), 0, 1, duration);
            tweener.target = target;
            return tweener;
        }

        public static int DOPause(this Transform target)
        {
            var paused = DOTweenComponent.tweens.FindAll(t => t.target == target && t.IsPlaying());
            paused.ForEach(t => t.Pause());
            return paused.Count;
        }

        public static int DOKill(this Transform target)
        {
            var killed = DOTweenComponent.tweens.FindAll(t => t.target == target);
            killed.ForEach(t => t.Kill());
            return killed.Count;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent instance;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!instance)
            {
                instance = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
                DontDestroyOnLoad(instance.gameObject);
            }
            tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
            {
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
            }
        }
    }
}
