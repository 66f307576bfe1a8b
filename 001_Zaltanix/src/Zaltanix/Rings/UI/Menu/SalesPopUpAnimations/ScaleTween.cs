/*
 * Scales this object's transform between startScale and endScale. Each direction snaps to its
 * start scale, then tweens with the inherited delay and ease.
 */
using Zaltanix.Rings.UI.Menu.SalesPopUpAnimations;
using Zaltanix.Rings.UI.Tweens;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.Rings.UI.Menu.SalesPopUpAnimations
{
	public class ScaleTween : RingsTween
	{
		[SerializeField]
		public Vector3 startScale;
		[SerializeField]
		public Vector3 endScale;

		/// <summary>
		/// Exposes the inherited duration so other code can read or change how long both directions
		/// take.
		/// </summary>
		public float Duration
		{
			get => duration;
			set => duration = value;
		}

		public override void OnEnd( IRingsTween tween )
		{
		}

		public override void OnStart( IRingsTween tween )
		{
		}

		public override void Play()
		{
			this.transform.localScale = this.startScale;
			this.transform.DOScale( endScale , this.Duration ).SetDelay( this.delay ).SetEase( easeCurve );
		}

		public override void PlayReverse()
		{
			this.transform.localScale = this.endScale;
			this.transform.DOScale( this.startScale , this.Duration ).SetDelay( this.delay ).SetEase( easeCurve );
		}
	}
}
