using System.Collections.Generic;
using zaltanix.resources;

namespace zaltanix.buildings
{
	/// <summary>
	/// The player's resources as the buildings logic sees them, and what an amount of a resource costs in the premium
	/// resource.
	/// </summary>
	public class ResourcesController
	{
		public const string TIME = "time";

		private Dictionary<string, int> amounts = new Dictionary<string, int>();
		private Dictionary<string, ResourceStaticModel> templates = new Dictionary<string, ResourceStaticModel>();
		private ResourcesWarehouse conversion = new ResourcesWarehouse();

		public string premium_resource { get; private set; }

		public void InitWithArray(haxe.root.Array resources)
		{
			templates.Clear();
			premium_resource = null;
			for (int i = 0; i < resources.length; i++)
			{
				ResourceStaticModel resource = (ResourceStaticModel)resources[i];
				templates[resource.id] = resource;
				if (resource.premium)
					premium_resource = resource.id;
			}
		}

		public void Set(string resource, int amount)
		{
			amounts[resource] = amount;
		}

		public int Get(string resource)
		{
			int amount;
			amounts.TryGetValue(resource, out amount);
			return amount;
		}

		public void Add(string resource, int amount)
		{
			amounts[resource] = Get(resource) + amount;
		}

		public int CalculateConversionToPremium(string resource, int amount)
		{
			ResourceStaticModel template;
			if (amount <= 0 || !templates.TryGetValue(resource, out template) || template.premium_conversion_range == null)
				return 0;
			if (template.interpolate_conversion)
				return conversion.InterpolatedValueByRange(amount, template.premium_conversion_range, template.premium_conversion_value);
			return conversion.ValueByRange(amount, template.premium_conversion_range, template.premium_conversion_value);
		}
	}
}
