// Stand-in for Unity's serializer as seen through Instantiate and AddComponent (not Unity): a plain
// stand-in. Serialized fields are the public (or [SerializeField]) instance fields that are not
// readonly or [NonSerialized], of a type Unity can store: primitives, enums, strings, Unity structs,
// UnityEngine.Object references, [Serializable] classes and structs, and List<T>/T[] of those.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 10;

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            if (original is GameObject go)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                return CloneTree(go, map);
            }
            if (original is Component component)
            {
                Dictionary<Object, Object> map = new Dictionary<Object, Object>();
                CloneTree(component.gameObject, map);
                return map[component];
            }
            if (original is Material material)
            {
                Material copy = new Material(material);
                copy.name = material.name + "(Clone)";
                return copy;
            }
            if (original is ScriptableObject so)
            {
                ScriptableObject copy = (ScriptableObject)NewInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>(), 0);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            // Any other Object type is refused here with NotSupportedException, whereas Unity's
            // Instantiate also clones other assets such as textures.
            throw new NotSupportedException("The stand-in cannot instantiate a " + original.GetType().Name);
        }

        /// <summary>
        /// Copies the whole tree: new objects, new component instances (constructors run), then the
        /// serialized fields with references into the tree pointed at the copies; Awake/OnEnable run
        /// only after every field of the tree is assigned, and only if the copy is active.
        /// </summary>
        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            List<GameObject> originals = new List<GameObject>();
            Host.CollectTree(original, originals);

            foreach (GameObject g in originals)
            {
                GameObject copy = new GameObject(g.name);
                copy.SetActiveRaw(g.activeSelf);
                map[g] = copy;
                map[g.transform] = copy.transform;
            }

            foreach (GameObject g in originals)
            {
                Transform from = g.transform;
                Transform to = ((GameObject)map[g]).transform;
                if (g == original)
                {
                    to.localPosition = from.position;
                    to.localRotation = from.rotation;
                }
                else
                {
                    to.AttachRaw((Transform)map[from.parentTransform]);
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                }
                to.localScale = from.localScale;
            }

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            foreach (GameObject g in originals)
            {
                GameObject copy = (GameObject)map[g];
                foreach (Component c in g.components)
                {
                    if (c is Transform || c.destroyed)
                    {
                        continue;
                    }
                    Component cc = Host.CreateComponent(c.GetType(), copy);
                    map[c] = cc;
                    pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                }
            }

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }

            GameObject root = (GameObject)map[original];
            root.name = original.name + "(Clone)";
            if (root.activeSelf)
            {
                Host.HierarchyActiveChanged(root, true);
            }
            return root;
        }

        /// <summary>AddComponent / CreateInstance: null lists, arrays, strings and [Serializable]
        /// class fields get empty instances, as after Unity deserializes the object.</summary>
        internal static void FillNullFields(object target)
        {
            Fill(target, 0);
        }

        static void Fill(object target, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t))
                {
                    continue;
                }
                object value = f.GetValue(target);
                if (value == null)
                {
                    f.SetValue(target, MakeEmpty(t, depth + 1));
                }
                else if (depth < MaxDepth && (IsSerializableClass(t) || IsCustomStruct(t)))
                {
                    Fill(value, depth + 1);
                    if (t.IsValueType)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object MakeEmpty(Type type, int depth)
        {
            if (depth > MaxDepth)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (IsSerializableClass(type))
            {
                object o = NewInstance(type);
                Fill(o, depth);
                return o;
            }
            return null;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, depth + 1));
            }
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (value is Object o && map.TryGetValue(o, out Object copy))
                {
                    return copy;
                }
                return value;
            }
            if (value == null)
            {
                return MakeEmpty(type, depth);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                Array source = (Array)value;
                Array array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
                }
                return array;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(CopyValue(item, element, map, depth + 1));
                }
                return list;
            }
            if (type.IsValueType)
            {
                if (!IsCustomStruct(type))
                {
                    return value;
                }
                object boxed = value;
                CopyFields(value, boxed, map, depth);
                return boxed;
            }
            Type concrete = type.IsAbstract || type.IsInterface ? value.GetType() : type;
            object instance = NewInstance(concrete);
            CopyFields(value, instance, map, depth);
            return instance;
        }

        static object NewInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }

        static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out List<FieldInfo> fields))
            {
                return fields;
            }
            fields = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                    {
                        continue;
                    }
                    if (IsSerializableType(f.FieldType))
                    {
                        fields.Add(f);
                    }
                }
            }
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsSerializableElement(t.GetGenericArguments()[0]);
            }
            if (t.IsValueType)
            {
                return t.Namespace == "UnityEngine" || IsCustomStruct(t);
            }
            return IsSerializableClass(t);
        }

        static bool IsSerializableElement(Type t) => !t.IsArray && !IsList(t) && IsSerializableType(t);

        static bool IsSystemType(Type t)
        {
            string ns = t.Namespace ?? string.Empty;
            return ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal);
        }

        static bool IsSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t) && !t.IsGenericTypeDefinition;

        static bool IsCustomStruct(Type t) =>
            t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace != "UnityEngine"
            && t.IsDefined(typeof(SerializableAttribute), false) && !IsSystemType(t);
    }
}
