using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easing of an AnimSystem animation.
/// </summary>
public enum InterpType
{
    OutQuart,
    OutBounce
}

/// <summary>
/// Once plays from → to one time; PingPang plays back and forth, repeatCount legs (-1: for ever).
/// </summary>
public enum RepeatType
{
    Once,
    PingPang
}

/// <summary>
/// Small UGUI animations run frame by frame on game time: moving a panel (UguiMove) and resizing
/// it (UguiSizeDelta). A new animation of the same kind on the same object replaces the running one.
/// </summary>
public static class AnimSystem
{
    /// <summary>
    /// Moves go from <paramref name="from"/> (null: where it is) to <paramref name="to"/>: its
    /// local position when isLocal, else its anchored position (its position without a
    /// RectTransform). parameter is kept with the animation; onCompleted runs when it ends.
    /// </summary>
    public static void UguiMove(GameObject go, Vector3? from, Vector3 to, float time = 0.5f, float delay = 0, InterpType interp = InterpType.OutQuart, bool isLocal = false, RepeatType repeat = RepeatType.Once, int repeatCount = -1, Action onCompleted = null, object[] parameter = null)
    {
        Transform transform = go.transform;
        RectTransform rect = transform as RectTransform;
        Vector3 current = isLocal ? transform.localPosition
            : rect != null ? new Vector3(rect.anchoredPosition.x, rect.anchoredPosition.y, transform.localPosition.z)
            : transform.position;

        Action<Vector3> apply = (Vector3 value) =>
        {
            if (isLocal)
            {
                transform.localPosition = value;
            }
            else if (rect != null)
            {
                rect.anchoredPosition = new Vector2(value.x, value.y);
            }
            else
            {
                transform.position = value;
            }
        };
        AnimRunner.Play(new Anim("move", go, from ?? current, to, time, delay, interp, repeat, repeatCount, onCompleted, parameter, apply));
    }

    /// <summary>
    /// Resizes go's RectTransform from <paramref name="from"/> to <paramref name="to"/>.
    /// </summary>
    public static void UguiSizeDelta(GameObject go, Vector2 from, Vector2 to, float time, float delay, InterpType interp, bool isLocal, RepeatType repeat, int repeatCount, Action onCompleted, object[] parameter)
    {
        RectTransform rect = go.transform as RectTransform;
        if (rect == null)
        {
            return;
        }
        Action<Vector3> apply = (Vector3 value) => { rect.sizeDelta = new Vector2(value.x, value.y); };
        AnimRunner.Play(new Anim("size", go, from, to, time, delay, interp, repeat, repeatCount, onCompleted, parameter, apply));
    }

    /// <summary>
    /// Eased progress for t in 0..1.
    /// </summary>
    private static float Ease(InterpType interp, float t)
    {
        switch (interp)
        {
            case InterpType.OutBounce:
                if (t < 1f / 2.75f)
                {
                    return 7.5625f * t * t;
                }
                if (t < 2f / 2.75f)
                {
                    t -= 1.5f / 2.75f;
                    return 7.5625f * t * t + 0.75f;
                }
                if (t < 2.5f / 2.75f)
                {
                    t -= 2.25f / 2.75f;
                    return 7.5625f * t * t + 0.9375f;
                }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            default:
                float u = 1f - t;
                return 1f - u * u * u * u;
        }
    }

    internal class Anim
    {
        public readonly string kind;
        public readonly GameObject target;
        public Vector3 from;
        public Vector3 to;
        public readonly float time;
        public readonly InterpType interp;
        public readonly RepeatType repeat;
        public readonly int repeatCount;
        public readonly Action onCompleted;
        public readonly object[] parameter;
        public readonly Action<Vector3> apply;
        public float elapsed;
        public int legs;

        public Anim(string kind, GameObject target, Vector3 from, Vector3 to, float time, float delay, InterpType interp, RepeatType repeat, int repeatCount, Action onCompleted, object[] parameter, Action<Vector3> apply)
        {
            this.kind = kind;
            this.target = target;
            this.from = from;
            this.to = to;
            this.time = time;
            this.interp = interp;
            this.repeat = repeat;
            this.repeatCount = repeatCount;
            this.onCompleted = onCompleted;
            this.parameter = parameter;
            this.apply = apply;
            elapsed = -delay;
        }

        /// <summary>
        /// Advances by dt; true when the animation has ended.
        /// </summary>
        public bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < 0f)
            {
                return false;
            }
            float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
            apply(from + (to - from) * Ease(interp, t));
            if (t < 1f)
            {
                return false;
            }

            legs++;
            if (repeat == RepeatType.PingPang && (repeatCount < 0 || legs < repeatCount))
            {
                Vector3 swap = from;
                from = to;
                to = swap;
                elapsed = 0f;
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Steps the running animations each frame; lives across scene loads.
    /// </summary>
    internal class AnimRunner : MonoBehaviour
    {
        private static AnimRunner runner;
        private readonly List<Anim> anims = new List<Anim>();

        public static void Play(Anim anim)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[AnimSystem]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<AnimRunner>();
            }
            runner.anims.RemoveAll(a => a.target == anim.target && a.kind == anim.kind);
            runner.anims.Add(anim);
            // The start value shows at once, as the object is drawn before the next frame.
            anim.Step(0f);
        }

        void Update()
        {
            foreach (Anim anim in anims.ToArray())
            {
                if (anim.target == null)
                {
                    anims.Remove(anim);
                    continue;
                }
                if (anim.Step(Time.deltaTime))
                {
                    anims.Remove(anim);
                    if (anim.onCompleted != null)
                    {
                        anim.onCompleted();
                    }
                }
            }
        }
    }
}
