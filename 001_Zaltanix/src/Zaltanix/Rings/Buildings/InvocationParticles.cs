/*
 * Switches a building between two particle effects. The invocation particles play only when
 * showing is requested and the user holds more than zero of any of the four rune resources. In
 * every other case the always-on particles play. SetUserController must be called first; until
 * then only the always-on effect is used.
 */
using zaltanix.corebase.user;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.Rings.Buildings
{
	public class InvocationParticles : MonoBehaviour
	{
		private UserController userController;
		[SerializeField] private ParticleSystem alwaysParticles;
		[SerializeField] private ParticleSystem invocationParticles;

		public void SetUserController(UserController _userController)
		{
			userController = _userController;
		}
		
		/// <summary>
		/// Returns at the first rune resource found above zero. Hiding, a missing controller, or
		/// having no runes all fall through to the final branch.
		/// </summary>
		public void ShowInvocationParticles(bool show)
		{
			if (show && userController != null) 
			{
				List<string> capableResources = new List<string>() { "basic_runes", "premium_runes", "basic_runes_ld", "premium_runes_ld" };

				for (int i = 0; i < capableResources.Count; ++i)
				{
					if (userController.GetResourceAmount (capableResources [i]) > 0) 
					{
						invocationParticles.Play ();
						alwaysParticles.Stop ();
						return;
					}
				}
			}

			invocationParticles.Stop ();
			alwaysParticles.Play ();
		}
	}
}
