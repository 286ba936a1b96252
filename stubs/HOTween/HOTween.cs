// Stand-in for the HOTween tween library (Holoville.HOTween), written from the game's call sites:
// tweens that animate fields/properties by reflection each frame (driven by Host.Tick), and sequences.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
    public static class TweenDelegate
    {
        public delegate void TweenCallbackWParms(TweenEvent e);
    }

    public abstract class TweenBase
    {
        internal bool killed, paused, complete;
        internal Sequence owner;
        public bool isComplete { get { return complete; } }
        public void Play() { paused = false; if (owner == null && !killed && !complete) Holoville.HOTween.HOTween.Register(this); }
        public void Pause() { paused = true; }
        public virtual void Kill() { killed = true; }
        internal virtual bool TargetGone { get { return false; } }
        // Advances by dt; returns the time left over once the tween has completed.
        internal abstract float Advance(float dt);
        internal virtual void Completed() { }
    }
}

namespace Holoville.HOTween
{
    public enum EaseType
    {
        Linear,
        EaseInSine, EaseOutSine, EaseInOutSine,
        EaseInQuad, EaseOutQuad, EaseInOutQuad,
        EaseInCirc, EaseOutCirc, EaseInOutCirc,
        EaseInBounce, EaseOutBounce, EaseInOutBounce,
    }

    public class TweenEvent
    {
        public readonly object[] parms;
        internal TweenEvent(object[] parms) { this.parms = parms; }
    }

    public class TweenParms
    {
        internal readonly List<(string name, object value, bool relative)> props = new List<(string, object, bool)>();
        internal EaseType ease = EaseType.Linear;
        internal float delay;
        public TweenParms Prop(string propName, object endValue, bool isRelative = false) { props.Add((propName, endValue, isRelative)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }
    }

    public class SequenceParms
    {
        internal TweenDelegate.TweenCallbackWParms onComplete;
        internal object[] onCompleteParms;
        public SequenceParms OnComplete(TweenDelegate.TweenCallbackWParms callback, params object[] parms)
        { onComplete = callback; onCompleteParms = parms; return this; }
    }

    public static class HOTween
    {
        static readonly List<TweenBase> running = new List<TweenBase>();

        static HOTween() { Host.Tick += Update; }

        public static Tweener To(object target, float duration, string propName, object endValue)
        { return To(target, duration, new TweenParms().Prop(propName, endValue)); }

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            var t = new Tweener(target, duration, parms ?? new TweenParms());
            t.Play();
            return t;
        }

        internal static void Register(TweenBase t) { if (!running.Contains(t)) running.Add(t); }
        internal static void Unregister(TweenBase t) { running.Remove(t); }

        static void Update()
        {
            float dt = Time.deltaTime;
            foreach (var t in running.ToArray())
            {
                if (t.killed || t.complete || t.owner != null) { running.Remove(t); continue; }
                if (t.paused) continue;
                if (t.TargetGone) { t.killed = true; running.Remove(t); continue; }
                try
                {
                    t.Advance(dt);
                    if (t.killed || t.complete) running.Remove(t);
                    if (t.complete && !t.killed) t.Completed();
                }
                catch (Exception e) { Debug.LogError("HOTween: " + e); running.Remove(t); }
            }
        }

        internal static float Ease(EaseType type, float t)
        {
            if (type == EaseType.Linear) return t;
            int family = ((int)type - 1) / 3, mode = ((int)type - 1) % 3;
            Func<float, float> easeIn = family switch
            {
                0 => x => 1f - MathF.Cos(x * MathF.PI / 2f),
                1 => x => x * x,
                2 => x => 1f - MathF.Sqrt(MathF.Max(0f, 1f - x * x)),
                _ => x => 1f - BounceOut(1f - x),
            };
            if (mode == 0) return easeIn(t);
            if (mode == 1) return 1f - easeIn(1f - t);
            return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
        }

        static float BounceOut(float x)
        {
            const float k = 7.5625f;
            if (x < 1f / 2.75f) return k * x * x;
            if (x < 2f / 2.75f) { x -= 1.5f / 2.75f; return k * x * x + 0.75f; }
            if (x < 2.5f / 2.75f) { x -= 2.25f / 2.75f; return k * x * x + 0.9375f; }
            x -= 2.625f / 2.75f; return k * x * x + 0.984375f;
        }
    }

    public class Tweener : TweenBase
    {
        readonly object target;
        readonly float duration, delay;
        readonly EaseType ease;
        readonly List<PropTween> props = new List<PropTween>();
        float elapsed;
        bool started;

        internal Tweener(object target, float duration, TweenParms p)
        {
            this.target = target; this.duration = duration; delay = p.delay; ease = p.ease;
            foreach (var (name, value, relative) in p.props) props.Add(new PropTween(name, value, relative));
        }

