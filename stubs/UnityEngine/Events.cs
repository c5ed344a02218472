// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent, UnityEvent<T0> with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        // Serialized like Unity's wired calls, so an instantiated copy keeps its own list of the prefab's listeners.
        [SerializeField] List<UnityAction> m_Listeners = new List<UnityAction>();
        List<UnityAction> Listeners => m_Listeners ??= new List<UnityAction>();
        public void AddListener(UnityAction call) => Listeners.Add(call);
        public void Invoke()
        {
            foreach (var l in Listeners.ToArray()) l();
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        // Serialized like Unity's wired calls, so an instantiated copy keeps its own list of the prefab's listeners.
        [SerializeField] List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        List<UnityAction<T0>> Listeners => m_Listeners ??= new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => Listeners.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (var l in Listeners.ToArray()) l(arg0);
        }
    }
}
