/*
 * Instantiates the prefab loaded from a fixed Resources path whenever CreateEffectView is called.
 */
using UnityEngine;
using Zenject;
using zaltanix.corebase;

using Zaltanix.Rings.Gameplay.Effect;

namespace Zaltanix.Rings.Gameplay.Effect
{
	public class EffectViewFactory
	{
		public EffectViewFactory()
		{

		}
		
		public void CreateEffectView(EffectModel effectModel)
		{
			GameObject visualEffect = GameObject.Instantiate(Resources.Load("TestVisualEffects/TestVisualEffect")) as GameObject;
			
			
			
				
		}
	}
}
