/*
 * Slides a rect transform between two local positions using the duration, delay and ease inherited
 * from RingsTween. Each direction first snaps to its own starting point, so every replay begins
 * from the same place.
 */
using Zaltanix.Rings.UI.Tweens;
using DG.Tweening;
using UnityEngine;

public class TopBarAnimation : RingsTween
{
	[SerializeField]
	private Vector3 startPosition;
	[SerializeField]
	private Vector3 endPosition;

	public override void Play()
	{
		this.rectTransform().localPosition = this.startPosition;
		this.rectTransform().DOLocalMove( this.endPosition , this.duration , false ).SetDelay( this.delay ).SetEase( easeCurve );
	}

	public override void PlayReverse()
	{
		this.rectTransform().localPosition = this.endPosition;
		this.rectTransform().DOLocalMove( this.startPosition , this.duration , false ).SetDelay( this.delay ).SetEase( easeCurve );
	}

	public override void OnStart( IRingsTween tween )
	{
	}

	public override void OnEnd( IRingsTween tween )
	{
	}
}
