// Stand-in for the game engine's attributes, events and JsonUtility (not the engine itself).
// JsonUtility hands the JSON text to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute
    {
    }

    /// <summary>
    /// Public fields and [SerializeField] private ones, enums as numbers; a null list or
    /// [Serializable] class is written as an empty one and always read back non-null.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldResolver(), ObjectCreationHandling = ObjectCreationHandling.Replace };

        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)Fill(JsonConvert.DeserializeObject(json, typeof(T), settings));
        }

        static object Fill(object obj)
        {
            if (obj == null || obj is string || obj.GetType().IsValueType)
                return obj;
            if (obj is System.Collections.IList list)
            {
                foreach (var item in list)
                    Fill(item);
                return obj;
            }
            foreach (var field in FieldResolver.Fields(obj.GetType()))
            {
                if (field.GetValue(obj) == null && Engine.IsSerializedValue(field.FieldType))
                    field.SetValue(obj, Engine.CreateDefault(field.FieldType));
                Fill(field.GetValue(obj));
            }
            return obj;
        }

        class FieldResolver : DefaultContractResolver
        {
            internal static IEnumerable<FieldInfo> Fields(Type type)
            {
                return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Cast<MemberInfo>().ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => Engine.CreateDefault(objectType);
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                if (Engine.IsSerializedValue(property.PropertyType))
                    property.ValueProvider = new DefaultWhenNull(property.ValueProvider, property.PropertyType);
                return property;
            }
        }

        class DefaultWhenNull : IValueProvider
        {
            readonly IValueProvider inner;
            readonly Type type;

            public DefaultWhenNull(IValueProvider inner, Type type)
            {
                this.inner = inner;
                this.type = type;
            }

            public object GetValue(object target) { return inner.GetValue(target) ?? Engine.CreateDefault(type); }
            public void SetValue(object target, object value) { inner.SetValue(target, value); }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
                call(arg0);
        }
    }
}
