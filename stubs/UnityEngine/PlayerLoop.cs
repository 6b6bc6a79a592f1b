// Stand-in for Unity's player loop and coroutines: the per-frame Start/FixedUpdate/Update/LateUpdate passes, DOTween's update, coroutines with their yield instructions, deferred destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static float fixedAccumulator;

        public static int Frame { get; private set; }
        internal static bool InStep { get; private set; }
        internal static int FixedSteps { get; private set; }

        public static void Step(float deltaTime)
        {
            InStep = true;
            Frame++;
            Time.Advance(deltaTime);
            Component[] snapshot = ObjectLifecycle.looping.ToArray();
            foreach (Component c in snapshot)
            {
                if (c.running && !c.started && !ObjectLifecycle.pendingDestroys.Any(p => p.at <= Time.time && (p.obj == (Object)c || p.obj == (Object)c.gameObject)))
                {
                    c.started = true;
                    ObjectLifecycle.Send(c, ObjectLifecycle.Messages(c.GetType()).Start);
                }
            }

            float frameDelta = Time.deltaTime;
            fixedAccumulator += frameDelta;
            // No maximum delta time caps the fixed steps here, unlike Unity's
            // Time.maximumDeltaTime, so one long frame runs every fixed step it has accrued.
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Pass(snapshot, m => m.FixedUpdate);
                FixedSteps++;
                CoroutineScheduler.Run(CoroutineScheduler.Phase.Fixed);
            }
            Time.deltaTime = frameDelta;

            Pass(snapshot, m => m.Update);
            CoroutineScheduler.Run(CoroutineScheduler.Phase.Update);
            Pass(snapshot, m => m.LateUpdate);
            try
            {
                DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            CoroutineScheduler.Run(CoroutineScheduler.Phase.EndOfFrame);
            ObjectLifecycle.ProcessPendingDestroys();
            SceneManagement.SceneManager.EndOfFrame();
            Input.EndFrame();
            InStep = false;
        }

        private static void Pass(Component[] snapshot, Func<ObjectLifecycle.MessageSet, System.Reflection.MethodInfo> message)
        {
            foreach (Component c in snapshot)
            {
                if (!c.running || !c.started) continue;
                ObjectLifecycle.Send(c, message(ObjectLifecycle.Messages(c.GetType())));
            }
        }
    }

    public class YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f) waitUntil = Time.unscaledTime + waitTime;
                if (Time.unscaledTime < waitUntil) return true;
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal CoroutineScheduler.Phase phase;
        internal int resumeFrame, resumeFixed;
        internal float resumeTime;
        internal Coroutine awaited;
        internal AsyncOperation operation;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            done = true;
        }
    }

    internal static class CoroutineScheduler
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        private static readonly List<Coroutine> all = new List<Coroutine>();
        private static Phase? running;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            all.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in all)
            {
                if (ReferenceEquals(co.owner, owner)) co.Stop();
            }
        }

        internal static void Run(Phase phase)
        {
            running = phase;
            foreach (Coroutine co in all.ToArray())
            {
                if (!co.done && co.phase == phase && Ready(co)) Advance(co);
            }
            all.RemoveAll(co => co.done);
            running = null;
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.phase)
            {
                case Phase.Fixed:
                    return PlayerLoop.FixedSteps >= co.resumeFixed;
                case Phase.EndOfFrame:
                    return PlayerLoop.Frame >= co.resumeFrame;
                default:
                    if (PlayerLoop.Frame < co.resumeFrame) return false;
                    if (co.awaited != null) return co.awaited.done;
                    if (co.operation != null) return co.operation.isDone;
                    return Time.time >= co.resumeTime;
            }
        }

        private static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.Stop();
                    return;
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.Stop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                Wait(co, yielded);
                return;
            }
        }

        private static void Wait(Coroutine co, object yielded)
        {
            co.phase = Phase.Update;
            co.resumeFrame = PlayerLoop.Frame + 1;
            co.resumeTime = 0f;
            co.awaited = yielded as Coroutine;
            co.operation = yielded as AsyncOperation;
            if (yielded is WaitForSeconds wait)
            {
                co.resumeTime = Time.time + wait.seconds;
            }
            else if (yielded is WaitForEndOfFrame)
            {
                co.phase = Phase.EndOfFrame;
                co.resumeFrame = PlayerLoop.InStep && running != Phase.EndOfFrame ? PlayerLoop.Frame : PlayerLoop.Frame + 1;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                co.phase = Phase.Fixed;
                co.resumeFixed = PlayerLoop.FixedSteps + 1;
            }
            else if (co.awaited != null || co.operation != null)
            {
                co.resumeFrame = PlayerLoop.Frame;
            }
        }
    }
}
