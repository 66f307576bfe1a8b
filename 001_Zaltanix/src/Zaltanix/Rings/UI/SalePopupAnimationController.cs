/*
 * Drives every RingsTween found under this object at Awake together, playing all of them forward
 * or all in reverse.
 */
using Zaltanix.Rings.UI.Tweens;
using UnityEngine;

namespace Zaltanix.Rings.UI
{
	public class SalePopupAnimationController : MonoBehaviour, IPlayable
	{
				[SerializeField]
		private RingsTween[] tweens;

		// Use this for initialization
		void Awake()
		{
			this.tweens = this.gameObject.GetComponentsInChildren<RingsTween>();
		}

		public void Play()
		{
			foreach( var element in this.tweens )
			{
				element.Play();
			}
		}

		public void PlayReverse()
		{
			foreach( var element in this.tweens )
			{
				element.PlayReverse();
			}
		}
	}
}
