using Newtonsoft.Json;

namespace zaltanix.corebase
{
	/// <summary>
	/// A pack sold through the store: its store id (sku) and the resources it gives (up to three).
	/// </summary>
	public class InAppStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string code;
		[JsonProperty]
		public readonly string sku;
		[JsonProperty]
		public readonly float pseudoprice;
		[JsonProperty]
		public readonly string resource1;
		[JsonProperty]
		public readonly int amount1;
		[JsonProperty]
		public readonly string resource2;
		[JsonProperty]
		public readonly int amount2;
		[JsonProperty]
		public readonly string resource3;
		[JsonProperty]
		public readonly int amount3;

		[JsonIgnore]
		public string Sku
		{
			get { return sku; }
		}

		public int GetResourcesCount()
		{
			int count = 0;
			for (int i = 0; i < 3; i++)
			{
				if (!string.IsNullOrEmpty(GetResourceType(i)))
					count++;
			}
			return count;
		}

		public string GetResourceType(int index)
		{
			switch (index)
			{
				case 0: return resource1;
				case 1: return resource2;
				case 2: return resource3;
			}
			return null;
		}

		public int GetResourceAmount(int index)
		{
			switch (index)
			{
				case 0: return amount1;
				case 1: return amount2;
				case 2: return amount3;
			}
			return 0;
		}
	}
}
