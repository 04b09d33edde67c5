// Stand-in for Unity's Component, Transform, Behaviour, MonoBehaviour and coroutine yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject => attachedTo;
        public Transform transform => attachedTo?.transform;
        public override string name { get => attachedTo?.name; set { if (attachedTo is not null) attachedTo.name = value; } }

        internal virtual void Attached() { }

        public T GetComponent<T>() => attachedTo.GetComponent<T>();
        public Component GetComponent(Type type) => attachedTo.GetComponent(type);
        public Component GetComponent(string type) => attachedTo.GetComponent(type);
        public T GetComponentInChildren<T>() => attachedTo.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => attachedTo.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => attachedTo.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => attachedTo.BroadcastMessage(methodName, parameter, options);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary>
        /// Assigning parent goes through SetParent with worldPositionStays false, so local values
        /// are kept and the world position moves; Unity's parent setter keeps the world position
        /// instead.
        /// </summary>
        public Transform parent { get => parentField; set => SetParent(value, false); }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentField)) return;
            for (var t = p; t is not null; t = t.parentField)
                if (ReferenceEquals(t, this)) { Debug.LogError("Cannot make " + name + " a child of itself"); return; }
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            // Only position and rotation are carried over when worldPositionStays is true;
            // localScale is left as it was, whereas Unity also adjusts scale to keep the world
            // size.
            if (worldPositionStays) { position = world; rotation = worldRotation; }
            gameObject.Refresh();
        }

        public Vector3 position
        {
            // World position is the parent's position plus localPosition, with no parent rotation
            // or scale applied, while Unity transforms localPosition by both; for example, under a
            // parent at (1, 0, 0) turned 90 degrees, a localPosition of (0, 0, 1) gives (1, 0, 1)
            // here.
            get => parentField is null ? localPosition : parentField.position + localPosition;
            set => localPosition = parentField is null ? value : value - parentField.position;
        }

        public Quaternion rotation
        {
            get => parentField is null ? localRotation : parentField.rotation * localRotation;
            set => localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public Transform root => parentField is null ? this : parentField.root;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new InvalidOperationException("Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
                if ((t = t.children.FirstOrDefault(c => c.name == part)) is null) return null;
            return t;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (this is MonoBehaviour b && b.awakeCalled && attachedTo is not null && attachedTo.live && !wasDestroyed) Engine.Call(b, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledField && attachedTo is not null && attachedTo.live;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakeCalled, startCalled;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value, out var args);
            if (m != null && Engine.Invoke(this, m, args, false) is IEnumerator e) return Engine.StartCoroutine(this, e, methodName);
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
            return null;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time, Engine.frame));
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int readyFrame;
        internal Func<bool> until;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}
