using System.Collections;
using System.Collections.Generic;
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
	/// <summary>
	/// Keeps the models of one kind by id. A registered model waits in the pending list until its references to other
	/// models are resolved; the ones that could not be resolved wait in the failed list to be tried again.
	/// </summary>
	public abstract class DataWarehouse<T> : IWarehouse<T> where T : class
	{
		private Dictionary<string, T> models = new Dictionary<string, T>();
		private List<string> pending = new List<string>();
		private List<string> failed = new List<string>();

		public T Find(string id)
		{
			T model;
			if (id != null && models.TryGetValue(id, out model))
				return model;
			return null;
		}

		public void Register(string id, T model)
		{
			models[id] = model;
			failed.Remove(id);
			if (!pending.Contains(id))
				pending.Add(id);
		}

		public void RegisterAndResolve(string id, T model)
		{
			Register(id, model);
			ResolveReferences(id);
		}

		public void Unregister(string id)
		{
			models.Remove(id);
			pending.Remove(id);
			failed.Remove(id);
		}

		public void Clear()
		{
			models.Clear();
			pending.Clear();
			failed.Clear();
		}

		public bool ResolveReferences(string id)
		{
			T model = Find(id);
			pending.Remove(id);
			if (model != null && ResolveReferences(model))
			{
				failed.Remove(id);
				return true;
			}
			if (!failed.Contains(id))
				failed.Add(id);
			return false;
		}

		protected virtual bool ResolveReferences(T model)
		{
			return true;
		}

		public bool ResolveAllReferences()
		{
			return Resolve(new List<string>(models.Keys));
		}

		public bool ResolvePending()
		{
			return Resolve(new List<string>(pending));
		}

		public bool ResolveFailed()
		{
			return Resolve(new List<string>(failed));
		}

		private bool Resolve(List<string> ids)
		{
			bool resolved = true;
			foreach (string id in ids)
			{
				if (!ResolveReferences(id))
					resolved = false;
			}
			return resolved;
		}

		public IEnumerator<T> GetEnumerator()
		{
			foreach (T model in new List<T>(models.Values))
				yield return model;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
