using zaltanix.corebase;
using zaltanix.core.model.character;

namespace Zaltanix.Assets.Game.Scripts.Warehouses
{
	/// <summary>
	/// The player's characters; a character is resolved when the character it evolves into is found.
	/// </summary>
	public class CharacterWarehouse : DataWarehouse<Character>
	{
		protected override bool ResolveReferences(Character model)
		{
			string evolutionId = model.Template.evolution_target;
			if (string.IsNullOrEmpty(evolutionId))
				return true;
			model.EvolutionTarget = Find(evolutionId);
			return model.EvolutionTarget != null;
		}
	}
}
