/*
 * Fades an Image's alpha between startValue and endValue with DOTween. Play and PlayReverse set
 * the starting alpha at once, keeping the RGB channels, then tween toward the other value after
 * the inherited delay.
 */
using Zaltanix.Rings.UI.Menu.SalesPopUpAnimations;
using Zaltanix.Rings.UI.Tweens;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.Rings.UI.Menu.SalesPopUpAnimations
{
	public class ImageFadeTween : RingsTween
	{


		[SerializeField]
		public Image imageToFade;
		[SerializeField]
		public float startValue;
		[SerializeField]
		public float endValue;

		public override void OnEnd( IRingsTween tween )
		{
		}

		public override void OnStart( IRingsTween tween )
		{
		}

		public override void Play()
		{
			Color imageColor = this.imageToFade.color;
			imageColor.a = this.startValue;
			this.imageToFade.color = imageColor;

			// Unlike the other tweens here, no easeCurve is applied.
			this.imageToFade.DOFade( endValue , this.duration ).SetDelay( this.delay );
		}

		public override void PlayReverse()
		{
			Color imageColor = this.imageToFade.color;
			imageColor.a = this.endValue;
			this.imageToFade.color = imageColor;

			this.imageToFade.DOFade( startValue , this.duration ).SetDelay( this.delay );
		}
	}
}
