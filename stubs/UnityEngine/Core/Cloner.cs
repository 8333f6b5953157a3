// Stand-in for Unity's object cloning (engine not available here): Instantiate copies a GameObject
// tree deep, copying serialized fields and remapping references that point inside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (source is null)
            {
                Object copy = (Object)Create(original.GetType());
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject clone = CloneTree(source, map);
            clone.name = source.name + "(Clone)";
            Transform t = clone.transform;
            if (parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            // With a parent and worldPositionStays, only the world position is restored here and
            // localScale stays the source's, so under a scaled parent the clone's world size
            // changes, whereas Unity also adjusts the clone's local scale to keep its world scale.
            if (parent is null || worldPositionStays) t.position = source.transform.position;
            foreach (KeyValuePair<object, object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map, 0);
            }
            Lifecycle.Refresh(clone);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.tag = source.tag;
            clone.activeField = source.activeSelf;
            map[source] = clone;
            RectTransform from = (RectTransform)source.transform;
            RectTransform to = (RectTransform)clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.rotation = from.rotation;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            to.pivot = from.pivot;
            to.anchorMin = from.anchorMin;
            to.anchorMax = from.anchorMax;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Create(c.GetType());
                clone.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                map[c] = copy;
            }
            foreach (Transform child in from.children)
            {
                if (child.destroyed) continue;
                Transform childClone = CloneTree(child.gameObject, map).transform;
                childClone.parentTransform = to;
                to.children.Add(childClone);
            }
            return clone;
        }

        internal static object Create(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
            }
        }

        private static object CopyValue(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value is null) return depth < 7 ? DefaultValue(type, depth) : null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            if (value is string || type.IsPrimitive || type.IsEnum) return value;
            if (value is Array array)
            {
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), element, map, depth + 1), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, element, map, depth + 1));
                return copy;
            }
            // Structs come back whole here, private unmarked fields included, while Unity's
            // serializer carries over only a struct's serialized fields and leaves the rest at
            // their defaults.
            if (type.IsValueType) return value;
            // A plain class value is rebuilt as its runtime type here, so a derived instance in a
            // base-typed field stays derived, whereas Unity's default serializer copies it as the
            // declared field type.
            object instance = Create(value.GetType());
            CopyFields(value, instance, map, depth + 1);
            return instance;
        }

        // Unity's serializer never leaves a list or a serializable class field null.
        internal static object DefaultValue(Type type, int depth)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false))
            {
                object instance = Create(type);
                foreach (FieldInfo f in SerializedFields(type))
                {
                    if (f.GetValue(instance) == null && depth < 6) f.SetValue(instance, DefaultValue(f.FieldType, depth + 1));
                }
                return instance;
            }
            return null;
        }

        internal static bool IsSerializableType(Type type)
        {
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType()) && !type.GetElementType().IsArray;
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(type.GetGenericArguments()[0]);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsInterface || type.IsAbstract || type.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> fields)) return fields;
            fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro") || t.Namespace.StartsWith("AdvancedInputField"));
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic ? !f.IsDefined(typeof(NonSerializedAttribute), false) : f.IsDefined(typeof(SerializeField), false);
                    if (engineType && f.Name.EndsWith(">k__BackingField")) marked = !f.IsDefined(typeof(NonSerializedAttribute), false);
                    if (marked && !f.IsInitOnly && IsSerializableType(f.FieldType)) fields.Add(f);
                }
            }
            fieldCache[type] = fields;
            return fields;
        }
    }
}
