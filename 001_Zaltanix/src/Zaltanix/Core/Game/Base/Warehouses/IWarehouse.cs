using System.Collections.Generic;

namespace Zaltanix.Core.Game.Base.Warehouses
{
	public interface IWarehouse<T> : IEnumerable<T>
	{
		T Find(string id);

		void Register(string id, T model);

		void RegisterAndResolve(string id, T model);

		void Unregister(string id);

		void Clear();

		bool ResolveReferences(string id);

		bool ResolveAllReferences();

		bool ResolvePending();

		bool ResolveFailed();
	}
}