        internal override bool TargetGone
        { get { return target == null || (target is UnityEngine.Object o && o == null); } }

        internal override float Advance(float dt)
        {
            elapsed += dt;
            float t = elapsed - delay;
            if (t < 0f && t > -1e-4f) t = 0f; // float drift of summed frame times
            if (t < 0f) return 0f;
            if (t < duration && t > duration - 1e-4f) t = duration;
            if (!started) { started = true; foreach (var p in props) p.Begin(target); }
            float e = HOTween.Ease(ease, duration <= 0f ? 1f : Math.Min(t / duration, 1f));
            foreach (var p in props) p.Apply(target, e);
            if (t < duration) return 0f;
            complete = true;
            return t - duration;
        }
    }

    // One animated member: values are handled as float arrays (float, Vector2/3, Color, euler angles);
    // a Quaternion member given a Quaternion end value is slerped instead.
    class PropTween
    {
        readonly string name; readonly object endValue; readonly bool relative;
        Type type; Func<object> get; Action<object> set;
        float[] from, to; Quaternion qFrom, qTo; bool slerp;

        public PropTween(string name, object endValue, bool relative) { this.name = name; this.endValue = endValue; this.relative = relative; }

        public void Begin(object target)
        {
            const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var pi = target.GetType().GetProperty(name, F);
            var fi = pi == null ? target.GetType().GetField(name, F) : null;
            if (pi != null && pi.CanRead && pi.CanWrite) { type = pi.PropertyType; get = () => pi.GetValue(target); set = v => pi.SetValue(target, v); }
            else if (fi != null) { type = fi.FieldType; get = () => fi.GetValue(target); set = v => fi.SetValue(target, v); }
            else { Debug.LogWarning("HOTween: no writable property or field '" + name + "' on " + target.GetType().Name); return; }

            object cur = get();
            if (cur is Quaternion q && endValue is Quaternion qe)
            { slerp = true; qFrom = q; qTo = relative ? q * qe : qe; return; }
            from = cur is Quaternion cq ? ToArray(cq.eulerAngles) : ToArray(cur);
            float[] end = ToArray(endValue is Quaternion eq ? (object)eq.eulerAngles : endValue);
            if (from == null || end == null)
            { Debug.LogWarning("HOTween: cannot tween '" + name + "' (" + type.Name + ") to " + endValue); get = null; return; }
            to = new float[from.Length];
            for (int i = 0; i < to.Length; i++)
                to[i] = i < end.Length ? (relative ? from[i] + end[i] : end[i]) : from[i];
        }

        public void Apply(object target, float e)
        {
            if (get == null) return;
            if (slerp) { set(Quaternion.Slerp(qFrom, qTo, e)); return; }
            var v = new float[from.Length];
            for (int i = 0; i < v.Length; i++) v[i] = from[i] + (to[i] - from[i]) * e;
            set(FromArray(type, v));
        }

        static float[] ToArray(object v)
        {
            switch (v)
            {
                case Vector3 a: return new[] { a.x, a.y, a.z };
                case Vector2 a: return new[] { a.x, a.y };
                case Color a: return new[] { a.r, a.g, a.b, a.a };
                case IConvertible c when !(v is string): return new[] { Convert.ToSingle(c) };
                default: return null;
            }
        }

        static object FromArray(Type t, float[] v)
        {
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v[3]);
            if (t == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
            if (t == typeof(int)) return (int)Math.Round(v[0]);
            return Convert.ChangeType(v[0], t);
        }
    }

    public class Sequence : TweenBase
    {
        readonly List<TweenBase> items = new List<TweenBase>();
        readonly SequenceParms parms;
        int index;

        public Sequence() : this(null) { }
        public Sequence(SequenceParms parms) { this.parms = parms; paused = true; }

        public void Append(TweenBase tween)
        {
            if (tween == null || tween == this) return;
            HOTween.Unregister(tween);
            tween.owner = this;
            items.Add(tween);
        }

        public override void Kill()
        {
            base.Kill();
            foreach (var t in items) t.Kill();
        }

        internal override float Advance(float dt)
        {
            while (index < items.Count)
            {
                var t = items[index];
                if (t.killed || t.complete) { index++; continue; }
                if (t.TargetGone) { Kill(); return 0f; }
                dt = t.Advance(dt);
                if (!t.complete) return 0f;
                index++;
            }
            complete = true;
            return dt;
        }

        internal override void Completed()
        {
            if (parms != null && parms.onComplete != null)
                parms.onComplete(new TweenEvent(parms.onCompleteParms));
        }
    }
}
