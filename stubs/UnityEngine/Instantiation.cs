// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Instantiate as Unity does it: a copy through serialization.
// - Serialized fields: public ones and [SerializeField] non-public ones (of the class and its
//   base classes), not static, const, readonly or [NonSerialized], whose type Unity can
//   serialize: primitives, enums, strings, UnityEngine.Object references, [Serializable]
//   classes and structs (by their declared type), and List<T> and T[] of those (not nested).
// - Object references are copied as they are, except references to objects inside the copied
//   hierarchy (its GameObjects and components, or the asset itself), which point at the copies.
// - [Serializable] classes, lists and arrays are copied deep; a null one becomes an empty one
//   (Unity never leaves a serialized class, list or string null).
// - Everything else starts fresh: each copy is made with its parameterless constructor (any
//   access level), so field initialisers run, and only the serialized fields are then
//   overwritten. A [Serializable] class with no parameterless constructor is made
//   uninitialised, as Unity makes it: none of its field initialisers run (give such a class a
//   parameterless constructor if its unserialized fields need initialisers).
// - Then OnAfterDeserialize runs on every ISerializationCallbackReceiver reached through the
//   serialized fields (innermost first) and on the copied object itself, then Awake/OnEnable
//   (for active objects; Start comes before their next Update).
// Objects made in code (Host.Build, AddComponent) get the same completion of their serialized
// fields and OnAfterDeserialize (PrepareLoaded), as Unity's loading would give them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

