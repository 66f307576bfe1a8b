namespace zaltanix.buildings
{
	public class Building
	{
		public BuildingStaticModel Template { get; private set; }

		public BuildingDynamicModel Data { get; private set; }

		public string Id
		{
			get { return Data.id; }
		}

		public void Init(BuildingStaticModel template, BuildingDynamicModel data)
		{
			Template = template;
			Data = data;
		}
	}
}
