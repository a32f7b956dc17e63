// Stand-in for part of the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform, the script messages and Instantiate's cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideInHierarchy = 1 }

    public enum Space { World = 0, Self = 1 }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        public HideFlags hideFlags { get; set; }

        internal virtual string GetName() { return objName; }
        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
        internal virtual void SetName(string value) { objName = value; }

        // Every live (not destroyed, not a resources template) GameObject, in creation order.
        internal static IEnumerable<GameObject> Live { get { return GameObject.All.Where(g => !g.destroyed && !g.template).ToArray(); } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Plain reference equality. A destroyed object's Equals(null) is false here, while Unity's
        /// Equals treats a destroyed object as null, the same way its == does.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }

        // Destroyed at the end of the current frame (OnDisable, OnDestroy), as Unity does.
        public static void Destroy(Object obj)
        {
            // A Transform passed here is silently ignored, whereas Unity logs an error for an
            // attempt to destroy a Transform component.
            if (obj != null && !(obj is Transform)) PlayerLoop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// The body is empty. Unity keeps the target alive across scene loads, but here nothing
        /// marks it, so PlayerLoop.Reset destroys it with every other live object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Live)
            {
                if (!g.activeInHierarchy) continue;
                if (g is T gt) return gt;
                foreach (Component c in g.comps) if (c is T t && !c.destroyed) return t;
            }
            return null;
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                List<GameObject> tree = g.Tree(true);
                foreach (GameObject x in tree) foreach (Component c in x.comps.ToArray()) Messages.Kill(c);
                Transform p = g.transform.parentT;
                if (p != null) p.children.Remove(g.transform);
                g.transform.parentT = null;
                foreach (GameObject x in tree) { x.destroyed = true; GameObject.All.Remove(x); }
            }
            else if (obj is Component c && c.go != null)
            {
                Messages.Kill(c);
                c.go.comps.Remove(c);
            }
            else obj.destroyed = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        [NonSerialized] internal readonly List<Component> comps = new List<Component>();
        [NonSerialized] internal bool template;
        [NonSerialized] internal bool active = true;

        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored. Unity's layer setter rejects values outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }

        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Any(t => typeof(RectTransform).IsAssignableFrom(t)), false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool template)
        {
            objName = name;
            this.template = template;
            Transform tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            comps.Add(tr);
            All.Add(this);
        }

        public Transform transform { get { return (Transform)comps[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active) return false;
                Transform p = transform.parentT;
                return p == null || p.go.activeInHierarchy;
            }
        }
        /// <summary>
        /// A plain string comparison, so a tag that is not defined in the project simply gives
        /// false here, where Unity logs an error.
        /// </summary>
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) ActivationChanged();
        }

        // This object and its descendants, parents first; with includeInactive false, inactive children's subtrees are left out.
        internal List<GameObject> Tree(bool includeInactive)
        {
            var list = new List<GameObject>();
            void Walk(GameObject g)
            {
                list.Add(g);
                foreach (Transform c in g.transform.children.ToArray()) if (includeInactive || c.go.active) Walk(c.go);
            }
            Walk(this);
            return list;
        }

        // Delivers Awake/OnEnable/OnDisable after this object's activeInHierarchy changed.
        internal void ActivationChanged()
        {
            if (template) return;
            foreach (GameObject g in Tree(true))
            {
                bool on = g.activeInHierarchy;
                foreach (Component c in g.comps.ToArray())
                {
                    if (!on && c is MonoBehaviour mb) Coroutines.StopAll(mb);
                    Messages.Refresh(c);
                }
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (NeedsRect(type)) MakeRect();
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Messages.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            comps.Add(c);
        }

        // UI components and canvases live on objects with a RectTransform.
        internal static bool NeedsRect(Type t) { return typeof(RectTransform).IsAssignableFrom(t) || t.Namespace == "UnityEngine.UI" || t.Name == "Canvas"; }

        // Swaps the plain Transform for a RectTransform, keeping place and children.
        void MakeRect()
        {
            Transform old = transform;
            if (old is RectTransform) return;
            var r = new RectTransform { go = this, parentT = old.parentT, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            r.children.AddRange(old.children);
            foreach (Transform c in r.children) c.parentT = r;
            if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = r;
            comps[0] = r;
            old.destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { return comps.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (GameObject g in Tree(includeInactive)) { T t = g.GetComponent<T>(); if (t != null) return t; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        }

        // Calls the method of that name on every script of this object (Unity: active objects only).
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool any = false;
            foreach (Component c in comps.ToArray())
                if (c is Behaviour) any |= value == null ? Messages.Send(c, methodName) || Messages.Send(c, methodName, new object[] { null }) : Messages.Send(c, methodName, value) || Messages.Send(c, methodName);
            if (!any) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in Live)
            {
                if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
                Transform t = g.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parentT; ok = t != null && t.name == parts[i]; }
                if (ok && (!name.StartsWith("/") || t.parentT == null)) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, enabledState, started;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go == null ? null : go.transform; } }
        internal override string GetName() { return go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public bool CompareTag(string t) { return go.tag == t; }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        // Turning a script off or on calls its OnDisable/OnEnable.
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (go != null) Messages.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        /// <summary>
        /// Multiplies the scales component by component and ignores the parents' rotations, unlike
        /// Unity's lossyScale, which takes those rotations into account.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 l = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentT == null ? l : parentT.TransformPoint(l);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(localRotation) * ((parentT == null ? p : parentT.InverseTransformPoint(p)) - localPosition);
            return new Vector3(Div(l.x, localScale.x), Div(l.y, localScale.y), Div(l.z, localScale.z));
        }
        static float Div(float a, float b) { return b == 0 ? 0 : a / b; }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        // Self space moves along this transform's own axes (as Unity, scale ignored).
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        }
        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self) { Rotate(Quaternion.AngleAxis(angle, axis), relativeTo); }
        void Rotate(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentT) return;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            bool before = go.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (before != go.activeInHierarchy) go.ActivationChanged();
        }

        public int childCount { get { return children.Count; } }
        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
        /// throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) { return children[index]; }
        public void SetAsFirstSibling() { if (parentT != null) { parentT.children.Remove(this); parentT.children.Insert(0, this); } }

        // A child by name, or a descendant by a path of names "a/b".
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// This value is only stored. Nothing here derives it from anchors or reads it for layout,
        /// unlike Unity's RectTransform.
        /// </summary>
        public Vector2 sizeDelta { get; set; }
        /// <summary>
        /// This is just localPosition's x and y. In Unity, anchoredPosition is measured from the
        /// anchors' reference point using the pivot, so the two agree only for some anchor and
        /// pivot settings.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    // Script messages found by name on the most derived type that declares them, private or not.
    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (cache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc && !x.IsGenericMethodDefinition);
            return cache[key] = m;
        }

        // Calls the message if the script has it; an exception is logged and the frame goes on, as in Unity.
        internal static bool Send(Component c, string name, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), name, args.Length);
            if (m == null) return false;
            try { m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        // Brings a script's state in line with its object: Awake once active, OnEnable/OnDisable on changes.
        internal static void Refresh(Component c)
        {
            GameObject g = c.go;
            if (g == null || g.template || c.destroyed || !(c is Behaviour b)) return;
            if (!c.awoken && g.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            bool want = !c.destroyed && b.enabled && g.activeInHierarchy && c.awoken;
            if (want && !c.enabledState)
            {
                c.enabledState = true;
                Send(c, "OnEnable");
            }
            else if (!want && c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
        }

        // Destroys one component now: OnDisable if enabled, OnDestroy if it had woken.
        internal static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            if (c.enabledState)
            {
                c.enabledState = false;
                Send(c, "OnDisable");
            }
            if (c.awoken) Send(c, "OnDestroy");
            c.destroyed = true;
        }
    }

    // Instantiate: a deep copy of a GameObject hierarchy with references inside it pointing at the copies.
    internal static class Cloner
    {
        static readonly object Keep = new object();

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                // For anything that is neither a GameObject nor a Component, this is a memberwise
                // copy, so arrays, lists and class fields stay shared with the original. Unity's
                // Instantiate copies serialized fields by value instead.
                var copy = original.ShallowCopy();
                copy.objName = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = Tree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, pair.Value, typeof(Component), map, 0);
            root.objName = src.name + "(Clone)";
            Transform rt = root.transform, st = src.transform;
            rt.localPosition = st.position;
            rt.localRotation = st.rotation;
            rt.localScale = st.lossyScale;
            foreach (GameObject g in root.Tree(true)) g.template = false;
            if (root.activeInHierarchy) root.ActivationChanged();
            return (Object)map[original];
        }

        static GameObject Tree(GameObject s, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name, s.transform is RectTransform, true) { active = s.active, tag = s.tag, layer = s.layer, hideFlags = s.hideFlags };
            map[s] = g;
            map[s.transform] = g.transform;
            foreach (Component c in s.comps.Skip(1))
            {
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in s.transform.children)
            {
                GameObject cg = Tree(child.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        // Engine types copy all their fields; game types their public and [SerializeField] ones.
        static void CopyFields(object from, object to, Type stop, Dictionary<object, object> map, int depth)
        {
            for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || f.IsInitOnly || !engine && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object v = Copy(f.GetValue(from), map, depth);
                    if (v != Keep) f.SetValue(to, v);
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
            if (v is Delegate || depth > 8) return Keep;
            Type type = v.GetType();
            if (v is Array a)
            {
                Array n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = Copy(a.GetValue(i), map, depth + 1); if (e == Keep) return Keep; n.SetValue(e, i); }
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (object x in (IList)v) { object e = Copy(x, map, depth + 1); if (e == Keep) return Keep; n.Add(e); }
                return n;
            }
            // A [Serializable] class of the game or the engine is copied by value, as Unity's serializer does.
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.FullName.StartsWith("System.") || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return Keep;
            object copy = Activator.CreateInstance(type, true);
            CopyFields(v, copy, typeof(object), map, depth + 1);
            return copy;
        }
    }
}
