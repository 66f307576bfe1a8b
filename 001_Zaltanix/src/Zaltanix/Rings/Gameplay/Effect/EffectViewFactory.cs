using UnityEngine;
using Zenject;
using zaltanix.corebase;
using zaltanix.api.entity;
using zaltanix.api.vo;
using zaltanix.api.request;
using zaltanix.api.queue;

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
