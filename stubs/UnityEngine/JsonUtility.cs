// Stands in for the Unity engine: JsonUtility (its field rules on Newtonsoft.Json), SerializeField and ISerializationCallbackReceiver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityContractResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MissingMemberHandling = MissingMemberHandling.Ignore
		};

		public static string ToJson(object obj)
		{
			if (obj == null)
				return "";
			// Newtonsoft writes a null class field as null, while Unity's JsonUtility writes a
			// default instance in its place; arrays and primitives passed at the top are written
			// too, though Unity's JsonUtility supports only objects and structs there.
			return JsonConvert.SerializeObject(obj, Formatting.None, settings);
		}

		public static T FromJson<T>(string json)
		{
			if (string.IsNullOrEmpty(json))
				return default(T);
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		// Public fields and [SerializeField] ones, never [NonSerialized] ones nor properties; enums as numbers;
		// objects made with their parameterless constructor, or without any constructor when they have none.
		private sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type objectType)
			{
				if (typeof(IDictionary).IsAssignableFrom(objectType) && typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
					return CreateObjectContract(objectType);
				return base.CreateContract(objectType);
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				List<MemberInfo> members = new List<MemberInfo>();
				List<Type> chain = new List<Type>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
					chain.Insert(0, t);
				foreach (Type t in chain)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f))
							members.Add(f);
				return members;
			}

			private static bool IsSerialized(FieldInfo f)
			{
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
					return false;
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
					return false;
				Type type = f.FieldType;
				return !(type == typeof(object) || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)
					|| type == typeof(DateTime) || type == typeof(TimeSpan)
					|| (typeof(IDictionary).IsAssignableFrom(type) && !typeof(ISerializationCallbackReceiver).IsAssignableFrom(type)));
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType)
				{
					ConstructorInfo constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
					if (constructor != null)
						contract.DefaultCreator = () => constructor.Invoke(null);
					else
					{
						// No constructor ran, so no field initializer: lists and arrays left out of the JSON are made empty, as the engine has them.
						contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
						List<MemberInfo> fields = GetSerializableMembers(objectType);
						contract.OnDeserializedCallbacks.Add((o, context) =>
						{
							foreach (FieldInfo f in fields)
								if (f.GetValue(o) == null && (f.FieldType.IsArray || typeof(IList).IsAssignableFrom(f.FieldType)))
									f.SetValue(o, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
						});
					}
					contract.DefaultCreatorNonPublic = false;
					contract.OverrideCreator = null;
					contract.CreatorParameters.Clear();
				}
				if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
				{
					contract.OnSerializingCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
					contract.OnDeserializedCallbacks.Add((o, context) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
				}
				return contract;
			}
		}
	}
}
