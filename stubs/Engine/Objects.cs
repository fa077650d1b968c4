// Stand-in for UnityEngine's object model: Object (with Unity's "destroyed == null" semantics and a
// registry of live objects), GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform (the real engine is not available here). Only the game's thread uses them, so
// nothing is locked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object : Il2CppSystem.Object
    {
        private static int lastInstanceId;
        private static readonly SortedDictionary<int, Object> live = new SortedDictionary<int, Object>();

        private int instanceId;
        private string objectName = "";
        internal bool destroyed;

        public Object()
        {
            instanceId = Interlocked.Increment(ref lastInstanceId);
            // Components join the registry when they are attached to a GameObject.
            if (!(this is Component)) Register(this);
        }

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        internal static void Register(Object o) { live[o.instanceId] = o; }
        internal static void Unregister(Object o) { live.Remove(o.instanceId); }

        /// <summary>Every live object that is a <paramref name="type"/>, in creation order.</summary>
        internal static List<Object> LiveObjects(Type type)
        {
            return live.Values.Where(o => type.IsInstanceOfType(o)).ToList();
        }

        private static bool IsAlive(Object o) => !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null, yNull = (object)y == null;
            if (xNull && yNull) return true;
            if (yNull) return !IsAlive(x);
            if (xNull) return !IsAlive(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => (object)exists != null && IsAlive(exists);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);
        public override int GetHashCode() => instanceId;

        // ---- Instantiate -------------------------------------------------------------------

        public static T Instantiate<T>(T original) where T : Object => Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Clone(original, parent, true, position, rotation);

        /// <summary>A copy of this object with a new identity, alive and registered.</summary>
        internal virtual Object CloneObject()
        {
            var copy = (Object)base.MemberwiseClone();
            copy.instanceId = Interlocked.Increment(ref lastInstanceId);
            copy.destroyed = false;
            if (!(copy is Component)) Register(copy);
            return copy;
        }

        private static T Clone<T>(T original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var asset = original.CloneObject();
                asset.name = original.name + "(Clone)";
                return (T)asset;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var gameObjects = new List<GameObject>();
            Collect(source, gameObjects);
            foreach (var go in gameObjects)
            {
                var copy = (GameObject)go.CloneObject();
                copy.components = new List<Component>();
                copy.dontDestroyOnLoad = false;
                map[go] = copy;
                foreach (var c in go.components)
                {
                    var cc = (Component)c.CloneObject();
                    map[c] = cc;
                    copy.components.Add(cc);
                }
            }
            Func<object, object> remap = null;
            remap = value => RemapValue(value, map, remap);
            foreach (var pair in map.ToList())
            {
                if (pair.Value is Component component)
                {
                    component.attachedTo = (GameObject)map[((Component)pair.Key).attachedTo];
                    if (component is Transform t)
                    {
                        var old = (Transform)pair.Key;
                        t.parentTransform = old.parentTransform != null && map.TryGetValue(old.parentTransform, out var p) ? (Transform)p : null;
                        t.children = old.children.Select(ch => (Transform)map[ch]).ToList();
                    }
                    foreach (var field in CopiedFields(component.GetType()))
                        field.SetValue(component, remap(field.GetValue(component)));
                    Register(component);
                }
            }
            var root = (GameObject)map[source];
            root.name = source.name + "(Clone)";
            var rootTransform = root.transform;
            var from = source.transform;
            Vector3 worldPosition = position ?? from.position;
            Quaternion worldRotation = rotation ?? from.rotation;
            Vector3 worldScale = from.lossyScale;
            rootTransform.parentTransform = null;
            rootTransform.Attach(parent);
            if (worldSpace)
            {
                rootTransform.position = worldPosition;
                rootTransform.rotation = worldRotation;
                rootTransform.lossyScaleSet(worldScale);
            }
            else if (position.HasValue)
            {
                rootTransform.localPosition = position.Value;
                rootTransform.localRotation = rotation.Value;
            }
            if (original is GameObject) return (T)(Object)root;
            return (T)map[original];
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, into);
        }

        /// <summary>
        /// What a clone's field gets: references into the cloned subtree point at the clone; events,
        /// arrays and collections become copies (so clearing the clone's list leaves the original's).
        /// </summary>
        private static object RemapValue(object value, Dictionary<Object, Object> map, Func<object, object> remap)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Events.UnityEventBase e: return e.CopyForClone();
                case Il2CppSystem.Collections.Generic.IStandInCopyable c: return c.CopyWith(remap);
                case Array array:
                    var copy = (Array)array.Clone();
                    if (!array.GetType().GetElementType().IsValueType)
                        for (var i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i)), i);
                    return copy;
            }
            var type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(remap(item));
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var dictionary = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value) dictionary[remap(entry.Key)] = remap(entry.Value);
                return dictionary;
            }
            return value;
        }

        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Instance fields declared below Transform/Component (the hierarchy links are set apart).</summary>
        private static FieldInfo[] CopiedFields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (var t = type; t != typeof(Transform) && t != typeof(Component) && t != null; t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string)));
                return fieldCache[type] = list.ToArray();
            }
        }

        // ---- Destroy -----------------------------------------------------------------------

        /// <summary>Removes the object at once (Unity defers to the end of the frame); it then compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    go.transform.Detach();
                    var all = new List<GameObject>();
                    Collect(go, all);
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) { c.destroyed = true; Unregister(c); }
                        g.destroyed = true;
                        Unregister(g);
                    }
                    break;
                case Transform _:
                    // Unity refuses: "Destroying the transform component is not permitted."
                    return;
                case Component component:
                    component.attachedTo?.components.Remove(component);
                    component.destroyed = true;
                    Unregister(component);
                    break;
                default:
                    obj.destroyed = true;
                    Unregister(obj);
                    break;
            }
        }

        public static void DestroyImmediate(Object obj) => Destroy(obj);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Destroy(obj);
        public static void DestroyObject(Object obj) => Destroy(obj);

        /// <summary>Moves the object's root out of the scene, so loading another scene keeps it.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroyOnLoad;

        public GameObject() : this("New Game Object") { }

        /// <summary>A new active root object carrying a Transform (a RectTransform, so UI code finds it).</summary>
        public GameObject(string name)
        {
            this.name = name;
            var t = new RectTransform();
            Attach(t);
            t.Attach(null);
        }

        private void Attach(Component component)
        {
            component.attachedTo = this;
            components.Add(component);
            Register(component);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject => this;

        public bool activeSelf => activeSelfFlag;
        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parentTransform)
                    if (!t.attachedTo.activeSelfFlag) return false;
                return true;
            }
        }
        /// <summary>Obsolete Unity property: reads activeInHierarchy, writes SetActive.</summary>
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value) => activeSelfFlag = value;

        public void SetActiveRecursively(bool state)
        {
            var all = new List<GameObject>();
            Collect(this, all);
            foreach (var go in all) go.activeSelfFlag = state;
        }

        private static void Collect(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.transform.children) Collect(child.gameObject, into);
        }

        public Scene scene
        {
            get
            {
                return transform.root.gameObject.dontDestroyOnLoad ? SceneManager.DontDestroyOnLoadScene : SceneManager.GetActiveScene();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(Transform).IsAssignableFrom(typeof(T))) return transform as T;
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Attach(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Il2CppSystem.Type type)
        {
            return components.FirstOrDefault(c => type.Managed.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>Self first, then the children depth-first in sibling order; inactive objects are searched too.</summary>
        internal List<Component> ComponentsInChildren()
        {
            var all = new List<Component>();
            Walk(this, all);
            return all;
        }

        private static void Walk(GameObject go, List<Component> into)
        {
            into.AddRange(go.components);
            foreach (var child in go.transform.children) Walk(child.gameObject, into);
        }

        public T GetComponentInChildren<T>() => ComponentsInChildren().OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => ComponentsInChildren().OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>();
        public Component[] GetComponentsInChildren(Il2CppSystem.Type type) => ComponentsInChildren().Where(c => type.Managed.IsInstanceOfType(c)).ToArray();
        public Component[] GetComponentsInChildren(Il2CppSystem.Type type, bool includeInactive) => GetComponentsInChildren(type);

        /// <summary>
        /// "a/b/c" starts at a root object named a and follows children (inactive ones too); a plain
        /// name finds the first active object with that name anywhere, as Unity does.
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            var roots = Transform.roots.ToList();
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in roots)
                {
                    if (root.attachedTo.name != parts[0]) continue;
                    var found = parts.Length == 1 ? root : root.Find(parts[1]);
                    if (found != null) return found.gameObject;
                }
                return null;
            }
            foreach (var root in roots)
            {
                var found = FindActive(root, name);
                if (found != null) return found;
            }
            return null;
        }

        private static GameObject FindActive(Transform t, string name)
        {
            if (!t.attachedTo.activeSelfFlag) return null;
            if (t.attachedTo.name == name) return t.attachedTo;
            foreach (var child in t.children)
            {
                var found = FindActive(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>A primitive with a MeshFilter, a MeshRenderer with the default material, and a collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString() };
            go.AddComponent<MeshRenderer>().material = Material.DefaultMaterial;
            switch (type)
            {
                case PrimitiveType.Sphere: go.AddComponent<SphereCollider>(); break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }
    }

    public class Component : Object
    {
        internal GameObject attachedTo;

        public GameObject gameObject => attachedTo;
        public Transform transform => attachedTo?.transform;

        /// <summary>A component's name is its GameObject's.</summary>
        public override string name
        {
            get => attachedTo != null ? attachedTo.name : base.name;
            set { if (attachedTo != null) attachedTo.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Il2CppSystem.Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>();
        public Component[] GetComponentsInChildren(Il2CppSystem.Type type) => gameObject.GetComponentsInChildren(type);
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Coroutines here run through MelonCoroutines, not per behaviour: nothing to stop.</summary>
        public void StopAllCoroutines() { }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>Root transforms in creation order.</summary>
        internal static readonly List<Transform> roots = new List<Transform>();

        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        private Vector3 localPositionValue;
        private Quaternion localRotationValue = Quaternion.identity;
        private Vector3 localScaleValue = Vector3.one;

        internal Transform() { }

        /// <summary>Links this (currently unlinked) transform under parent, or as a root.</summary>
        internal void Attach(Transform parent)
        {
            parentTransform = parent;
            if (parent != null) parent.children.Add(this);
            else roots.Add(this);
        }

        internal void Detach()
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            else roots.Remove(this);
            parentTransform = null;
        }

        public Transform parent { get => parentTransform; set => SetParent(value, true); }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t.parentTransform)
                if (t == this) return; // would make a cycle; Unity refuses too
            var position = this.position;
            var rotation = this.rotation;
            var scale = lossyScale;
            Detach();
            Attach(p);
            if (worldPositionStays)
            {
                this.position = position;
                this.rotation = rotation;
                lossyScaleSet(scale);
            }
        }

        public void SetSiblingIndex(int index)
        {
            var list = parentTransform != null ? parentTransform.children : roots;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }


        /// <summary>A child by exact name, or a "a/b/c" path of children; inactive ones are found too.</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            var current = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                current = current.children.FirstOrDefault(c => c.attachedTo.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string n) => Find(n);

        /// <summary>Enumerates a snapshot of the children, so they may be destroyed meanwhile.</summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = Quaternion.Normalize(value);
        }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }

        public Vector3 position
        {
            get { return parentTransform == null ? localPositionValue : parentTransform.TransformPoint(localPositionValue); }
            set { localPositionValue = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotationValue : parentTransform.rotation * localRotationValue; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * Quaternion.Normalize(value); }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); }
        }

        internal void lossyScaleSet(Vector3 world)
        {
            var p = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
            localScaleValue = new Vector3(Divide(world.x, p.x), Divide(world.y, p.y), Divide(world.z, p.z));
        }

        private static float Divide(float a, float b) => Math.Abs(b) < 1e-12f ? a : a / b;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(Divide(local.x, s.x), Divide(local.y, s.y), Divide(local.z, s.z));
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        internal RectTransform() { }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Kept as the x/y of localPosition (anchors are not laid out here).</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        /// <summary>Unity's formula: anchors to the edge, size on that axis, inset from the edge.</summary>
        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            int axis = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
            bool end = edge == Edge.Top || edge == Edge.Right;
            float anchor = end ? 1f : 0f;
            var min = anchorMin; min[axis] = anchor; anchorMin = min;
            var max = anchorMax; max[axis] = anchor; anchorMax = max;
            var size2 = sizeDelta; size2[axis] = size; sizeDelta = size2;
            var position = anchoredPosition;
            position[axis] = end ? -inset - size * (1f - pivot[axis]) : inset + size * pivot[axis];
            anchoredPosition = position;
        }
    }
}
