// Stand-in for the Unity engine (not the engine): coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        // Is the coroutine ready to go on in the given phase?
        internal bool Ready(World.Phase phase)
        {
            switch (waitingOn)
            {
                case null: return phase == World.Phase.Update;
                case WaitForSeconds _: return phase == World.Phase.Update && Time.time >= resumeAt;
                case WaitForSecondsRealtime _: return phase == World.Phase.Update && Time.realtimeSinceStartup >= resumeAt;
                case WaitForEndOfFrame _: return phase == World.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == World.Phase.Fixed;
                case CustomYieldInstruction c: return phase == World.Phase.Update && !c.keepWaiting;
                case Coroutine co: return phase == World.Phase.Update && co.done;
                case AsyncOperation op: return phase == World.Phase.Update && op.isDone;
                default: return phase == World.Phase.Update;
            }
        }

        internal void MoveNext()
        {
            while (!done)
            {
                IEnumerator current = stack.Peek();
                bool more;
                try { more = current.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = current.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingOn = y;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                else if (y is WaitForSecondsRealtime r) resumeAt = Time.realtimeSinceStartup + r.waitTime;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// This is always false here, so the wait only works inside a coroutine, where it is timed
        /// through resumeAt. Unity's version keeps waiting until the real time has passed wherever
        /// it is polled.
        /// </summary>
        public override bool keepWaiting => false;
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has run is never called here, whereas Unity calls a
        /// handler added to an already finished operation straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }
}
