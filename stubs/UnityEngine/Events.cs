// Stand-in for the Unity engine: UnityEvent and UnityAction, the callbacks of UI buttons and scenes.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        /// <summary>
        /// Instantiate's copy: listeners on objects inside the copied hierarchy call the copies.
        /// </summary>
        internal abstract UnityEventBase Copy(System.Func<object, object> remap);
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }

        internal override UnityEventBase Copy(System.Func<object, object> remap)
        {
            UnityEvent copy = (UnityEvent)System.Activator.CreateInstance(GetType());
            foreach (UnityAction call in listeners)
            {
                object target = remap(call.Target);
                copy.listeners.Add(target == call.Target ? call : (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
            }
            return copy;
        }
    }
}
