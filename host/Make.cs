// The start's builder: makes the objects and assets that Unity would load from the absent scene,
// prefab and asset files, with their serialized fields set by name before the callbacks run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Object = UnityEngine.Object;

namespace GameHost
{
    public static class Make
    {
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        static FieldInfo Field(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Instance | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, name);
        }

        /// <summary>Sets fields by name: Set(obj, "a", 1, "b", other). Lists take arrays or lists.</summary>
        public static T Set<T>(T target, params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                FieldInfo f = Field(target.GetType(), (string)pairs[i]);
                f.SetValue(target, Convert(pairs[i + 1], f.FieldType));
            }
            return target;
        }

        public static object Get(object target, string name) => Field(target.GetType(), name).GetValue(target);

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && value is IEnumerable items)
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(Convert(item, type.GetGenericArguments()[0]));
                return list;
            }
            if (type.IsArray && value is IEnumerable elements)
            {
                var converted = elements.Cast<object>().Select(e => Convert(e, type.GetElementType())).ToList();
                Array array = Array.CreateInstance(type.GetElementType(), converted.Count);
                for (int i = 0; i < converted.Count; i++) array.SetValue(converted[i], i);
                return array;
            }
            if (type == typeof(LayerMask)) return (LayerMask)(int)value;
            if (type.IsEnum) return Enum.ToObject(type, value);
            if (type.IsPrimitive) return System.Convert.ChangeType(value, type);
            return value;
        }

        /// <summary>A plain [Serializable] object of the type, by name if it is private: New(typeof(Shop), "TierDistribution", ...).</summary>
        public static object New(Type type, params object[] pairs) => Set(Activator.CreateInstance(type, true), pairs);
        public static object New(Type outer, string nested, params object[] pairs) => New(outer.GetNestedType(nested, BindingFlags.Public | BindingFlags.NonPublic), pairs);
        public static T New<T>(params object[] pairs) => (T)New(typeof(T), pairs);

        /// <summary>A typed list of the given items, for fields whose element type is private.</summary>
        public static IList ListOf(Type element, params object[] items)
        {
            IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (object item in items) list.Add(item);
            return list;
        }

        public static GameObject Object(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static GameObject Object(string name, GameObject parent) => Object(name, parent.transform);

        public static T Add<T>(GameObject go, params object[] pairs) where T : Component => Set(go.AddComponent<T>(), pairs);

        /// <summary>A child object holding one component, named after it.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component => Object(name, parent).AddComponent<T>();

        public static T Asset<T>(string name, params object[] pairs) where T : ScriptableObject
        {
            T asset = UnityEngine.Host.Asset<T>();
            asset.name = name;
            return Set(asset, pairs);
        }

        public static GameObject Prefab(string name) => UnityEngine.Host.Prefab(name);

        /// <summary>A button named for the player, with persistent listeners as the inspector would set them.</summary>
        public static Button Button(GameObject parent, string name, params (Object target, string method)[] calls)
        {
            Button b = Child<Button>(parent, name);
            foreach (var (target, method) in calls) b.onClick.AddPersistentListener(target, method);
            return b;
        }

        /// <summary>The UnityEvent in a serialized field, made first if the field is still empty.</summary>
        public static UnityEventBase Event(object target, string name)
        {
            FieldInfo f = Field(target.GetType(), name);
            if (f.GetValue(target) == null) f.SetValue(target, Activator.CreateInstance(f.FieldType, true));
            return (UnityEventBase)f.GetValue(target);
        }

        /// <summary>A persistent listener on the event in the named field: Listen(button, "onClick", target, "Method").</summary>
        public static void Listen(object owner, string eventField, Object target, string method) => Event(owner, eventField).AddPersistentListener(target, method);

        /// <summary>
        /// Leaf visual and UI fields left empty get a blank placeholder named after the field:
        /// texts, images, sprites, renderers, animators, particles, audio, transforms.
        /// </summary>
        public static T Blanks<T>(T component) where T : Component
        {
            for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Instance | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(component) is Object o && o != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    Type ft = f.FieldType;
                    object blank = null;
                    if (ft == typeof(RectTransform)) blank = Object(f.Name, component.transform).AddComponent<RectTransform>();
                    else if (ft == typeof(Transform)) blank = Object(f.Name, component.transform).transform;
                    else if (ft == typeof(GameObject)) blank = Object(f.Name, component.transform);
                    else if (Leaf(ft) is Type leaf)
                        blank = typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(leaf).Invoke(Object(f.Name, component.transform), null);
                    if (blank != null) f.SetValue(component, blank);
                }
            }
            return component;
        }

        static readonly Type[] leaves = { typeof(TextMeshProUGUI), typeof(Image), typeof(SpriteRenderer), typeof(LineRenderer),
            typeof(Animator), typeof(ParticleSystem), typeof(AudioSource), typeof(SpriteMask), typeof(Button), typeof(GridLayoutGroup) };

        static Type Leaf(Type field) => field == typeof(Object) || field == typeof(Component) || field == typeof(Behaviour)
            || field == typeof(MonoBehaviour) ? null : leaves.FirstOrDefault(field.IsAssignableFrom);
    }
}
