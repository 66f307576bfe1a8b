/*
 * Fades TextMeshPro text by tweening a local float and writing it, on each update, into a color
 * copied when the call began, so the RGB channels stay as they were at that moment. It uses the
 * inherited duration, delay and ease.
 */
using Zaltanix.Rings.UI.Menu.SalesPopUpAnimations;
using Zaltanix.Rings.UI.Tweens;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Zaltanix.Rings.UI.Menu.SalesPopUpAnimations
{
	public class TextMeshProFadeTween : RingsTween
	{

		[SerializeField]
		private float from;
		[SerializeField]
		private float to;
		[SerializeField]
		private TextMeshProUGUI textToFade;

		public override void OnEnd( IRingsTween tween )
		{
		}

		public override void OnStart( IRingsTween tween )
		{
		}

		public override void Play()
		{
			Color textColor = this.textToFade.color;
			textColor.a = this.from;
			this.textToFade.color = textColor;
			// delta starts at 0 and is the tween's start value, so once updates begin the alpha
			// runs from 0 to `to`; `from` shows only before the first update.
			float delta = 0;

			DOTween.To( () => delta , x => delta = x , this.to , this.duration ).OnUpdate( () =>
			{
				textColor.a = delta;
				this.textToFade.color = textColor;
			} ).SetDelay( this.delay ).SetEase( easeCurve );
		}

		public override void PlayReverse()
		{
			Color textColor = this.textToFade.color;
			textColor.a = this.to;
			this.textToFade.color = textColor;
			// Same pattern in reverse: the alpha is set to `to` at once, then updates run from 0
			// to `from`.
			float delta = 0;

			DOTween.To( () => delta , x => delta = x , this.from , this.duration ).OnUpdate( () =>
			{
				textColor.a = delta;
				this.textToFade.color = textColor;
			} ).SetDelay( this.delay ).SetEase( easeCurve );
		}
	}
}
