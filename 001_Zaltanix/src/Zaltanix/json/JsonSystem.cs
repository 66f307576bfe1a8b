using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace zaltanix.json
{
	/// <summary>
	/// The JSON service of the models, over Newtonsoft.Json. The models take their data as partial updates: a
	/// dictionary that comes in is merged into the one the model keeps, an entry that comes as null is removed.
	/// </summary>
	public class JsonSystem : IJsonSystem
	{
		private JsonSerializer serializer = JsonSerializer.CreateDefault();

		public T DeserializeObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public string SerializeObject(object value)
		{
			return JsonConvert.SerializeObject(value);
		}

		public void PopulateObject(string json, object target)
		{
			JsonConvert.PopulateObject(json, target);
		}

		public void PopulateDictionary<TKey, TValue>(Dictionary<TKey, TValue> target, Dictionary<TKey, TValue> source)
		{
			if (source == null)
				return;
			foreach (KeyValuePair<TKey, TValue> pair in source)
			{
				TValue current;
				if (pair.Value == null)
					target.Remove(pair.Key);
				else if (target.TryGetValue(pair.Key, out current) && current != null && current.GetType() == pair.Value.GetType()
					&& serializer.ContractResolver.ResolveContract(current.GetType()) is JsonObjectContract)
					CopyMembers(current, pair.Value);
				else
					target[pair.Key] = pair.Value;
			}
		}

		// The model that is already kept (and referenced by the warehouses) takes the values of the one that came in.
		private void CopyMembers(object target, object source)
		{
			JsonObjectContract contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(target.GetType());
			foreach (JsonProperty property in contract.Properties)
			{
				if (property.Ignored || !property.Readable || !property.Writable)
					continue;
				property.ValueProvider.SetValue(target, property.ValueProvider.GetValue(source));
			}
		}
	}
}
