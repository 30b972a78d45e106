// Engine stand-in: Instantiate (hierarchy cloning with reference remapping) and serialized-field rules.
#pragma warning disable SYSLIB0050 // IsNotSerialized / TypeAttributes.Serializable mirror Unity's own rules
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_UserFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, (FieldInfo, bool)[]> s_CloneFields = new Dictionary<Type, (FieldInfo, bool)[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static bool IsEngineType(Type t) => t.Assembly == EngineAssembly;

        /// <summary>Fields Unity serializes on game types: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type; base classes too.</summary>
        internal static FieldInfo[] UserFields(Type type)
        {
            if (s_UserFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var list = new List<FieldInfo>();
            var levels = new List<Type>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType) levels.Insert(0, t);
            foreach (Type t in levels)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (IsUserSerialized(f)) list.Add(f);
            fields = list.ToArray();
            s_UserFields[type] = fields;
            return fields;
        }

        static bool IsUserSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
            && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
            && IsSerializableType(f.FieldType, 0);

        internal static bool IsSerializableType(Type t, int depth)
        {
            if (depth > 1) return false;
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), depth + 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0], depth + 1);
            if (IsEngineType(t)) return true;
            if (t.IsGenericTypeDefinition || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        /// <summary>Fields that Instantiate copies: user rules on game types, every non-[NonSerialized] field on engine types.</summary>
        internal static (FieldInfo, bool)[] CloneFields(Type type)
        {
            if (s_CloneFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<(FieldInfo, bool)>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (engine ? !f.IsNotSerialized && !f.IsLiteral : IsUserSerialized(f)) list.Add((f, engine));
                }
            }
            fields = list.ToArray();
            s_CloneFields[type] = fields;
            return fields;
        }

        internal static object New(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

            if (original is GameObject || original is Component)
            {
                GameObject source = original as GameObject ?? ((Component)original).m_GameObject;
                GameObject clone = CreateHierarchy(source, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
                }
                clone.name = source.name + "(Clone)";

                Transform st = source.transform, ct = clone.transform;
                if (parent is null || worldStays)
                {
                    ct.m_LocalPosition = st.position;
                    ct.m_LocalRotation = st.rotation;
                    ct.m_LocalScale = st.lossyScale;
                }
                if (!(parent is null)) ct.SetParent(parent, worldStays);
                if (position.HasValue) ct.position = position.Value;
                if (rotation.HasValue) ct.rotation = rotation.Value;

                if (parent is null || !parent.m_GameObject.m_IsAsset)
                {
                    foreach (object o in map.Values)
                        if (o is GameObject go) go.m_IsAsset = false;
                    if (parent is null) Engine.AddRoot(clone);
                    Engine.RefreshActivation(clone);
                }
                return (Object)map[original];
            }

            Object copy;
            if (original is ScriptableObject)
            {
                copy = ScriptableObject.CreateInstance(original.GetType(), false);
                map[original] = copy;
                CopyFields(original, copy, map, 0);
                copy.name = original.name + "(Clone)";
                ((ScriptableObject)copy).SendCreationMessages();
                return copy;
            }
            copy = original is Material material ? new Material(material) : original.ShallowCopy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CreateHierarchy(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name, true) { tag = source.tag, layer = source.layer };
            go.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                if (nc is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CreateHierarchy(child.m_GameObject, map);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
        {
            foreach (var (field, engine) in Serialization.CloneFields(source.GetType()))
                field.SetValue(target, CopyValue(field.GetValue(source), engine, map, depth + 1));
        }

        static object CopyValue(object value, bool engine, Dictionary<object, object> map, int depth)
        {
            // A null field of a [Serializable] class stays null in the clone here, whereas Unity's
            // serializer gives such a field a new default instance.
            if (value == null) return null;
            Type t = value.GetType();
            if (value is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || value is string || value is decimal) return value;
            if (value is Delegate d) return engine ? RemapDelegate(d, map) : d;
            if (depth > 12) return value;
            // Through map, an instance shared by two fields stays shared in the clone, and cycles
            // reuse the copy; Unity without [SerializeReference] copies each field's object
            // separately.
            if (map.TryGetValue(value, out object done)) return done;

            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), engine, map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, engine, map, depth + 1));
                return copy;
            }
            if (value is IDictionary dict && engine)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[CopyValue(e.Key, engine, map, depth + 1)] = CopyValue(e.Value, engine, map, depth + 1);
                return copy;
            }
            if (t.IsValueType && (Serialization.IsEngineType(t) || t.Namespace != null && t.Namespace.StartsWith("System"))) return value;
            bool serializable = Serialization.IsEngineType(t) || (t.Attributes & TypeAttributes.Serializable) != 0 && !(t.Namespace ?? "").StartsWith("System");
            if (!serializable) return value;

            // The copy takes the value's runtime type, so a derived object in a base-typed field
            // keeps its type; Unity serializes by the field's declared type and drops the derived
            // part.
            object result = Serialization.New(t);
            if (!t.IsValueType) map[value] = result;
            CopyFields(value, result, map, depth);
            return result;
        }

        static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate n = part;
                if (part.Target != null && map.TryGetValue(part.Target, out object target))
                    n = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                result = Delegate.Combine(result, n);
            }
            return result;
        }
    }
}
