// Stand-in for the game engine (UnityEngine): Behaviour and MonoBehaviour (coroutines, Invoke, print).
using System;
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Empty here, so the enabled property of Unity's Behaviour is missing.
    /// </summary>
    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, dead;
        internal Action update, fixedUpdate;
        internal EngineHost.Messages messages;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
