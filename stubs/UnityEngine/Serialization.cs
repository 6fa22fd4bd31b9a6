// Stand-in for the Unity engine (UnityEngine.dll): Unity's serialization rule (which fields are
// serialized), used by Instantiate to copy components and by Resources to read JSON prefabs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields of a serializable type, not readonly nor
        // [NonSerialized], from the class up to (not including) the engine's base classes.
        public static FieldInfo[] Fields(Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out var fields)) return fields;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType)));
                return cache[type] = list.ToArray();
            }
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        static bool IsEngineValue(Type t) => t.IsValueType && t.Assembly == typeof(Object).Assembly;
        static bool IsPlainClass(Type t) => t.IsSerializable && !t.IsAbstract && !t.IsEnum && !typeof(Delegate).IsAssignableFrom(t)
            && !(t.Namespace ?? "").StartsWith("System") && !IsEngineValue(t);

        static bool IsSerializable(Type t)
        {
            var element = ElementType(t);
            if (element != null) return (!t.IsArray || t.GetArrayRank() == 1) && ElementType(element) == null && IsSerializable(element);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineValue(t) || IsPlainClass(t);
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t);

        public static void CopyFields(object from, object to, IDictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, depth));
        }

        // A deep copy as Unity's serializer makes it: engine objects are references (remapped to
        // their clones), plain classes are values, null strings/arrays/lists/classes become empty.
        static object Copy(object value, Type type, IDictionary<object, object> map, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type)) return value != null && map.TryGetValue(value, out var clone) ? clone : value;
            if (type.IsPrimitive || type.IsEnum || IsEngineValue(type)) return value;
            if (type == typeof(string)) return value ?? "";
            var element = ElementType(type);
            if (type.IsArray)
            {
                var source = (Array)value ?? Array.CreateInstance(element, 0);
                var array = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++) array.SetValue(Copy(source.GetValue(i), element, map, depth), i);
                return array;
            }
            if (element != null)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value ?? Array.Empty<object>()) list.Add(Copy(item, element, map, depth));
                return list;
            }
            if (depth >= 10) return type.IsValueType ? value : null;
            var copy = New(type);
            if (value != null) CopyFields(value, copy, map, depth + 1);
            return copy;
        }

        // JSON as JsonUtility.FromJsonOverwrite reads it: exactly the serialized fields, by field name; object
        // references are not part of the text.
        public static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };

        sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type t) =>
                Fields(t).Where(f => !typeof(Object).IsAssignableFrom(ElementType(f.FieldType) ?? f.FieldType)).Cast<MemberInfo>().ToList();

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }
        }
    }
}
