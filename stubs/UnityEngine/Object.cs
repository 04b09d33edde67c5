// Stand-in for Unity's UnityEngine.Object and GameObject: null-on-destroy equality, Instantiate with reference remapping, Destroy, hierarchy activation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool wasDestroyed;
        string objectName = "";

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object o) => !(o is null) && !o.wasDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.wasDestroyed, bNull = b is null || b.wasDestroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && wasDestroyed;

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal Object RawClone() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.wasDestroyed) return;
            Engine.destroys.Add((obj, Engine.time + t));
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Any child object or component marks its root as kept in this stub, unlike Unity,
            // which only honours DontDestroyOnLoad for root GameObjects and warns otherwise.
            if (go is not null) go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.wasDestroyed || !go.live) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !c.wasDestroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeField = true, live, keep, asset;
        readonly Transform transformField;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool activate)
        {
            this.name = name;
            transformField = new Transform { attachedTo = this };
            components.Add(transformField);
            Engine.objects.Add(this);
            live = activate;
        }

        public Transform transform => transformField;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag and any int as a layer in this stub, unlike Unity, which
        /// throws for a tag not defined in the Tag Manager and rejects layers outside 0 to 31.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeField;
        public bool activeInHierarchy => activeField && !asset && !wasDestroyed && (transformField.parentField is null || transformField.parentField.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeField == value) return;
            activeField = value;
            Refresh();
        }

        internal void Refresh()
        {
            var parent = transformField.parentField;
            bool should = activeField && !asset && !wasDestroyed && (parent is null || parent.gameObject.live);
            if (should == live) return;
            live = should;
            foreach (var c in components.ToArray())
            {
                if (c is not MonoBehaviour b || b.wasDestroyed) continue;
                if (should)
                {
                    if (!live) break;
                    if (!b.awakeCalled) { b.awakeCalled = true; Engine.Call(b, "Awake"); }
                    if (b.enabledField && live && !b.wasDestroyed) Engine.Call(b, "OnEnable");
                }
                else
                {
                    if (b.awakeCalled && b.enabledField) Engine.Call(b, "OnDisable");
                    b.StopAllCoroutines();
                }
            }
            foreach (var child in transformField.children.ToArray()) child.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// RequireComponent attributes are not processed here, so no required components are added,
        /// unlike Unity, which adds them first.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.attachedTo = this;
            components.Add(c);
            c.Attached();
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                if (live)
                {
                    b.awakeCalled = true;
                    Engine.Call(b, "Awake");
                    if (b.enabledField && live && !b.wasDestroyed) Engine.Call(b, "OnEnable");
                }
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t && !c.wasDestroyed) return t;
            return default;
        }

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.wasDestroyed);

        public Component GetComponent(string type)
        {
            foreach (var c in components)
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type && !c.wasDestroyed) return c;
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && !c.wasDestroyed) found.Add(t);
            foreach (var child in go.transformField.children) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if ((!live || !Engine.Send(this, methodName, value)) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (var t in GetComponentsInChildren<Transform>()) received |= Engine.Send(t.gameObject, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.objects.ToArray())
            {
                if (!go.live || go.wasDestroyed || go.name != parts[0] || (rooted && go.transformField.parentField is not null)) continue;
                var t = go.transformField;
                for (int i = 1; i < parts.Length && t is not null; i++)
                    t = t.children.FirstOrDefault(c => c.gameObject.live && c.name == parts[i]);
                if (t is not null) return t.gameObject;
            }
            return null;
        }
    }

    static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, (FieldInfo field, bool serialized)[]> fieldCache = new Dictionary<Type, (FieldInfo, bool)[]>();

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.wasDestroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                // Objects that are neither GameObjects nor components are shallow memberwise
                // copies in this stub, so their reference fields stay shared, unlike Unity, which
                // builds the copy from serialized data.
                var copy = original.RawClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Value is Component c && c is not Transform) Remap(c, map, 0);
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            root.Refresh();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, false) { activeField = src.activeField, tag = src.tag, layer = src.layer };
            var st = src.transform;
            var dt = dst.transform;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            map[src] = dst;
            map[st] = dt;
            foreach (var c in src.components)
            {
                if (c is Transform || c.wasDestroyed) continue;
                // The memberwise clone also carries over private non-serialized fields, unlike
                // Unity, where such fields of a clone keep the values set by construction and
                // field initializers.
                var copy = (Component)c.RawClone();
                copy.attachedTo = dst;
                if (copy is MonoBehaviour b)
                {
                    b.awakeCalled = b.startCalled = false;
                    Engine.behaviours.Add(b);
                }
                dst.components.Add(copy);
                copy.Attached();
                map[c] = copy;
            }
            foreach (var child in st.children)
            {
                if (child.gameObject.wasDestroyed) continue;
                var ct = CloneTree(child.gameObject, map).transform;
                ct.parentField = dt;
                dt.children.Add(ct);
            }
            return dst;
        }

        static (FieldInfo, bool)[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<(FieldInfo, bool)>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var ft = f.FieldType;
                    if (ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || typeof(Delegate).IsAssignableFrom(ft) || ft.IsValueType) continue;
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute));
                    list.Add((f, serialized));
                }
            return fieldCache[type] = list.ToArray();
        }

        static void Remap(object target, Dictionary<object, object> map, int depth)
        {
            foreach (var (f, serialized) in FieldsOf(target.GetType()))
            {
                var value = f.GetValue(target);
                var copy = Copy(value, serialized, map, depth);
                if (!ReferenceEquals(copy, value)) f.SetValue(target, copy);
            }
        }

        static object Copy(object value, bool serialized, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    {
                        var copy = (Array)array.Clone();
                        var et = array.GetType().GetElementType();
                        if (!et.IsValueType && et != typeof(string))
                            for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(copy.GetValue(i), serialized, map, depth + 1), i);
                        return copy;
                    }
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(Copy(item, serialized, map, depth + 1));
                return copy;
            }
            if (serialized && depth < 8 && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && !(type.Namespace ?? "").StartsWith("System"))
            {
                // Two fields that point at one serializable object keep sharing one copy here,
                // unlike Unity, which serializes such classes inline and so gives each field its
                // own copy.
                if (map.TryGetValue(value, out var done)) return done;
                var copy = memberwiseClone.Invoke(value, null);
                map[value] = copy;
                Remap(copy, map, depth + 1);
                return copy;
            }
            return value;
        }
    }
}
