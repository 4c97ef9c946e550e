// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, the base of every script,
// with Unity's coroutines (StartCoroutine and the yield instructions).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }

        /// <summary>
        /// A tag that is not defined just gives false here; Unity logs an error for it.
        /// </summary>
        public bool CompareTag(string tag) { return owner.tag == tag; }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                Engine.EnabledChanged(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy || gameObject.isPrefab)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this && c.routine == routine) c.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines)
            {
                if (c.owner == this) c.Stop();
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    /// <summary>
    /// A running coroutine. It runs to its first yield when started, then resumes in the frame phase
    /// its yielded value asks for: after Update (null, a number, WaitForSeconds in scaled time, a
    /// wait instruction, another coroutine) or at the end of the frame (WaitForEndOfFrame).
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        object waitingOn;
        int yieldFrame;
        float resumeTime;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool AtEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

        internal void Stop() { done = true; }

        internal bool Ready()
        {
            if (done) return false;
            switch (waitingOn)
            {
                case null: return Time.frameCount > yieldFrame;
                case WaitForSeconds _: return Time.frameCount > yieldFrame && Time.time >= resumeTime;
                case WaitForEndOfFrame _: return true;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return Time.frameCount > yieldFrame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                object yielded;
                try
                {
                    if (!routine.MoveNext()) { done = true; return; }
                    yielded = routine.Current;
                }
                catch (Exception e)
                {
                    done = true;
                    Debug.LogException(e);
                    return;
                }
                if (yielded is IEnumerator nested && !(yielded is CustomYieldInstruction)) yielded = owner.StartCoroutine(nested);
                waitingOn = yielded;
                yieldFrame = Time.frameCount;
                if (yielded is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                // Instructions that are already satisfied go on at once, as Unity does for them.
                bool satisfied = yielded is CustomYieldInstruction c && !c.keepWaiting
                    || yielded is Coroutine other && other.done
                    || yielded is AsyncOperation a && a.isDone;
                if (!satisfied) return;
            }
        }
    }
}
