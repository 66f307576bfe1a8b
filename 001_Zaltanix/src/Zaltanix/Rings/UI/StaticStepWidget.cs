using System;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI
{
	// The scene part of a step of the activity reward bar: its quest template, its check mark, its particles and
	// the reward slot it shows.
	[Serializable]
	public class StaticStepWidget
	{
		public string idQuestTemplate;
		public Image image;
		public ParticleSystem particle;
		public ActivitySlotWidget activityOffer;
	}
}
