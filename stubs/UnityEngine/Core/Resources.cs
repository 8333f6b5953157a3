// Stand-in for UnityEngine's Resources (engine not available here). Prefabs are not shipped:
// Resources.Load<GameObject>(path) builds a prefab asset (outside the scene, no lifecycle) from the
// layout of that path in Resources/layouts.json, filling the serialized fields of its scripts with
// child objects, placeholders and the layout's values. Other asset types load as blank placeholders
// named after the path's last segment.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        private static JObject layouts;
        private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> assets = new Dictionary<(string, Type), Object>();
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        private static JObject Layouts
        {
            get
            {
                if (layouts == null)
                {
                    string file = Path.Combine(AppContext.BaseDirectory, "Resources", "layouts.json");
                    layouts = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
                }
                return layouts;
            }
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return Builder.As(LoadPrefab(path), type);
            }
            if (type.IsAbstract) return null;
            if (!assets.TryGetValue((path, type), out Object asset))
            {
                asset = new Builder(null).MakeAsset(type, null);
                asset.name = path.Split('/').Last();
                assets[(path, type)] = asset;
            }
            return asset;
        }

        internal static GameObject LoadPrefab(string key)
        {
            if (prefabs.TryGetValue(key, out GameObject prefab)) return prefab;
            string name = key.Split('/').Last();
            JObject node = Layouts[key] as JObject;
            // A path with no layout still gives a prefab if some Object type is named like the
            // path's last segment. Unity returns null for a path that holds no asset.
            Type script = FindType(node?["script"]?.ToString() ?? name);
            if (node == null && script == null) return null;
            return new Builder(key).Build(node ?? new JObject(), name, script);
        }

        internal static Type FindType(string name)
        {
            if (name == null) return null;
            if (!types.TryGetValue(name, out Type found))
            {
                found = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .Where(t => t.Name == name && typeof(Object).IsAssignableFrom(t))
                    .OrderBy(t => t.Namespace == null ? 0 : t.Namespace.StartsWith("UnityEngine") ? 1 : 2).FirstOrDefault();
                types[name] = found;
            }
            return found;
        }

        private static bool IsEngineType(Type type)
        {
            return type.Namespace != null && (type.Namespace.StartsWith("UnityEngine") || type.Namespace.StartsWith("TMPro") || type.Namespace.StartsWith("AdvancedInputField"));
        }

        private sealed class Builder
        {
            private readonly string key;
            private GameObject root;
            private readonly List<Action> refs = new List<Action>();

            internal Builder(string key)
            {
                this.key = key;
            }

            internal GameObject Build(JObject node, string name, Type script)
            {
                BuildNode(node, name, script, null, new List<Type>());
                foreach (Action resolve in refs) resolve();
                return root;
            }

            private GameObject BuildNode(JObject node, string name, Type script, GameObject parent, List<Type> path)
            {
                GameObject go = new GameObject(name, true);
                if (parent == null)
                {
                    root = go;
                    if (key != null) prefabs[key] = go;
                }
                else
                {
                    go.transform.parentTransform = parent.transform;
                    parent.transform.children.Add(go.transform);
                }
                if (node?["active"]?.Type == JTokenType.Boolean && !(bool)node["active"]) go.activeField = false;
                if (node?["tag"] != null) go.tag = node["tag"].ToString();
                if (node?["position"] is JArray xy) go.transform.localPosition = new Vector3((float)xy[0], (float)xy[1], 0);
                if (node?["script"] != null) script = TypeNamed(node["script"].ToString());
                List<Component> added = new List<Component>();
                if (script != null) added.Add(go.AddComponent(script));
                foreach (JToken component in node?["components"] ?? new JArray())
                {
                    Type type = TypeNamed(component.ToString());
                    if (type != null) added.Add(go.AddComponent(type));
                }
                if (node?["text"] != null)
                {
                    foreach (Component c in go.components)
                    {
                        PropertyInfo text = c.GetType().GetProperty("text", typeof(string));
                        if (text != null && text.CanWrite) text.SetValue(c, node["text"].ToString());
                    }
                }
                foreach (Component c in added.Distinct().Where(c => !IsEngineType(c.GetType())))
                {
                    FillFields(c, node, go, path.Append(c.GetType()).ToList(), true);
                }
                foreach (JProperty child in (node?["children"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    BuildNode(child.Value as JObject, child.Name, null, go, path);
                }
                return go;
            }

            private static Type TypeNamed(string name)
            {
                Type type = FindType(name);
                if (type == null) Debug.LogError("layouts.json: no type named " + name);
                return type;
            }

            private void FillFields(object target, JObject node, GameObject go, List<Type> path, bool auto)
            {
                JObject overrides = node?["fields"] as JObject;
                foreach (FieldInfo f in Cloner.SerializedFields(target.GetType()))
                {
                    JToken over = overrides?[f.Name];
                    object value = over != null || auto ? Make(f.FieldType, f.Name, over, go, path, v => f.SetValue(target, v)) : null;
                    if (value == null && f.GetValue(target) == null) value = Cloner.DefaultValue(f.FieldType, 0);
                    if (value != null) f.SetValue(target, value);
                }
            }

            private object Make(Type type, string name, JToken token, GameObject parent, List<Type> path, Action<object> setLater)
            {
                JObject node = token as JObject;
                if (token is JValue plain) return plain.ToObject(type);
                if (node?["value"] != null) return node["value"].ToObject(type);
                if (node?["ref"] != null)
                {
                    string target = node["ref"].ToString();
                    refs.Add(() => setLater(As(target == "" ? root : root.transform.Find(target)?.gameObject, type)));
                    return null;
                }
                if (node?["prefab"] != null) return As(LoadPrefab(node["prefab"].ToString()), type);
                Type element = type.IsArray ? type.GetElementType()
                    : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
                if (element != null)
                {
                    JArray items = node?["items"] as JArray;
                    int count = node?["count"]?.ToObject<int>() ?? items?.Count ?? 0;
                    IList list = type.IsArray ? Array.CreateInstance(element, count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < count; i++)
                    {
                        int index = i;
                        if (!type.IsArray) list.Add(element.IsValueType ? Activator.CreateInstance(element) : null);
                        object item = Make(element, name + "[" + i + "]", items != null && i < items.Count ? items[i] : null, parent, path, v => list[index] = v);
                        if (item != null) list[i] = item;
                    }
                    return list;
                }
                if (parent == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) return null;
                if (type == typeof(GameObject)) return BuildNode(node, name, null, parent, path);
                if (typeof(Component).IsAssignableFrom(type))
                {
                    Type concrete = node?["script"] != null ? FindType(node["script"].ToString()) : type;
                    if (concrete == null || concrete.IsAbstract || concrete.IsInterface) return null;
                    if (node == null && path.Contains(concrete)) return null;
                    if (typeof(Transform).IsAssignableFrom(concrete)) concrete = null;
                    GameObject child = BuildNode(node, name, concrete, parent, path);
                    return As(child, type);
                }
                if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    Object asset = MakeAsset(type, node);
                    asset.name = name;
                    return asset;
                }
                if (type.IsClass && type != typeof(string) && Cloner.IsSerializableType(type))
                {
                    object instance = Cloner.Create(type);
                    FillFields(instance, node, parent, path, false);
                    return instance;
                }
                return null;
            }

            internal Object MakeAsset(Type type, JObject node)
            {
                Object asset = (Object)Cloner.Create(type);
                if (asset is ScriptableObject)
                {
                    FillFields(asset, node, null, new List<Type>(), false);
                    Lifecycle.CallOn(asset, "Awake");
                    Lifecycle.CallOn(asset, "OnEnable");
                }
                return asset;
            }

            internal static Object As(GameObject go, Type type)
            {
                if (go == null || type == typeof(GameObject)) return go;
                return typeof(Transform).IsAssignableFrom(type) ? go.transform : go.GetComponent(type);
            }
        }
    }
}
