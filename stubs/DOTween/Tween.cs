// Stand-in for the DOTween plug-in (DG.Tweening): Tween, its settings and the component that plays tweens on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub defines only four of DOTween's eases, with DOTween's numeric values.
    /// </summary>
    public enum Ease { Linear = 1, OutQuad = 6, OutQuart = 12, OutBack = 27 }

    public enum LoopType { Restart, Yoyo, Incremental }

    /// <summary>
    /// DOTween's WorldAxisAdd mode is absent here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd = 3 }

    public class Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly float duration;
        Vector3 from, to;
        internal bool relative, shortest, punch;
        internal int vibrato;
        internal float elasticity;
        float delay, pos;
        int loops = 1, done;
        LoopType loopType;
        Ease ease = Ease.OutQuad;
        TweenCallback onStart, onComplete;
        bool started, killed;
        internal bool unscaled;

        internal Tween(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.to = to;
            this.duration = duration;
            DOTweenComponent.Add(this);
        }

        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }

        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }

        public Tween OnStart(TweenCallback action) { onStart = action; return this; }

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        public bool IsPlaying() { return !killed; }

        public void Kill() { killed = true; }

        // One frame of dt seconds; false once the tween is over (completed, killed or its target destroyed).
        internal bool Step(float dt)
        {
            if (killed || target == null) { killed = true; return false; }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
            }
            if (!started)
            {
                started = true;
                Call(onStart);
                if (killed || target == null) { killed = true; return false; }
                from = get();
                if (relative) to = from + to;
                else if (shortest) to = from + new Vector3(Turn(to.x - from.x), Turn(to.y - from.y), Turn(to.z - from.z));
            }
            pos += dt;
            while (pos >= duration)
            {
                done++;
                if (loops >= 0 && done >= Math.Max(loops, 1))
                {
                    Apply(1f, done - 1);
                    killed = true;
                    Call(onComplete);
                    return false;
                }
                pos = duration > 0 ? pos - duration : 0;
                if (loopType == LoopType.Incremental) { Vector3 d = to - from; from = to; to = to + d; }
                if (duration <= 0) break;
            }
            Apply(duration > 0 ? pos / duration : 1f, done);
            return true;
        }

        void Apply(float t, int loop)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            if (punch)
            {
                float k = t >= 1f ? 0f : (float)Math.Sin(t * Math.PI * vibrato) * (1f - t);
                set(from + to * (k < 0 ? k * elasticity : k));
                return;
            }
            float e = Eval(t);
            set(e == 1f ? to : e == 0f ? from : from + (to - from) * e);
        }

        float Eval(float t)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutQuart: return 1f - u * u * u * u;
                case Ease.OutBack: return 1f + u * u * (1.70158f - 2.70158f * u);
                default: return 1f - u * u;
            }
        }

        static float Turn(float d) { return ((d % 360f) + 540f) % 360f - 180f; }

        static void Call(TweenCallback c)
        {
            try { if (c != null) c(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(t);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(t);
            }
        }
    }
}
