// Stand-in for the game engine (UnityEngine): Behaviour and MonoBehaviour (enabled, coroutines, Invoke, print).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour b) EngineHost.EnabledChanged(b);
            }
        }
        public bool isActiveAndEnabled => enabledFlag && go != null && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnabled, started, dead;
        internal Action update, fixedUpdate, lateUpdate;
        internal EngineHost.Messages messages;

        public Coroutine StartCoroutine(IEnumerator routine) => Scheduler.Start(this, routine);
        public void StopCoroutine(Coroutine routine) => Scheduler.Stop(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Scheduler.Stop(this, null, routine);
        public void StopAllCoroutines() => Scheduler.Stop(this, null, null);

        public void Invoke(string methodName, float time) => Scheduler.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Scheduler.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Scheduler.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Scheduler.CancelInvoke(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }
}
