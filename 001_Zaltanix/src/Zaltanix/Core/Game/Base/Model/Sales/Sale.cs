using zaltanix.corebase;

namespace Zaltanix.Core.Game.Base.Model.Sales
{
	public class Sale : ISale
	{
		public SaleDynamicModel Data { get; private set; }

		public InAppStaticModel InApp { get; set; }

		public string Id
		{
			get { return Data.id; }
		}

		public string InAppId
		{
			get { return Data.in_app; }
		}

		public void AssociateWith(SaleDynamicModel data)
		{
			Data = data;
		}
	}
}
