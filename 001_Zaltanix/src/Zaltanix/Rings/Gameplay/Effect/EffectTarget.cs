/*
 * Carries an effect's owner character, its target list and the damage value. GetCharacters returns
 * the stored list itself, so callers that change it also change this target's list.
 */
using System.Collections.Generic;
using Zaltanix.Rings.RingsCharacter;

namespace Zaltanix.Rings.Gameplay.Effect
{
	public class EffectTarget
	{
		private RingsBattleCharacterController ownerCharacter;			//Player character
		private List<RingsBattleCharacterController> targetCharacters;		//If type ALL all enemy team
		
		public float damage;
		
		public EffectTarget(RingsBattleCharacterController _ownerCharacter, List<RingsBattleCharacterController> _targets, float _damage = 0f)
		{
			targetCharacters = _targets;
			ownerCharacter = _ownerCharacter;
			damage = _damage;
		}
		
		public List<RingsBattleCharacterController> GetCharacters()
		{
			return targetCharacters;
		}
		
		public RingsBattleCharacterController GeOwnerCharacter()
		{
			return ownerCharacter;
		}
		
	}
	
}
