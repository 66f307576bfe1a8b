using System.Collections.Generic;

namespace zaltanix.buildings
{
	/// <summary>
	/// The map of the buildings logic, by id.
	/// </summary>
	public class StringMap<T> where T : class
	{
		private Dictionary<string, T> values = new Dictionary<string, T>();

		public T get(string key)
		{
			T value;
			if (key != null && values.TryGetValue(key, out value))
				return value;
			return null;
		}

		public void set(string key, T value)
		{
			values[key] = value;
		}

		public bool exists(string key)
		{
			return key != null && values.ContainsKey(key);
		}

		public bool remove(string key)
		{
			return values.Remove(key);
		}

		public void clear()
		{
			values.Clear();
		}

		public IEnumerable<T> Values
		{
			get { return values.Values; }
		}
	}
}