// [Serializable] and [NonSerialized] are read as Unity reads them, through the type and field flags.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    /// <summary>Unity's callbacks around serialization (Instantiate, loading).</summary>
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Instantiation
    {
        const int MaxDepth = 16;
        const BindingFlags DeclaredInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_PlainValue = new Dictionary<Type, bool>();

        sealed class Context
        {
            internal readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            internal readonly List<ISerializationCallbackReceiver> receivers = new List<ISerializationCallbackReceiver>();

            internal Object Map(Object o) => map.TryGetValue(o, out Object copy) ? copy : o;
        }

        // ---- Which fields and types are serialized ----

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Add(t);
                chain.Reverse();
                var fields = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(DeclaredInstance))
                        if (IsSerializedField(f)) fields.Add(f);
                FieldInfo[] result = fields.ToArray();
                s_Fields[type] = result;
                return result;
            }
        }

        static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPointer || t.IsByRef || t.ContainsGenericParameters) return false;
            if (t.IsPrimitive) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray)
                return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (IsList(t)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            if (t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)))
                return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        /// <summary>A struct whose serialized data is only numbers, enums and such structs:
        /// copying the value copies everything.</summary>
        static bool IsPlainValue(Type t)
        {
            if (t.IsPrimitive || t.IsEnum) return true;
            if (!t.IsValueType) return false;
            lock (s_PlainValue)
            {
                if (s_PlainValue.TryGetValue(t, out bool plain)) return plain;
                s_PlainValue[t] = true; // guards recursion
                plain = true;
                foreach (FieldInfo f in SerializedFields(t))
                    if (!IsPlainValue(f.FieldType)) { plain = false; break; }
                s_PlainValue[t] = plain;
                return plain;
            }
        }

        /// <summary>A new instance made with its constructor (any access level), or, lacking a
        /// parameterless one, uninitialised (as Unity does).</summary>
        internal static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
            object o = RuntimeHelpers.GetUninitializedObject(type);
            if (o is Object uo) uo.m_InstanceID = Object.NewInstanceID();
            return o;
        }

        // ---- Copying ----

        static void CopyFields(object src, object dst, Type type, Context ctx, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, ctx, depth));
        }

        static void BeforeSerialize(object src)
        {
            if (src is ISerializationCallbackReceiver r) Engine.Safe(r.OnBeforeSerialize);
        }

        static object CopyValue(object src, Type type, Context ctx, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = src as Object;
                return ReferenceEquals(o, null) ? null : ctx.Map(o);
            }
            if (type == typeof(string)) return src ?? "";
            if (type.IsPrimitive || type.IsEnum) return src;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                var source = src as Array;
                int n = source?.Length ?? 0;
                Array copy = Array.CreateInstance(element, n);
                if (n == 0) return copy;
                if (IsPlainValue(element)) Array.Copy(source, copy, n);
                else
                    for (int i = 0; i < n; i++) copy.SetValue(CopyValue(source.GetValue(i), element, ctx, depth + 1), i);
                return copy;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                if (src is IList source)
                    foreach (object item in source) list.Add(CopyValue(item, element, ctx, depth + 1));
                return list;
            }
            if (type.IsValueType)
            {
                if (IsPlainValue(type)) return src ?? Activator.CreateInstance(type);
                object box = src ?? Activator.CreateInstance(type); // a fresh box: the original is untouched
                foreach (FieldInfo f in SerializedFields(type))
                    f.SetValue(box, CopyValue(f.GetValue(box), f.FieldType, ctx, depth + 1));
                if (box is ISerializationCallbackReceiver r) Engine.Safe(r.OnAfterDeserialize);
                return box;
            }
            if (depth > MaxDepth) return null;
            object result = CreateInstance(type);
            if (src != null)
            {
                BeforeSerialize(src);
                CopyFields(src, result, type, ctx, depth + 1);
            }
            else
            {
                CompleteFields(result, type, ctx, depth + 1, new HashSet<object>(ReferenceEqualityComparer.Instance));
            }
            if (result is ISerializationCallbackReceiver receiver) ctx.receivers.Add(receiver);
            return result;
        }

        // ---- Completing objects made in code ----

        /// <summary>Fills the null serialized strings, lists, arrays and [Serializable] classes
        /// of an object in place (deep), collecting the callback receivers reached.</summary>
        static void CompleteFields(object obj, Type type, Context ctx, int depth, HashSet<object> visited)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                object value = f.GetValue(obj);
                object completed = CompleteValue(value, f.FieldType, ctx, depth, visited);
                if (!ReferenceEquals(value, completed) || f.FieldType.IsValueType) f.SetValue(obj, completed);
            }
        }

        static object CompleteValue(object value, Type type, Context ctx, int depth, HashSet<object> visited)
        {
            if (typeof(Object).IsAssignableFrom(type) || type.IsPrimitive || type.IsEnum) return value;
            if (type == typeof(string)) return value ?? "";
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                if (value == null) return Array.CreateInstance(element, 0);
                var array = (Array)value;
                if (!IsPlainValue(element) && !typeof(Object).IsAssignableFrom(element))
                    for (int i = 0; i < array.Length; i++)
                        array.SetValue(CompleteValue(array.GetValue(i), element, ctx, depth + 1, visited), i);
                return array;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                if (value == null) return Activator.CreateInstance(type);
                var list = (IList)value;
                if (!IsPlainValue(element) && !typeof(Object).IsAssignableFrom(element))
                    for (int i = 0; i < list.Count; i++)
                    {
                        object item = list[i];
                        object done = CompleteValue(item, element, ctx, depth + 1, visited);
                        if (!ReferenceEquals(item, done) || element.IsValueType) list[i] = done;
                    }
                return list;
            }
            if (type.IsValueType)
            {
                if (IsPlainValue(type)) return value ?? Activator.CreateInstance(type);
                object box = value ?? Activator.CreateInstance(type);
                CompleteFields(box, type, ctx, depth + 1, visited);
                if (box is ISerializationCallbackReceiver r) ctx.receivers.Add(r);
                return box;
            }
            if (depth > MaxDepth) return value;
            object obj = value ?? CreateInstance(type);
            if (!visited.Add(obj)) return obj;
            CompleteFields(obj, obj.GetType(), ctx, depth + 1, visited);
            if (obj is ISerializationCallbackReceiver receiver) ctx.receivers.Add(receiver);
            return obj;
        }

        /// <summary>For an object made in code (built by the host, or added by AddComponent):
        /// its serialized fields are completed as loading would leave them, then
        /// OnAfterDeserialize runs on the receivers reached and on the object itself.</summary>
        internal static void PrepareLoaded(Object o)
        {
            var ctx = new Context();
            var visited = new HashSet<object>(ReferenceEqualityComparer.Instance) { o };
            try
            {
                CompleteFields(o, o.GetType(), ctx, 0, visited);
            }
            catch (Exception e)
            {
                Engine.ReportException(e);
            }
            if (o is ISerializationCallbackReceiver self) ctx.receivers.Add(self);
            foreach (ISerializationCallbackReceiver r in ctx.receivers) Engine.Safe(r.OnAfterDeserialize);
        }

        // ---- Instantiate ----

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNullLike(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneHierarchy(go, parent, placed, position, rotation, out _);
                case Component c:
                    CloneHierarchy(c.m_GameObject, parent, placed, position, rotation, out Context ctx);
                    return ctx.map[c];
                default:
                    return CloneObject(original);
            }
        }

        static GameObject CreateShell(GameObject src, Context ctx, List<(Component, Component)> pairs, List<GameObject> made)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            made.Add(go);
            ctx.map[src] = go;
            ctx.map[src.m_Transform] = go.m_Transform;
            pairs.Add((src.m_Transform, go.m_Transform));
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)CreateInstance(c.GetType());
                go.AttachNewComponent(copy);
                ctx.map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                if (child.m_GameObject.m_Destroyed) continue;
                GameObject childCopy = CreateShell(child.m_GameObject, ctx, pairs, made);
                childCopy.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(childCopy.m_Transform);
            }
            return go;
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, bool placed, Vector3 position, Quaternion rotation, out Context ctx)
        {
            ctx = new Context();
            var pairs = new List<(Component, Component)>();
            var made = new List<GameObject>();
            GameObject root = CreateShell(src, ctx, pairs, made);

            foreach ((Component from, Component to) in pairs)
            {
                BeforeSerialize(from);
                CopyFields(from, to, from.GetType(), ctx, 0);
                if (to is ISerializationCallbackReceiver r) ctx.receivers.Add(r);
            }

            root.name = src.name + "(Clone)";
            Transform rt = root.m_Transform;
            SceneData scene = SceneManager.SceneForNewObjects;
            if (parent != null && !parent.m_Destroyed)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                scene = parent.m_GameObject.m_Scene;
            }
            if (placed)
            {
                rt.m_LocalPosition = position;
                rt.m_LocalRotation = rotation;
            }
            foreach (GameObject go in made)
            {
                go.m_Scene = scene;
                go.m_Constructing = false;
            }

            if (Engine.BuildDepth > 0)
            {
                // Completed, deserialized and awoken when the build scope ends.
                foreach ((Component _, Component to) in pairs) Engine.RecordBuilt(to);
                return root;
            }
            foreach (ISerializationCallbackReceiver r in ctx.receivers) Engine.Safe(r.OnAfterDeserialize);
            Engine.RefreshTree(rt);
            return root;
        }

        /// <summary>An asset (Awake/OnEnable follow, or at the end of the build scope) or a
        /// plain Object such as a Sprite.</summary>
        static Object CloneObject(Object src)
        {
            var ctx = new Context();
            var copy = (Object)CreateInstance(src.GetType());
            ctx.map[src] = copy;
            BeforeSerialize(src);
            CopyFields(src, copy, src.GetType(), ctx, 0);
            copy.name = src.name + "(Clone)";
            var asset = copy as ScriptableObject;
            if (asset != null && Engine.BuildDepth > 0)
            {
                Engine.RecordBuilt(copy);
                return copy;
            }
            if (copy is ISerializationCallbackReceiver self) ctx.receivers.Add(self);
            foreach (ISerializationCallbackReceiver r in ctx.receivers) Engine.Safe(r.OnAfterDeserialize);
            asset?.EngineLoad();
            return copy;
        }
    }
}
