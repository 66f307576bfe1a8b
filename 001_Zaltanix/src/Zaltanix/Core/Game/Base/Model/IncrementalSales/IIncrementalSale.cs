namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
	public interface IIncrementalSale
	{
		string Id { get; }

		string CurrentInAppId { get; }

		void AssociateWith(IncrementalSaleDynamicModel data);
	}
}
