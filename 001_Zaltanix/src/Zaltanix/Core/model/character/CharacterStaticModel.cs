using Newtonsoft.Json;
using zaltanix.corebase;

namespace zaltanix.core.model.character
{
	/// <summary>
	/// A kind of character: its view, rarity and level cap, its hit points at the first and last level with the curve
	/// between them, the experience it needs by level, and what evolving and summoning it costs.
	/// </summary>
	public class CharacterStaticModel : ICharacterStaticModel
	{
		[JsonProperty]
		public readonly string id;
		[JsonProperty]
		public readonly string view;
		[JsonProperty]
		public readonly string name;
		[JsonProperty]
		public readonly int rarity;
		[JsonProperty]
		public readonly int max_level;
		[JsonProperty]
		protected int[] hp;
		[JsonProperty]
		public readonly string hp_curve;
		[JsonProperty]
		protected int[] experience_required;
		[JsonProperty]
		public readonly string exp_curve;
		[JsonProperty]
		public readonly string evolution_target;
		[JsonProperty]
		protected string[] evolution_items;
		[JsonProperty]
		protected int[] evolution_quantity;
		[JsonProperty]
		protected string[] evolution_resources;
		[JsonProperty]
		protected int[] evolution_amount;
		[JsonProperty]
		protected string[] invocation_resources;
		[JsonProperty]
		protected int[] invocation_amount;

		[JsonIgnore]
		public int[] HP
		{
			get { return (int[])hp.Clone(); }
		}

		[JsonIgnore]
		public int[] ExperienceRequired
		{
			get { return (int[])experience_required.Clone(); }
		}

		[JsonIgnore]
		public string[] EvolutionItems
		{
			get { return evolution_items ?? new string[0]; }
		}

		[JsonIgnore]
		public int[] EvolutionQuantity
		{
			get { return evolution_quantity ?? new int[0]; }
		}

		[JsonIgnore]
		public string[] EvolutionResources
		{
			get { return evolution_resources ?? new string[0]; }
		}

		[JsonIgnore]
		public int[] EvolutionAmount
		{
			get { return evolution_amount ?? new int[0]; }
		}

		[JsonIgnore]
		public string[] InvocationResources
		{
			get { return invocation_resources ?? new string[0]; }
		}

		[JsonIgnore]
		public int[] InvocationAmount
		{
			get { return invocation_amount ?? new int[0]; }
		}
	}
}
