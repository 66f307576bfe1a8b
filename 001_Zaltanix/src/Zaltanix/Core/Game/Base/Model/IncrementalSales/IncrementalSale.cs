namespace Zaltanix.Core.Game.Base.Model.IncrementalSales
{
	public class IncrementalSale : IIncrementalSale
	{
		public IncrementalSaleDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}

		// The pack of the step the player is at; past the last step, none.
		public string CurrentInAppId
		{
			get { return Data.step < Data.in_apps.Length ? Data.in_apps[Data.step] : null; }
		}

		public void AssociateWith(IncrementalSaleDynamicModel data)
		{
			Data = data;
		}
	}
}
