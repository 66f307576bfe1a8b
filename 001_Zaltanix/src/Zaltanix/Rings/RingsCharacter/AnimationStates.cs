using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Rings.RingsCharacter
{
	// The animations of a character view, one per visual type, shared by the views of that character.
	public class AnimationStates : ScriptableObject
	{
		public List<AnimationConfigModel> animationConfig = new List<AnimationConfigModel>();
	}
}
